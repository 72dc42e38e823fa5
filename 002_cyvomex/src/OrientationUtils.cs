/*
 * Maps the current display rotation to a portrait or landscape ScreenOrientation, using the
 * current pixel size to infer the device's natural orientation. Reverse orientations are never
 * returned: 180 and 270 give plain Portrait or Landscape.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Provider;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;


using Android.Graphics.Drawables;

namespace CyvoMex
{
    public static class OrientationUtils
    {

        public static ScreenOrientation GetScreenOrientation(Activity activity)
        {
            SurfaceOrientation rotation = activity.WindowManager.DefaultDisplay.Rotation;
            // GetMetrics fills dm with the current display size, whose width and height swap as
            // the device rotates.
            DisplayMetrics dm = new DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(dm);
            // Natural portrait is inferred when an upright or flipped rotation leaves height above
            // width, or a quarter turn leaves width above height. For example, a phone at
            // Rotation90 reporting 1920×1080 passes the test and yields Landscape.
            ScreenOrientation orientation;

            // if the device's natural orientation is portrait:
            if ((rotation == SurfaceOrientation.Rotation0
                    || rotation == SurfaceOrientation.Rotation180) && dm.HeightPixels > dm.WidthPixels ||
                (rotation == SurfaceOrientation.Rotation90
                        || rotation == SurfaceOrientation.Rotation270) && dm.WidthPixels > dm.HeightPixels)
            {
                // From natural portrait, quarter turns give landscape, while 0 and 180 give
                // portrait.
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        orientation = ScreenOrientation.Portrait;
                        break;
                    case SurfaceOrientation.Rotation90:
                        orientation = ScreenOrientation.Landscape;
                        break;
                    case SurfaceOrientation.Rotation180:
                        orientation = ScreenOrientation.Portrait;
                        break;
                    case SurfaceOrientation.Rotation270:
                        orientation = ScreenOrientation.Landscape;
                        break;
                    default:
                        orientation = ScreenOrientation.Portrait;
                        break;
                }
                // if the device's natural orientation is landscape or if the device
                // is square:
            }
            else
            {
                // Natural landscape or square devices land here: a tablet at Rotation0 with
                // 1280×800 gives Landscape, and equal width and height always fall through to this
                // branch.
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        orientation = ScreenOrientation.Landscape;
                        break;
                    case SurfaceOrientation.Rotation90:
                        orientation = ScreenOrientation.Portrait;
                        break;
                    case SurfaceOrientation.Rotation180:
                        orientation = ScreenOrientation.Landscape;
                        break;
                    case SurfaceOrientation.Rotation270:
                        orientation = ScreenOrientation.Portrait;
                        break;
                    default:
                        orientation = ScreenOrientation.Landscape;
                        break;
                }
            }

            return orientation;
        }
    }
}
