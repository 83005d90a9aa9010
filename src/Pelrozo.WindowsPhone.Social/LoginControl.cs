/*
 * Collects a Weibo user name and password and calls WeiboClient.Login, with the button disabled
 * and a status line shown while the request runs. The callback re-enables the button, shows the
 * error or clears the line, and raises LoginCompleted only on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pelrozo.WindowsPhone.Social.Weibo;

namespace Pelrozo.WindowsPhone.Social
{
    /// <summary>
    /// 微博登录控件：用户名、密码、登录
    /// </summary>
    public class LoginControl : UserControl
    {
        readonly TextBox _userName = new TextBox { Name = "txtUserName" };
        readonly PasswordBox _password = new PasswordBox { Name = "txtPassword" };
        readonly TextBlock _message = new TextBlock { Name = "txtMessage" };
        readonly Button _login = new Button { Content = "登录" };

        /// <summary>
        /// 登录成功
        /// </summary>
        public event EventHandler LoginCompleted;

        public LoginControl()
        {
            _login.Click += LoginClick;
            Content = new StackPanel { Children = { new TextBlock { Text = "新浪微博账号" }, _userName, new TextBlock { Text = "密码" }, _password, _login, _message } };
        }

        void LoginClick(object sender, RoutedEventArgs e)
        {
            // The name is trimmed both for this check and for the login; the password is used
            // exactly as typed.
            if (_userName.Text.Trim() == "" || _password.Password == "")
            {
                _message.Text = "请输入账号和密码";
                return;
            }
            _message.Text = "正在登录...";
            _login.IsEnabled = false;
            // The callback can touch the controls directly because WeiboClient invokes it through
            // the UI dispatcher.
            WeiboClient.Login(_userName.Text.Trim(), _password.Password, error =>
            {
                _login.IsEnabled = true;
                _message.Text = error == null ? "" : "登录失败: " + error;
                if (error == null && LoginCompleted != null)
                {
                    LoginCompleted(this, EventArgs.Empty);
                }
            });
        }
    }
}
