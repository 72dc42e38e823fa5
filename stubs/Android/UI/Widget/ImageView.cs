// Stand-in for Android.Widget.ImageView, ImageButton and ProgressBar: the image source and progress are kept so the device can show them.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        public enum ScaleType { Matrix = 0, FitXy = 1, FitCenter = 3, Center = 5, CenterCrop = 6, CenterInside = 7 }

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>What the view shows: "drawable/name", "bitmap", "uri:..." or null.</summary>
        public string ImageSource { get; private set; }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        public Android.Graphics.Bitmap Bitmap { get; private set; }

        /// <summary>
        /// Drawable stays null after a resource is set in this stub. On Android the Drawable
        /// property then returns the loaded drawable, and after SetImageBitmap it returns a
        /// BitmapDrawable.
        /// </summary>
        public virtual void SetImageResource(int resId)
        {
            Drawable = null;
            Bitmap = null;
            ImageSource = resId == 0 ? null : ResourceName(resId);
        }

        public virtual void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
            Bitmap = null;
            ImageSource = drawable == null ? null : "drawable:" + drawable.GetType().Name;
        }

        public virtual void SetImageBitmap(Android.Graphics.Bitmap bitmap)
        {
            Bitmap = bitmap;
            Drawable = null;
            ImageSource = bitmap == null ? null : "bitmap";
        }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            Drawable = null;
            Bitmap = null;
            ImageSource = uri == null ? null : "uri:" + uri;
        }

        /// <summary>
        /// This stub ignores the type. On Android the scale type is kept and decides how the image
        /// is fitted into the view.
        /// </summary>
        public void SetScaleType(ScaleType type) { }
        public Android.Graphics.ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(Android.Graphics.Color color) => SetColorFilter(color, Android.Graphics.PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode) => ColorFilter = new Android.Graphics.PorterDuffColorFilter(color, mode);
        public void SetColorFilter(Android.Graphics.ColorFilter cf) => ColorFilter = cf;

        internal static string ResourceName(int resId)
        {
            var n = Android.Content.Res.ResourceTable.NameOf(resId, out var kind);
            return n != null ? kind.ToLowerInvariant() + "/" + n : Android.Resource.NameOf(resId) ?? "#" + resId;
        }

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            var src = attrs.Get("src") ?? attrs.Get("srcCompat");
            if (src != null && Android.Content.Res.ResourceTable.ParseReference(src, out var kind, out var name, out _)) ImageSource = kind + "/" + name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { Clickable = true; }
        protected ImageButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected ProgressBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// This stub stores Progress as given, while Android clamps it into the bar's range up to
        /// Max.
        /// </summary>
        public virtual int Progress { get; set; }
        public virtual int Max { get; set; } = 100;
        public bool Indeterminate { get; set; } = true;

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            Max = attrs.GetInt("max", 100);
            Progress = attrs.GetInt("progress", 0);
            Indeterminate = attrs.Get("indeterminate") != "false" && attrs.Get("style")?.Contains("Horizontal") != true;
        }
    }
}
