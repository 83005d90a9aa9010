/*
 * Code-behind for a phone page whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace NoteBook
{
    public partial class BackgroundSetPage : PhoneApplicationPage
    {
        public BackgroundSetPage()
        {
            InitializeComponent();
        }
    }
}
