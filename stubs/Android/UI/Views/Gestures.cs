// Stand-in for Android.Views gesture helpers (GestureDetector, ScaleGestureDetector), View.MeasureSpec and the menu item expand listener.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public partial class View
    {
        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }
    }

    public interface IMenuItemOnActionExpandListener : IJavaObject
    {
        bool OnMenuItemActionExpand(IMenuItem item);
        bool OnMenuItemActionCollapse(IMenuItem item);
    }

    /// <summary>Turns touch events into taps: a down then up is a single tap.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }

        readonly IOnGestureListener listener;
        MotionEvent down;

        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (e == null) return false;
            if (e.ActionMasked == MotionEventActions.Down) { down = e; return listener.OnDown(e); }
            // Any up after a down is a tap and OnSingleTapConfirmed fires at once; Android drops
            // taps that moved or ran long and confirms only after the double-tap timeout.
            if (e.ActionMasked != MotionEventActions.Up || down == null) return false;
            down = null;
            bool handled = listener.OnSingleTapUp(e);
            if (listener is SimpleOnGestureListener s) handled |= s.OnSingleTapConfirmed(e);
            return handled;
        }
    }

    /// <summary>Pinch detector; with one pointer (all the device sends) no scale gesture starts.</summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { }
        public bool IsInProgress { get; private set; }
        public float ScaleFactor { get; private set; } = 1f;
        /// <summary>
        /// The listener is never called and IsInProgress and ScaleFactor never change, unlike
        /// Android.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => e != null && e.PointerCount > 1;
    }
}
