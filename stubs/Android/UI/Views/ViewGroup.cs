// Stand-in for Android.Views.ViewGroup: a view holding child views, with its layout parameters.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum DescendantFocusability { BlockDescendants = 393216 }

    public enum LayerType { None = 0, Software = 1 }

    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            /// <summary>
            /// Unlike Android, which reads layout_width and layout_height from the attributes, this
            /// stub ignores the attribute set and always gives wrap-content for both.
            /// </summary>
            public LayoutParams(Context c, Android.Util.IAttributeSet attrs) : this(WrapContent, WrapContent) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The style argument is dropped here, while Android passes it on to View.
        /// </summary>
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>True for the root of an activity window or dialog.</summary>
        public bool IsWindowRoot { get; internal set; }
        public virtual int ChildCount => children.Count;
        public IReadOnlyList<View> Children => children;
        public DescendantFocusability DescendantFocusability { get; set; }
        public Android.Views.Animations.LayoutAnimationController LayoutAnimation { get; set; }

        public virtual View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1, child?.LayoutParameters);
        public virtual void AddView(View child, int index) => AddView(child, index, child?.LayoutParameters);
        public virtual void AddView(View child, LayoutParams lp) => AddView(child, -1, lp);
        public virtual void AddView(View child, int index, LayoutParams lp)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            // Params are taken as given, with no check against this group's kind. Android converts
            // ones that fail its check through generateLayoutParams. A child with no params gets a
            // MarginLayoutParams here, where Android's plain ViewGroup default is LayoutParams.
            if (lp != null) child.LayoutParameters = lp;
            else if (child.LayoutParameters == null) child.LayoutParameters = GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            child.Parent = this;
            // Any index below zero or past the end appends here. Android treats only -1 as append
            // and throws IndexOutOfBoundsException for an index beyond the child count.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
        }

        public virtual void OnViewAdded(View child) { }

        /// <summary>Layout parameters of this group's kind, as the inflater and AddView give its children.</summary>
        protected internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public virtual void RemoveView(View child)
        {
            if (child != null && children.Remove(child)) child.Parent = null;
        }

        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public virtual void RemoveAllViews()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
        }

        public override View FindViewById(int id)
        {
            if (id == NoId) return null;
            if (Id == id) return this;
            foreach (var c in children)
            {
                var v = c.FindViewById(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override View FindFirst(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (var c in children)
            {
                var v = c.FindFirst(match);
                if (v != null) return v;
            }
            return null;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set => base.Enabled = value;
        }
    }
}
