// Stand-in for Android.Views.LayoutInflater: builds view trees from the layout XML files in Resources/layout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using LinearLayoutParamsAlias = Android.Widget.LinearLayout.LayoutParams;

namespace Android.Views
{
    /// <summary>The attributes of one layout element (android:/app:/tools: prefixes dropped), with resource lookups.</summary>
    public class XmlAttributes
    {
        public XmlAttributes(Context context, IDictionary<string, string> values) { Context = context; Values = values; }
        public Context Context { get; }
        public IDictionary<string, string> Values { get; }
        public string Get(string name) => Values.TryGetValue(name, out var v) ? v : null;

        /// <summary>Text of a literal or of a "@string/x" reference.</summary>
        public string ResolveString(string value)
        {
            if (value == null) return null;
            if (ResourceTable.ParseReference(value, out var kind, out var name, out var fw) && kind == "string")
            {
                // A framework string such as @android:string/x yields its bare name, not the text
                // Android would show.
                if (fw) return name;
                var res = Context?.Resources ?? Resources.System;
                return res.GetString(ResourceTable.IdOf("String", name));
            }
            return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        public int ResolveId(string value)
        {
            if (!ResourceTable.ParseReference(value, out var kind, out var name, out var fw)) return 0;
            if (fw) return Android.Resource.IdOf(kind, name);
            return ResourceTable.IdOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), name);
        }

