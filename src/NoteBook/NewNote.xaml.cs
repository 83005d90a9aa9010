/*
 * Edits one note, picked by the id query parameter, in the note list held by the App object.
 * OnNavigatedTo reads the parameters and fills the text box. Save writes the text back as a new or
 * updated note, and Delete removes the note after a confirmation; both then go back. GetBackground
 * is also used by PwdManage, so both pages get the same background.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NoteBook
{
    public partial class NewNote : PhoneApplicationPage
    {
        //备忘编号
        private string _id;
        //是否编辑已有备忘
        private bool _flag;

        public NewNote()
        {
            InitializeComponent();
        }

        #region 页面背景
        /// <summary>
        /// 导航参数 background (AARRGGBB) 的颜色，使用相册图时为图片
        /// </summary>
        internal static Brush GetBackground(NavigationContext context)
        {
            App app = (App)Application.Current;
            // With the photo background on, the query string is never read and the picture is
            // drawn at 70% opacity.
            if (app._isUsePhoto)
            {
                return new ImageBrush { Opacity = 0.7, ImageSource = app._wb };
            }
            // The parameter is parsed as hexadecimal AARRGGBB; for example 88FF5675 gives alpha
            // 0x88, red 0xFF, green 0x56 and blue 0x75, each cut to one byte by the casts.
            uint color = Convert.ToUInt32(context.QueryString["background"], 16);
            return new SolidColorBrush(Color.FromArgb((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color));
        }
        #endregion 页面背景

        #region 页面导航后事件
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            LayoutRoot.Background = GetBackground(NavigationContext);
            _id = NavigationContext.QueryString["id"];
            _flag = bool.Parse(NavigationContext.QueryString["flag"]);
            DataContext = _flag;
            Note note = ((App)Application.Current)._notes.NoteList.FirstOrDefault(p => p.Id == _id);
            // Text is filled only on a fresh navigation, so coming back to the page
            // (NavigationMode.Back) keeps what the user had typed.
            if (e.NavigationMode == NavigationMode.New && note != null)
            {
                txtContent.Text = note.Content;
            }
            base.OnNavigatedTo(e);
        }
        #endregion 页面导航后事件

        #region 保存点击
        private void BtnSaveClick(object sender, EventArgs e)
        {
            App app = (App)Application.Current;
            // Blank or whitespace-only text saves nothing, but the page still goes back, so an
            // empty new note is dropped.
            if (!String.IsNullOrWhiteSpace(txtContent.Text))
            {
                Note note = app._notes.NoteList.FirstOrDefault(p => p.Id == _id);
                if (note == null)
                {
                    //新备忘放在最前
                    app._notes.NoteList.Insert(0, new Note { Id = _id, Content = txtContent.Text, Time = DateTime.Now });
                }
                else
                {
                    note.Content = txtContent.Text;
                    note.Time = DateTime.Now;
                }
            }
            NavigationService.GoBack();
        }
        #endregion 保存点击

        #region 删除点击
        private void BtnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确定删除备忘吗？", "删除确认", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                App app = (App)Application.Current;
                app._notes.NoteList.Remove(app._notes.NoteList.FirstOrDefault(p => p.Id == _id));
                NavigationService.GoBack();
            }
        }
        #endregion 删除点击
    }
}
