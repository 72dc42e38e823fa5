// Stand-in for AndroidX.RecyclerView.Widget: a headless RecyclerView that creates and binds a holder for every adapter item.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int NoPosition = -1;
        public const long NoId = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateSettling = 2;

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

            public View ItemView { get; set; }
            internal RecyclerView Owner { get; set; }
            internal int Position { get; set; } = NoPosition;
            public int AdapterPosition => Owner != null && Owner.pendingFull ? NoPosition : Position;
            internal int OldPosition { get; set; } = NoPosition;
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = NoId;

            public override string ToString() => GetType().Name + "{position=" + Position + " type=" + ItemViewType + "}";
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            protected Adapter() { }
            protected Adapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoId;
            /// <summary>
            /// HasStableIds has no setter here and stays false, so BindViewHolder never fills
            /// ItemId. The library sets it through SetHasStableIds.
            /// </summary>
            public bool HasStableIds { get; private set; }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var h = OnCreateViewHolder(parent, viewType);
                if (h == null) throw new Java.Lang.NullPointerException("OnCreateViewHolder returned null");
                if (h.ItemView.Parent != null) throw new Java.Lang.IllegalStateException("ViewHolder views must not be attached when created.");
                h.ItemViewType = viewType;
                return h;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.Position = position;
                if (HasStableIds) holder.ItemId = GetItemId(position);
                // An empty payload list is always passed, even when NotifyItemRangeChanged was
                // given a payload. The library hands those payloads to OnBindViewHolder.
                OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
            }

            public virtual void NotifyDataSetChanged() { foreach (var r in Observers.ToArray()) r.RequestFullLayout(); }
            public virtual void NotifyItemChanged(int position) => NotifyItemRangeChanged(position, 1, null);
            public virtual void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyItemRangeChanged(positionStart, itemCount, null);
            public virtual void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload)
            {
                foreach (var r in Observers.ToArray()) r.RequestRebind(positionStart, itemCount, payload);
            }
            public virtual void NotifyItemInserted(int position) => NotifyItemRangeInserted(position, 1);
            /// <summary>
            /// Insertions and removals trigger a full rebuild, as NotifyDataSetChanged does, with
            /// no item animations. The library shifts the positions of existing holders instead.
            /// </summary>
            public virtual void NotifyItemRangeInserted(int positionStart, int itemCount) => NotifyDataSetChanged();
            public virtual void NotifyItemRemoved(int position) => NotifyItemRangeRemoved(position, 1);
            public virtual void NotifyItemRangeRemoved(int positionStart, int itemCount) => NotifyDataSetChanged();
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

            internal RecyclerView Recycler { get; set; }
            /// <summary>Items a screen shows at once, for the visible-position queries.</summary>
            internal virtual int ItemsPerScreen => 10;
            internal int FirstPosition { get; set; }

            public int ChildCount => Recycler?.ChildCount ?? 0;
            public int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;

            public virtual void ScrollToPosition(int position) => Recycler?.ScrollToPosition(position);

            /// <summary>Saves the scroll position (the first visible item).</summary>
            public virtual Android.OS.IParcelable OnSaveInstanceState()
            {
                var state = new Android.OS.Bundle();
                state.PutInt("first_position", FirstPosition);
                return state;
            }

            public virtual void OnRestoreInstanceState(Android.OS.IParcelable state)
            {
                if (state is Android.OS.Bundle b) FirstPosition = Math.Max(0, b.GetInt("first_position", 0));
            }

            public void StartSmoothScroll(SmoothScroller smoothScroller)
            {
                if (smoothScroller == null || smoothScroller.TargetPosition == NoPosition) return;
                // This jumps straight to the target position. The library animates the scroll
                // through the SmoothScroller.
                Recycler?.ScrollToPosition(smoothScroller.TargetPosition);
            }
        }

        public class State : Java.Lang.Object
        {
            internal State(int count) { ItemCount = count; }
            public int ItemCount { get; }
        }

        public abstract class SmoothScroller : Java.Lang.Object
        {
            public int TargetPosition { get; set; } = NoPosition;
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        Adapter adapter;
        LayoutManager layout;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        internal readonly List<ItemTouchHelper> TouchHelpers = new List<ItemTouchHelper>();
        bool pendingFull;
        bool layoutPosted;
        readonly List<int> pendingChanged = new List<int>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public int ScrollState { get; private set; }

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter newAdapter)
        {
            if (adapter != null)
            {
                adapter.Observers.Remove(this);
                adapter.OnDetachedFromRecyclerView(this);
            }
            foreach (var h in holders) h.Owner = null;
            holders.Clear();
            RemoveAllViews();
            adapter = newAdapter;
            if (adapter != null)
            {
                adapter.Observers.Add(this);
                adapter.OnAttachedToRecyclerView(this);
            }
            RequestFullLayout();
        }

        public LayoutManager GetLayoutManager() => layout;

        public virtual void SetLayoutManager(LayoutManager layoutManager)
        {
            if (layout != null) layout.Recycler = null;
            layout = layoutManager;
            if (layout != null)
            {
                if (layout.Recycler != null && layout.Recycler != this)
                    throw new Java.Lang.IllegalArgumentException("LayoutManager " + layout + " is already attached to a RecyclerView");
                layout.Recycler = this;
            }
            RequestFullLayout();
        }

        public void AddOnScrollListener(OnScrollListener listener) { if (listener != null) scrollListeners.Add(listener); }
        public void ClearOnScrollListeners() => scrollListeners.Clear();
        public void AddItemDecoration(ItemDecoration decor) { decorations.Add(decor); }
        public void RemoveItemDecoration(ItemDecoration decor) { decorations.Remove(decor); }

        public bool IsComputingLayout { get; private set; }

        void AssertNotInLayout()
        {
            if (IsComputingLayout)
                throw new Java.Lang.IllegalStateException("Cannot call this method while RecyclerView is computing a layout or scrolling " + this);
        }

        internal void RequestFullLayout()
        {
            AssertNotInLayout();
            pendingFull = true;
            PostLayout();
        }

        internal void RequestRebind(int start, int count, Java.Lang.Object payload)
        {
            AssertNotInLayout();
            for (int i = start; i < start + count; i++) if (!pendingChanged.Contains(i)) pendingChanged.Add(i);
            PostLayout();
        }

        void PostLayout()
        {
            if (layoutPosted) return;
            layoutPosted = true;
            Post(() => { layoutPosted = false; LayoutChildren(); });
        }

        /// <summary>Runs the pending layout now: creates, reuses and binds a holder for every adapter position.</summary>
        public void LayoutChildren()
        {
            bool full = pendingFull;
            IsComputingLayout = true;
            try { LayoutChildrenCore(); }
            finally { IsComputingLayout = false; }
            if (full) DispatchScrolled(0, 0);
        }

        void LayoutChildrenCore()
        {
            if (pendingFull)
            {
                pendingFull = false;
                pendingChanged.Clear();
                var pool = holders.ToList();
                foreach (var h in pool) h.OldPosition = h.Position;
                holders.Clear();
                RemoveAllViews();
                int n = adapter?.ItemCount ?? 0;
                for (int i = 0; i < n; i++)
                {
                    int type = adapter.GetItemViewType(i);
                    var h = pool.FirstOrDefault(x => x.ItemViewType == type && x.OldPosition == i)
                         ?? pool.FirstOrDefault(x => x.ItemViewType == type);
                    if (h != null) pool.Remove(h);
                    else
                    {
                        h = adapter.CreateViewHolder(this, type);
                        h.OldPosition = NoPosition;
                    }
                    h.Owner = this;
                    adapter.BindViewHolder(h, i);
                    holders.Add(h);
                    if (h.ItemView.Parent is ViewGroup p) p.RemoveView(h.ItemView);
                    AddView(h.ItemView);
                }
                foreach (var h in pool) { h.Owner = null; h.Position = NoPosition; adapter?.OnViewRecycled(h); }
                if (layout != null) layout.FirstPosition = Math.Max(0, Math.Min(layout.FirstPosition, n - 1));
            }
            else if (pendingChanged.Count > 0)
            {
                var changed = pendingChanged.ToList();
                pendingChanged.Clear();
                foreach (int i in changed)
                {
                    if (i < 0 || i >= holders.Count || adapter == null) continue;
                    int type = adapter.GetItemViewType(i);
                    var h = holders[i];
                    if (h.ItemViewType != type)
                    {
                        var nh = adapter.CreateViewHolder(this, type);
                        nh.Owner = this;
                        h.Owner = null;
                        RemoveView(h.ItemView);
                        AddView(nh.ItemView, i);
                        holders[i] = nh;
                        h = nh;
                    }
                    adapter.BindViewHolder(h, i);
                }
            }
        }

        /// <summary>
        /// Every adapter position has a bound holder, so offscreen positions also return a holder
        /// here. The library returns null for positions that are not laid out.
        /// </summary>
        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        public virtual void ScrollToPosition(int position)
        {
            if (layout == null) return;
            int n = adapter?.ItemCount ?? 0;
            int target = Math.Max(0, Math.Min(position, n - 1));
            int before = layout.FirstPosition;
            layout.FirstPosition = target;
            // dy is the change in item positions; for example, a jump from item 2 to item 7
            // reports dy = 5. The library reports dy in pixels.
            if (target != before) DispatchScrolled(0, target - before);
        }

        void DispatchScrolled(int dx, int dy)
        {
            foreach (var l in scrollListeners.ToArray()) l.OnScrolled(this, dx, dy);
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }

        int Last(int shown) => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(ItemCount - 1, FirstPosition + shown - 1);

        /// <summary>
        /// The visible range comes from FirstPosition and the fixed ItemsPerScreen count, not from
        /// measured views. The library derives it from the children actually on screen.
        /// </summary>
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : FirstPosition;
        public int FindLastVisibleItemPosition() => Last(ItemsPerScreen);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : this(context, spanCount, Vertical, false) { }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }

        internal override int ItemsPerScreen => base.ItemsPerScreen / 2 * Math.Max(1, SpanCount);
    }

    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToAny = 0;

        public LinearSmoothScroller(Context context) { }

        protected virtual int VerticalSnapPreference => SnapToAny;
        protected virtual float CalculateSpeedPerPixel(DisplayMetrics displayMetrics) => 25f / (int)displayMetrics.DensityDpi;
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation) { Orientation = orientation; }
        public int Orientation { get; set; }
    }

    /// <summary>Swipe and drag support: the device swipes an item with Swipe(position, direction).</summary>
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateSwipe = 1;

        public abstract class Callback : Java.Lang.Object
        {
            protected Callback() { }
            protected Callback(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual void OnChildDraw(Android.Graphics.Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
            public virtual bool IsItemViewSwipeEnabled => true;

            /// <summary>
            /// The swipe flags sit in the second byte, as in the library. Here the low byte holds
            /// the drag flags and the third byte holds drag or swipe combined; the library puts the
            /// combined idle flags in the low byte and the drag flags in the third.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                (swipeFlags << 8) | dragFlags | ((swipeFlags | dragFlags) << 16);
        }

        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                DefaultDragDirs = dragDirs;
                DefaultSwipeDirs = swipeDirs;
            }

            public int DefaultDragDirs { get; set; }
            public int DefaultSwipeDirs { get; set; }
            public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => DefaultSwipeDirs;
            public virtual int GetDragDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => DefaultDragDirs;

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) =>
                MakeMovementFlags(GetDragDirs(recyclerView, viewHolder), GetSwipeDirs(recyclerView, viewHolder));
        }

        readonly Callback callback;
        RecyclerView recycler;

        public ItemTouchHelper(Callback callback) { this.callback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (recycler == recyclerView) return;
            if (recycler != null) { recycler.TouchHelpers.Remove(this); recycler.RemoveItemDecoration(this); }
            recycler = recyclerView;
            if (recycler != null) { recycler.TouchHelpers.Add(this); recycler.AddItemDecoration(this); }
        }

        /// <summary>Swipes the item at the position in the direction (Left/Right...) if the callback allows it.</summary>
        public bool Swipe(int position, int direction)
        {
            var h = recycler?.FindViewHolderForAdapterPosition(position);
            if (h == null || !callback.IsItemViewSwipeEnabled) return false;
            int swipeFlags = (callback.GetMovementFlags(recycler, h) >> 8) & 0xFF;
            if ((swipeFlags & direction) == 0) return false;
            callback.OnChildDraw(new Android.Graphics.Canvas(), recycler, h, direction == Left ? -h.ItemView.Width : h.ItemView.Width, 0, ActionStateSwipe, false);
            callback.OnSwiped(h, direction);
            callback.ClearView(recycler, h);
            return true;
        }

        /// <summary>Swipes on the first helper of the list that allows that direction.</summary>
        public static bool Swipe(RecyclerView recyclerView, int position, int direction) =>
            recyclerView.TouchHelpers.ToArray().Any(t => t.Swipe(position, direction));
    }
}
