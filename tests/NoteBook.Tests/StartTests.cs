/*
 * Checks which page launch opens: the main page with five themes, the first selected and no notes
 * when no password is saved, and the login page otherwise.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using NoteBook;
using WindowsPhone;
using Xunit;

namespace NoteBook.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void WithoutPasswordOpensMainPageWithThemesAndNoNotes()
        {
            Start();
            Assert.Equal("MainPage", PageName);
            var page = (MainPage)Phone.Page;
            Assert.Equal(5, ((ListBox)page.FindName("listTheme")).Items.Count);
            Assert.Empty(((ListBox)page.FindName("noteListBox")).Items);
            Assert.Contains("ListBox listTheme selected=0", Phone.Screen());
        }

        [Fact]
        public void WithSavedPasswordOpensLogin()
        {
            // The password is saved before Start so it is already present when the app launches.
            IsolatedStorageSettings.ApplicationSettings["password"] = "1234";
            IsolatedStorageSettings.ApplicationSettings.Save();
            Start();
            Assert.Equal("Login", PageName);
        }
    }
}
