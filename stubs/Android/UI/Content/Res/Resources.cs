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
        }

        internal static readonly Resources Shared = new Resources();
        public static Resources System => Shared;

        public Resources() { }

        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Theme NewTheme() => new Theme();

        /// <summary>Language of values-xx folders to use: the configuration's locale language ("en" uses values-en).</summary>
        internal string Language
        {
            get
            {
                var lang = Configuration.Locale?.Language;
                // Android would read values-es for a Spanish locale, but this stub treats "es" as
                // the default and reads only values/ for it, so a values-es folder is never used.
                return string.IsNullOrEmpty(lang) || lang == "es" ? null : lang;
            }
        }

        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            // The metrics argument is ignored, and only the locale, orientation and font scale are
            // copied, while Android also applies the new display metrics.
            if (config != null && config != Configuration) Configuration.SetTo(config);
        }

        XElement Value(string kind, int id)
        {
            var name = ResourceTable.NameOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return ResourceTable.FindValue(kind, name, Language) ?? throw new NotFoundException(kind + " resource '" + name + "' (#0x" + id.ToString("x") + ") not found in values");
        }

        string Text(XElement e)
        {
            // Child elements give only their inner text, so markup such as bold tags is dropped,
            // and GetText returns plain text without the styling Android keeps.
            var raw = string.Concat(e.Nodes().Select(n => n is XText t ? t.Value : n is XElement x ? x.Value : ""));
            if (raw.StartsWith("@")) return Reference(raw);
            return ResourceTable.Unescape(raw);
        }

        string Reference(string value)
        {
            // References into the android: namespace are not resolved and come back as the literal
            // "@android:..." text.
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

        public string GetText(int id) => GetString(id);

        public string[] GetStringArray(int id)
        {
            var e = Value("array", id);
            return e.Elements("item").Select(Text).ToArray();
        }

        public string[] GetTextArray(int id) => GetStringArray(id);

        public Android.Graphics.Color GetColor(int id) => GetColor(id, null);

        public Android.Graphics.Color GetColor(int id, Theme theme)
        {
            var fw = Android.Resource.ColorOf(id);
            return Android.Graphics.Color.ParseColor(fw ?? Text(Value("color", id)));
        }

        public int GetInteger(int id) => int.Parse(Text(Value("integer", id)), CultureInfo.InvariantCulture);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => GetDrawable(id, null);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme)
        {
            var name = ResourceTable.NameOf(id, out var kind);
            if (name == null && Android.Resource.NameOf(id) == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (kind == "Color") return new Android.Graphics.Drawables.ColorDrawable(GetColor(id));
            // Without a Factory, every drawable that is not a color comes back as a transparent
            // ColorDrawable and no image is decoded.
            return ResourceDrawable.Create(id, name ?? Android.Resource.NameOf(id));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name.Contains("/")) { var parts = name.Split('/'); defType = parts[0].Split(':').Last(); name = parts[1]; }
            // defPackage is ignored, so app and framework names are looked up in the same table.
            return ResourceTable.IdOf(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name, false);
        }

    }

    /// <summary>How the drawable of a resource id is made; the graphics part of the stand-in may replace it.</summary>
    public static class ResourceDrawable
    {
        public static Func<int, string, Android.Graphics.Drawables.Drawable> Factory { get; set; }
        internal static Android.Graphics.Drawables.Drawable Create(int id, string name) =>
            Factory?.Invoke(id, name) ?? new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
    }

    public enum Orientation { Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>A phone set to Mexican Spanish (the app's market) unless the device changes it (DeviceState.SetLocale).</summary>
        public Configuration() { Locale = new Java.Util.Locale("es", "MX"); }
        public Java.Util.Locale Locale { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
        public void SetTo(Configuration o) { Locale = o.Locale; Orientation = o.Orientation; FontScale = o.FontScale; }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Android.Graphics.Color color) { DefaultColor = color; }
        public Android.Graphics.Color DefaultColor { get; }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Folder, fileName));
    }
}
