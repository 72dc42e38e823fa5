// Stand-in for Google.Android.Material (+Com.Google.Android.Material): tabs, snackbar, floating button, navigation view, text fields.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

    }
}

namespace Com.Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : global::Google.Android.Material.FloatingActionButton.FloatingActionButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A brief message at the bottom of the screen; the device shows it as it shows toasts.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly View view;

        /// <summary>
        /// Only a null view throws here; Make in the library also throws when it finds no suitable
        /// parent layout above the view.
        /// </summary>
        Snackbar(View view, string text, int duration)
        {
            this.view = view ?? throw new Java.Lang.IllegalArgumentException("No suitable parent found from the given view. Please provide a valid view.");
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }
        public string ActionText { get; private set; }
        public int Duration { get; set; }
        public bool IsShown { get; private set; }
        public View View => view;

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        /// <summary>
        /// The listener is dropped, so tapping the action runs nothing, whereas the library calls
        /// it and then dismisses the snackbar.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> listener) { ActionText = text; return this; }

        /// <summary>
        /// It is shown as a toast with the action text in brackets. LengthIndefinite becomes a long
        /// toast that goes away, whereas the library keeps an indefinite snackbar until it is
        /// dismissed. IsShown stays true after the toast ends.
        /// </summary>
        public void Show()
        {
            IsShown = true;
            string shown = ActionText == null ? Text : Text + " [" + ActionText + "]";
            Toast.MakeText(view.Context, shown, Duration == LengthShort ? ToastLength.Short : ToastLength.Long).Show();
        }

    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>A strip of tabs (a LinearLayout of tab views inside the scroll view), optionally tied to a ViewPager.</summary>
    public class TabLayout : HorizontalScrollView
    {
        public class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            internal TabView View;
            string text;

            public int Position { get; internal set; } = -1;
            public Java.Lang.Object Tag { get; set; }
            public string Text { get => text; set { text = value; View?.Update(); } }
            public bool IsSelected => Parent != null && Parent.SelectedTabPosition == Position;
            public Tab SetText(string value) { Text = value; return this; }
            public void Select() => Parent?.SelectTab(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public TabReselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        internal class TabView : LinearLayout
        {
            readonly Tab tab;
            readonly TextView label;

            public TabView(Context context, Tab tab) : base(context)
            {
                this.tab = tab;
                label = new TextView(context);
                AddView(label);
                Clickable = true;
                Click += (s, e) => tab.Select();
                Update();
            }

            public void Update()
            {
                label.Text = tab.Text ?? "";
                Selected = tab.IsSelected;
            }
        }

        readonly List<Tab> tabs = new List<Tab>();
        readonly LinearLayout strip;
        Tab selected;
        AndroidX.ViewPager.Widget.ViewPager pager;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = new LinearLayout(context);
            AddView(strip);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public int SelectedTabPosition => selected?.Position ?? -1;
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
        public Tab NewTab() => new Tab { Parent = this };

        public void AddTab(Tab tab, bool setSelected)
        {
            tab.Parent = this;
            tab.Position = tabs.Count;
            tabs.Add(tab);
            tab.View = new TabView(Context, tab);
            strip.AddView(tab.View);
            if (setSelected) SelectTab(tab);
        }

        public void RemoveAllTabs()
        {
            foreach (var t in tabs) t.Position = -1;
            tabs.Clear();
            strip.RemoveAllViews();
            selected = null;
        }

        internal void SelectTab(Tab tab)
        {
            if (tab == selected)
            {
                if (tab != null) TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            var old = selected;
            selected = tab;
            old?.View?.Update();
            tab?.View?.Update();
            if (old != null) TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            if (tab != null)
            {
                if (pager != null && pager.CurrentItem != tab.Position) pager.CurrentItem = tab.Position;
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            }
        }

        /// <summary>Makes one tab per pager page (titled by the adapter) and keeps tab and page selection together.</summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            if (pager != null)
            {
                pager.PageSelected -= OnPageSelected;
                pager.AdapterChanged -= PopulateFromPager;
            }
            pager = viewPager;
            if (pager == null) { RemoveAllTabs(); return; }
            pager.PageSelected += OnPageSelected;
            pager.AdapterChanged += PopulateFromPager;
            PopulateFromPager();
        }

        void OnPageSelected(object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e)
        {
            var t = GetTabAt(e.Position);
            if (t != null && t != selected) SelectTab(t);
        }

        void PopulateFromPager()
        {
            RemoveAllTabs();
            var adapter = pager.Adapter;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++) AddTab(NewTab().SetText(adapter.GetPageTitle(i)), false);
            var cur = GetTabAt(pager.CurrentItem);
            if (cur != null) SelectTab(cur);
        }
    }
}

namespace Google.Android.Material.Navigation
{
    /// <summary>
    /// An empty FrameLayout with no menu, header or item-selected event, unlike the library's
    /// navigation view.
    /// </summary>
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Hint and Error are only stored; the library draws the hint above the field and the error
        /// below it.
        /// </summary>
        public string Hint { get; set; }
        public string Error { get; set; }
        public EditText EditText => FindFirst(v => v is EditText) as EditText;
    }
}

