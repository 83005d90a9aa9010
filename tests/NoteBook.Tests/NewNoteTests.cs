/*
 * Checks the NewNote page through the app bar: adding, ordering, editing and deleting notes, and
 * what survives a restart.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    public class NewNoteTests : PhoneTest
    {
        static void Write(string text)
        {
            Phone.AppBar("添加");
            Phone.Type("txtContent", text);
            Phone.AppBar("保存");
        }

        [Fact]
        public void AddedNotesComeNewestFirstAndSurviveRestart()
        {
            Start();
            Write("买牛奶");
            Write("开会");
            // Whitespace-only text is expected to save nothing yet still return to MainPage,
            // leaving two notes.
            Write("  ");
            Assert.Equal("MainPage", PageName);
            Assert.Equal(new[] { "开会", "买牛奶" }, App._notes.NoteList.Select(n => n.Content));
            Assert.Equal(2, Find<ListBox>("noteListBox").Items.Count);
            // The list must come back in the same order after closing and starting again.
            Restart();
            Assert.Equal(new[] { "开会", "买牛奶" }, App._notes.NoteList.Select(n => n.Content));
        }

        [Fact]
        public void EditingAndDeletingAnExistingNote()
        {
            Start();
            Write("买牛奶");
            Phone.Select("noteListBox", 0);
            Assert.Equal("NewNote", PageName);
            Assert.Equal(Visibility.Visible, Find<Button>("btnDelete").Visibility);
            // Type appends to the existing text, so the stored content becomes 买牛奶和面包.
            Phone.Type("txtContent", "和面包");
            Phone.AppBar("保存");
            Assert.Equal("买牛奶和面包", App._notes.NoteList.Single().Content);
            Assert.Contains("\"买牛奶和面包\"", Phone.Screen());

            Phone.Select("noteListBox", 0);
            // Cancelling the confirmation keeps the page open; ok deletes and goes back.
            Answers.Enqueue("cancel");
            Phone.Tap("btnDelete");
            Assert.Equal("NewNote", PageName);
            Answers.Enqueue("ok");
            Phone.Tap("btnDelete");
            Assert.Equal("MainPage", PageName);
            Assert.Empty(App._notes.NoteList);
        }

        [Fact]
        public void NewNoteHasNoDeleteButton()
        {
            Start();
            Phone.AppBar("添加");
            Assert.Equal(Visibility.Collapsed, Find<Button>("btnDelete").Visibility);
        }
    }
}
