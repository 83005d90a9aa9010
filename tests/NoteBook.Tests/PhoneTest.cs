/*
 * Base class for the tests: the constructor deletes the isolated store's files and routes the
 * host's dialog input to Answers and its output to Printed. Parallel runs are disabled because
 * Phone and Application.Current are static and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Text;
using System.Windows;
using NoteBook;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoteBook.Tests
{
    // each test starts from an empty phone: no settings, no picture; dialogs answer from Answers
    public abstract class PhoneTest
    {
        protected readonly Queue<string> Answers = new Queue<string>();
        protected readonly StringBuilder Printed = new StringBuilder();

        protected PhoneTest()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (var file in store.GetFileNames()) store.DeleteFile(file);
            // Dequeue throws on an empty queue, so an unexpected dialog fails the test.
            Phone.Input = () => Answers.Dequeue();
            Phone.Output = line => Printed.AppendLine(line);
        }

        protected static App App => (App)Application.Current;
        protected static string PageName => Phone.Page.GetType().Name;
        protected static App Start() => Phone.Start<App>();
        protected static T Find<T>(string name) => (T)Phone.Page.FindName(name);

        protected static void Restart()
        {
            Phone.Close();
            Start();
        }

        protected static Note AddNote(string content)
        {
            // Inserts at index 0 as NewNote's Save does, without going through any page.
            var note = new Note { Id = Guid.NewGuid().ToString(), Content = content, Time = DateTime.Now };
            App._notes.NoteList.Insert(0, note);
            return note;
        }
    }
}
