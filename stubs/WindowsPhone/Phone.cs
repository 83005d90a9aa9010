// Stand-in for the Windows Phone 7 SDK's phone parts (Microsoft.Phone: frame, pages, shell, tasks; the phone
// toolkit's ToggleSwitch and ContextMenu; Coding4Fun's InputPrompt; IsolatedStorageSettings). Nothing is drawn;
// launchers and choosers hand over to the host (Host.cs), which prints them and reads the user's answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml;
using System.Xml.Linq;
using Host = WindowsPhone.Phone;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Navigates between pages built from the XAML embedded at a URI's path, keeping earlier pages
    /// on a back stack and raising Navigating, Navigated and NavigationFailed around each step. The
    /// photo chooser and InputPrompt ask the user through the host from the Dispatcher queue, while
    /// other tasks are handed to Host.Launch. Settings are kept as DataContractSerializer XML in
    /// one isolated-storage file, each value stored with its type name so it can be read back.
    /// </summary>
    public enum NavigationMode { New, Back }
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
    public class NavigationEventArgs : EventArgs { public Uri Uri { get; internal set; } public NavigationMode NavigationMode { get; internal set; } }
    public class NavigatingCancelEventArgs : NavigationEventArgs { public bool Cancel { get; set; } }
    public class NavigationFailedEventArgs : NavigationEventArgs { }
    public class JournalEntry { }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
        internal NavigationContext(string query)
        {
            foreach (var p in query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
                QueryString[p[0]] = Uri.UnescapeDataString(p.Length > 1 ? p[1] : "");
        }
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { _frame = frame; }
        public bool CanGoBack => _frame.CanGoBack;
        public bool Navigate(Uri source) => _frame.Navigate(source);
        public void GoBack() => _frame.GoBack();
        public JournalEntry RemoveBackEntry() => _frame.RemoveBackEntry();
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal Uri Uri;
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public Shell.ApplicationBar ApplicationBar { get; set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly List<PhoneApplicationPage> _backStack = new();
        public PhoneApplicationFrame() { Host.Frame = this; }
        public event NavigatingCancelEventHandler Navigating;
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        public bool CanGoBack => _backStack.Count > 0;

        // the page is the one whose XAML sits at the URI's path in the application's assembly (its x:Class)
        public bool Navigate(Uri source)
        {
            // Navigation here finishes before Navigate returns, with the new page shown and its
            // events raised, whereas on the phone Navigate only starts navigation and the events
            // follow asynchronously.
            if (!Allowed(source, NavigationMode.New)) return false;
            var parts = source.OriginalString.Split('?', 2);
            var assembly = Application.Current.GetType().Assembly;
            var xaml = assembly.GetManifestResourceStream(parts[0].TrimStart('/'));
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs { Uri = source });
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(XDocument.Load(xaml).Root.Attribute(Xaml.X + "Class").Value));
            page.Uri = source;
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
            Show(page, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            var page = _backStack[^1];
            if (!Allowed(page.Uri, NavigationMode.Back)) return;
            _backStack.RemoveAt(_backStack.Count - 1);
            Show(page, NavigationMode.Back);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (_backStack.Count == 0) return null;
            _backStack.RemoveAt(_backStack.Count - 1);
            // The entry returned is empty, without the Source the phone's JournalEntry gives for
            // the removed page.
            return new JournalEntry();
        }

        bool Allowed(Uri uri, NavigationMode mode)
        {
            var e = new NavigatingCancelEventArgs { Uri = uri, NavigationMode = mode };
            Navigating?.Invoke(this, e);
            return !e.Cancel;
        }

        void Show(PhoneApplicationPage page, NavigationMode mode)
        {
            var e = new NavigationEventArgs { Uri = page.Uri, NavigationMode = mode };
            if (Content is PhoneApplicationPage old)
            {
                old.OnNavigatedFrom(e);
                if (mode == NavigationMode.New) _backStack.Add(old);
            }
            Content = page;
            page.NavigationService = new NavigationService(this);
            Navigated?.Invoke(this, e);
            page.OnNavigatedTo(e);
        }
    }

    public class Pivot : Selector { public Pivot() { SelectedIndex = 0; } }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
        internal override string Show() => $"{Header}";
    }

    public class ToggleSwitch : ToggleButton
    {
        public object Header { get; set; }
        internal override string Show() => $"{Header} {(IsChecked == true ? "on" : "off")}";
    }

    public class MenuItem : ButtonBase { public object Header { get; set; } }

    public class ContextMenu : ItemsControl
    {
        public event RoutedEventHandler Opened;
        public event RoutedEventHandler Closed;
        internal void Open() => Opened?.Invoke(this, new RoutedEventArgs());
        internal void Close() => Closed?.Invoke(this, new RoutedEventArgs());
    }

    public static class ContextMenuService
    {
        static readonly DependencyProperty ContextMenuProperty = DependencyProperty.Register("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), null);
        public static ContextMenu GetContextMenu(DependencyObject element) => (ContextMenu)element.GetValue(ContextMenuProperty);
        public static void SetContextMenu(DependencyObject element, ContextMenu menu)
        {
            element.SetValue(ContextMenuProperty, menu);
            menu.Parent = element as FrameworkElement;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public PhoneApplicationService() { Current = this; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void Activate() => Activated?.Invoke(this, new ActivatedEventArgs());
        internal void Deactivate() => Deactivated?.Invoke(this, new DeactivatedEventArgs());
        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public List<object> Buttons { get; } = new();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void OnClick() { if (IsEnabled) Click?.Invoke(this, EventArgs.Empty); }
    }

    public class StandardTileData
    {
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    public class ShellTile
    {
        /// <summary>
        /// There is always exactly one tile, and Update only stores the data, which nothing here
        /// displays.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles { get; } = new[] { new ShellTile() };
        internal StandardTileData Data;
        public void Update(StandardTileData data) => Data = data;
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }
    public class TaskEventArgs : EventArgs { public TaskResult TaskResult { get; internal set; } public Exception Error { get; internal set; } }
    public class PhotoResult : TaskEventArgs { public System.IO.Stream ChosenPhoto { get; internal set; } }

    public class EmailComposeTask
    {
        public string To, Subject, Body;
        public void Show() => Host.Launch($"email to={To} subject={Subject} body={Body}");
    }

    public class SmsComposeTask
    {
        public string To, Body;
        public void Show() => Host.Launch($"sms to={To} body={Body}");
    }

    public class MarketplaceReviewTask { public void Show() => Host.Launch("marketplace review"); }

    public class PhotoChooserTask
    {
        public bool ShowCamera;
        public int PixelHeight, PixelWidth;
        public event EventHandler<PhotoResult> Completed;

        // the user answers "ok PATH-TO-IMAGE" or "cancel"
        public void Show() => Deployment.Current.Dispatcher.BeginInvoke(() =>
        {
            // ShowCamera, PixelWidth and PixelHeight are not used, so the chosen file comes back
            // uncropped and no camera is offered, whereas the phone offers the camera when
            // ShowCamera is set and crops to the given size.
            var result = new PhotoResult { TaskResult = TaskResult.Cancel };
            Host.Away(() =>
            {
                Host.Output("photo chooser [ok PATH/cancel]");
                var answer = (Host.Input() ?? "").Trim().Split(' ', 2);
                if (answer[0] != "ok") return;
                try { result.ChosenPhoto = System.IO.File.OpenRead(answer[1]); result.TaskResult = TaskResult.OK; }
                catch (Exception ex) { result.Error = ex; }
            }, () => Completed?.Invoke(this, result));
        });
    }
}

namespace Coding4Fun.Phone.Controls.Data { public enum PopUpResult { Cancelled, Ok } }

namespace Coding4Fun.Phone.Controls
{
    using Coding4Fun.Phone.Controls.Data;

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; internal set; }
        public TPopUpResult PopUpResult { get; internal set; }
    }

    public class InputPrompt
    {
        public Brush Overlay, Background;
        public string Title, Message;
        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        // the user answers "ok TEXT" or "cancel"
        public void Show() => Deployment.Current.Dispatcher.BeginInvoke(() =>
        {
            // Overlay and Background are ignored, since nothing is drawn.
            Host.Output($"InputPrompt {Title}: {Message} [ok TEXT/cancel]");
            var answer = (Host.Input() ?? "").Trim().Split(' ', 2);
            Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult>
            { Result = answer.Length > 1 ? answer[1] : "", PopUpResult = answer[0] == "ok" ? PopUpResult.Ok : PopUpResult.Cancelled });
        });
    }
}

