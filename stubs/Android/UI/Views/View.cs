// Stand-in for Android.Views.View: a headless view node with id, visibility, enabled state, tag and events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        Dictionary<int, Java.Lang.Object> keyedTags;

        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; internal set; }
        public virtual int Id { get; set; } = NoId;
        public IViewParent Parent { get; internal set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool Selected { get; set; }
        public bool Pressed { get; set; }
        public bool HasFocus { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float PivotY { get; set; }
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public int Width { get; set; }
        public int Height { get; set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool KeepScreenOn { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public int MeasuredWidthAndState => MeasuredWidth;
        public Android.Graphics.Matrix Matrix { get; } = new Android.Graphics.Matrix();
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        /// <summary>Name of the background resource, or "#AARRGGBB" for a color, for the device.</summary>
        public string BackgroundName { get; private set; }
        public void SetBackgroundResource(int resId) { BackgroundName = resId == 0 ? null : Android.Widget.ImageView.ResourceName(resId); Background = null; }
        public void SetBackgroundColor(Android.Graphics.Color color) { BackgroundName = color.ToString(); Background = new Android.Graphics.Drawables.ColorDrawable(color); }
        /// <summary>
        /// A view with no parent counts as shown here as long as it is visible, whereas Android
        /// returns false for a view that is not attached to a window.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        /// <summary>
        /// Each read makes a new handler on the main looper, even for a detached view; Android
        /// returns the attached window's handler, or null when the view is not attached.
        /// </summary>
        public Handler Handler => new Handler(Android.OS.Looper.MainLooper);
        /// <summary>The layout file attributes of this view (android:name -> value), kept for the device.</summary>
        public IDictionary<string, string> LayoutAttributes { get; } = new Dictionary<string, string>();

        public View RootView
        {
            get
            {
                View v = this;
                while (v.Parent is View p) v = p;
                return v;
            }
        }

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        IOnClickListener clickListener;
        IOnTouchListener touchListener;
        IOnFocusChangeListener focusListener;

        public bool HasClickHandler => Click != null || clickListener != null;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; if (l != null) Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }

        /// <summary>
        /// This stub refuses clicks on a disabled view and runs both the listener and the Click
        /// event. Android's performClick does not check the enabled state. In Xamarin.Android, the
        /// Click event and SetOnClickListener replace each other, so only one of them runs.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (!Enabled) return false;
            OnClickCore();
            bool handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        internal virtual void OnClickCore() { }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// Focus is always granted here and no other view loses it; Android returns false for a
        /// view that is not focusable or not visible and moves focus away from the view that held
        /// it.
        /// </summary>
        public bool RequestFocus()
        {
            if (HasFocus) return true;
            HasFocus = true;
            focusListener?.OnFocusChange(this, true);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (!HasFocus) return;
            HasFocus = false;
            focusListener?.OnFocusChange(this, false);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public virtual View FindViewById(int id) => id != NoId && Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindFirst(v => v.Tag != null && v.Tag.Equals(tag));

        internal virtual View FindFirst(Func<View, bool> match) => match(this) ? this : null;
        internal string FindFirstText() => (FindFirst(v => v is Android.Widget.TextView t && !string.IsNullOrEmpty(t.Text)) as Android.Widget.TextView)?.Text;

        public Java.Lang.Object GetTag(int key) => keyedTags != null && keyedTags.TryGetValue(key, out var t) ? t : null;
        public void SetTag(int key, Java.Lang.Object tag) { (keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag; }

        public bool Post(Action action) { Handler.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Handler.PostDelayed(action, delayMillis); return true; }

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public LayerType LayerType { get; private set; }
        public void SetLayerType(LayerType type, Android.Graphics.Paint paint) => LayerType = type;
        public void Draw(Android.Graphics.Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        public int NextFocusLeftId { get; set; } = NoId;
        public int NextFocusDownId { get; set; } = NoId;
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public bool DrawingCacheEnabled { get; set; }
        public void BuildDrawingCache() { }
        public virtual void RequestLayout() { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>Headless measure: the spec's size, or (unspecified) the view's size, else the screen's.</summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // With an unspecified mode, Android's default measure gives the suggested minimum
            // size, often 0. This stub falls back to the view's own size or to the full screen.
            // For example, a view with Width 0 on a 1080-pixel-wide screen measures 1080 wide.
            var dm = Android.Content.Res.Resources.System.DisplayMetrics;
            int w = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? (Width > 0 ? Width : dm.WidthPixels) : MeasureSpec.GetSize(widthMeasureSpec);
            int h = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? (Height > 0 ? Height : dm.HeightPixels) : MeasureSpec.GetSize(heightMeasureSpec);
            SetMeasuredDimension(w, h);
        }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        public void Layout(int l, int t, int r, int b) { Left = l; Top = t; Width = r - l; Height = b - t; }
        public void StartAnimation(Android.Views.Animations.Animation animation) => animation?.StartOn(this);
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public IBinder WindowToken => RootView is ViewGroup g && g.IsWindowRoot ? new Binder() : null;

        /// <summary>Called by the layout inflater after the attributes are read, to take the ones the view knows.</summary>
        protected internal virtual void OnFinishInflate() { }

        protected internal virtual void OnInflate(XmlAttributes attrs)
        {
            foreach (var kv in attrs.Values) LayoutAttributes[kv.Key] = kv.Value;
            var vis = attrs.Get("visibility");
            if (vis == "gone") Visibility = ViewStates.Gone;
            else if (vis == "invisible") Visibility = ViewStates.Invisible;
            if (attrs.Get("enabled") == "false") Enabled = false;
            if (attrs.Get("clickable") == "true") Clickable = true;
            var tag = attrs.Get("tag");
            if (tag != null) Tag = new Java.Lang.String(attrs.ResolveString(tag));
            var cd = attrs.Get("contentDescription");
            if (cd != null) ContentDescription = attrs.ResolveString(cd);
        }

        public override string ToString() => GetType().Name + (Id != NoId ? "#" + Android.Content.Res.ResourceTable.NameOf("Id", Id) : "");
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        Action end;
        internal ViewPropertyAnimator(View v) { view = v; }
        /// <summary>
        /// The value is set at once and SetDuration is ignored, so nothing is animated; Android
        /// moves the property to the value over the set duration.
        /// </summary>
        public ViewPropertyAnimator Alpha(float v) { view.Alpha = v; return this; }
        public ViewPropertyAnimator SetDuration(long ms) => this;
    }

    public enum TextAlignment { Gravity = 1, Center = 4 }

    public enum ScrollbarStyles { OutsideOverlay = 33554432 }

    public enum OverScrollMode { Always = 0, Never = 2 }

    public static class ViewAnimationUtils
    {
        /// <summary>A reveal animator that just runs from one radius to the other.</summary>
        public static Android.Animation.Animator CreateCircularReveal(View view, int centerX, int centerY, float startRadius, float endRadius) =>
            Android.Animation.ValueAnimator.OfFloat(startRadius, endRadius);
    }
}
