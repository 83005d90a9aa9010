/*
 * Drives the main pivot page. One pivot item holds a note list bound to the App's shared
 * collection, and the other holds settings for theme color, tile display, password lock and photo
 * background. The settings controls write into the App's _tmp fields or _isUsePhoto, which App
 * persists on deactivation or close. Tapping a note and the add, search and password buttons
 * navigate to other pages, passing the current theme color in the query string. A photo picked in
 * the system chooser is loaded into the App's shared bitmap and shown as a translucent background.
 * _isPicChooseSwitch decides whether a cancelled pick turns the photo option back off.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Windows.Navigation;
using Microsoft.Phone.Tasks;
using System.Collections.Generic;
using System.Windows.Media;

namespace NoteBook
{
    public partial class MainPage : PhoneApplicationPage
    {
        //是否相册图片切换
        bool _isPicChooseSwitch = false;
        // 构造函数
        public MainPage()
        {
            // Must run first, so that listTheme and the other named controls exist before the code
            // below touches them.
            InitializeComponent();
            // Filling the theme list before SelectedIndex is set lets app._backgroundIndex select
            // an existing item.
            ThemeListInit();
            //初始化相关界面
            App app = Application.Current as App;
            if (app != null)
            {
                listTheme.SelectedIndex = app._backgroundIndex;
                tsIsTile.IsChecked = app._isDisplayInTile;
                // The password switch shows on whenever a non-empty password is stored.
                tsIsPwd.IsChecked = !string.IsNullOrEmpty(app._password);
                tsUsePic.IsChecked = app._isUsePhoto;
                //使得本界面与设置界面的状态适应
                app._tmpIsDisplayInTile = app._isDisplayInTile;
                if (app._isUsePhoto)
                {
                    // Opacity 0.7 lets 30% of whatever lies behind LayoutRoot show through the
                    // picture.
                    ImageBrush backgroundImageBrush = new ImageBrush { Opacity = 0.7, ImageSource = app._wb };
                    LayoutRoot.Background = backgroundImageBrush;
                }
            }
        }
        #region 主题列表初始化
        void ThemeListInit()
        {
            // Returns when the list already has items, so repeated calls do not rebind it.
            if (listTheme.Items.Count > 0)
            {
                return;
            }
            ThemeColors themeColor = new ThemeColors();
            listTheme.DataContext = themeColor;
            listTheme.ItemsSource = themeColor.ThemeColorList;
            listTheme.UpdateLayout();
        }
        #endregion 主题列表初始化

        #region 备忘列表初始化
        void NoteListInit()
        {
            // Creates an empty "note" entry on first use, so the key that App.UpdateTile looks up
            // is present.
            if (!IsolatedStorageSettings.ApplicationSettings.Contains("note"))
            {
                IsolatedStorageSettings.ApplicationSettings.Add("note", new ObservableCollection<Note>());
            }
            // Binds directly to the App's ObservableCollection, so notes added to or removed from
            // NoteList appear in the list.
            noteListBox.ItemsSource = ((App)Application.Current)._notes.NoteList;
            // -1 clears any leftover selection. NoteListBoxSelectionChanged returns early on -1,
            // so this does not navigate.
            noteListBox.SelectedIndex = -1;
        }
        #endregion 备忘列表初始化

        #region 主题变化改变背景颜色
        /// <summary>
        /// A photo background takes priority over the theme color. The index is recorded in
        /// _tmpBackgroundIndex either way, and SaveSetting stores it under "background".
        /// </summary>
        private void ListThemeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ThemeColor tcolor = listTheme.SelectedItem as ThemeColor;
            App app = Application.Current as App;
            if (!app._isUsePhoto && tcolor != null)
            {
                LayoutRoot.Background = tcolor.BackColor;
            }
            if (app != null)
            {
                app._tmpBackgroundIndex = listTheme.SelectedIndex;
            }
        }
        #endregion 主题变化改变背景颜色

        #region 用户反馈点击
        private void BtnFeedBackClick(object sender, RoutedEventArgs e)
        {
            // Opens the system email composer with the recipient and subject filled in. The user
            // decides whether to send.
            EmailComposeTask ect = new EmailComposeTask();
            ect.To = "feedback@contact.example";
            ect.Subject = "备忘录用户反馈";
            ect.Show();
        }
        #endregion 用户反馈点击

        #region 添加备忘录点击
        private void BtnAddClick(object sender, EventArgs e)
        {
            // The query carries a new Guid as id, flag=False, and the theme color as eight hex
            // digits. Color.ToString() gives "#AARRGGBB", so "#FF1BA1E2" becomes "FF1BA1E2" once
            // the "#" is removed.
            NavigationService.Navigate(new Uri("/NewNote.xaml?id=" + Guid.NewGuid().ToString() + "&flag=False&background="
            + (listTheme.SelectedItem as ThemeColor).BackColor.Color.ToString().Replace("#", ""), UriKind.Relative));
        }
        #endregion 添加备忘录点击

        #region 移除备忘录菜单点击
        private void MenuDeleteClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult deleteSure = MessageBox.Show("确定删除备忘吗？", "删除确认", MessageBoxButton.OKCancel);
            // Nothing is removed unless the user confirms with OK.
            if (deleteSure == MessageBoxResult.OK)
            {
                if (noteListBox.ItemContainerGenerator != null)
                {
                    // The context menu's DataContext is the note of the row it was opened on.
                    // ContainerFromItem maps that note to its ListBoxItem and gives null when the
                    // row has no generated container, in which case nothing is removed.
                    ListBoxItem item = noteListBox.ItemContainerGenerator.ContainerFromItem(((MenuItem)sender).DataContext) as ListBoxItem;
                    if (item != null)
                    {
                        ((App)Application.Current)._notes.NoteList.Remove(item.DataContext as Note);
                    }

                }
                // Rebinding and clearing the selection refresh the list after the removal without
                // starting a navigation.
                noteListBox.ItemsSource = ((App)Application.Current)._notes.NoteList;
                noteListBox.SelectedIndex = -1;
            }
        }
        #endregion 移除备忘录菜单点击

        #region 邮件备忘录菜单点击
        private void MenuEmailClick(object sender, RoutedEventArgs e)
        {
            if (noteListBox.ItemContainerGenerator != null)
            {
                // Same row lookup as for deletion. The composer opens with the note's content as
                // the body and no recipient.
                ListBoxItem item = noteListBox.ItemContainerGenerator.ContainerFromItem(((MenuItem)sender).DataContext) as ListBoxItem;
                if (item != null)
                {
                    EmailComposeTask ect = new EmailComposeTask();
                    ect.To = "";
                    ect.Body = (item.DataContext as Note).Content;
                    ect.Show();
                }
            }
        }
        #endregion 邮件备忘录菜单点击

        #region 短信备忘录菜单点击
        private void MenuSmsClick(object sender, RoutedEventArgs e)
        {
            if (noteListBox.ItemContainerGenerator != null)
            {
                // Same lookup again, this time opening the SMS composer with the note's content as
                // the body.
                ListBoxItem item = noteListBox.ItemContainerGenerator.ContainerFromItem(((MenuItem)sender).DataContext) as ListBoxItem;
                if (item != null)
                {
                    SmsComposeTask sct = new SmsComposeTask();
                    sct.To = "";
                    sct.Body = (item.DataContext as Note).Content;
                    sct.Show();
                }
            }
        }
        #endregion 短信备忘录菜单点击

        #region 页面导航后事件
        /// <summary>
        /// 导航到页面后
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Runs on every arrival at this page, including returns from the note editor, so the
            // list shows the collection as it is now.
            NoteListInit();
            // The switch states are read from App again on each arrival, not only in the
            // constructor.
            tsIsPwd.IsChecked = !string.IsNullOrEmpty(((App)Application.Current)._password);
            tsUsePic.IsChecked = ((App)Application.Current)._isUsePhoto;
            // With an "index" key in the query, the pivot moves to its second item. int.Parse
            // throws on a non-numeric value.
            if (NavigationContext.QueryString.ContainsKey("index"))
            {
                int index = int.Parse(NavigationContext.QueryString["index"]);
                myPivot.SelectedIndex = 1;
            }

            //删除相关记录，防止自动登录
            NavigationService.RemoveBackEntry();


        }
        #endregion 页面导航后事件

        #region 备忘列表选中事件
        private void NoteListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // Ignores selections cleared in code. Otherwise it opens the chosen note by its Id
            // with flag=True and the same color format as BtnAddClick.
            if (listBox.SelectedIndex == -1 || listBox.SelectedItem == null)
            {
                return;
            }

            NavigationService.Navigate(new Uri("/NewNote.xaml?id=" + ((Note)listBox.SelectedItem).Id + "&flag=True&background="
            + (listTheme.SelectedItem as ThemeColor).BackColor.Color.ToString().Replace("#", ""), UriKind.Relative));
        }
        #endregion 备忘列表选中事件

        #region 给个好评点击
        private void BtnAssessClick(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }
        #endregion 给个好评点击

        #region 磁贴显示切换
        /// <summary>
        /// Only updates _tmpIsDisplayInTile. The tile itself changes in App.UpdateTile on
        /// deactivation or close.
        /// </summary>
        private void ToggleSwitchClick(object sender, RoutedEventArgs e)
        {
            bool? b = ((ToggleSwitch)sender).IsChecked;
            if (b != null)
            {
                ((App)Application.Current)._tmpIsDisplayInTile = b.Value;
            }

        }
        #endregion 磁贴显示切换

        #region 密码锁切换

        private void TsIsPwdClick(object sender, RoutedEventArgs e)
        {
            var isChecked = ((ToggleSwitch)sender).IsChecked;

            // IsChecked already holds the new state. Switching off goes to Login.xaml?flag=1,
            // which App redirects to MainPage when no password is stored. Switching on goes to
            // PwdManage with isEdit=false.
            NavigationService.Navigate(isChecked == false ? new Uri("/Login.xaml?flag=1", UriKind.Relative)
                : new Uri("/PwdManage.xaml?isEdit=false&background=" + (this.listTheme.SelectedItem as ThemeColor).BackColor.Color.ToString().Replace("#", "")
                , UriKind.Relative));
        }
        #endregion 密码锁切换

        #region 修改密码点击
        private void BtnChangePwdClick(object sender, RoutedEventArgs e)
        {
            // The same password page with isEdit=true, passing the theme color in the same hex
            // format.
            NavigationService.Navigate(new Uri("/PwdManage.xaml?isEdit=true&background=" + (this.listTheme.SelectedItem as ThemeColor).BackColor.Color.ToString().Replace("#", "")
                , UriKind.Relative));
        }
        #endregion 修改密码点击

        #region 查找按钮点击
        private void BtnSearchClick(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SearchPage.xaml?&background="
           + (listTheme.SelectedItem as ThemeColor).BackColor.Color.ToString().Replace("#", ""), UriKind.Relative));
        }
        #endregion 查找按钮点击

        #region 隐藏程序栏
        private void ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            this.ApplicationBar.IsVisible = true;
        }

        /// <summary>
        /// Hides the application bar while a context menu is open. ContextMenuClosed shows it
        /// again.
        /// </summary>
        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            this.ApplicationBar.IsVisible = false;
        }
        #endregion 隐藏程序栏

        #region 选择照片
        void DoChoosePhoto()
        {

            PhotoChooserTask photoChooserTask = new PhotoChooserTask();
            photoChooserTask.ShowCamera = true;//显示Camera
            // Asks for a 480-wide by 800-tall picture and offers the camera as a source.
            photoChooserTask.PixelHeight = 800;//添加的图片要求的大小
            photoChooserTask.PixelWidth = 480;
            // The handler is attached before Show, so PhotoChooserTaskCompleted receives the
            // result.
            photoChooserTask.Completed += new EventHandler<PhotoResult>(PhotoChooserTaskCompleted);
            try
            {
                photoChooserTask.Show();
            }
            catch (Exception ex)
            {
                // A failure to open the chooser is shown as the exception text.
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion 选择照片

        #region 照片选中事件
        /// <summary>
        /// Handles three outcomes: an error, a picked photo (TaskResult.OK), or anything else, such
        /// as a cancel.
        /// </summary>
        void PhotoChooserTaskCompleted(object sender, PhotoResult e)
        {
            //选择图片出现错误
            if (e.Error != null)
            {
                //选择图片出现错误，重置系统的设定
                if (_isPicChooseSwitch)
                {
                    ((App)Application.Current)._isUsePhoto = false;
                }
                //弹出提示窗口
                if (e.Error is System.InvalidOperationException)
                {
                    // Shown only for InvalidOperationException. Other errors return without a
                    // message after the reset above.
                    MessageBox.Show("图片库打开失败，请确认已断开与Zune的连接", "提示", MessageBoxButton.OK);
                }
                return;
            }
            if (e.TaskResult == TaskResult.OK)
            {
                //设置界面背景图片
                ((App)Application.Current)._wb.SetSource(e.ChosenPhoto);
                // The brush points at the shared _wb, so the bitmap on screen is the one
                // App.SaveSetting writes to storage.
                ImageBrush backgroundImageBrush = new ImageBrush { Opacity = 0.7, ImageSource = ((App)Application.Current)._wb };
                LayoutRoot.Background = backgroundImageBrush;

                ((App)Application.Current)._isUsePhoto = true;
            }
            else
            {
                //没选中图片，重置系统的设定
                if (_isPicChooseSwitch)
                {
                    ((App)Application.Current)._isUsePhoto = false;
                }
            }

        }
        #endregion 照片选中事件

        #region 设置中的相册选择点击
        private void BtnSelectPicClick(object sender, RoutedEventArgs e)
        {
            // Launched from the settings button, so a cancelled or failed pick keeps _isUsePhoto
            // as it was.
            _isPicChooseSwitch = false;
            DoChoosePhoto();
        }
        #endregion 设置中的相册选择点击

        #region 添加当前页面背景切换
        private void TsUsePicClick(object sender, RoutedEventArgs e)
        {
            ToggleSwitch tSwitch = sender as ToggleSwitch;
            App app = Application.Current as App;
            if (tSwitch.IsChecked == true)
            {
                // Launched from the switch, so a cancelled or failed pick sets _isUsePhoto back to
                // false.
                _isPicChooseSwitch = true;
                DoChoosePhoto();
            }
            else
            {
                // Switching off drops the photo and restores the selected theme color, if there is
                // one.
                app._isUsePhoto = false;
                ThemeColor tcolor = listTheme.SelectedItem as ThemeColor;
                if (tcolor != null)
                {
                    LayoutRoot.Background = tcolor.BackColor;
                }
            }
        } 
        #endregion
    }
}
