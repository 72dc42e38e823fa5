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
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string ClipboardService = "clipboard";
        public const string WindowService = "window";
        public const string AlarmService = "alarm";
        public const string ActivityService = "activity";
        public const string WifiService = "wifi";
        public const string AudioService = "audio";
        public const string DownloadService = "download";
        public const string KeyguardService = "keyguard";
        public const string PowerService = "power";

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

        public Java.IO.File FilesDir => Dir("files");
        public Java.IO.File CacheDir => Dir("cache");
        public Java.IO.File ExternalCacheDir => Dir("external/cache");
        public Java.IO.File GetExternalFilesDir(string type) => Dir(type == null ? "external/files" : "external/files/" + type);
        public Java.IO.File GetDir(string name, FileCreationMode mode) => Dir("app_" + name);
        public Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(Dir("databases").AbsolutePath, name));

        static Java.IO.File Dir(string name)
        {
            var p = Path.Combine(DataFolder, name.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }

        public Stream OpenFileOutput(string name, FileCreationMode mode) => new FileStream(Path.Combine(FilesDir.AbsolutePath, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(FilesDir.AbsolutePath, name));
        public bool DeleteFile(string name) { var p = Path.Combine(FilesDir.AbsolutePath, name); if (!File.Exists(p)) return false; File.Delete(p); return true; }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] args) => Resources.GetString(resId, args);
        public string GetText(int resId) => Resources.GetString(resId);
        public Java.Lang.ICharSequence GetTextFormatted(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public Android.Graphics.Color GetColor(int resId) => Resources.GetColor(resId, null);
        public Android.Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId, null);
        public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new TypedArray();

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
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        public virtual void StartActivities(Intent[] intents) { foreach (var i in intents) StartActivity(i); }
        public virtual ComponentName StartService(Intent service) => ActivityThread.StartService(service);
        public virtual ComponentName StartForegroundService(Intent service) => ActivityThread.StartService(service);
        public virtual bool StopService(Intent service) => ActivityThread.StopService(service);
        public virtual void SendBroadcast(Intent intent) => ActivityThread.SendBroadcast(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { ActivityThread.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => ActivityThread.Unregister(receiver);
        public Permission CheckSelfPermission(string permission) => Permission.Granted;
        public Permission CheckCallingOrSelfPermission(string permission) => Permission.Granted;
        public Context CreateConfigurationContext(Configuration config) { Resources.UpdateConfiguration(config, null); return this; }
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper() { }
        public ContextWrapper(Context @base) { baseContext = @base; }
        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext => baseContext ?? this;
        protected virtual void AttachBaseContext(Context @base) => baseContext = @base;
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type cls) : this(context?.PackageName, cls.FullName) { Type = cls; }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
        public string ShortClassName => ClassName;
        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }
}
