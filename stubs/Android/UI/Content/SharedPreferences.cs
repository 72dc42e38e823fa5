// Stand-in for Android.Content.ISharedPreferences and Android.Preferences.PreferenceManager: key/value preferences stored as XML files in the device's data folder (shared_prefs/NAME.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        internal static SharedPreferences Open(string name)
        {
            lock (open)
            {
                var path = Path.Combine(Context.DataFolder, "shared_prefs", name + ".xml");
                if (!open.TryGetValue(path, out var p)) open[path] = p = new SharedPreferences(path);
                return p;
            }
        }

        SharedPreferences(string path)
        {
            file = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var v = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "int": map[key] = int.Parse(v); break;
                    case "long": map[key] = long.Parse(v); break;
                    case "float": map[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "boolean": map[key] = v == "true"; break;
                    case "set": map[key] = e.Elements("string").Select(x => x.Value).ToList(); break;
                }
            }
        }

        T Get<T>(string key, T def)
        {
            lock (map)
            {
                if (!map.TryGetValue(key, out var v)) return def;
                if (v is T t) return t;
                throw new InvalidCastException("Preference " + key + " is a " + v.GetType().Name + ", not a " + typeof(T).Name);
            }
        }

        public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }
        public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save()
        {
            XElement root;
            lock (map)
            {
                root = new XElement("map", map.Select(kv =>
                {
                    var v = kv.Value;
                    if (v is string s) return new XElement("string", new XAttribute("name", kv.Key), s);
                    if (v is List<string> l) return new XElement("set", new XAttribute("name", kv.Key), l.Select(x => new XElement("string", x)));
                    string type = v is int ? "int" : v is long ? "long" : v is float ? "float" : "boolean";
                    string text = v is bool b ? (b ? "true" : "false") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                    return new XElement(type, new XAttribute("name", kv.Key), new XAttribute("value", text));
                }));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var tmp = file + ".tmp";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(tmp);
            if (File.Exists(file)) File.Delete(file);
            File.Move(tmp, file);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            static readonly object Removed = new object();

            public Editor(SharedPreferences p) { prefs = p; }

            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value ?? Removed; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            public bool Commit()
            {
                List<string> keys;
                lock (prefs.map)
                {
                    if (clear) prefs.map.Clear();
                    foreach (var kv in changes)
                    {
                        if (kv.Value == Removed) prefs.map.Remove(kv.Key); else prefs.map[kv.Key] = kv.Value;
                    }
                    keys = changes.Keys.ToList();
                    changes.Clear();
                    clear = false;
                }
                prefs.Save();
                // Listeners run on the committing thread and hear every key put or removed in this
                // edit, even one whose value did not change or that was never present; Android
                // skips unchanged keys and delivers the callbacks on the main thread.
                foreach (var k in keys) foreach (var l in prefs.listeners.ToArray()) l.OnSharedPreferenceChanged(prefs, k);
                // Always true here: a failed write throws from Save instead of giving false as
                // Android's commit does.
                return true;
            }

            /// <summary>
            /// Writes the file before returning, unlike Android, where apply updates memory at once
            /// and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Android.Content.SharedPreferences.Open((context?.PackageName ?? Android.App.Application.PackageNameValue) + "_preferences");
    }
}