namespace System.IO.IsolatedStorage
{
    // a dictionary kept in the application's isolated storage, written by Save and read back on the next start
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        const string FileName = "__ApplicationSettings";
        static IsolatedStorageSettings _current;
        public static IsolatedStorageSettings ApplicationSettings => _current ??= Load();
        internal static void Reset() => _current = null;
        public bool Contains(string key) => ContainsKey(key);

        public bool TryGetValue<T>(string key, out T value)
        {
            var found = base.TryGetValue(key, out var o);
            value = found ? (T)o : default;
            return found;
        }

        public void Save()
        {
            var entries = this.ToDictionary(p => p.Key, p => p.Value == null ? null : new[] { p.Value.GetType().AssemblyQualifiedName, Write(p.Value.GetType(), p.Value) });
            using var file = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName);
            file.Write(Encoding.UTF8.GetBytes(Write(entries.GetType(), entries)));
        }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName)) return settings;
            using var file = store.OpenFile(FileName, FileMode.Open);
            foreach (var (key, v) in (Dictionary<string, string[]>)Read(typeof(Dictionary<string, string[]>), new StreamReader(file).ReadToEnd()))
                settings[key] = v == null ? null : Read(Type.GetType(v[0]), v[1]);
            return settings;
        }

        static string Write(Type type, object value)
        {
            var text = new StringBuilder();
            using (var w = XmlWriter.Create(text)) new DataContractSerializer(type).WriteObject(w, value);
            return text.ToString();
        }

        static object Read(Type type, string xml) => new DataContractSerializer(type).ReadObject(XmlReader.Create(new StringReader(xml)));
    }
}
