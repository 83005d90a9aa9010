/*
 * Masks typed text by swapping each new character for '●' in the visible Text while keeping the
 * real characters in the Password dependency property. The TextChanged handler shortens Password
 * when the text shrinks and appends each unmasked character. Writing the masked string back raises
 * TextChanged again, which then finds only '●' and changes nothing. Once Password is non-empty,
 * the SelectionChanged handler keeps the caret at the end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NoteBook
{
    public class PasswordBox : TextBox
    {
        private string _currentText = "";
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public PasswordBox()
        {
            this.TextChanged += new TextChangedEventHandler(PasswordBox_TextChanged);
            this.SelectionChanged += new RoutedEventHandler(PasswordBox_SelectionChanged);
            this.OnApplyTemplate();
        }
        
        protected override void OnGotFocus(RoutedEventArgs e)
        {
           
            base.OnGotFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            
            base.OnKeyDown(e);
        }


        private void PasswordBox_TextChanged(Object sender, TextChangedEventArgs args)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                string t = textBox.Text;
                // Deleting characters cuts Password back to the visible length and keeps its
                // leading characters; e.g. Password "abc" with Text "●●" becomes "ab".
                if (t.Length < Password.Length)
                {
                    Password = Password.Substring(0, t.Length);
                }
                if (t != "")
                {
                    string s = t;
                    for (int k = 0; k < t.Length; k++)
                    {
                        // Any character other than '●' counts as newly typed: it is masked in s
                        // and added to the end of Password; e.g. Password "ab" with Text "●●c"
                        // gives s "●●●" and Password "abc".
                        if (t[k]!='●')
                        {
                            s=s.Remove(k,1).Insert(k,"●");
                            Password=Password.Insert(Password.Length, t[k].ToString());
                        }
                    }
                    textBox.Text = s;
                }
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        void PasswordBox_SelectionChanged(object sender, RoutedEventArgs args)
        {
            if (Password.Length <= 0) return;

            // Detaching the handler while moving the caret stops the two selection writes below
            // from calling it again.
            this.SelectionChanged -= new RoutedEventHandler(PasswordBox_SelectionChanged);
            this.SelectionStart = Password.Length;
            this.SelectionLength = 0;
            this.SelectionChanged += new RoutedEventHandler(PasswordBox_SelectionChanged);
        }
        
        /// <summary>
        /// 输入的真实内容
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(String), typeof(PasswordBox), new PropertyMetadata(""));
        /// <summary>
        /// Holds the unmasked characters and starts as the empty string from its metadata default.
        /// </summary>
        public String Password
        {
            get { return (String)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        /// <summary>
        /// 输入时候显示的密码
        /// </summary>
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar", typeof(string), typeof(PasswordBox), null);
        public string PasswordChar
        {
            get { return (string)GetValue(PasswordCharProperty); }
            set { SetValue(PasswordCharProperty, value); }
        }
    }
}
