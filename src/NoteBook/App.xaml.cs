/*
 * Holds the notebook's app-wide state in public fields that the pages read and write, and moves
 * that state between memory and isolated storage over the app's lifecycle. Launching and Activated
 * call LoadSetting, which fills the live fields and their _tmp copies from IsolatedStorageSettings
 * and loads the saved background picture into _wb. Deactivated and Closing call SaveSetting and
 * then UpdateTile. SaveSetting persists the _tmp values, the note list and the picture, and
 * UpdateTile rebuilds the back of the start tile from the note list it just saved. A navigation
 * guard on the root frame also sends requests for Login.xaml to MainPage when no password is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.ObjectModel;

namespace NoteBook
{
    public partial class App : Application
    {
        #region 全局参数
        /// <summary>
        /// Isolated-storage file that holds the user's background picture. LoadSetting reads it
        /// into _wb if it exists, and SaveSetting deletes it and writes it again from _wb on every
        /// deactivation or close.
        /// </summary>
        const string fileName = "myImage.jpg";
        //背景颜色索引
        public int _backgroundIndex = 0;
        //是否磁贴上显示
        public bool _isDisplayInTile = false;
        //是否开启密码锁
        public string _password = null;
        //背景颜色临时索引
        public int _tmpBackgroundIndex = 0;
        //磁贴显示
        public bool _tmpIsDisplayInTile = false;
        //密码锁
        public string _tmpPassword = null;
        //安全问题
        public KeyValuePair<int, string> _pwdQuestion = new KeyValuePair<int, string>();
        //安全问题答案
        public string _pwdAnswer;

        //安全问题临时值
        public KeyValuePair<int, string> _tmpPwdQuestion = new KeyValuePair<int, string>();
        //安全问题答案临时值
        public string _tmpPwdAnswer;
        //是否使用相册图
        public bool _isUsePhoto = false;

        //备忘录数据列表
        public Notes _notes = new Notes();

        //用户选择图片变量
        public WriteableBitmap _wb = new WriteableBitmap(800, 480);

        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            // 全局异常处理.
            UnhandledException += Application_UnhandledException;

            // 标准 Silverlight 初始化
            InitializeComponent();

            // 手机特定的初始化
            InitializePhoneApplication();

            // 显示当前图形分析跟踪配置文件.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 显示当前所处的帧速率
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 程序空闲侦测在断点调试和图形分析期间被禁用
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }
        #endregion 构造函数


        #region 程序事件处理
        /// <summary>
        /// 启动引例
        /// 当应用程序到达时后执行(用户启动应用程序而不是结束应用程序)
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // On a fresh launch, pulls every stored setting, the note list and the picture into
            // the fields above before any page reads them.
            LoadSetting();
        }
        /// <summary>
        /// 激活程序
        /// 当应用程序被激活时执行(用户先启动应用程序,离开,然后再返回到应用程序)
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // On a return from the background, reloads the same values, so the fields match what
            // SaveSetting wrote at deactivation.
            LoadSetting();
        }
        /// <summary>
        /// 停用程序
        /// 当用户离开一个应用程序时执行
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // SaveSetting must come first. UpdateTile reads the note list back from
            // IsolatedStorageSettings rather than from _notes, so this order makes the tile show
            // the list just saved.
            SaveSetting();
            UpdateTile();
        }
        /// <summary>
        /// 关闭程序
        /// 用户关闭应用程序时执行活动页中导航
        /// </summary>
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Same save-then-tile order as on deactivation, used on a normal exit.
            SaveSetting();
            UpdateTile();
        }
        #endregion 程序事件处理


        #region 导航失败处理
        /// <summary>
        /// 若导航到页面失败,调用处理程序.
        /// </summary>
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // 导航失败;中断
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 导航失败,中断正在调试器程序控制.
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion 导航失败处理


        #region 程序未控制异常
        /// <summary>
        /// 程序未控制异常处理
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Only breaks into an attached debugger. e.Handled is not set, so the exception is not
            // marked as handled.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                //未处理的异常;中断正在进入调试器...
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion 程序未控制异常

        #region 手机程序页面初始化
        /// <summary>
        /// Set by InitializePhoneApplication. A second call then returns without creating another
        /// frame or adding its handlers twice.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        /// <summary>
        /// Avoid double-initialization
        /// 避免双重初始化
        /// </summary>
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // 创建框架创建页面导航
            RootFrame = new PhoneApplicationFrame();
            // 处理导航完成事件.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 如果导航到 RootFrame 失败,处理导航失败
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            //导航事件方法
            RootFrame.Navigating += new NavigatingCancelEventHandler(RootFrame_Navigating);

            // 确保不会再次初始化.
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// 程序根视图框架
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// 做任何的最终布局程序的初始化
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            //设定根视图是可视的
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            //删除程序加载事件 - 因为它会等到加载完成才做相应的处理
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        /// <summary>
        /// Runs before each navigation of the root frame and decides whether the lock page may be
        /// shown.
        /// </summary>
        void RootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // The match is a substring test on the whole URI, so "/Login.xaml?flag=1" from
            // MainPage's password switch is caught as well. A null or empty _password means there
            // is nothing to unlock.
            if (e.Uri.ToString().Contains("Login.xaml") && String.IsNullOrEmpty(_password))
            {
                // Cancels the request to the login page before substituting the main page.
                e.Cancel = true;
                Uri uri = new Uri("/MainPage.xaml", UriKind.Relative);
                // A new Navigate is not started inside the Navigating handler. BeginInvoke queues
                // it on the dispatcher, so it runs after this cancelled navigation has returned.
                RootFrame.Dispatcher.BeginInvoke(() => RootFrame.Navigate(uri));
            }
        }
        #endregion 手机程序页面初始化

        #region 加载引用设置
        /// <summary>
        /// When a key is missing, each TryGetValue writes the type's default into its out field. On
        /// first run, the index is therefore 0, the flags are false, the strings are null and the
        /// questions are empty pairs.
        /// </summary>
        void LoadSetting()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Only the live index is loaded here. SaveSetting stores _tmpBackgroundIndex, which
            // MainPage sets from its theme list selection.
            settings.TryGetValue<int>("background", out _backgroundIndex);
            settings.TryGetValue<bool>("isTile", out _isDisplayInTile);
            settings.TryGetValue<String>("password", out _password);
            // The password goes into both the live and the _tmp field. SaveSetting therefore
            // writes the stored password back unchanged unless _tmpPassword has been altered.
            settings.TryGetValue<String>("password", out _tmpPassword);
            settings.TryGetValue<KeyValuePair<int, string>>("question", out _pwdQuestion);
            settings.TryGetValue<string>("answer", out _pwdAnswer);

            // The _tmp question and answer also start as copies of the stored pair, for the same
            // reason as the password.
            settings.TryGetValue<KeyValuePair<int, string>>("question", out _tmpPwdQuestion);
            settings.TryGetValue<string>("answer", out _tmpPwdAnswer);
            settings.TryGetValue<bool>("isUsePhoto", out _isUsePhoto);

            ObservableCollection<Note> noteList;
            // A missing "note" key leaves noteList null. The check below then replaces _notes with
            // a new Notes object rather than keeping one whose list is null.
            settings.TryGetValue<ObservableCollection<Note>>("note", out noteList);
            _notes.NoteList = noteList;
            if (_notes.NoteList == null)
            {
                _notes = new Notes();
            }
            //加载图片
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            // With no saved file, _wb keeps the 800x480 buffer from its field initializer.
            if (userStore.FileExists(fileName))
            {
                using (IsolatedStorageFileStream isfs = userStore.OpenFile(fileName, FileMode.Open, FileAccess.Read))
                {
                    // Decodes the stored JPEG into the shared _wb, which MainPage uses as the
                    // source of its background brush.
                    _wb.SetSource(isfs);
                }
            }
        }
        #endregion 加载引用设置

        #region 保存界面设置
        /// <summary>
        /// Stores the _tmp values, not the live ones, so the choices made on the settings screens
        /// are what persist. _notes.NoteList and _isUsePhoto have no _tmp copy and are written
        /// directly.
        /// </summary>
        void SaveSetting()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings["background"] = _tmpBackgroundIndex;
            settings["isTile"] = _tmpIsDisplayInTile;
            settings["password"] = _tmpPassword;
            settings["question"] = _tmpPwdQuestion;
            settings["answer"] = _tmpPwdAnswer;
            settings["note"] = _notes.NoteList;
            settings["isUsePhoto"] = _isUsePhoto;

            // Commits the dictionary to isolated storage, so UpdateTile and a later LoadSetting
            // see these values.
            settings.Save();
            //保存图片
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (userStore.FileExists(fileName))
            {
                // Removes the old file so that the new JPEG fully replaces it.
                userStore.DeleteFile(fileName);
            }
            IsolatedStorageFileStream isoFileStream = userStore.CreateFile(fileName);
            // Encodes _wb at its own pixel size with orientation 0 and quality 85. This also runs
            // when no photo was ever chosen, so the initial 800x480 buffer is written then.
            this._wb.SaveJpeg(isoFileStream, this._wb.PixelWidth, this._wb.PixelHeight, 0, 85);
            // Closing the stream releases the file before the next LoadSetting opens it.
            isoFileStream.Close();


        }
        #endregion 保存界面设置

        #region 更新磁贴显示
        /// <summary>
        /// Reads the notes from the settings store, or an empty collection if "note" is absent. The
        /// counts below therefore reflect what SaveSetting just stored.
        /// </summary>
        void UpdateTile()
        {
            ObservableCollection<Note> noteList = IsolatedStorageSettings.ApplicationSettings.Contains("note") ?
                IsolatedStorageSettings.ApplicationSettings["note"] as ObservableCollection<Note> : new ObservableCollection<Note>();
            // Follows the _tmp tile choice from MainPage's tile switch, which the MainPage
            // constructor first copies from the stored value.
            if (_tmpIsDisplayInTile)
            {


                // First() takes the first entry of ActiveTiles, which is used as the app's tile
                // here.
                ShellTile appTile = ShellTile.ActiveTiles.First();
                if (appTile != null)
                {
                    // Example: with 5 notes, 2 of them timed after today's midnight, BackTitle is
                    // "总计:5  最近:2". BackContent is the content of noteList[0] when no password is
                    // set, a locked placeholder when a password is set, and "暂无内容" when the list
                    // is empty.
                    StandardTileData data = new StandardTileData
                    {
                        BackTitle = string.Format("总计:{0}  最近:{1}", noteList.Count, noteList.Count(p => p.Time > DateTime.Today)),
                        BackContent = string.IsNullOrEmpty(_tmpPassword) ? (noteList.Count > 0 ? noteList[0].Content : "暂无内容") : (noteList.Count > 0 ? "(内容已加密)" : "暂无内容")

                    };

                    appTile.Update(data);
                }

            }
            else
            {
                // With tile display off, the same tile is still updated, so that text written
                // earlier is removed.
                ShellTile appTile = ShellTile.ActiveTiles.First();
                if (appTile != null)
                {
                    // Empty strings clear the back title and back content set by an earlier
                    // update.
                    StandardTileData data = new StandardTileData
                    {
                        BackTitle = "",
                        BackContent = ""
                    };

                    appTile.Update(data);
                }
            }
        }
        #endregion 更新磁贴显示
    }
}
