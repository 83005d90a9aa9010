using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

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
        }   
     
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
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
