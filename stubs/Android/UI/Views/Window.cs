// Stand-in for Android.Views.Window, the window manager, Display, KeyEvent, MotionEvent and the window/soft-input flags.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2, KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192,
    }

    [Flags]
    public enum SoftInput { AdjustPan = 32 }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }

    [Flags]
    public enum SystemUiFlags { Visible = 0, Fullscreen = 4 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public WindowManagerFlags Flags { get; set; }
        public GravityFlags Gravity { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public float DimAmount { get; set; }
        public float Alpha { get; set; } = 1f;
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new Android.Widget.FrameLayout(context) { IsWindowRoot = true };
            ContentParent = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            DecorView.AddView(ContentParent);
        }

        public Context Context { get; }
        public ViewGroup DecorView { get; }
        internal ViewGroup ContentParent { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public View CurrentFocus => DecorView.FindFirst(v => v.HasFocus);
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        /// <summary>
        /// Always reports success and changes nothing. Android returns whether the feature is
        /// supported and throws once content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures feature) => true;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        /// <summary>
        /// Empty here; Android sets the drawable as the window background.
        /// </summary>
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetContentView(View view) { ContentParent.RemoveAllViews(); ContentParent.AddView(view); }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();
        public Display DefaultDisplay { get; } = new Display();
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at no rotation in this stub, where Android reports the display's current rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public int Width => Android.Content.Res.Resources.Shared.DisplayMetrics.WidthPixels;
        public int Height => Android.Content.Res.Resources.Shared.DisplayMetrics.HeightPixels;
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            var m = Android.Content.Res.Resources.Shared.DisplayMetrics;
            outMetrics.WidthPixels = m.WidthPixels;
            outMetrics.HeightPixels = m.HeightPixels;
            outMetrics.Density = m.Density;
            outMetrics.DensityDpi = m.DensityDpi;
        }
    }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Search = 84, Menu = 82, Home = 3 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        /// <summary>Set on a key down by StartTracking; the system carries it to the key up.</summary>
        public bool IsTracking { get; internal set; }
        public void StartTracking() => IsTracking = true;
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Mask = 255 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = X = x; RawY = Y = y; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public float X { get; private set; }
        public float Y { get; private set; }
        public float RawX { get; }
        public float RawY { get; }
        /// <summary>
        /// Always one pointer here; Android reports every pointer down in the event.
        /// </summary>
        public int PointerCount => 1;
        public float GetX() => X;
        public float GetY() => Y;
        public void SetLocation(float x, float y) { X = x; Y = y; }
    }
}
