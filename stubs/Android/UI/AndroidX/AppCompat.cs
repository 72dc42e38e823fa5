// Stand-in for AndroidX.AppCompat (AppCompatActivity, ActionBar, ActionBarDrawerToggle, AlertDialog, Toolbar, SearchView, PopupMenu, AppCompat widgets) and AndroidX.Legacy.App.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        ActionBar actionBar;

        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public ActionBar SupportActionBar => actionBar;
        internal Widget.Toolbar SupportToolbar { get; private set; }

        public void SetSupportActionBar(Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            actionBar = toolbar == null ? null : new ActionBar(this, toolbar);
            if (toolbar != null) toolbar.Host = this;
        }

        /// <summary>
        /// Pops the fragment back stack, or finishes the activity if the stack is empty, and always
        /// returns true, unlike AppCompat, which navigates to the parent activity's intent and
        /// returns false when there is none.
        /// </summary>
        public virtual bool OnSupportNavigateUp() { if (SupportFragmentManager.PopBackStackImmediate()) return true; Finish(); return true; }
        public override string Title { get => base.Title; set { base.Title = value; if (SupportToolbar != null) SupportToolbar.Title = value; } }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly AppCompatActivity activity;
        readonly Widget.Toolbar toolbar;

        internal ActionBar(AppCompatActivity a, Widget.Toolbar t) { activity = a; toolbar = t; }

        public bool IsShowing => toolbar.Visibility == ViewStates.Visible;
        public bool HomeAsUpEnabled { get; private set; }
        public string Title { get => toolbar.Title; set => toolbar.Title = value; }
        public string Subtitle { get => toolbar.Subtitle; set => toolbar.Subtitle = value; }
        /// <summary>
        /// Only records the flag, unlike AppCompat, which also shows or hides the up arrow on the
        /// toolbar; the two methods below do nothing here.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool enabled) => HomeAsUpEnabled = enabled;
        public void SetDefaultDisplayHomeAsUpEnabled(bool enabled) => HomeAsUpEnabled = enabled;
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool enabled) { }
    }

    /// <summary>Ties the toolbar's navigation button to the drawer: opens/closes it while the indicator is on.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.App.Activity activity;
        readonly AndroidX.DrawerLayout.Widget.DrawerLayout drawer;

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.activity = activity;
            drawer = drawerLayout;
            // The two content description resource ids are ignored, unlike the library, which uses
            // them as the accessibility text of the navigation button.
            if (toolbar != null) toolbar.NavigationClick += (s, e) => OnNavigation();
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;
        public View.IOnClickListener ToolbarNavigationClickListener { get; set; }

        internal void OnNavigation()
        {
            if (DrawerIndicatorEnabled) Toggle();
            else ToolbarNavigationClickListener?.OnClick(null);
        }

        void Toggle()
        {
            if (drawer.IsDrawerOpen((int)GravityFlags.Start)) drawer.CloseDrawer((int)GravityFlags.Start);
            else drawer.OpenDrawer((int)GravityFlags.Start);
        }

        /// <summary>
        /// Does nothing here, unlike the library, which redraws the drawer indicator to match the
        /// drawer's state; the drawer callbacks below are empty for the same reason.
        /// </summary>
        public void SyncState() { }
        public void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            internal override AlertDialog NewDialog(AlertContent content) => new AlertDialog(Context, content);
        }

        readonly AlertContent content;

        internal AlertDialog(Context context, AlertContent c) : base(context) { content = c; }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); content.Build(this); }
        public override void SetTitle(string title) { base.SetTitle(title); content.Title = title; }
        public override string Message => content.Message;
        public void SetMessage(string message) => content.SetMessage(message);
        /// <summary>
        /// Ignores the icon, unlike AppCompat, which shows it beside the title.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => content.Buttons[whichButton] = (text, handler);
        public ListView ListView => FindViewById<ListView>(AlertContent.ListId);
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme argument is ignored here, unlike AppCompat, which applies it to the dialog.
        /// </summary>
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }

    public class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment() { }
        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(RequireActivity(), Theme);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public class NavigationClickEventArgs : EventArgs { }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        IMenu menu;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected Toolbar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        internal App.AppCompatActivity Host;
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string LogoName { get; private set; }

        /// <summary>The toolbar's items: the host activity's options menu when it is the action bar, else its own menu.</summary>
        public IMenu Menu => Host != null ? Host.OptionsMenu : menu ??= new Android.Views.Menu(Context);

        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void SetLogo(int resId) => LogoName = resId == 0 ? null : ImageView.ResourceName(resId);

    }

    public class SearchView : Android.Widget.SearchView
    {
        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public PopupMenu(Context context, View anchor) { Context = context; Anchor = anchor; Menu = new Android.Views.Menu(context); }
        public Context Context { get; }
        public View Anchor { get; }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new MenuInflater(Context);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler DismissEvent;
        public void Dismiss()
        {
            if (DeviceState.OpenPopup != this) return;
            DeviceState.OpenPopup = null;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        internal void ItemClicked(IMenuItem item)
        {
            Dismiss();
            if (item is MenuItem mi && mi.InvokeClickListener()) return;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
        }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace AndroidX.Legacy.App
{
    /// <summary>The older drawer toggle (with a drawer image), driven by the drawer's events.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        readonly AndroidX.DrawerLayout.Widget.DrawerLayout drawer;

        /// <summary>
        /// The activity, drawer image and description ids are ignored, unlike the library, which
        /// draws the image as the home indicator and hooks the drawer's events.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            drawer = drawerLayout;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}
