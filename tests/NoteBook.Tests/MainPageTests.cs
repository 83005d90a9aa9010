/*
 * Drives the main page through the Phone host: theme colour, tile text, photo background, context
 * menu actions and launchers. Each test starts a fresh application, then checks controls, App
 * fields and what the host printed. Restart closes and starts again, showing what was kept.
 */
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    public class MainPageTests : PhoneTest
    {
        [Fact]
        public void ThemeColoursThePageAndIsKeptAfterRestart()
        {
            Start();
            Phone.Select("listTheme", 2);
            // Theme 2 is expected to give #88FF5675, the AARRGGBB form that NewNote.GetBackground
            // parses.
            Assert.Equal("#88FF5675", Find<Grid>("LayoutRoot").Background.ToString());
            Restart();
            Assert.Equal(2, Find<ListBox>("listTheme").SelectedIndex);
            Assert.Equal("#88FF5675", Find<Grid>("LayoutRoot").Background.ToString());
        }

        [Fact]
        public void TileShowsCountAndNewestNoteUnlessLockedOrSwitchedOff()
        {
            Start();
            Phone.Tap("tsIsTile");
            AddNote("旧的");
            AddNote("买牛奶");
            Phone.Close();
            // AddNote puts notes straight into the list, and 买牛奶 is the newer one, so the tile
            // back is expected to show 总计:2 and its text.
            Assert.Equal("tile back: 总计:2  最近:2 | 买牛奶", Phone.Tile);

            Start();
            // With _tmpPassword set, deactivating is expected to show (内容已加密) instead of the note
            // text.
            App._tmpPassword = "1";
            Phone.Deactivate();
            Assert.Equal("tile back: 总计:2  最近:2 | (内容已加密)", Phone.Tile);

            Phone.Activate();
            Phone.Tap("tsIsTile");
            Phone.Close();
            Assert.Equal("tile back:  | ", Phone.Tile);
        }

        [Fact]
        public void PhotoBackgroundIsChosenKeptAndTurnedOffByCancel()
        {
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            Start();
            // The chooser reads this reply through Phone.Input: ok plus a path picks that file.
            Answers.Enqueue("ok " + picture);
            Phone.Tap("选择图片");
            Assert.True(App._isUsePhoto);
            Assert.Contains("background photo (3 bytes)", Phone.Screen());

            Restart();
            Assert.Contains("background photo (3 bytes)", Phone.Screen());
            Assert.Contains("tsUsePic 相册背景 on", Phone.Screen());

            // The first tap turns the photo off. Reopening the chooser with a missing file, or
            // cancelling it, is expected to leave it off.
            Phone.Tap("tsUsePic");
            Answers.Enqueue("ok no-such-picture.jpg");
            Phone.Tap("tsUsePic");
            Assert.False(App._isUsePhoto);
            Assert.Contains("tsUsePic 相册背景 off", Phone.Screen());
            Answers.Enqueue("cancel");
            Phone.Tap("tsUsePic");
            Assert.False(App._isUsePhoto);
            Assert.Contains("tsUsePic 相册背景 off", Phone.Screen());
        }

        [Fact]
        public void ContextMenuDeletesAfterConfirmationAndSendsContent()
        {
            Start();
            AddNote("开会");
            var note = AddNote("买牛奶");
            // Index 0 is 买牛奶, because AddNote inserts at the front.
            Phone.Menu("noteListBox", 0, "发送邮件");
            Phone.Menu("noteListBox", 0, "发送短信");
            Assert.Contains("email to= subject= body=买牛奶", Printed.ToString());
            Assert.Contains("sms to= body=买牛奶", Printed.ToString());

            Answers.Enqueue("cancel");
            Phone.Menu("noteListBox", 0, "删除");
            Assert.Contains(note, App._notes.NoteList);
            Answers.Enqueue("ok");
            Phone.Menu("noteListBox", 0, "删除");
            Assert.Equal("开会", App._notes.NoteList.Single().Content);
            Assert.Single(Find<ListBox>("noteListBox").Items);
        }

        [Fact]
        public void FeedbackAndReviewLaunch()
        {
            Start();
            Phone.Tap("意见反馈");
            Phone.Tap("给个好评");
            Assert.Contains("email to=feedback@contact.example subject=备忘录用户反馈", Printed.ToString());
            Assert.Contains("marketplace review", Printed.ToString());
        }
    }
}
