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

        public int Size() => map.Count;
        public bool IsEmpty => map.Count == 0;
        public ICollection<string> KeySet() => map.Keys.ToList();
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? (v == null ? null : new Java.Lang.String(v.ToString())) : null;
        internal object Raw(string key) => map.TryGetValue(key, out var v) ? v : null;
        internal void PutRaw(string key, object value) => map[key] = value;

        T Typed<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Typed<string>(key, null);
        public string GetString(string key, string defaultValue) => Typed(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Typed(key, 0);
        public int GetInt(string key, int defaultValue) => Typed(key, defaultValue);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Typed(key, 0L);
        public long GetLong(string key, long defaultValue) => Typed(key, defaultValue);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Typed(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Typed(key, defaultValue);
        public void PutDouble(string key, double value) => map[key] = value;
        public double GetDouble(string key) => Typed(key, 0d);
        public double GetDouble(string key, double defaultValue) => Typed(key, defaultValue);
        public void PutFloat(string key, float value) => map[key] = value;
        public float GetFloat(string key) => Typed(key, 0f);
        public float GetFloat(string key, float defaultValue) => Typed(key, defaultValue);
        public void PutStringArray(string key, string[] value) => map[key] = value;
        public string[] GetStringArray(string key) => Typed<string[]>(key, null);
        public void PutStringArrayList(string key, IList<string> value) => map[key] = value;
        public IList<string> GetStringArrayList(string key) => Typed<IList<string>>(key, null);
        public void PutIntArray(string key, int[] value) => map[key] = value;
        public int[] GetIntArray(string key) => Typed<int[]>(key, null);
        public void PutBundle(string key, Bundle value) => map[key] = value;
        public Bundle GetBundle(string key) => Typed<Bundle>(key, null);
        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Typed<Java.Lang.Object>(key, null);
        public void PutCharSequence(string key, Java.Lang.ICharSequence value) => map[key] = value?.ToString();
        public Java.Lang.ICharSequence GetCharSequence(string key) => GetString(key) is string s ? new Java.Lang.String(s) : null;
    }
}
