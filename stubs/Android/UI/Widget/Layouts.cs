// Stand-in for Android.Widget layouts (FrameLayout, LinearLayout, RelativeLayout, ScrollView...): view groups that only hold children headless.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }

        protected internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyle is dropped here, whereas Android applies that default style when reading
        /// attributes.
        /// </summary>
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        protected internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Orientation Orientation { get; set; }
        /// <summary>
        /// This stub ignores the gravity. On Android it is stored and decides where the children
        /// sit inside the layout.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            if (attrs.Get("orientation") == "vertical") Orientation = Orientation.Vertical;
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public const int True = -1;

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        protected internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected ScrollView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, Center = 17,
        Start = 8388611, End = 8388613, Fill = 119,
    }
}
