// Stand-in for Android's resource lookup: ids to names through the app's Resource classes, strings.xml, layout XML inflation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content.Res
{
    internal static class ResourceTable
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, Dictionary<int, string>> Names = new Dictionary<string, Dictionary<int, string>>();
        private static readonly Dictionary<string, Dictionary<string, int>> Ids = new Dictionary<string, Dictionary<string, int>>();
        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static int _scannedAssemblies = -1;
        private static Dictionary<string, string> _strings;
        private static string _stringsPath;

        private static void Scan(bool force)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (!force && assemblies.Length == _scannedAssemblies) return;
            _scannedAssemblies = assemblies.Length;
            foreach (var type in assemblies.SelectMany(StandIn.TypesOf).Where(t => t.Name == "Resource" && t.IsClass && t.DeclaringType == null))
                foreach (var kind in type.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var id = (int)f.GetValue(null);
                        if (!Names.TryGetValue(kind.Name, out var byId)) { Names[kind.Name] = byId = new Dictionary<int, string>(); Ids[kind.Name] = new Dictionary<string, int>(); }
                        byId.TryAdd(id, f.Name);
                        Ids[kind.Name].TryAdd(f.Name, id);
                    }
        }

        public static string Name(string kind, int id)
        {
            lock (Gate)
            {
                for (var pass = 0; pass < 2; pass++)
                {
                    Scan(false);
                    if (Names.TryGetValue(kind, out var byId) && byId.TryGetValue(id, out var name)) return name;
                    _scannedAssemblies = -1;
                }
                return null;
            }
        }

        public static int Id(string kind, string name)
        {
            lock (Gate)
            {
                Scan(false);
                return Ids.TryGetValue(kind, out var byName) && byName.TryGetValue(name, out var id) ? id : -1;
            }
        }

        public static string String(string name)
        {
            lock (Gate)
            {
                var path = Path.Combine(StandIn.ResourcesPath, "values", "strings.xml");
                if (_strings == null || _stringsPath != path)
                {
                    _stringsPath = path;
                    _strings = !File.Exists(path) ? new Dictionary<string, string>() : XDocument.Load(path).Root.Elements("string")
                        .GroupBy(e => (string)e.Attribute("name")).ToDictionary(g => g.Key, g => Unescape(g.First().Value));
                }
                return _strings.TryGetValue(name, out var s) ? s : null;
            }
        }

        private static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        public static View Inflate(Context context, int layoutId)
        {
            // Android inflates a CheckedTextView from its own framework layout here, but this code
            // builds a bare TextView with the text1 id.
            if (layoutId == Android.Resource.Layout.SimpleSpinnerDropDownItem)
                return new TextView(context) { Id = Android.Resource.Id.Text1 };
            var name = Name("Layout", layoutId) ?? throw new Resources.NotFoundException($"Layout resource ID #0x{layoutId:x}");
            var dir = Path.Combine(StandIn.ResourcesPath, "layout");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            if (file == null) throw new Resources.NotFoundException($"Layout '{name}' not found in {dir}");
            return Build(context, XDocument.Load(file).Root);
        }

        private static View Build(Context context, XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var attrs = new XmlAttributes(element);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            // Only id, text, hint and vertical orientation are applied by this builder. Any other
            // attribute reaches a view only through its (Context, IAttributeSet) constructor, and
            // no layout params are made from the parent as Android's inflater does.
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { context, attrs }) : Activator.CreateInstance(type, context));
            var id = attrs.GetAttributeValue(AndroidNs, "id");
            if (id != null) view.Id = Id("Id", id.Substring(id.IndexOf('/') + 1));
            if (view is TextView text)
            {
                var value = attrs.GetAttributeValue(AndroidNs, "text");
                if (value != null) text.Text = Resolve(value);
                value = attrs.GetAttributeValue(AndroidNs, "hint");
                if (value != null) text.Hint = Resolve(value);
            }
            if (view is LinearLayout linear && attrs.GetAttributeValue(AndroidNs, "orientation") == "vertical")
                linear.Orientation = Orientation.Vertical;
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(context, child));
            return view;
        }

        private static string Resolve(string value) =>
            value.StartsWith("@string/") ? String(value.Substring(8)) ?? value : value;

        private static Type ViewType(string name)
        {
            lock (Gate)
            {
                if (ViewTypes.TryGetValue(name, out var known)) return known;
                var own = typeof(View).Assembly;
                var type = name.Contains('.')
                    ? AppDomain.CurrentDomain.GetAssemblies().SelectMany(StandIn.TypesOf)
                        .FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(t))
                    : own.GetType("Android.Widget." + name) ?? own.GetType("Android.Views." + name);
                return ViewTypes[name] = type ?? throw new InflateException($"Binary XML: Error inflating class {name}");
            }
        }

        private sealed class XmlAttributes : IAttributeSet
        {
            private readonly XElement _element;
            public XmlAttributes(XElement element) { _element = element; }
            public string GetAttributeValue(string namespaceUri, string name) =>
                (string)_element.Attribute(XName.Get(name, namespaceUri ?? "")) ?? (string)_element.Attribute(name);
        }
    }
}
