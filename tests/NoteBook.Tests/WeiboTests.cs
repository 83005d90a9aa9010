/*
 * Tests Weibo login, sending, character counting and account binding against a local HTTP server
 * started for each test. The constructor starts the server on a free port with one account, points
 * WEIBO_API_URL at it and captures Console output, where the server's log of received statuses is
 * read; Dispose undoes both.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    // the library's Weibo client against the stand-in server, as WEIBO_API_URL points it
    public class WeiboTests : PhoneTest, IDisposable
    {
        readonly HttpListener _server;
        readonly StringWriter _serverOutput = new StringWriter();
        readonly TextWriter _console = Console.Out;

        public WeiboTests()
        {
            // Binding port 0 lets the OS pick a free port, which is read back and released for the
            // server to take.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _server = WeiboServer.Start(port, new[] { "alice:secret" });
            Environment.SetEnvironmentVariable("WEIBO_API_URL", $"http://127.0.0.1:{port}/");
            // Redirected so the server's lines such as "status from alice: ..." land in
            // _serverOutput.
            Console.SetOut(_serverOutput);
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            _server.Stop();
        }

        static void Login(string password)
        {
            Phone.Type("txtUserName", "alice");
            Phone.Type("txtPassword", password);
            Phone.Tap("登录");
            Phone.Wait();
        }

        static string Count(string text)
        {
            Phone.Type("ptb_status", text);
            // Returns the left-count text, with " disabled" appended when the first app bar
            // button, the send button, is off.
            return Find<TextBlock>("txtLeftCount").Text + (((ApplicationBarIconButton)Phone.Page.ApplicationBar.Buttons[0]).IsEnabled ? "" : " disabled");
        }

        [Fact]
        public void LoginThenSendAStatus()
        {
            Start();
            Phone.Tap("发微博");
            Phone.Tap("登录");
            Assert.Contains("txtMessage \"请输入账号和密码\"", Phone.Screen());
            Login("wrong");
            Assert.Contains("登录失败: 用户名或密码错误", Phone.Screen());
            Phone.Back();

            Phone.Tap("发微博");
            Login("secret");
            Assert.Equal("SocialSendPage", PageName);
            Phone.Type("ptb_status", "今天天气很好");
            Phone.AppBar("发送");
            // The busy text is on screen before Wait, so the send has not finished until then.
            Assert.Contains("tbk_busy \"正在发送...\"", Phone.Screen());
            Phone.Wait();
            Assert.Contains("MessageBox : 发送成功", Printed.ToString());
            Assert.Contains("status from alice: 今天天气很好", _serverOutput.ToString());
            Assert.Equal("MainPage", PageName);
        }

        [Fact]
        public void RefusedSendSaysWhyAndStays()
        {
            Start();
            Phone.Tap("发微博");
            Login("secret");
            // Stopping the server after login makes the send fail; the page must stay put and
            // clear its busy text.
            _server.Stop();
            Phone.Type("ptb_status", "你好");
            Phone.AppBar("发送");
            Phone.Wait();
            Assert.Contains("MessageBox : 发送失败: ", Printed.ToString());
            Assert.Equal("SocialSendPage", PageName);
            Assert.DoesNotContain("正在发送...", Phone.Screen());
        }

        [Fact]
        public void CountOfCharactersLeftEnablesSend()
        {
            Start();
            Phone.Tap("发微博");
            Login("secret");
            // Typing appends; the expected texts fit a 140 budget where CJK characters count 1 and
            // ASCII characters half, rounded up: 2 + ceil(21/2) = 13 leaves 127, and 287 more
            // ASCII give 2 + ceil(308/2) = 156, 16 over, which disables send.
            Assert.Equal("还可输入138个字", Count("看看"));
            Assert.Equal("还可输入127个字", Count(" http://example.com/a"));
            Assert.Equal("已经超过16个字 disabled", Count(" " + new string('x', 286)));
        }

        [Fact]
        public void BoundAccountShowsAndUnbinds()
        {
            Start();
            Phone.Tap("微博账号");
            Assert.Contains("txtAccount \"未绑定\"", Phone.Screen());
            Phone.Tap("switchAccount");
            Login("secret");
            Assert.Contains("txtAccount \"alice\"", Phone.Screen());
            Assert.Contains("switchAccount  on", Phone.Screen());

            // After a restart "发微博" goes straight to the send page, so the binding outlives the
            // app.
            Restart();
            Phone.Tap("发微博");
            Assert.Equal("SocialSendPage", PageName);
            Phone.Back();
            Phone.Tap("微博账号");
            Phone.Tap("switchAccount");
            Assert.Contains("txtAccount \"未绑定\"", Phone.Screen());
        }
    }
}
