/*
 * Code-behind for a phone page whose constructor only builds its XAML-declared layout through
 * InitializeComponent, with no handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using Pelrozo.WindowsPhone.Social;
using System.Windows.Controls.Primitives;

namespace NoteBook
{
    public partial class AccountPage : PhoneApplicationPage
    {
        public AccountPage()
        {
            InitializeComponent();
        }
    }
}
