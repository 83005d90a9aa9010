/*
 * Maps a bound bool to Visibility for the delete button: true gives Visible, and false or null
 * gives Collapsed. ConvertBack returns a bare new object, not a bool.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace NoteBook
{
    /// <summary>
    /// 删除按钮可见类型转换
    /// </summary>
    public class BtnVisibleConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
               System.Globalization.CultureInfo culture)
        {
            // The cast to bool? lets a null value fall to Collapsed instead of failing.
            return (bool?)value == true ? Visibility.Visible : Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType,
               object parameter, System.Globalization.CultureInfo culture)
        {

            return new object();
        }
    }
}
