// Stand-in for Android.OS.Build: the model and Android version the device reports (Android 9, API 28).

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    public class Build : Java.Lang.Object
    {
        /// <summary>
        /// Always "Mono", not the device's manufacturer.
        /// </summary>
        public static string Manufacturer => "Mono";

        public static string Model => System.Environment.MachineName;

        public class VERSION : Java.Lang.Object
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;

            public static string Sdk => ((int)SdkInt).ToString();

            public static string Release => "9";
        }
    }
}
