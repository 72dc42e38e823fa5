// Stand-in for AndroidX DrawerLayout, CardView, CoordinatorLayout and AndroidX.Core (Widget, View, Util, Content.Resources).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>A layout whose children with layout_gravity start/left/end/right are drawers: invisible while closed.</summary>
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;
        public const int StateIdle = 0;
        public const int StateSettling = 2;

        public interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
        readonly HashSet<View> open = new HashSet<View>();
        readonly Dictionary<int, int> lockModes = new Dictionary<int, int>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected DrawerLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public void AddDrawerListener(IDrawerListener listener) { if (listener != null) listeners.Add(listener); }

        static bool IsStart(string g) => g != null && (g.Contains("start") || g.Contains("left"));
        static bool IsEnd(string g) => g != null && (g.Contains("end") || g.Contains("right"));

        static int SideOf(View child)
        {
            child.LayoutAttributes.TryGetValue("layout_gravity", out var g);
            if (child.LayoutParameters is LayoutParams lp && lp.Gravity != 0) return (lp.Gravity & (int)GravityFlags.End) == (int)GravityFlags.End || (lp.Gravity & (int)GravityFlags.Right) == (int)GravityFlags.Right ? (int)GravityFlags.End : (int)GravityFlags.Start;
            if (IsStart(g?.ToLowerInvariant())) return (int)GravityFlags.Start;
            if (IsEnd(g?.ToLowerInvariant())) return (int)GravityFlags.End;
            return 0;
        }

        public bool IsDrawerView(View child) => child != null && child.Parent == this && SideOf(child) != 0;

        View FindDrawer(int gravity)
        {
            bool wantEnd = (gravity & (int)GravityFlags.End) == (int)GravityFlags.End || (gravity & (int)GravityFlags.Right) == (int)GravityFlags.Right;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                int side = SideOf(c);
                if (side != 0 && (side == (int)GravityFlags.End) == wantEnd) return c;
            }
            return null;
        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (SideOf(child) != 0 && !open.Contains(child)) child.Visibility = ViewStates.Invisible;
        }

        public void OpenDrawer(int gravity) => OpenDrawer(FindDrawer(gravity) ?? throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity));

        public void OpenDrawer(View drawerView)
        {
            if (!IsDrawerView(drawerView)) throw new Java.Lang.IllegalArgumentException("View " + drawerView + " is not a sliding drawer");
            if (!open.Add(drawerView)) return;
            drawerView.Visibility = ViewStates.Visible;
            // Opening and closing are instant here: the visibility changes at once, and the posted
            // callbacks report one settling state, a single slide offset of 1 or 0, then idle,
            // whereas Android animates the drawer and reports each intermediate offset.
            Post(() => Report(drawerView, true));
        }

        public void CloseDrawer(int gravity) => CloseDrawer(FindDrawer(gravity) ?? throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity));

        public void CloseDrawer(View drawerView)
        {
            if (!IsDrawerView(drawerView)) throw new Java.Lang.IllegalArgumentException("View " + drawerView + " is not a sliding drawer");
            if (!open.Remove(drawerView)) return;
            drawerView.Visibility = ViewStates.Invisible;
            Post(() => Report(drawerView, false));
        }

        public void CloseDrawers()
        {
            foreach (var d in open.ToList()) CloseDrawer(d);
        }

        void Report(View drawer, bool opened)
        {
            foreach (var l in listeners.ToArray()) l.OnDrawerStateChanged(StateSettling);
            foreach (var l in listeners.ToArray()) l.OnDrawerSlide(drawer, opened ? 1f : 0f);
            if (opened)
            {
                foreach (var l in listeners.ToArray()) l.OnDrawerOpened(drawer);
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
            }
            else
            {
                foreach (var l in listeners.ToArray()) l.OnDrawerClosed(drawer);
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
            }
            foreach (var l in listeners.ToArray()) l.OnDrawerStateChanged(StateIdle);
        }

        public bool IsDrawerOpen(int gravity)
        {
            var d = FindDrawer(gravity);
            return d != null && open.Contains(d);
        }

        public void SetDrawerLockMode(int lockMode)
        {
            SetDrawerLockMode(lockMode, (int)GravityFlags.Start);
            SetDrawerLockMode(lockMode, (int)GravityFlags.End);
        }

        public void SetDrawerLockMode(int lockMode, int edgeGravity)
        {
            bool end = (edgeGravity & (int)GravityFlags.End) == (int)GravityFlags.End || (edgeGravity & (int)GravityFlags.Right) == (int)GravityFlags.Right;
            lockModes[end ? 1 : 0] = lockMode;
            var d = FindDrawer(edgeGravity);
            if (d == null) return;
            if (lockMode == LockModeLockedClosed) CloseDrawer(d);
            else if (lockMode == LockModeLockedOpen) OpenDrawer(d);
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, int gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public int Gravity { get; set; }
        }
    }
}

namespace AndroidX.CardView.Widget
{
    /// <summary>
    /// Adds none of the corner radius, elevation or content padding that the AndroidX CardView
    /// provides.
    /// </summary>
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace AndroidX.Core.Widget
{
    /// <summary>
    /// None of the AndroidX NestedScrollView's own scrolling methods, such as FullScroll or
    /// SmoothScrollTo, are offered here.
    /// </summary>
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

