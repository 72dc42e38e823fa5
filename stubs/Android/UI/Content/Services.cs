// Stand-in for Android.Content.PM (PackageManager, PackageInfo, ResolveInfo, Permission), Android.Content.ContentResolver with Android.Database cursors, and the soft keyboard (InputMethodManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2 }

    [Flags]
    public enum ConfigChanges { Locale = 4, Navigation = 64, Orientation = 128, ScreenSize = 1024, FontScale = 1073741824 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, Services = 4, Providers = 8, IntentFilters = 32, MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string Name { get; set; }
        public Android.OS.Bundle MetaData { get; set; } = new Android.OS.Bundle();
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName };
        public string Name { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
        /// <summary>The intent action this app answers (for installed apps the device declares).</summary>
        public string Action { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }

        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>Other apps the device has installed (camera, gallery, maps...), each with the intent action it answers.</summary>
        public static List<ResolveInfo> InstalledActivities { get; } = new List<ResolveInfo>();

        static XElement manifest;
        static XElement Manifest
        {
            get
            {
                if (manifest != null) return manifest;
                foreach (var p in new[] { "AndroidManifest.xml", Path.Combine("Properties", "AndroidManifest.xml") })
                {
                    var f = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p);
                    if (File.Exists(f)) return manifest = XDocument.Load(f).Root;
                }
                return manifest = new XElement("manifest");
            }
        }

        static string Attr(string name) => Manifest.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        /// <summary>The package name from the manifest (used when the device starts the app).</summary>
        public static string ManifestPackage => Attr("package");

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.Application.Context.PackageName && !InstalledActivities.Any(a => a.ActivityInfo?.PackageName == packageName)) throw new NameNotFoundException(packageName);
            int.TryParse(Attr("versionCode"), out var code);
            // The version name and code always come from this app's manifest, even when an
            // installed package other than this one is asked for. The version name falls back to
            // "1.0". On Android they are the asked package's own values.
            return new PackageInfo { PackageName = packageName, VersionName = Attr("versionName") ?? "1.0", VersionCode = code, ApplicationInfo = GetApplicationInfo(packageName, flags) };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.Application.Context.PackageName && !InstalledActivities.Any(a => a.ActivityInfo?.PackageName == packageName)) throw new NameNotFoundException(packageName);
            // Only the package name is filled in, whatever the flags. On Android, asking for
            // MetaData fills the bundle from the manifest's meta-data entries.
            return new ApplicationInfo { PackageName = packageName };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, int flags) => GetApplicationInfo(packageName, (PackageInfoFlags)flags);

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            // Installed apps match on the action alone, and the flags are ignored. Android matches
            // the intent's categories, data and type as well. This app's own resolved activity is
            // inserted first.
            var list = InstalledActivities.Where(a => a.Action == intent.Action).ToList();
            var own = Android.App.ActivityThread.Resolve(intent);
            if (own != null) list.Insert(0, new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = Android.App.Application.Context.PackageName, Name = own.FullName } });
            return list;
        }

        /// <summary>
        /// Every package gets the same gray drawable here, and unknown names do not throw. On
        /// Android this returns the package's icon or throws NameNotFoundException.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetApplicationIcon(string packageName) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Gray);
    }
}

namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        static readonly Dictionary<string, Func<Android.Net.Uri, string[], string, string[], string, ICursor>> providers = new Dictionary<string, Func<Android.Net.Uri, string[], string, string[], string, ICursor>>();
        static readonly Dictionary<string, Func<Android.Net.Uri, Stream>> streams = new Dictionary<string, Func<Android.Net.Uri, Stream>>();

        /// <summary>Lets the device answer queries for a content authority (contacts, media...).</summary>
        public static void RegisterProvider(string authority, Func<Android.Net.Uri, string[], string, string[], string, ICursor> query, Func<Android.Net.Uri, Stream> open = null)
        {
            lock (providers) { providers[authority] = query; if (open != null) streams[authority] = open; }
        }

        static string Authority(Android.Net.Uri uri)
        {
            var s = uri.ToString();
            int i = s.IndexOf("://", StringComparison.Ordinal);
            return i < 0 ? "" : s.Substring(i + 3).Split('/', '?')[0];
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            Func<Android.Net.Uri, string[], string, string[], string, ICursor> q;
            lock (providers) providers.TryGetValue(Authority(uri), out q);
            return q?.Invoke(uri, projection, selection, selectionArgs, sortOrder);
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var s = uri.ToString();
            if (s.StartsWith("file://", StringComparison.Ordinal)) return File.OpenRead(new Uri(s).LocalPath);
            Func<Android.Net.Uri, Stream> open;
            lock (providers) streams.TryGetValue(Authority(uri), out open);
            return open?.Invoke(uri) ?? throw new FileNotFoundException("No content provider: " + s);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var s = uri.ToString();
            if (s.StartsWith("file://", StringComparison.Ordinal)) return File.Create(new Uri(s).LocalPath);
            throw new FileNotFoundException("No content provider: " + s);
        }
    }
}

namespace Android.Content
{
    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        int Position { get; }
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        void Close();
    }

    /// <summary>A cursor over rows held in memory (what the device's providers answer with).</summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new List<object[]>();

        public MatrixCursor(string[] columnNames) { columns = columnNames; }
        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public int Count => rows.Count;
        public int Position { get; private set; } = -1;
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public int GetColumnIndexOrThrow(string columnName) { var i = GetColumnIndex(columnName); if (i < 0) throw new ArgumentException("column '" + columnName + "' does not exist"); return i; }
        object V(int c) => rows[Position][c];
        public string GetString(int columnIndex) => V(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Convert.ToInt32(V(columnIndex)?.ToString() ?? "0");
        public long GetLong(int columnIndex) => Convert.ToInt64(V(columnIndex)?.ToString() ?? "0");
        public bool MoveToPosition(int position) { Position = Math.Max(-1, Math.Min(position, rows.Count)); return Position >= 0 && Position < rows.Count; }
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        public void Close() { }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    [Flags]
    public enum ShowFlags { }

    [Flags]
    public enum ShowSoftInputFlags { None = 0 }

    /// <summary>The soft keyboard: whether it is shown, for the device.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();
        public static bool KeyboardShown { get; private set; }
        /// <summary>
        /// The window token and flags are ignored here, so any call hides the keyboard. On Android,
        /// only a token of the window currently taking input hides it.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { bool was = KeyboardShown; KeyboardShown = false; return was; }
    }
}
