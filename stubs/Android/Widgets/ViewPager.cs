// Stand-in for AndroidX.ViewPager.Widget (ViewPager, PagerAdapter) and AndroidX.Fragment.App.FragmentPagerAdapter: pages are instantiated around the current item.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action Changed;

        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((View)container, position);
        public virtual Java.Lang.Object InstantiateItem(View container, int position) =>
            throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((View)container, position, @object);
        public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) =>
            throw new Java.Lang.UnsupportedOperationException("Required method destroyItem was not overridden");

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual void NotifyDataSetChanged() { Changed?.Invoke(); }
    }

    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateSettling = 2;

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public interface IPageTransformer : IJavaObject
        {
            void TransformPage(View page, float position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
            {
                Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels;
            }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        sealed class ItemInfo
        {
            public Java.Lang.Object Object;
            public int Position;
        }

        PagerAdapter adapter;
        int current;
        int offscreenLimit = 1;
        bool laidOut;
        bool layoutPosted;
        IPageTransformer transformer;
        readonly List<ItemInfo> items = new List<ItemInfo>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        internal event Action AdapterChanged;

        /// <summary>
        /// Only stored; pages are never laid out, so no margin is applied, unlike the platform
        /// pager, which spaces pages by it.
        /// </summary>
        public int PageMargin { get; set; }
        public int ScrollState { get; private set; }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.Changed -= DataSetChanged;
                    adapter.StartUpdate(this);
                    foreach (var ii in items) adapter.DestroyItem(this, ii.Position, ii.Object);
                    adapter.FinishUpdate(this);
                    items.Clear();
                    RemoveNonDecorViews();
                }
                adapter = value;
                current = 0;
                if (adapter != null)
                {
                    adapter.Changed += DataSetChanged;
                    Populate();
                }
                AdapterChanged?.Invoke();
            }
        }

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, false);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            bool changed = item != current;
            current = item;
            // There is no animation or drag offset here. A smooth scroll reports settling and then
            // idle around an immediate jump, and OnPageScrolled fires once with zero offset. The
            // platform reports the offsets as the page moves.
            if (smoothScroll) SetScrollState(ScrollStateSettling);
            Populate();
            foreach (var l in listeners.ToArray()) l.OnPageScrolled(item, 0f, 0);
            PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0f, 0));
            if (changed)
            {
                foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
            if (smoothScroll) SetScrollState(ScrollStateIdle);
        }

        void SetScrollState(int state)
        {
            ScrollState = state;
            foreach (var l in listeners.ToArray()) l.OnPageScrollStateChanged(state);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) { if (listener != null) listeners.Add(listener); }

        /// <summary>
        /// reverseDrawingOrder is ignored, and transforms run only after each population, with
        /// whole-page positions. The platform pager also sets the child drawing order and
        /// transforms on every scroll frame.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer)
        {
            this.transformer = transformer;
            ApplyTransformer();
        }

        /// <summary>
        /// It never intercepts, so the pager cannot be swiped; the platform pager takes over
        /// horizontal drags to change pages.
        /// </summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>The view of the page at a position, if that page is instantiated.</summary>
        public View GetPageView(int position)
        {
            var ii = items.FirstOrDefault(x => x.Position == position);
            if (ii == null) return null;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (adapter.IsViewFromObject(child, ii.Object)) return child;
            }
            return null;
        }

        void RemoveNonDecorViews()
        {
            // Every child is removed, decor views included, whereas the platform pager keeps
            // children marked as decor.
            for (int i = ChildCount - 1; i >= 0; i--) RemoveViewAt(i);
        }

        void DataSetChanged()
        {
            if (adapter == null) return;
            int count = adapter.Count;
            bool updating = false;
            int newCurrent = current;
            foreach (var ii in items.ToList())
            {
                int newPos = adapter.GetItemPosition(ii.Object);
                if (newPos == PagerAdapter.PositionUnchanged) continue;
                if (newPos == PagerAdapter.PositionNone)
                {
                    if (!updating) { adapter.StartUpdate(this); updating = true; }
                    items.Remove(ii);
                    adapter.DestroyItem(this, ii.Position, ii.Object);
                    if (current == ii.Position) newCurrent = Math.Max(0, Math.Min(current, count - 1));
                    continue;
                }
                if (ii.Position != newPos)
                {
                    if (ii.Position == current) newCurrent = newPos;
                    ii.Position = newPos;
                }
            }
            if (updating) adapter.FinishUpdate(this);
            current = count == 0 ? 0 : Math.Max(0, Math.Min(newCurrent, count - 1));
            Populate();
        }

        /// <summary>Like the real pager, the first population waits for the first layout pass (the next loop turn).</summary>
        void Populate()
        {
            if (laidOut) { PopulateNow(); return; }
            if (layoutPosted) return;
            layoutPosted = true;
            Post(() => { layoutPosted = false; laidOut = true; PopulateNow(); });
        }

        void PopulateNow()
        {
            if (adapter == null) return;
            int count = adapter.Count;
            adapter.StartUpdate(this);
            int start = Math.Max(0, current - offscreenLimit);
            int end = Math.Min(count - 1, current + offscreenLimit);
            foreach (var ii in items.Where(x => x.Position < start || x.Position > end).ToList())
            {
                items.Remove(ii);
                adapter.DestroyItem(this, ii.Position, ii.Object);
            }
            for (int p = start; p <= end; p++)
            {
                if (items.Any(x => x.Position == p)) continue;
                var obj = adapter.InstantiateItem(this, p);
                items.Add(new ItemInfo { Object = obj, Position = p });
            }
            items.Sort((a, b) => a.Position.CompareTo(b.Position));
            var cur = items.FirstOrDefault(x => x.Position == current);
            adapter.SetPrimaryItem(this, current, cur?.Object);
            adapter.FinishUpdate(this);
            ApplyTransformer();
        }

        void ApplyTransformer()
        {
            if (transformer == null || adapter == null) return;
            foreach (var ii in items)
            {
                var v = GetPageView(ii.Position);
                if (v != null) transformer.TransformPage(v, ii.Position - current);
            }
        }
    }
}

namespace AndroidX.Fragment.App
{
    /// <summary>A pager adapter whose pages are fragments added to the pager (as container) by the fragment manager.</summary>
    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0;

        readonly FragmentManager fragmentManager;
        FragmentTransaction transaction;
        Fragment primary;

        protected FragmentPagerAdapter(FragmentManager fm) : this(fm, BehaviorSetUserVisibleHint) { }
        /// <summary>
        /// The behavior argument is dropped, so fragments only get menu visibility changes; in this
        /// mode the platform adapter also sets their user-visible hint.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { fragmentManager = fm; }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        static string MakeFragmentName(int viewId, long id) => "android:switcher:" + viewId + ":" + id;

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == View.NoId)
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            transaction ??= fragmentManager.BeginTransaction();
            long itemId = GetItemId(position);
            string name = MakeFragmentName(container.Id, itemId);
            var fragment = fragmentManager.FindFragmentByTag(name);
            if (fragment != null) transaction.Attach(fragment);
            else
            {
                fragment = GetItem(position);
                transaction.Add(container.Id, fragment, name);
            }
            if (fragment != primary) fragment.SetMenuVisibility(false);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            transaction ??= fragmentManager.BeginTransaction();
            transaction.Detach((Fragment)@object);
            if (@object == primary) primary = null;
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment == primary) return;
            primary?.SetMenuVisibility(false);
            fragment?.SetMenuVisibility(true);
            primary = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (transaction == null) return;
            var t = transaction;
            transaction = null;
            t.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
