// Stand-in for Android.App.Activity and Application: a screen with a window (view tree), lifecycle calls driven by the activity manager, options menu and results.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : ContextThemeWrapper
    {
        Window window;
        IMenu optionsMenu;

        public Activity() { }
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Intent Intent { get; set; }
        public virtual Window Window => window ??= new Window(this);
        public IWindowManager WindowManager => WindowManagerImpl.Instance;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public Application Application => Application.Current;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public bool IsResumed { get; internal set; }
        internal bool IsStarted { get; set; }
        public View CurrentFocus => Window.CurrentFocus;
        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Result ResultCode { get; set; } = Result.Canceled;
        internal Intent ResultData { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; }
        public virtual string Title { get; set; }
        public override Resources Resources => base.Resources;
        ActionBar actionBar;
        public ActionBar ActionBar => actionBar ??= new ActionBar();
        /// <summary>The framework fragment manager; here the same manager as SupportFragmentManager.</summary>
        public AndroidX.Fragment.App.FragmentManager FragmentManager => (this as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager ?? throw new InvalidOperationException("FragmentManager needs a FragmentActivity host here");

        public virtual void SetContentView(int layoutResID)
        {
            Window.ContentParent.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentParent, true);
            OnContentChanged();
        }

        public virtual void SetContentView(View view)
        {
            Window.ContentParent.RemoveAllViews();
            if (view.Parent is ViewGroup p) p.RemoveView(view);
            Window.ContentParent.AddView(view);
            OnContentChanged();
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams lp) => Window.ContentParent.AddView(view, lp);
        public virtual void OnContentChanged() { }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnLowMemory() { }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back) { e.StartTracking(); return true; }
            return false;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && e.IsTracking) { OnBackPressed(); return true; }
            return false;
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        /// <summary>The options menu (action bar), built on first use and after InvalidateOptionsMenu.</summary>
        public IMenu OptionsMenu => optionsMenu ??= BuildOptionsMenu();

        internal virtual IMenu BuildOptionsMenu()
        {
            var menu = new Menu(this);
            if (OnCreateOptionsMenu(menu)) OnPrepareOptionsMenu(menu);
            return menu;
        }

        bool menuPending;

        /// <summary>Drops the options menu and rebuilds it on the next turn of the loop (as the action bar does).</summary>
        public virtual void InvalidateOptionsMenu()
        {
            optionsMenu = null;
            if (menuPending) return;
            menuPending = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                menuPending = false;
                if (optionsMenu == null && IsResumed && !IsFinishing) optionsMenu = BuildOptionsMenu();
            });
        }

        /// <summary>Delivers a tap on an options menu item, as the action bar does.</summary>
        public virtual bool PerformOptionsItem(IMenuItem item)
        {
            if (item is MenuItem mi && mi.InvokeClickListener()) return true;
            return OnMenuItemSelected(0, item);
        }

        public virtual void Finish() => ActivityThread.Finish(this);
        /// <summary>
        /// MoveTaskToBack ignores nonRoot and always returns true in this stub. On Android, passing
        /// false only moves the task when this activity is its root, and the call returns false
        /// otherwise.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { ActivityThread.MoveTaskToBack(); return true; }

        public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.StartActivity(this, intent, requestCode, null);
        /// <summary>
        /// OverridePendingTransition does nothing in this stub. On Android it sets the enter and
        /// exit animations for the next activity transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else new Handler(Looper.MainLooper).Post(action);
        }

        public void RequestPermissions(string[] permissions, int requestCode) => ActivityThread.GrantPermissions(this, permissions, requestCode);

        internal void PerformCreate(Bundle state) { OnCreate(state); OnPostCreate(state); }
        internal void PerformStart() { IsStarted = true; OnStart(); }
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { IsResumed = true; OnResume(); OnPostResume(); DeviceState.Resumed(this); if (optionsMenu == null) InvalidateOptionsMenu(); }
        internal void PerformPause() { IsResumed = false; OnPause(); }
        internal void PerformStop() { IsStarted = false; OnStop(); }
        internal void PerformDestroy() { IsDestroyed = true; OnDestroy(); }
        internal void PerformNewIntent(Intent i) => OnNewIntent(i);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    /// <summary>The framework action bar of a non-AppCompat activity: its state, kept for the device.</summary>
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public View CustomView { get; set; }
        public bool IsShowing { get; private set; } = true;
        public bool HomeAsUpEnabled { get; private set; }
        public bool ShowCustom { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool enabled) => HomeAsUpEnabled = enabled;
        /// <summary>
        /// SetHomeButtonEnabled ignores its argument here. On Android it makes the home button
        /// clickable.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowCustomEnabled(bool enabled) => ShowCustom = enabled;
    }

    public class Application : ContextWrapper
    {
        internal static Application Current;
        internal static string PackageNameValue = Android.Content.PM.PackageManager.ManifestPackage ?? "com.cyvomex.app";

        public Application() { Current ??= this; }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Current = this; }

        /// <summary>The application context (the [Application] instance, or a plain one until the device creates it).</summary>
        public static Context Context => Current ??= new Application();

        public virtual void OnCreate() { }
        public override Context ApplicationContext => this;
    }
}
