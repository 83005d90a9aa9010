// Stand-in for the phone itself (the host of a Windows Phone 7 application): starts an application as the phone
// does, takes the user's taps, typing and keys, shows dialogs and launchers as text, and prints the screen.
// Used alike by stubs/PhoneEmulator and by the tests.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Phone
    {
        public static Func<string> Input = Console.ReadLine;
        public static Action<string> Output = Console.WriteLine;
        internal static PhoneApplicationFrame Frame;
        public static PhoneApplicationPage Page => Frame?.Content as PhoneApplicationPage;
        static PhoneApplicationService Service => PhoneApplicationService.Current;

        // as the phone starts an application: create it, Launching, then its manifest's DefaultTask page
        public static T Start<T>() where T : Application, new()
        {
            Dispatcher.Clear();
            IsolatedStorageSettings.Reset();
            var app = new T();
            Service.Launch();
            var manifest = XDocument.Load(typeof(T).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
            Frame.Navigate(new Uri("/" + manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value, UriKind.Relative));
            Dispatcher.Run();
            return app;
        }

        /// <summary>
        /// Tap and AppBar click a button even when it is disabled, unlike the phone, where a
        /// disabled button ignores taps.
        /// </summary>
        public static void Tap(string name) => Do(() => Find<ButtonBase>(name).OnClick());
        /// <summary>
        /// Type also fills a read-only TextBox, unlike the phone, which accepts no typing into one.
        /// </summary>
        public static void Type(string name, string text) => Do(() => { var box = Find<TextBox>(name); foreach (var c in text) box.Text += c; });
        public static void Key(string name, Key key) => Do(() => Find<Control>(name).PressKey(key));
        public static void Select(string name, int index) => Do(() => Find<Selector>(name).SelectedIndex = index);
        public static void AppBar(string text) => Do(() => Page.ApplicationBar.Buttons.OfType<ApplicationBarIconButton>().First(b => b.Text == text).OnClick());
        public static void Deactivate() => Service.Deactivate();
        public static void Activate() => Do(() => { Service.Activate(); Page.OnNavigatedTo(new NavigationEventArgs { NavigationMode = NavigationMode.Back }); });
        public static void Wait() => Dispatcher.Run(10000);

        // holds item N of a list, then taps HEADER in its context menu
        public static void Menu(string name, int index, string header) => Do(() =>
        {
            var menu = Tree(Find<ItemsControl>(name).Kids.ElementAt(index)).Select(ContextMenuService.GetContextMenu).First(m => m != null);
            menu.Open();
            var item = menu.Items.OfType<MenuItem>().First(i => Equals(i.Header, header));
            menu.Close();
            item.OnClick();
        });

        // the hardware Back key: false when it closed the application
        public static bool Back()
        {
            if (!Frame.CanGoBack) { Close(); return false; }
            Do(Frame.GoBack);
            return true;
        }

        public static void Close()
        {
            Service.Close();
            Output(Tile);
        }

        public static string Tile
        {
            get { var d = ShellTile.ActiveTiles.First().Data; return $"tile back: {d?.BackTitle} | {d?.BackContent}"; }
        }

        public static string Screen()
        {
            var text = new StringBuilder($"== {Page?.GetType().Name}\n");
            Print(Page, 0, text);
            var bar = Page?.ApplicationBar;
            if (bar?.IsVisible == true)
                text.AppendLine("appbar: " + string.Join(" ", bar.Buttons.OfType<ApplicationBarIconButton>().Select(b => $"[{b.Text}{(b.IsEnabled ? "" : " (disabled)")}]")));
            return text.ToString();
        }

        static void Print(FrameworkElement e, int depth, StringBuilder text)
        {
            if (e == null || e.Visibility == Visibility.Collapsed) return;
            var background = (e as Panel)?.Background ?? (e as Control)?.Background;
            if (background is SolidColorBrush { Color.A: 0 }) background = null;
            var line = string.Join(" ", new[] { e.Name, e.Show(), background == null ? null : "background " + background }.Where(s => !string.IsNullOrEmpty(s)));
            if (line != "") text.Append(new string(' ', 2 * depth++)).Append(e.GetType().Name).Append(' ').AppendLine(line);
            foreach (var k in e.Kids) Print(k, depth, text);
        }

        // a launcher or chooser takes the application away and brings it back, as the phone does
        internal static void Launch(string what) => Deployment.Current.Dispatcher.BeginInvoke(() => Away(() => Output(what)));

        internal static void Away(Action meanwhile, Action completed = null)
        {
            Service.Deactivate();
            meanwhile();
            Service.Activate();
            completed?.Invoke();
            Page.OnNavigatedTo(new NavigationEventArgs { Uri = Page.Uri, NavigationMode = NavigationMode.Back });
        }

        static void Do(Action input)
        {
            input();
            Dispatcher.Run();
        }

        static T Find<T>(string name) where T : class
            => Tree(Page).FirstOrDefault(e => e is T && (e.Name == name || e is ButtonBase b && Equals(b.Content, name))) as T
               ?? throw new ArgumentException($"no {typeof(T).Name} named {name} on this page");

        static IEnumerable<FrameworkElement> Tree(FrameworkElement e)
            => e.Visibility == Visibility.Collapsed ? Enumerable.Empty<FrameworkElement>() : e.Kids.SelectMany(Tree).Prepend(e);
    }
}
