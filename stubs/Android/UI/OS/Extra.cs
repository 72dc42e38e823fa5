// Stand-in for Android.OS.Environment (storage folders under the device's data folder) and the system managers the bindings name (PowerManager, KeyguardManager, AlarmManager, ActivityManager).
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDcim = "DCIM";
        public const string MediaMounted = "mounted";

        /// <summary>The device's shared storage: "sdcard" in the data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var p = Path.Combine(Android.Content.Context.DataFolder, "sdcard");
                Directory.CreateDirectory(p);
                return new Java.IO.File(p);
            }
        }

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var p = Path.Combine(ExternalStorageDirectory.AbsolutePath, type ?? "");
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;
    }
}

namespace Android.App
{
    public class KeyguardManager : Java.Lang.Object
    {
        public bool IsKeyguardLocked => false;
    }

    public class AlarmManager : Java.Lang.Object
    {
        public void Set(int type, long triggerAtMillis, PendingIntent operation)
        {
            long delay = System.Math.Max(0, triggerAtMillis - System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(operation.Send, delay);
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public bool IsLowRamDevice => false;
    }
}

namespace Android.App.Usage
{
    public class UsageStatsManager : Java.Lang.Object
    {
    }
}

namespace Android.App.Assist
{
    public class AssistStructure : Java.Lang.Object
    {
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes { ViewClicked = 1, ViewLongClicked = 2, ViewSelected = 4, ViewFocused = 8, ViewTextChanged = 16 }
}
