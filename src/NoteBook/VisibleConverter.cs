/*
 * Binding converter that hides an element when a count is zero and shows it for any other int,
 * negative values included.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace NoteBook
{
    public class VisibleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; any other type throws InvalidCastException on
            // unboxing.
            int count = (int)value;
            if (count == 0)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Does not map back; it returns a new plain object whatever the input.
            return new object();
        }

        #endregion
    }
}
