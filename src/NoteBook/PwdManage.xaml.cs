/*
 * Sets a numeric password, or changes it when the isEdit query parameter is true, in which case
 * the old password must be typed too. Save shows the first error it finds and stays on the page;
 * otherwise it stores the password, question and answer on the App object and goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NoteBook
{
    public partial class PwdManage : PhoneApplicationPage
    {
        //是否修改密码
        private bool _isEdit;

        public PwdManage()
        {
            InitializeComponent();
        }

        #region 页面导航后事件
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            LayoutRoot.Background = NewNote.GetBackground(NavigationContext);
            _isEdit = bool.Parse(NavigationContext.QueryString["isEdit"]);
            oldPwdPanel.Visibility = _isEdit ? Visibility.Visible : Visibility.Collapsed;
            base.OnNavigatedTo(e);
        }
        #endregion 页面导航后事件

        #region 保存点击
        private void BtnSaveClick(object sender, EventArgs e)
        {
            App app = (App)Application.Current;
            string error = null;
            // Checks run in order and only the first failure is shown: 12a typed twice fails the
            // digit check, while 1234 against 1235 passes it and fails the match check.
            if (_isEdit && pwdOld.Password != app._password)
            {
                error = "原密码不正确";
            }
            else if (pwdNew.Password == "" || pwdNew.Password.Any(c => c < '0' || c > '9'))
            {
                //解锁键盘只有数字
                error = "密码只能由数字组成";
            }
            else if (pwdNew.Password != pwdConfirm.Password)
            {
                error = "两次输入的密码不一致";
            }
            if (error != null)
            {
                MessageBox.Show(error, "提示", MessageBoxButton.OK);
                return;
            }

            ListBoxItem question = listQuestion.SelectedItem as ListBoxItem;
            app._password = app._tmpPassword = pwdNew.Password;
            // Without a selected question the pair is the default, index 0 with null text. Each
            // value is written both to its field and to its _tmp twin.
            app._pwdQuestion = app._tmpPwdQuestion = question == null ? new KeyValuePair<int, string>()
                : new KeyValuePair<int, string>(listQuestion.SelectedIndex, (string)question.Content);
            app._pwdAnswer = app._tmpPwdAnswer = txtAnswer.Text.Trim();
            NavigationService.GoBack();
        }
        #endregion 保存点击
    }
}
