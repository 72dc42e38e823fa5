// Stand-in for Android.Content.Context: the app's environment (resources, preferences, files, services).
// Owned by the UI toolkit part of stubs/Android (stubs/Android/UI); it grows there.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string TelephonyService = "phone";
        public const string WindowService = "window";
        public const string WifiService = "wifi";
        public const string AudioService = "audio";
        public const string DownloadService = "download";

        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        static readonly Dictionary<string, Func<Context, Java.Lang.Object>> services = new Dictionary<string, Func<Context, Java.Lang.Object>>();

        /// <summary>Lets other parts of the stand-in (and the device) provide a system service by name.</summary>
        public static void RegisterSystemService(string name, Func<Context, Java.Lang.Object> factory)
        {
            lock (services) services[name] = factory;
        }

        /// <summary>The device's data folder: ANDROID_DATA, else "data" beside the binaries.</summary>
        public static string DataFolder
        {
            get
            {
                var d = System.Environment.GetEnvironmentVariable("ANDROID_DATA");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public virtual Resources Resources => Resources.Shared;
        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => Application.PackageNameValue;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual Resources.Theme Theme => Resources.NewTheme();
        public virtual Looper MainLooper => Looper.MainLooper;
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName };

        public Java.IO.File CacheDir => Dir("cache");
        public Java.IO.File GetExternalFilesDir(string type) => Dir(type == null ? "external/files" : "external/files/" + type);

        static Java.IO.File Dir(string name)
        {
            var p = Path.Combine(DataFolder, name.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public Android.Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId, null);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return LayoutInflater.From(this);
            if (name == InputMethodService) return Android.Views.InputMethods.InputMethodManager.Instance;
            if (name == NotificationService) return NotificationManager.Instance;
            if (name == WindowService) return WindowManagerImpl.Instance;
            if (name == DownloadService) return new DownloadManager();
            Func<Context, Java.Lang.Object> f;
            lock (services) services.TryGetValue(name, out f);
            return f?.Invoke(this);
        }


        public virtual void StartActivity(Intent intent) => ActivityThread.StartActivity(this as Activity, intent, -1, null);
        public virtual void SendBroadcast(Intent intent) => ActivityThread.SendBroadcast(this, intent);
        /// <summary>
        /// Always returns null in this stub. On Android it returns the current sticky intent that
        /// matches the filter, if there is one.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { ActivityThread.Register(receiver, filter); return null; }
        /// <summary>
        /// Every permission reports Granted in this stub. On Android the result depends on what the
        /// user and manifest have granted.
        /// </summary>
        public Permission CheckSelfPermission(string permission) => Permission.Granted;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type cls) : this(context?.PackageName, cls.FullName) { Type = cls; }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }
}
