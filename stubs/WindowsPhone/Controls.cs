// Stand-in for Silverlight's System.Windows.Controls on Windows Phone 7: the controls NoteBook's pages use,
// keeping their values and raising their events as the phone does; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Keeps each control's values and raises its events with no layout, templates or drawing;
    /// items and content get their Parent set when added, so DataContext lookup and binding refresh
    /// walk the tree through Kids.
    /// </summary>
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public class TextChangedEventArgs : RoutedEventArgs { }
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class ItemCollection : Collection<object>
    {
        readonly FrameworkElement _owner;
        internal ItemCollection(FrameworkElement owner) { _owner = owner; }
        protected override void InsertItem(int index, object item)
        {
            if (item is FrameworkElement e) e.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event KeyEventHandler KeyDown;
        /// <summary>
        /// Always returns true and moves no focus, whereas Silverlight's Focus returns false when
        /// the control cannot take focus.
        /// </summary>
        public bool Focus() => true;
        public virtual void OnApplyTemplate() { }
        protected virtual void OnGotFocus(RoutedEventArgs e) { }
        protected virtual void OnKeyDown(KeyEventArgs e) { }
        internal void PressKey(Key key) { var e = new KeyEventArgs { Key = key }; OnKeyDown(e); KeyDown?.Invoke(this, e); }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new ItemCollection(this); }
        public Brush Background { get; set; }
        public ItemCollection Children { get; }
        internal override IEnumerable<FrameworkElement> Kids => Children.OfType<FrameworkElement>();
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        internal override string Show() => $"\"{Text}\"";
    }

    public class TextBox : Control
    {
        string _text = "";
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler SelectionChanged;
        internal override string Show() => $"[{Text}]";

        public string Text
        {
            get => _text;
            set { if (_text == (value ?? "")) return; _text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs()); }
        }
    }

    public class PasswordBox : TextBox
    {
        /// <summary>
        /// Here PasswordBox inherits TextBox and Password can only be read, while in Silverlight
        /// PasswordBox derives from Control and Password can be set.
        /// </summary>
        public string Password => Text;
        internal override string Show() => $"[{new string('●', Text.Length)}]";
    }

    public class ContentControl : Control
    {
        object _content;
        public object Content
        {
            get => _content;
            set { _content = value; if (value is FrameworkElement e) e.Parent = this; }
        }
        internal override IEnumerable<FrameworkElement> Kids => Content is FrameworkElement e ? new[] { e } : base.Kids;
        internal override string Show() => Content is string s ? s : null;
    }

    public class UserControl : ContentControl { }
    public class ListBoxItem : ContentControl { }
    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        internal override void OnClick() { WindowsPhone.Phone.Frame.Navigate(NavigateUri); base.OnClick(); }
        internal override string Show() => $"{Content} → {NavigateUri}";
    }

    public class DataTemplate
    {
        internal Xaml Reader;
        internal Xml.Linq.XElement Element;
        internal FrameworkElement Load() => (FrameworkElement)Reader.Build(Element);
    }

    public class ItemContainerGenerator
    {
        readonly ItemsControl _owner;
        internal ItemContainerGenerator(ItemsControl owner) { _owner = owner; }
        public DependencyObject ContainerFromItem(object item) => _owner.Kids.FirstOrDefault(c => c == item || c.DataContext == item);
    }

    public class ItemsControl : Control
    {
        IEnumerable _source;
        readonly List<FrameworkElement> _containers = new();
        public ItemsControl() { Items = new ItemCollection(this); ItemContainerGenerator = new ItemContainerGenerator(this); }
        public ItemCollection Items { get; }
        public DataTemplate ItemTemplate { get; set; }
        public ItemContainerGenerator ItemContainerGenerator { get; }
        internal override IEnumerable<FrameworkElement> Kids => _source == null ? Items.OfType<FrameworkElement>() : _containers;

        public IEnumerable ItemsSource
        {
            get => _source;
            set
            {
                if (_source is INotifyCollectionChanged old) old.CollectionChanged -= SourceChanged;
                _source = value;
                if (value is INotifyCollectionChanged n) n.CollectionChanged += SourceChanged;
                SourceChanged(null, null);
            }
        }

        // builds one container a item from ItemTemplate, the item as its DataContext
        protected virtual void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the source rebuilds every container as a new object, where
            // Silverlight's ItemsControl updates only the containers the change touches.
            Items.Clear();
            _containers.Clear();
            foreach (var item in _source ?? new object[0])
            {
                Items.Add(item);
                var c = item as FrameworkElement ?? new ListBoxItem { Content = ItemTemplate?.Load() };
                c.Parent = this;
                c.DataContext = item;
                _containers.Add(c);
            }
        }
    }

    public class ListBox : Selector { }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal virtual void OnClick() { if (IsEnabled) Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;
        internal override void OnClick() { IsChecked = IsChecked != true; base.OnClick(); }
        internal override string Show() => $"{base.Show()} {(IsChecked == true ? "on" : "off")}";
    }

    public class Selector : ItemsControl
    {
        int _index = -1;
        public event SelectionChangedEventHandler SelectionChanged;
        public object SelectedItem => _index >= 0 && _index < Items.Count ? Items[_index] : null;
        internal override string Show() => $"selected={_index}";

        public int SelectedIndex
        {
            get => _index;
            set { if (_index == value) return; _index = value; SelectionChanged?.Invoke(this, new SelectionChangedEventArgs()); }
        }

        protected override void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.SourceChanged(sender, e);
            if (_index >= Items.Count) _index = -1;
        }
    }
}
