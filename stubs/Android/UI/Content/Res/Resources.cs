// Stand-in for Android.Content.Res.Resources, Configuration, AssetManager, TypedArray and ColorStateList: values read from Resources/values*/ XML by the current locale.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            public void ApplyStyle(int resId, bool force) { }
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs) => false;
        }

        internal static readonly Resources Shared = new Resources();
        public static Resources System => Shared;

        public Resources() { }
        public Resources(AssetManager assets, Android.Util.DisplayMetrics metrics, Configuration config) { }

        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Theme NewTheme() => new Theme();

        /// <summary>Language of values-xx folders to use: the configuration's locale language ("en" uses values-en).</summary>
        internal string Language
        {
            get
            {
                var lang = Configuration.Locale?.Language;
                return string.IsNullOrEmpty(lang) || lang == "es" ? null : lang;
            }
        }

        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            if (config != null && config != Configuration) Configuration.SetTo(config);
        }

        XElement Value(string kind, int id)
        {
            var name = ResourceTable.NameOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return ResourceTable.FindValue(kind, name, Language) ?? throw new NotFoundException(kind + " resource '" + name + "' (#0x" + id.ToString("x") + ") not found in values");
        }

        string Text(XElement e)
        {
            var raw = string.Concat(e.Nodes().Select(n => n is XText t ? t.Value : n is XElement x ? x.Value : ""));
            if (raw.StartsWith("@")) return Reference(raw);
            return ResourceTable.Unescape(raw);
        }

        string Reference(string value)
        {
            if (ResourceTable.ParseReference(value, out var kind, out var name, out var fw) && !fw)
            {
                var e = ResourceTable.FindValue(kind, name, Language);
                if (e != null) return Text(e);
            }
            return value;
        }

        public string GetString(int id)
        {
            var fw = Android.Resource.StringOf(id);
            return fw ?? Text(Value("string", id));
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Format(GetString(id), formatArgs);
        public string GetText(int id) => GetString(id);
        public Java.Lang.ICharSequence GetTextFormatted(int id) => new Java.Lang.String(GetString(id));

        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            var e = Value("plurals", id);
            var item = e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == (quantity == 1 ? "one" : "other")) ?? e.Elements("item").Last();
            return Format(Text(item), formatArgs);
        }

        /// <summary>Android format strings (%1$s, %d, %.2f) through string.Format.</summary>
        internal static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0) return format;
            int next = 0;
            var sb = new global::System.Text.StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length) { sb.Append(c); continue; }
                if (format[i + 1] == '%') { sb.Append('%'); i++; continue; }
                int j = i + 1;
                int index = -1;
                int k = j;
                while (k < format.Length && char.IsDigit(format[k])) k++;
                if (k < format.Length && format[k] == '$' && k > j) { index = int.Parse(format.Substring(j, k - j)) - 1; j = k + 1; }
                int spec = j;
                while (j < format.Length && !char.IsLetter(format[j])) j++;
                if (j >= format.Length) { sb.Append(c); continue; }
                char conv = format[j];
                string flags = format.Substring(spec, j - spec);
                object a = args[Math.Min(index >= 0 ? index : next++, args.Length - 1)];
                var raw = a is Java.Lang.Object jo && !(a is Java.Lang.String) ? (object)jo.ToString() : a;
                if ((conv == 'f') && double.TryParse(raw?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                {
                    int dot = flags.IndexOf('.');
                    int prec = dot >= 0 && int.TryParse(flags.Substring(dot + 1), out var p) ? p : 6;
                    sb.Append(d.ToString("F" + prec, CultureInfo.InvariantCulture));
                }
                else sb.Append(raw?.ToString());
                i = j;
            }
            return sb.ToString();
        }

        public string[] GetStringArray(int id)
        {
            var e = Value("array", id);
            return e.Elements("item").Select(Text).ToArray();
        }

        public int[] GetIntArray(int id) => GetStringArray(id).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        public string[] GetTextArray(int id) => GetStringArray(id);
        public Java.Lang.ICharSequence[] GetTextArrayFormatted(int id) => GetStringArray(id).Select(s => (Java.Lang.ICharSequence)new Java.Lang.String(s)).ToArray();

        public Android.Graphics.Color GetColor(int id) => GetColor(id, null);

        public Android.Graphics.Color GetColor(int id, Theme theme)
        {
            var fw = Android.Resource.ColorOf(id);
            return Android.Graphics.Color.ParseColor(fw ?? Text(Value("color", id)));
        }

        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public ColorStateList GetColorStateList(int id, Theme theme) => GetColorStateList(id);

        public int GetInteger(int id) => int.Parse(Text(Value("integer", id)), CultureInfo.InvariantCulture);
        public bool GetBoolean(int id) => Text(Value("bool", id)) == "true";

        public float GetDimension(int id)
        {
            var s = Text(Value("dimen", id));
            var num = new string(s.TakeWhile(ch => char.IsDigit(ch) || ch == '.' || ch == '-').ToArray());
            return float.Parse(num, CultureInfo.InvariantCulture) * (s.EndsWith("dp") || s.EndsWith("dip") || s.EndsWith("sp") ? DisplayMetrics.Density : 1f);
        }

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => GetDrawable(id, null);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme)
        {
            var name = ResourceTable.NameOf(id, out var kind);
            if (name == null && Android.Resource.NameOf(id) == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (kind == "Color") return new Android.Graphics.Drawables.ColorDrawable(GetColor(id));
            return ResourceDrawable.Create(id, name ?? Android.Resource.NameOf(id));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name.Contains("/")) { var parts = name.Split('/'); defType = parts[0].Split(':').Last(); name = parts[1]; }
            return ResourceTable.IdOf(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name, false);
        }

        public string GetResourceName(int id) => ResourceTable.NameOf(id, out var kind) is string n ? "CyvoMex:" + kind.ToLowerInvariant() + "/" + n : throw new NotFoundException();
        public string GetResourceEntryName(int id) => ResourceTable.NameOf(id, out _) ?? throw new NotFoundException();

        public Stream OpenRawResource(int id)
        {
            var name = ResourceTable.NameOf("Raw", id) ?? throw new NotFoundException();
            var dir = Path.Combine(ResourceTable.Folder, "raw");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            return file != null ? File.OpenRead(file) : throw new NotFoundException("raw/" + name);
        }
    }

    /// <summary>How the drawable of a resource id is made; the graphics part of the stand-in may replace it.</summary>
    public static class ResourceDrawable
    {
        public static Func<int, string, Android.Graphics.Drawables.Drawable> Factory { get; set; }
        internal static Android.Graphics.Drawables.Drawable Create(int id, string name) =>
            Factory?.Invoke(id, name) ?? new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
    }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>A phone set to Mexican Spanish (the app's market) unless the device changes it (DeviceState.SetLocale).</summary>
        public Configuration() { Locale = new Java.Util.Locale("es", "MX"); }
        public Configuration(Configuration o) { SetTo(o); }
        public Java.Util.Locale Locale { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 731;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public void SetTo(Configuration o) { Locale = o.Locale; Orientation = o.Orientation; FontScale = o.FontScale; }
    }

    public class TypedArray : Java.Lang.Object
    {
        public int GetInt(int index, int defValue) => defValue;
        public int GetResourceId(int index, int defValue) => defValue;
        public bool GetBoolean(int index, bool defValue) => defValue;
        public float GetDimension(int index, float defValue) => defValue;
        public string GetString(int index) => null;
        public Android.Graphics.Color GetColor(int index, Android.Graphics.Color defValue) => defValue;
        public void Recycle() { }
    }

    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Android.Graphics.Color c) { DefaultColor = c; }
        public Android.Graphics.Color DefaultColor { get; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Folder, fileName));
        public string[] List(string path) => Directory.Exists(Path.Combine(Folder, path)) ? Directory.GetFileSystemEntries(Path.Combine(Folder, path)).Select(Path.GetFileName).ToArray() : new string[0];
    }
}
