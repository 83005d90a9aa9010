// Stand-in for Silverlight's XAML loader (Application.LoadComponent): creates the elements of an embedded XAML,
// sets the attributes it has members for, wires events to the root's methods, registers x:Name for FindName,
// fills content and property elements, and records one-way {Binding}s.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds objects from XAML elements by reflection. Types come from a clr-namespace or a fixed
    /// list of namespaces. Attributes become events, properties, static resources or recorded
    /// bindings, and child elements go to a collection, Content, property elements or attached
    /// setters. Unknown attributes and read-only properties are skipped silently here, whereas
    /// Silverlight's parser throws on them.
    /// </summary>
    internal class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] DefaultNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media", "System.Windows.Media.Animation" };
        internal object Root;
        readonly Dictionary<string, object> _names = new();

        static Type TypeOf(XName name)
        {
            var ns = name.NamespaceName;
            var spaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : DefaultNamespaces;
            return (from a in AppDomain.CurrentDomain.GetAssemblies() from s in spaces
                    let t = a.GetType(s + "." + name.LocalName) where t != null select t).FirstOrDefault();
        }

        internal object Build(XElement x, object o = null)
        {
            var t = TypeOf(x.Name) ?? throw new InvalidOperationException("XAML: unknown element " + x.Name);
            if (t.IsEnum) return Enum.Parse(t, x.Value.Trim());
            if (t == typeof(DataTemplate)) return new DataTemplate { Reader = new Xaml { Root = Root }, Element = x.Elements().First() };
            o ??= Activator.CreateInstance(t);
            t = o.GetType();
            if (o is DependencyObject d) d.Names = _names;
            foreach (var a in x.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (a.Name == X + "Name")
                {
                    _names[a.Value] = o;
                    if (o is FrameworkElement f) f.Name = a.Value;
                }
                if (a.Name.Namespace == X) continue;
                var ev = t.GetEvent(a.Name.LocalName);
                if (ev != null)
                {
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, Root, a.Value));
                    continue;
                }
                var p = t.GetProperty(a.Name.LocalName.Split('.').Last());
                if (p?.CanWrite != true) continue;
                // Only a bare path and an optional StaticResource converter match; a binding with
                // Mode, ConverterParameter or a dotted path fails the pattern and is converted as
                // plain text instead.
                var m = Regex.Match(a.Value, @"^\{Binding ?(?:Path=)?(\w*),? ?(?:Converter=\{StaticResource (\w+)\})?\}$");
                if (m.Success) ((FrameworkElement)o).Bindings.Add((p, m.Groups[1].Value, (IValueConverter)Resource(m.Groups[2].Value)));
                else p.SetValue(o, a.Value.StartsWith("{StaticResource ") ? Resource(a.Value[16..^1]) : Convert(a.Value, p.PropertyType));
            }
            foreach (var c in x.Elements())
            {
                var parts = c.Name.LocalName.Split('.');
                if (parts.Length == 1) { Add(o, Build(c)); continue; }
                // property element <Owner.Property>, or an attached one such as ContextMenuService.ContextMenu
                var p = t.GetProperty(parts[1]);
                if (p == null)
                {
                    TypeOf(c.Name.Namespace + parts[0])?.GetMethod("Set" + parts[1])?.Invoke(null, new[] { o, Build(c.Elements().First()) });
                    continue;
                }
                var current = p.GetValue(o);
                foreach (var e in c.Elements())
                {
                    var v = Build(e);
                    if (current is IDictionary dict) dict[(string)e.Attribute(X + "Key") ?? (string)e.Attribute(X + "Name")] = v;
                    else if (current is IList list) list.Add(v);
                    else p.SetValue(o, v);
                }
            }
            return o;
        }

        static void Add(object o, object child)
        {
            var t = o.GetType();
            var list = new[] { "Children", "Items", "Buttons", "KeyFrames" }.Select(n => t.GetProperty(n)?.GetValue(o)).OfType<IList>().FirstOrDefault();
            if (list != null) list.Add(child);
            else t.GetProperty("Content").SetValue(o, child);
        }

        object Resource(string key)
        {
            if (key == "") return null;
            if ((Root as FrameworkElement)?.Resources.TryGetValue(key, out var r) == true) return r;
            return Application.Current.Resources.TryGetValue(key, out r) ? r : null;
        }

        static object Convert(string s, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (typeof(Brush).IsAssignableFrom(t)) return new SolidColorBrush(Color.Parse(s));
            return t == typeof(object) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