        public int GetInt(string name, int def) => int.TryParse(Get(name), out var v) ? v : def;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] frameworkPrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit.", "AndroidX.AppCompat.Widget." };

        protected LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var fw = Android.Resource.Inflate(resource, Context);
            if (fw != null)
            {
                if (root == null || !attachToRoot) return fw;
                root.AddView(fw);
                return root;
            }
            var file = ResourceTable.FileOf("layout", "Layout", resource);
            var doc = XDocument.Load(file);
            var top = doc.Root;
            if (top.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(top, root);
                return root;
            }
            var view = CreateView(top, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View CreateView(XElement e, ViewGroup parent)
        {
            string tag = e.Name.LocalName;
            if (tag == "view") tag = (string)e.Attribute("class") ?? "View";
            var attrs = ReadAttributes(e);
            if (tag == "include")
            {
                var layout = attrs.ResolveId((string)e.Attribute("layout"));
                var inc = XDocument.Load(ResourceTable.FileOf("layout", "Layout", layout)).Root;
                if (inc.Name.LocalName == "merge")
                {
                    InflateChildren(inc, parent);
                    return null;
                }
                var v = CreateView(inc, parent);
                if (attrs.Get("id") != null) v.Id = attrs.ResolveId(attrs.Get("id"));
                // Only id and visibility carry over from the include element; Android also applies
                // its layout_width and layout_height when both are given.
                if (attrs.Get("visibility") is string vis) v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                return v;
            }
            if (tag == "fragment" || tag == "androidx.fragment.app.FragmentContainerView") return CreateFragmentHost(e, attrs);
            var type = FindType(tag);
            View view;
            if (type == null)
            {
                // An unknown tag is logged and replaced by a FrameLayout or plain View, where
                // Android throws InflateException.
                Console.Error.WriteLine("LayoutInflater: no view class for <" + tag + ">, using " + (e.HasElements ? "FrameLayout" : "View"));
                view = e.HasElements ? new Android.Widget.FrameLayout(Context) : new View(Context);
            }
            else
            {
                view = Instantiate(type);
            }
            if (attrs.Get("id") is string id) view.Id = attrs.ResolveId(id);
            int w = Dimension(attrs.Get("layout_width")), h = Dimension(attrs.Get("layout_height"));
            view.LayoutParameters = parent != null ? parent.GenerateLayoutParams(w, h) : new ViewGroup.MarginLayoutParams(w, h);
            if (view.LayoutParameters is LinearLayoutParamsAlias ll && float.TryParse(attrs.Get("layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var wt)) ll.Weight = wt;
            view.OnInflate(attrs);
            if (view is ViewGroup g) InflateChildren(e, g);
            view.OnFinishInflate();
            return view;
        }

        View CreateFragmentHost(XElement e, XmlAttributes attrs)
        {
            var host = new Android.Widget.FrameLayout(Context);
            if (attrs.Get("id") is string id) host.Id = attrs.ResolveId(id);
            host.OnInflate(attrs);
            var cls = attrs.Get("name") ?? (string)e.Attribute("class");
            // With no FragmentActivity context or no matching class the host stays an empty
            // FrameLayout, where Android throws.
            if (cls != null && Context is AndroidX.Fragment.App.FragmentActivity fa)
            {
                var t = FindType(cls, typeof(AndroidX.Fragment.App.Fragment));
                if (t != null)
                {
                    var frag = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(t);
                    fa.SupportFragmentManager.AddInflated(host, frag, attrs.Get("tag"));
                }
            }
            return host;
        }

        void InflateChildren(XElement e, ViewGroup parent)
        {
            foreach (var c in e.Elements())
            {
                // Skipped outright; Android gives the parent view focus.
                if (c.Name.LocalName == "requestFocus") continue;
                var v = CreateView(c, parent);
                if (v != null) parent.AddView(v);
            }
        }

        View Instantiate(Type type)
        {
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            // The attribute set passed is null, unlike Android's real attributes; the view
            // receives them later through OnInflate.
            if (ctor != null) return (View)ctor.Invoke(new object[] { Context, null });
            ctor = type.GetConstructor(new[] { typeof(Context) });
            if (ctor != null) return (View)ctor.Invoke(new object[] { Context });
            throw new InflateException("Error inflating class " + type.FullName + ": no (Context[, IAttributeSet]) constructor");
        }

        static int Dimension(string v)
        {
            // Units are ignored, so 16dp or 16sp become 16 pixels at every density, and a @dimen
            // reference or other non-number gives 0; a missing size gives WrapContent where
            // Android throws.
            if (v == null || v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var digits = new string(v.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            return double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? (int)d : 0;
        }

        XmlAttributes ReadAttributes(XElement e)
        {
            var d = new Dictionary<string, string>();
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration) continue;
                if (a.Name.NamespaceName.EndsWith("/tools")) continue;
                d[a.Name.LocalName] = a.Value;
            }
            return new XmlAttributes(Context, d);
        }

        /// <summary>Finds the view (or fragment) class named in a layout: short framework names, dotted Java names matched case-insensitively.</summary>
        public static Type FindType(string name, Type baseType = null)
        {
            baseType ??= typeof(View);
            lock (types)
            {
                string key = baseType.Name + ":" + name;
                if (types.TryGetValue(key, out var t)) return t;
                var all = ResourceTable.AndroidAssemblies().SelectMany(ResourceTable.TypesOf).Where(x => Assignable(baseType, x)).ToList();
                // Matching ignores case and falls back to the best class with the same short name,
                // where Android loads only the exact class name.
                if (!name.Contains('.'))
                    t = frameworkPrefixes.Select(p => all.FirstOrDefault(x => x.FullName == p + name)).FirstOrDefault(x => x != null);
                else
                {
                    string n = name.Replace('$', '+');
                    t = all.FirstOrDefault(x => string.Equals(x.FullName, n, StringComparison.OrdinalIgnoreCase))
                        ?? all.FirstOrDefault(x => n.StartsWith("com.", StringComparison.OrdinalIgnoreCase) && string.Equals(x.FullName, n.Substring(4), StringComparison.OrdinalIgnoreCase))
                        ?? all.FirstOrDefault(x => string.Equals(x.FullName, "Com." + n, StringComparison.OrdinalIgnoreCase));
                }
                if (t == null)
                {
                    var shortName = name.Substring(name.LastIndexOf('.') + 1);
                    var parts = name.ToLowerInvariant().Split('.');
                    t = all.Where(x => string.Equals(x.Name, shortName, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(x => x.FullName.ToLowerInvariant().Split('.').Count(parts.Contains))
                        .FirstOrDefault();
                }
                return types[key] = t;
            }
        }

        static bool Assignable(Type baseType, Type t)
        {
            try { return !t.IsAbstract && baseType.IsAssignableFrom(t); } catch { return false; }
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }
}
