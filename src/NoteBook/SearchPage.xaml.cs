/*
 * Searches notes by substring and lists the matches, with per-note actions to open, delete, email
 * or text them. Pressing Enter stores the trimmed query in _searchTxt, and NoteListInit filters
 * App's note list by it. Each time the page is shown again with text in the box, the stored query
 * is re-run against the current list. The background is either the app's photo brush or a hex ARGB
 * color passed in the query string, and that color is forwarded when a note is opened.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Collections.ObjectModel;
using Microsoft.Phone.Tasks;

namespace NoteBook
{
    public partial class SearchPage : PhoneApplicationPage
    {
        /// <summary>
        /// Last query submitted with Enter; an empty value matches every note, because Contains
        /// with an empty string is always true.
        /// </summary>
        private string _searchTxt = "";
        public SearchPage()
        {
            InitializeComponent();
            this.Focus();
            txtSearch.Focus();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            App app = (App)Application.Current;
            if (app._isUsePhoto)
            {
                var backgroundImageBrush = new ImageBrush()
                {
                    Opacity = 0.7,
                    ImageSource = app._wb
                };
                LayoutRoot.Background = backgroundImageBrush;
            }
            else
            {
                // The background parameter holds eight hex digits in AARRGGBB order; for example,
                // FF336699 gives A 255, R 51, G 102, B 153. A leading FF parses to a negative int,
                // but each shift is masked with 0xff, so the bytes still come out right.
                int color = Int32.Parse(this.NavigationContext.QueryString["background"], System.Globalization.NumberStyles.HexNumber);
                LayoutRoot.Background = new SolidColorBrush(
                    new Color()
                    {
                        A = Convert.ToByte(color >> 24 & 0xff),
                        R = Convert.ToByte(color >> 16 & 0xff),
                        G = Convert.ToByte(color >> 8 & 0xff),
                        B = Convert.ToByte(color & 0xff)
                    });
            }
            base.OnNavigatedTo(e);
            // With no text in the box there is no earlier search to repeat, so the list is left as
            // it is.
            if (String.IsNullOrWhiteSpace(txtSearch.Text))
            {
                return;
            }
            this.txtSearch.Visibility = Visibility.Collapsed;
            this.txtSearch.Visibility = Visibility.Visible;
            // Filters by _searchTxt, the last query submitted, not by whatever the box holds now.
            NoteListInit();
        }

        private void TxtSearchLoaded(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty((sender as TextBox).Text))
            {
                this.Focus();
                txtSearch.Focus();
            }

        }

        private void TxtSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Blank input keeps the previous query and results.
                if(String.IsNullOrWhiteSpace(txtSearch.Text))
                {
                    return;
                }
                _searchTxt = txtSearch.Text.Trim();
                this.txtSearch.Visibility = Visibility.Collapsed;
                this.txtSearch.Visibility = Visibility.Visible;
                NoteListInit();
            }    
        }

        private void NoteListInit()
        {

            // Ensures a note entry exists in the isolated storage settings, adding an empty
            // collection the first time; the list itself is read from App's _notes.
            if (!IsolatedStorageSettings.ApplicationSettings.Contains("note"))
            {
                IsolatedStorageSettings.ApplicationSettings.Add("note", new ObservableCollection<Note>());
            }

            // The LINQ query is deferred, so the list box runs the filter when it enumerates it;
            // matching is an ordinal, case-sensitive substring test.
            this.noteListBox.ItemsSource = from y in ((App)App.Current)._notes.NoteList where y.Content.Contains(_searchTxt) select y;
            // With the selection cleared, a later tap on any note, including the one opened last,
            // raises SelectionChanged again.
            this.noteListBox.SelectedIndex = -1;

            // The empty-result text shows only when the filter matched nothing.
            this.txtBlankInfo.Visibility = (this.noteListBox.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed);
        }

        private void NoteListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox list = (ListBox)sender;
            //  如果未选择项或悄然更改，则直接返回。  
            if (list.SelectedIndex == -1 || list.SelectedItem == null)
            {
                return;
            }

            // The background parameter repeats this page's color as AARRGGBB without the '#' that
            // Color.ToString() adds, matching what OnNavigatedTo parses. With a photo background
            // it sends 00FFFFFF instead, so the SolidColorBrush cast is only reached when no photo
            // is used.
            Note note = (Note)list.SelectedItem;
            //导航到“NewNote.xaml”，并且在导航URI中包含该项标识  
            //UriKind规定了指定URI是绝对URI，还是相关的。 绝对位置URI适用于要求可访问性的情况下，如书签。  
            NavigationService.Navigate(new Uri("/NewNote.xaml?id=" + note.Id + "&flag=True&background=" +
                (((App)Application.Current)._isUsePhoto ? "00FFFFFF" : ((SolidColorBrush)(LayoutRoot.Background)).Color.ToString().Replace("#", "")), UriKind.Relative));
        }

        private void MenuDeleteClick(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(
                "确定删除备忘吗？",
                "删除确认",
                MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                // The note is resolved through its list box container; if no container is
                // generated for it, nothing is removed, but the list is still rebuilt.
                if (noteListBox.ItemContainerGenerator != null)
                {
                    var item = ((MenuItem)sender).DataContext;
                    ListBoxItem element = noteListBox.ItemContainerGenerator.ContainerFromItem(
                        item) as ListBoxItem;
                    if (element != null)
                    {
                        var note = element.DataContext as Note;
                        ((App)App.Current)._notes.NoteList.Remove(note);
                    }
                }
                // Re-runs the same filter as NoteListInit, so the removed note drops out and the
                // empty-result text updates.
                this.noteListBox.ItemsSource = from x in ((App)App.Current)._notes.NoteList where x.Content.Contains(_searchTxt) select x;
                this.noteListBox.SelectedIndex = -1;
                this.txtBlankInfo.Visibility = (this.noteListBox.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        private void MenuEmailClick(object sender, RoutedEventArgs e)
        {
            if (noteListBox.ItemContainerGenerator != null)
            {

                var item = ((MenuItem)sender).DataContext;
                ListBoxItem element = noteListBox.ItemContainerGenerator.ContainerFromItem(
                    item) as ListBoxItem;
                if (element != null)
                {
                    //email to
                    EmailComposeTask task = new EmailComposeTask();
                    // The recipient is left empty for the user to fill in, and the note text
                    // becomes the body.
                    task.To = "";
                    task.Body = ((Note)element.DataContext).Content;
                    task.Show();
                }
            }
        }

        private void MenuSmsClick(object sender, RoutedEventArgs e)
        {
            if (noteListBox.ItemContainerGenerator != null)
            {
                var item = ((MenuItem)sender).DataContext;
                ListBoxItem element = noteListBox.ItemContainerGenerator.ContainerFromItem(
                    item) as ListBoxItem;
                if (element != null)
                {
                    //sms to
                    SmsComposeTask task = new SmsComposeTask();
                    // As with email, the recipient is left empty and the note text becomes the
                    // message body.
                    task.To = "";
                    task.Body = ((Note)element.DataContext).Content;
                    task.Show();
                }
            }
        }

    }
}
