// Stand-in for Android.Util: Log, DisplayMetrics, TypedValue, Base64 and the IAttributeSet marker.
using System;

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Error = 6, Assert = 7 }

    public static class Log
    {
        static int Write(LogPriority p, string tag, string msg)
        {
            // It writes to the console instead of the log buffer and returns the length of the
            // formatted line, where the platform returns the bytes written.
            string line = p.ToString().Substring(0, 1) + "/" + tag + ": " + msg;
            Console.WriteLine(line);
            return line.Length;
        }

        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
    }

    public enum DisplayMetricsDensity { Medium = 160, Default = 160 }

    public class DisplayMetrics : Java.Lang.Object
    {
        // A 1080x1920 phone at 420 dpi, as the device stand-in presents it.
        public DisplayMetrics()
        {
            // The platform constructor leaves every field zero until the metrics are filled from a
            // display.
            WidthPixels = 1080;
            HeightPixels = 1920;
            DensityDpi = (DisplayMetricsDensity)420;
            Density = 420f / 160f;
            ScaledDensity = Density;
            Xdpi = Ydpi = 420f;
        }

        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }

    }

    public enum ComplexUnitType { Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    [Flags]
    public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            // A null array gives an empty string here; the platform call throws.
            string s = Convert.ToBase64String(input ?? new byte[0]);
            if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('+', '-').Replace('/', '_');
            if ((flags & Base64Flags.NoPadding) != 0) s = s.TrimEnd('=');
            if ((flags & Base64Flags.NoWrap) == 0)
            {
                var sb = new System.Text.StringBuilder();
                string nl = (flags & Base64Flags.Crlf) != 0 ? "\r\n" : "\n";
                for (int i = 0; i < s.Length; i += 76) sb.Append(s, i, Math.Min(76, s.Length - i)).Append(nl);
                s = sb.ToString();
            }
            return s;
        }
    }
}
