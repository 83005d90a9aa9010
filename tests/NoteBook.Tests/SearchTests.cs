/*
 * Runs the search page end to end: three notes are added, then queries, the result menu, editing
 * and deleting are checked against the screen and the note store.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    public class SearchTests : PhoneTest
    {
        [Fact]
        public void SearchFindsOpensDeletesAndSendsNotes()
        {
            Start();
            AddNote("买牛奶");
            AddNote("开会");
            AddNote("牛奶和面包");
            Phone.AppBar("搜索");
            // An empty query lists nothing and shows no no-match message either.
            Phone.Key("txtSearch", Key.Enter);
            Assert.Empty(Find<ListBox>("noteListBox").Items);
            Assert.DoesNotContain("没有找到相关备忘", Phone.Screen());

            Phone.Type("txtSearch", "牛奶");
            Phone.Key("txtSearch", Key.Enter);
            Assert.Equal(2, Find<ListBox>("noteListBox").Items.Count);
            // Index 1 is "买牛奶", so the results list the newest note first.
            Phone.Menu("noteListBox", 1, "发送短信");
            Assert.Contains("sms to= body=买牛奶", Printed.ToString());

            Phone.Select("noteListBox", 0);
            Assert.Equal("NewNote", PageName);
            // Typing appends, so the saved note reads "牛奶和面包!".
            Phone.Type("txtContent", "!");
            Phone.AppBar("保存");
            Assert.Equal("SearchPage", PageName);
            Assert.Contains("\"牛奶和面包!\"", Phone.Screen());

            // Delete drops the hit from the results and from the store, leaving two of the three
            // notes.
            Answers.Enqueue("ok");
            Phone.Menu("noteListBox", 0, "删除");
            Assert.Single(Find<ListBox>("noteListBox").Items);
            Assert.Equal(2, App._notes.NoteList.Count);
        }

        [Fact]
        public void NoMatchSaysSo()
        {
            Start();
            AddNote("开会");
            Phone.AppBar("搜索");
            Phone.Type("txtSearch", "咖啡");
            Phone.Key("txtSearch", Key.Enter);
            Assert.Contains("txtBlankInfo \"没有找到相关备忘\"", Phone.Screen());
        }
    }
}
