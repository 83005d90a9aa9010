/*
 * Shows the bound Weibo account name, or 未绑定, next to a switch. Turning the switch on adds a
 * LoginControl below it, and turning it off logs out. ShowAccount rereads WeiboClient's stored
 * login and removes any login control, so after it runs the switch matches whether a token is
 * stored.
 */
using System.Windows;
using System.Windows.Controls;
using Pelrozo.WindowsPhone.Social.Weibo;

namespace Pelrozo.WindowsPhone.Social
{
    /// <summary>
    /// 微博账号控件：显示绑定的账号，开关绑定（登录）与解绑（注销）
    /// </summary>
    public class AccountControl : UserControl
    {
        readonly TextBlock _account = new TextBlock { Name = "txtAccount" };
        readonly SwitchButton _switch = new SwitchButton { Name = "switchAccount" };
        readonly StackPanel _panel;
        LoginControl _login;

        public AccountControl()
        {
            _switch.Click += SwitchClick;
            Content = _panel = new StackPanel { Children = { new TextBlock { Text = "新浪微博" }, _account, _switch } };
            ShowAccount();
        }

        void ShowAccount()
        {
            _account.Text = WeiboClient.IsLogin ? WeiboClient.UserName : "未绑定";
            _switch.IsChecked = WeiboClient.IsLogin;
            _panel.Children.Remove(_login);
            _login = null;
        }

        void SwitchClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, hence the comparison with true. A failed login leaves the
            // switch on with the login control still shown.
            if (_switch.IsChecked == true)
            {
                _login = new LoginControl();
                _login.LoginCompleted += (s, args) => ShowAccount();
                _panel.Children.Add(_login);
            }
            else
            {
                WeiboClient.Logout();
                ShowAccount();
            }
        }
    }
}
