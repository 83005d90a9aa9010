/*
 * Provides a fixed palette of named, semi-transparent brushes: ThemeColor pairs a SolidColorBrush
 * with a display name, and ThemeColors fills an ObservableCollection with five such entries when
 * constructed.
 */
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace NoteBook
{
    public class ThemeColor
    {
        public string ColorName { get; set; }
        public SolidColorBrush BackColor { get; set; }

        /// <summary>
        /// Leaves both BackColor and ColorName null.
        /// </summary>
        public ThemeColor(){}

        public ThemeColor(SolidColorBrush color, string colorName)
        {
            this.BackColor = color;
            this.ColorName = colorName;
        }
    }


    public class ThemeColors
    {
        public ObservableCollection<ThemeColor> ThemeColorList;
        public ThemeColors()
        {
            ObservableCollection<ThemeColor> t = new ObservableCollection<ThemeColor>();
            // Alpha 136 out of 255 makes each brush about 53% opaque, so content behind it shows
            // through.
            t.Add(new ThemeColor(new SolidColorBrush(Color.FromArgb(136, 209, 210,212)), "灰色"));
            t.Add(new ThemeColor(new SolidColorBrush(Color.FromArgb(136, 140,197, 64)), "绿色"));
            t.Add(new ThemeColor(new SolidColorBrush(Color.FromArgb(136, 255,86,117)), "粉色"));
            t.Add(new ThemeColor(new SolidColorBrush(Color.FromArgb(136, 255,255,153)), "黄色"));
            t.Add(new ThemeColor(new SolidColorBrush(Color.FromArgb(136, 0, 167, 197)), "蓝色"));
            this.ThemeColorList = t;
        }
    }
}
