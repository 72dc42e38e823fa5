// Stand-in for Android.OS.Bundle (typed key/value map), IParcelable and Binder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject { }

    public interface IBinder : Android.Runtime.IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }

        public ICollection<string> KeySet() => map.Keys.ToList();
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        /// <summary>
        /// A stored int, long or bool comes back as a Java string of its text, unlike Android,
        /// which returns a boxed Integer, Long or Boolean.
        /// </summary>
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? (v == null ? null : new Java.Lang.String(v.ToString())) : null;

        T Typed<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Typed<string>(key, null);
        public string GetString(string key, string defaultValue) => Typed(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Typed(key, 0);
        public int GetInt(string key, int defaultValue) => Typed(key, defaultValue);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Typed(key, 0L);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Typed(key, false);
        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Typed<Java.Lang.Object>(key, null);
    }
}
