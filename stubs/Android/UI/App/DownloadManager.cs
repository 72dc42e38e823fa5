// Stand-in for Android.App.DownloadManager, Android.Content.ContentValues/Insert, Android.OS.StrictMode/SystemClock and Android.Widget.Chronometer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2 }

    /// <summary>Downloads a URL into the device's shared storage in the background.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
            internal string Folder = Android.OS.Environment.DirectoryDownloads;
            internal string Name;
            /// <summary>
            /// Both calls ignore their arguments. Downloads here are never scanned and show no
            /// notification.
            /// </summary>
            public Request AllowScanningByMediaScanner() => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) { Folder = dirType; Name = subPath; return this; }
        }

        static long nextId;

        /// <summary>The files downloaded so far (id, target path), for the device.</summary>
        public static Dictionary<long, string> Completed { get; } = new Dictionary<long, string>();

        /// <summary>
        /// Unlike Android, nothing reports the download's status and no completion broadcast is
        /// sent. A success only adds the id and path to Completed. A failure is only written to
        /// standard error.
        /// </summary>
        public long Enqueue(Request request)
        {
            long id = ++nextId;
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(request.Folder).AbsolutePath;
            var path = Path.Combine(dir, request.Name ?? request.Uri.LastPathSegment ?? ("download" + id));
            var url = request.Uri.ToString();
            Task.Run(async () =>
            {
                try
                {
                    using (var http = new HttpClient())
                    {
                        var bytes = await http.GetByteArrayAsync(url).ConfigureAwait(false);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, bytes);
                        lock (Completed) Completed[id] = path;
                    }
                }
                catch (Exception e) { Console.Error.WriteLine("DownloadManager: " + url + ": " + e.Message); }
            });
            return id;
        }
    }
}

namespace Android.Content
{
    public class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Put(string key, string value) => values[key] = value;
        public void Put(string key, int value) => values[key] = value;
        public void Put(string key, long value) => values[key] = value;
        public string GetAsString(string key) => values.TryGetValue(key, out var v) ? v?.ToString() : null;
    }

    public partial class ContentResolver
    {
        /// <summary>Adds a media item: a new file in shared storage (relative_path/_display_name), returned as a file: URI.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var dir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, values.GetAsString("relative_path") ?? "");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, values.GetAsString("_display_name") ?? Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(file, new byte[0]);
            // Returns a file: URI to an empty file created at once. On Android, MediaStore returns
            // a content: URI for the new item.
            return Android.Net.Uri.Parse(new Uri(file).AbsoluteUri);
        }
    }
}

namespace Android.OS
{
    public sealed class StrictMode
    {
        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }

        public static VmPolicy CurrentVmPolicy { get; private set; }
        public static void SetVmPolicy(VmPolicy policy) => CurrentVmPolicy = policy;
    }

    public static class SystemClock
    {
        static readonly System.Diagnostics.Stopwatch boot = System.Diagnostics.Stopwatch.StartNew();
        public static long ElapsedRealtime() => boot.ElapsedMilliseconds;
        /// <summary>
        /// Both clocks count from this class's first use here. On Android, ElapsedRealtime counts
        /// from boot including deep sleep, and UptimeMillis excludes deep sleep.
        /// </summary>
        public static long UptimeMillis() => boot.ElapsedMilliseconds;
    }
}

namespace Android.Widget
{
    /// <summary>A text view counting up from Base (SystemClock.ElapsedRealtime), shown as mm:ss through Format.</summary>
    public class Chronometer : TextView
    {
        bool running;
        public Chronometer(Context context) : base(context) { }
        public Chronometer(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public long Base { get; set; }
        public string Format { get; set; }
        public void Start() { running = true; Update(); }
        public void Stop() { Update(); running = false; }

        void Update()
        {
            var t = TimeSpan.FromMilliseconds(Math.Max(0, SystemClock.ElapsedRealtime() - Base));
            var s = t.ToString(t.TotalHours >= 1 ? @"h\:mm\:ss" : @"mm\:ss");
            Text = Format != null && Format.Contains("%s") ? Format.Replace("%s", s) : s;
            if (running) PostDelayed(() => { if (running) Update(); }, 1000);
        }
    }
}
