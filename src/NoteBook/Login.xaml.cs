/*
 * Lock screen that checks a numeric passcode against the password held on App, then routes by the
 * flag query parameter. Digit taps build _pwd while pwdHint shows one dot per digit, and a match
 * unlocks at once without pressing unlock. A failed unlock turns the unlock button into a recovery
 * button when an answer is stored. The recovery prompt shows the password if the question is
 * answered correctly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Coding4Fun.Phone.Controls;
using Coding4Fun.Phone.Controls.Data;

namespace NoteBook
{
    public partial class Login : PhoneApplicationPage
    {
        /// <summary>
        /// Digits typed in the current attempt; while pwdHint shows dots, it holds one dot for each
        /// character here.
        /// </summary>
        private string _pwd = "";
        /// <summary>
        /// Value of the flag query parameter, read on arrival; NavigateByFlag only acts on "0" or
        /// "1".
        /// </summary>
        private string _pwdFlag;
        public Login()
        {
            InitializeComponent();    
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            //get password flag
            _pwdFlag = NavigationContext.QueryString["flag"];

            base.OnNavigatedTo(e);
        }

        //click number button
        private void NumberButtonClick(System.Object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            string number = button.Tag.ToString();

            btnUnLock.Content = "解锁";
            // The prompt text or the wrong-password text marks a fresh attempt, so both the hint
            // and the digits restart before this digit is added.
            if (pwdHint.Text.Equals("请输入密码") || pwdHint.Text.Equals("密码不正确"))
            {
                pwdHint.Text = "";
                _pwd = "";
            }
            pwdHint.Text = pwdHint.Text + "●";
            _pwd = _pwd + number;
            // Checked after every digit: with password 1234, the fourth tap navigates straight
            // away.
            if (_pwd.Equals(((App)Application.Current)._password))
            {
                NavigateByFlag();
            }
        }

        //click back button
        private void BackButtonClick(System.Object sender, RoutedEventArgs e)
        {
            btnUnLock.Content = "解锁";
            // There is nothing to delete while the hint is a message or empty; returning here also
            // keeps Remove from running on an empty string.
            if (pwdHint.Text.Equals("请输入密码") || pwdHint.Text.Equals("密码不正确") || pwdHint.Text.Equals(""))
            {
                return;
            }
            pwdHint.Text = pwdHint.Text.Remove(pwdHint.Text.Length - 1,1);
            _pwd = _pwd.Remove(_pwd.Length - 1,1);

            // Once the last dot is gone the prompt text returns, so the next digit tap starts a
            // clean attempt.
            if (pwdHint.Text.Equals(""))
            {
                pwdHint.Text = "请输入密码";
            }
        }

        //unlock button
        private void UnLockButtonClick(System.Object sender, RoutedEventArgs e)
        {
            // The button text doubles as a mode: after a failed unlock with a stored answer, the
            // button opens the question prompt instead of checking the code and is switched back
            // to unlock.
            if (btnUnLock.Content.Equals("找回密码"))
            {
                InputPrompt inputPrompt = new InputPrompt
                {
                    Overlay = new SolidColorBrush(Color.FromArgb(77, 31, 24, 45)),
                    Background = new SolidColorBrush(Color.FromArgb(153, 82, 90, 134)),
                    Title = "回答密码提示问题",
                    Message = ((App)Application.Current)._pwdQuestion.Value
                };
                inputPrompt.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>(InputCompleted);
                inputPrompt.Show();
                btnUnLock.Content = "解锁";
                return;
            }
            if (_pwd.Equals(((App)Application.Current)._password))
            {
                NavigateByFlag();
            }
            else
            {
                pwdHint.Text = "密码不正确";
                // Recovery is offered only when an answer to the password question has been
                // stored.
                if (!string.IsNullOrEmpty(((App)Application.Current)._pwdAnswer))
                {
                    btnUnLock.Content = "找回密码";
                }
            }
        }

        private void InputCompleted(object sender, PopUpEventArgs<string, PopUpResult> args)
        {
            // Cancelled prompts are ignored; the answer is trimmed but otherwise compared exactly,
            // case included.
            if (args.PopUpResult == PopUpResult.Ok)
            {
                if (args.Result.Trim().Equals(((App)Application.Current)._pwdAnswer))
                {
                    MessageBox.Show("密码: " + ((App)Application.Current)._password);
                    return;
                }
                MessageBox.Show("密码问题回答错误，请重新回答！");                
            }
        }

        //according to flag navigate
        private void NavigateByFlag()
        {
            // Flag 0 goes on to the main page; flag 1 clears both the stored and the temporary
            // password before going back; any other value leaves the page where it is.
            if (_pwdFlag.Equals("0"))
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            else if (_pwdFlag.Equals("1"))
            {
                ((App)Application.Current)._tmpPassword = ((App)Application.Current)._password = "";
                NavigationService.GoBack();
            }
            
        }
    }
}
