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

        public virtual bool OnSupportNavigateUp() { if (SupportFragmentManager.PopBackStackImmediate()) return true; Finish(); return true; }
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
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
        public void SetTitle(int resId) => Title = activity.GetString(resId);
        public void SetDisplayHomeAsUpEnabled(bool enabled) => HomeAsUpEnabled = enabled;
        public void SetDefaultDisplayHomeAsUpEnabled(bool enabled) => HomeAsUpEnabled = enabled;
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool enabled) { }
        public void SetDisplayShowCustomEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable d) { }
        public void SetLogo(int resId) => toolbar.SetLogo(resId);
        public void SetIcon(int resId) => toolbar.SetLogo(resId);
        public void SetCustomView(View view) => toolbar.AddView(view);
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public float Elevation { get; set; }
        public void Hide() => toolbar.Visibility = ViewStates.Gone;
        public void Show() => toolbar.Visibility = ViewStates.Visible;
    }

    /// <summary>Ties the toolbar's navigation button to the drawer: opens/closes it while the indicator is on.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.App.Activity activity;
        readonly AndroidX.DrawerLayout.Widget.DrawerLayout drawer;

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : this(activity, drawerLayout, null, openDrawerContentDescRes, closeDrawerContentDescRes) { }

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.activity = activity;
            drawer = drawerLayout;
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

        /// <summary>Handles the home item as the activity's OnOptionsItemSelected passes it.</summary>
        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled) return false;
            Toggle();
            return true;
        }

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
            public Builder(Context context, int themeResId) : base(context) { }
            internal override AlertDialog NewDialog(AlertContent content) => new AlertDialog(Context, content);
        }

        readonly AlertContent content;

        protected AlertDialog(Context context) : this(context, new AlertContent()) { }
        internal AlertDialog(Context context, AlertContent c) : base(context) { content = c; }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); content.Build(this); }
        public override void SetTitle(string title) { base.SetTitle(title); content.Title = title; }
        public override string Message => content.Message;
        public void SetMessage(string message) => content.SetMessage(message);
        public void SetView(View view) => content.View = view;
        public void SetIcon(int resId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => content.Buttons[whichButton] = (text, handler);
        public Button GetButton(int whichButton) => FindViewById<Button>(whichButton == -1 ? AlertContent.Button1 : whichButton == -2 ? AlertContent.Button2 : AlertContent.Button3);
        public ListView ListView => FindViewById<ListView>(AlertContent.ListId);
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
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

        public interface IOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }

        IMenu menu;
        IOnMenuItemClickListener menuListener;
        View.IOnClickListener navListener;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected Toolbar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        internal App.AppCompatActivity Host;
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string LogoName { get; private set; }
        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }

        /// <summary>The toolbar's items: the host activity's options menu when it is the action bar, else its own menu.</summary>
        public IMenu Menu => Host != null ? Host.OptionsMenu : menu ??= new Android.Views.Menu(Context);

        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void SetLogo(int resId) => LogoName = resId == 0 ? null : ImageView.ResourceName(resId);
        public void SetLogo(Android.Graphics.Drawables.Drawable d) => LogoName = d == null ? null : "drawable";
        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetSubtitle(int resId) => Subtitle = Context.GetString(resId);
        public void SetTitleTextColor(Android.Graphics.Color color) { }
        public void SetSubtitleTextColor(Android.Graphics.Color color) { }
        public void SetNavigationIcon(int resId) { }
        public void SetNavigationOnClickListener(View.IOnClickListener l) => navListener = l;
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener l) => menuListener = l;
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        /// <summary>A tap on the navigation (home/up) button.</summary>
        public void PerformNavigationClick()
        {
            navListener?.OnClick(this);
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            if (navListener == null && NavigationClick == null && Host != null)
                Host.PerformOptionsItem(new Android.Views.Menu(Context).Add(0, Android.Resource.Id.Home, 0, "home"));
        }

        /// <summary>A tap on one of the toolbar's own menu items.</summary>
        public bool PerformMenuItemClick(IMenuItem item)
        {
            if (item is MenuItem mi && mi.InvokeClickListener()) return true;
            if (menuListener != null && menuListener.OnMenuItemClick(item)) return true;
            if (MenuItemClick != null) { var a = new MenuItemClickEventArgs(true, item); MenuItemClick(this, a); return a.Handled; }
            return false;
        }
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
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public void Show() => DeviceState.OpenPopup = this;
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

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            drawer = drawerLayout;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled) return false;
            if (drawer.IsDrawerOpen((int)GravityFlags.Start)) drawer.CloseDrawer((int)GravityFlags.Start);
            else drawer.OpenDrawer((int)GravityFlags.Start);
            return true;
        }

        public void SyncState() { }
        public void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}
