/*
 * Makes sure the user is signed in to Weibo before posting, then moves to the send page and drops
 * itself from the back stack. If already signed in it skips straight ahead; otherwise it hosts a
 * LoginControl and continues when that control reports completion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Pelrozo.WindowsPhone.Social;
using Pelrozo.WindowsPhone.Social.Weibo;

namespace NoteBook
{
    public partial class SocialLoginPage : PhoneApplicationPage
    {       
        bool _isClearBackStack;
        public SocialLoginPage()
        {
            InitializeComponent();
            LoadLoginControl();
        }        

        private void LoadLoginControl()
        {
            if (WeiboClient.IsLogin)
            {
                // Deferred because the constructor runs before the page has a NavigationService to
                // navigate with.
                Dispatcher.BeginInvoke(GoToSend);
                return;
            }
            LoginControl loginControl = new LoginControl();
            loginControl.LoginCompleted += (sender, e) => GoToSend();
            LayoutRoot.Children.Add(loginControl);
        }

        private void GoToSend()
        {
            _isClearBackStack = true;
            NavigationService.Navigate(new Uri("/SocialSendPage.xaml", UriKind.Relative));
        }   
     
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Removal is queued to run after this navigation completes, when this page is the
            // newest back entry, so Back from the send page skips it.
            if (this._isClearBackStack && this.NavigationService.CanGoBack)
            {
                Deployment.Current.Dispatcher.BeginInvoke(
                () =>
                {
                    this.NavigationService.RemoveBackEntry();
                });
            }
            base.OnNavigatedFrom(e);
        }
    }
}
