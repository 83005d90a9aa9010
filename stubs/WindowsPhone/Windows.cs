// Stand-in for Silverlight's System.Windows on Windows Phone 7: the types and members NoteBook uses.
// Nothing is drawn; elements keep their values and the host (Phone.cs) prints them as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Keeps element values, names and one-way bindings in memory. Setting a DataContext refreshes
    /// the bindings of that element and of every element below it through Kids. Dispatcher runs
    /// queued actions only when the host calls Run, and storyboards switch values at once. Nothing
    /// is laid out or drawn.
    /// </summary>
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }
    public class ResourceDictionary : Dictionary<object, object> { }
    public class PropertyMetadata { internal object Default; public PropertyMetadata(object defaultValue) { Default = defaultValue; } }

    public class DependencyProperty
    {
        internal object Default;
        public static DependencyProperty Register(string name, Type type, Type owner, PropertyMetadata metadata)
            => new DependencyProperty { Default = metadata?.Default };
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new();
        internal Dictionary<string, object> Names;
        public Dispatcher Dispatcher => Deployment.Current.Dispatcher;
        public object GetValue(DependencyProperty p) => _values.TryGetValue(p, out var v) ? v : p.Default;
        /// <summary>
        /// Values are stored without any type check, whereas Silverlight's SetValue rejects a value
        /// of the wrong type.
        /// </summary>
        public void SetValue(DependencyProperty p, object value) => _values[p] = value;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        object _dataContext;
        bool _hasDataContext;
        internal List<(PropertyInfo Property, string Path, Data.IValueConverter Converter)> Bindings = new();
        public string Name { get; set; }
        public object Tag { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public ResourceDictionary Resources { get; } = new();
        public event RoutedEventHandler Loaded;
        public object FindName(string name) => Names != null && Names.TryGetValue(name, out var o) ? o : null;
        public void UpdateLayout() { }
        internal virtual IEnumerable<FrameworkElement> Kids => Enumerable.Empty<FrameworkElement>();
        internal virtual string Show() => null;

        public object DataContext
        {
            get => _hasDataContext ? _dataContext : Parent?.DataContext;
            set { _dataContext = value; _hasDataContext = true; Refresh(this); }
        }

        // one-way {Binding}: evaluated again whenever a DataContext above changes
        static void Refresh(FrameworkElement e)
        {
            var dc = e.DataContext;
            foreach (var (p, path, converter) in e.Bindings)
            {
                if (dc == null) continue;
                var v = path == "" ? dc : dc.GetType().GetProperty(path).GetValue(dc);
                if (converter != null) v = converter.Convert(v, p.PropertyType, null, null);
                p.SetValue(e, p.PropertyType == typeof(string) ? v?.ToString() : v);
            }
            foreach (var k in e.Kids.ToList()) Refresh(k);
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new();
        public Dispatcher Dispatcher { get; } = new();
    }

    public class SilverlightHost
    {
        public SilverlightHost Settings => this;
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Application
    {
        public static Application Current { get; private set; }
        public Application() { Current = this; }
        public ResourceDictionary Resources { get; } = new();
        public List<object> ApplicationLifetimeObjects { get; } = new();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            var xaml = XDocument.Load(Assembly.Load(parts[0]).GetManifestResourceStream(parts[1])).Root;
            new Xaml { Root = component }.Build(xaml, component);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string text) => Show(text, "", MessageBoxButton.OK);
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            WindowsPhone.Phone.Output($"MessageBox {caption}: {text}" + (button == MessageBoxButton.OK ? "" : " [ok/cancel]"));
            return button == MessageBoxButton.OK || WindowsPhone.Phone.Input()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        static readonly Queue<Action> Queue = new();
        /// <summary>
        /// Returns nothing, rather than the DispatcherOperation that Silverlight gives, and the
        /// action waits in one queue shared by every Dispatcher until Run drains it.
        /// </summary>
        public void BeginInvoke(Action a) { lock (Queue) { Queue.Enqueue(a); System.Threading.Monitor.PulseAll(Queue); } }

        internal static void Run(int waitMilliseconds = 0)
        {
            lock (Queue) if (Queue.Count == 0 && waitMilliseconds > 0) System.Threading.Monitor.Wait(Queue, waitMilliseconds);
            while (true)
            {
                Action a;
                lock (Queue) { if (Queue.Count == 0) return; a = Queue.Dequeue(); }
                a();
            }
        }

        internal static void Clear() { lock (Queue) Queue.Clear(); }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Input
{
    public enum Key { None, Enter }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public class KeyEventArgs : RoutedEventArgs { public Key Key { get; set; } }
}

namespace System.Windows.Ink { public class Stroke { } }
namespace System.Windows.Resources { public class StreamResourceInfo { } }

namespace System.Windows.Media
{
    public class ImageSource { }
    public class Brush { public double Opacity { get; set; } = 1; }
    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public override string ToString() => $"photo ({(ImageSource as Imaging.BitmapSource)?.Bytes.Length} bytes)";
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";

        // XAML's "#AARRGGBB" and "Transparent"
        internal static Color Parse(string s)
        {
            if (s == "Transparent") return FromArgb(0, 255, 255, 255);
            var v = Convert.ToUInt32(s.TrimStart('#'), 16);
            return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal byte[] Bytes = new byte[0];
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
        public void SetSource(IO.Stream source) { var m = new IO.MemoryStream(); source.CopyTo(m); Bytes = m.ToArray(); }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int width, int height) { PixelWidth = width; PixelHeight = height; }
        /// <summary>
        /// Writes the stored bytes as they are, ignoring size, orientation and quality, whereas the
        /// phone encodes the bitmap's pixels as JPEG.
        /// </summary>
        public void SaveJpeg(IO.Stream target, int width, int height, int orientation, int quality) => target.Write(Bytes);
    }
}

namespace System.Windows.Media.Animation
{
    public class DiscreteObjectKeyFrame { public object Value { get; set; } }

    public class ObjectAnimationUsingKeyFrames
    {
        public string TargetName { get; set; }
        public string TargetProperty { get; set; }
        public List<DiscreteObjectKeyFrame> KeyFrames { get; } = new();
    }

    public class Storyboard : DependencyObject
    {
        readonly List<(object, PropertyInfo, object)> _saved = new();
        public List<ObjectAnimationUsingKeyFrames> Children { get; } = new();

        public void Begin()
        {
            // Each target jumps at once to its last key frame and key times are ignored, whereas
            // the phone changes the value as each key time is reached.
            foreach (var a in Children)
            {
                var target = Names[a.TargetName];
                var p = target.GetType().GetProperty(a.TargetProperty);
                _saved.Add((target, p, p.GetValue(target)));
                p.SetValue(target, a.KeyFrames.Last().Value);
            }
        }

        public void Stop()
        {
            foreach (var (target, p, v) in _saved) p.SetValue(target, v);
            _saved.Clear();
        }
    }
}
