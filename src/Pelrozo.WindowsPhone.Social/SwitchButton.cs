/*
 * A toggle button that stores two image sources as dependency properties; nothing here switches
 * between them by checked state, so that choice rests with whatever reads them.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Pelrozo.WindowsPhone.Social
{
    public class SwitchButton : ToggleButton
    {
        /// <summary>
        /// Null metadata means both images default to null and changing either one runs no
        /// callback.
        /// </summary>
        public static readonly DependencyProperty SwitchOnImageSourceProperty = DependencyProperty.Register("SwitchOnImageSource", typeof(ImageSource), typeof(SwitchButton), null);
        public static readonly DependencyProperty SwitchOffImageSourceProperty = DependencyProperty.Register("SwitchOffImageSource", typeof(ImageSource), typeof(SwitchButton), null);

        /// <summary>
        /// The wrappers only call GetValue and SetValue, so setting a value in code or through a
        /// binding reaches the same stored value.
        /// </summary>
        public ImageSource SwitchOnImageSource
        {
            get { return (ImageSource)GetValue(SwitchOnImageSourceProperty); }
            set { SetValue(SwitchOnImageSourceProperty, value); }
        }
        public ImageSource SwitchOffImageSource
        {
            get { return (ImageSource)GetValue(SwitchOffImageSourceProperty); }
            set { SetValue(SwitchOffImageSourceProperty, value); }
        }
    }
}
