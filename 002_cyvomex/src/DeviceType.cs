/*
 * Tells a tablet from a phone by the physical length of the screen diagonal, using the pixel size
 * and dpi of the application context's display. CurrentType is the only member that measures
 * anything.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace CyvoMex
{
    public static class DeviceType
    {
        public static DeviceTypes CurrentType()
        {
            DeviceTypes type;
            Context context = Application.Context;
            double size = ScreenSize(context);
            // Uses a 7-inch threshold. For example, a 1080×1920 screen at 420 dpi in both axes
            // measures 2.57 by 4.57 inches, giving a diagonal of about 5.24 inches, so it is
            // classed as Phone.
            if (size >= 7.0)
                type = DeviceTypes.Tablet;
            else
                type = DeviceTypes.Phone;
            return type;
        }

        public static bool IsTablet()
        {
            return false;
        }


        private static double ScreenSize(Context context)
        {
            DisplayMetrics dm = context.Resources.DisplayMetrics;

            // Dividing pixels by dots per inch gives physical inches along each axis, and
            // Pythagoras on those two values gives the diagonal.
            float px = dm.WidthPixels / dm.Xdpi;
            float py = dm.HeightPixels / dm.Ydpi;

            double screenInches = Math.Sqrt(Math.Pow(px, 2) + Math.Pow(py, 2));
            return screenInches;
        }
    }
}
