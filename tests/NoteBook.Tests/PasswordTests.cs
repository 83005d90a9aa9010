/*
 * Exercises setting, unlocking, recovering, changing and switching off the password lock. Dialog
 * replies come from Answers, and dialog texts are read back from Printed.
 */
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    public class PasswordTests : PhoneTest
    {
        /// <summary>
        /// Fills the PwdManage page opened by the tsIsPwd switch; the spaces around the answer are
        /// trimmed by Save.
        /// </summary>
        static void SetPassword(string password, string confirmation)
        {
            Phone.Tap("tsIsPwd");
            Phone.Type("pwdNew", password);
            Phone.Type("pwdConfirm", confirmation);
            Phone.Select("listQuestion", 0);
            Phone.Type("txtAnswer", " 北京 ");
            Phone.AppBar("保存");
        }

        static void Keys(string digits)
        {
            // Taps the lock page's number keys by their button text, one digit at a time.
            foreach (var d in digits) Phone.Tap(d.ToString());
        }

        [Fact]
        public void SettingAPasswordLocksTheNextStart()
        {
            Start();
            SetPassword("1234", "1235");
            Assert.Contains("两次输入的密码不一致", Printed.ToString());
            // After a refused save the user backs out, so nothing is stored and the switch is off
            // again.
            Phone.Back();
            Assert.Null(App._password);
            Assert.Contains("tsIsPwd 密码锁 off", Phone.Screen());

            SetPassword("1234", "1234");
            Assert.Equal("MainPage", PageName);
            Assert.Contains("tsIsPwd 密码锁 on", Phone.Screen());
            Assert.Equal("北京", App._pwdAnswer);
            Assert.Equal("你的出生地是？", App._pwdQuestion.Value);

            Restart();
            Assert.Equal("Login", PageName);
            // 12, then ←, then 234 leaves 1234, and the page is expected to unlock without 解锁
            // being tapped.
            Keys("12");
            Phone.Tap("←");
            Keys("234");
            Assert.Equal("MainPage", PageName);
            // False means no page was left to go back to, so the application closed.
            Assert.False(Phone.Back());
        }

        [Fact]
        public void PastedDigitsKeepTheirOrder()
        {
            Start();
            Phone.Tap("tsIsPwd");
            var box = Find<PasswordBox>("pwdNew");
            // Text set in two steps must keep the digits in order, with one ● shown per digit.
            box.Text = "12";
            box.Text += "345";
            Assert.Equal("12345", box.Password);
            Assert.Equal("●●●●●", box.Text);
        }

        [Fact]
        public void NonDigitPasswordIsRefused()
        {
            Start();
            SetPassword("12a", "12a");
            Assert.Contains("密码只能由数字组成", Printed.ToString());
            Assert.Equal("PwdManage", PageName);
        }

        [Fact]
        public void WrongTryOffersRecoveryByTheSecurityQuestion()
        {
            Start();
            SetPassword("1234", "1234");
            Restart();
            Keys("9");
            Phone.Tap("解锁");
            Assert.Contains("pwdHint \"密码不正确\"", Phone.Screen());
            Answers.Enqueue("ok 上海");
            Phone.Tap("找回密码");
            Assert.Contains("回答密码提示问题: 你的出生地是？", Printed.ToString());
            Assert.Contains("密码问题回答错误，请重新回答！", Printed.ToString());

            Phone.Tap("解锁");
            // The trailing space is accepted because it matches the trimmed 北京 stored at setup.
            Answers.Enqueue("ok 北京 ");
            Phone.Tap("找回密码");
            Assert.Contains("密码: 1234", Printed.ToString());
            Assert.Equal("Login", PageName);
        }

        [Fact]
        public void ChangingNeedsTheOldPasswordAndSwitchingOffClearsIt()
        {
            Start();
            SetPassword("1234", "1234");
            Phone.Tap("修改密码");
            Phone.Type("pwdOld", "9999");
            Phone.Type("pwdNew", "56");
            Phone.Type("pwdConfirm", "56");
            Phone.AppBar("保存");
            Assert.Contains("原密码不正确", Printed.ToString());
            Assert.Equal("1234", App._password);

            Phone.Back();
            Phone.Tap("tsIsPwd");
            // Switching the lock off first asks for the current password on Login; afterwards
            // _password is expected to be empty.
            Assert.Equal("Login", PageName);
            Keys("1234");
            Assert.Equal("MainPage", PageName);
            Assert.Equal("", App._password);
            Assert.Contains("tsIsPwd 密码锁 off", Phone.Screen());
        }
    }
}
