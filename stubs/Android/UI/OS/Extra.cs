// Stand-in for Android.OS.Environment (storage folders under the device's data folder) and the system managers the bindings name (PowerManager, KeyguardManager, AlarmManager, ActivityManager).
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";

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

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var p = Path.Combine(ExternalStorageDirectory.AbsolutePath, type ?? "");
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }
    }

    public class PowerManager : Java.Lang.Object
    {
    }
}

namespace Android.App
{
    public class KeyguardManager : Java.Lang.Object
    {
    }

    public class AlarmManager : Java.Lang.Object
    {
    }

    public class ActivityManager : Java.Lang.Object
    {
    }
}

namespace Android.App.Assist
{
    public class AssistStructure : Java.Lang.Object
    {
    }
}

