// Stand-in for the phone's system UI as the headless device sees it: the activity stack, open dialogs, toasts, notifications, the main loop, and input dispatch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class DeviceState
    {
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Notification> notifications = new List<Notification>();
        static readonly List<Intent> external = new List<Intent>();
        static readonly List<Exception> crashes = new List<Exception>();

        /// <summary>The activity on top of the stack (the screen), or null.</summary>
        public static Activity CurrentActivity => ActivityThread.Stack.LastOrDefault();
        /// <summary>All live activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities => ActivityThread.Stack.ToList();
        /// <summary>True after the app moved its task to the back (home screen).</summary>
        public static bool InBackground { get; internal set; }
        /// <summary>Showing dialogs (AlertDialog, DialogFragment, ProgressDialog...), oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (dialogs) return dialogs.ToList(); } }
        /// <summary>The open popup menu, or null.</summary>
        public static AndroidX.AppCompat.Widget.PopupMenu OpenPopup { get; internal set; }
        /// <summary>The view tree of the current activity's window.</summary>
        public static ViewGroup RootView => CurrentActivity?.Window.DecorView;
        /// <summary>The newest showing dialog, unless it belongs to another activity than the current one (whose window hides it).</summary>
        static Dialog TopDialog => Dialogs.LastOrDefault(d => !(((Context)d.OwnerActivity ?? d.Context) is Activity a) || a == CurrentActivity);
        /// <summary>The window that receives input: the top dialog (modal: nothing beneath it takes a touch), else the activity; none while the app is in the background.</summary>
        public static ViewGroup TopWindow => InBackground ? null : TopDialog?.Window.DecorView ?? RootView;
        public static IReadOnlyList<Notification> Notifications { get { lock (notifications) return notifications.ToList(); } }
        /// <summary>Exceptions thrown on the UI thread (on a phone, the app would have crashed).</summary>
        public static IReadOnlyList<Exception> Crashes { get { lock (crashes) return crashes.ToList(); } }
        /// <summary>Raised for every uncaught UI-thread exception.</summary>
        public static event Action<Exception> Crashed;

        public static List<string> TakeToasts() { lock (toasts) { var l = toasts.ToList(); toasts.Clear(); return l; } }
        public static List<Notification> TakeNotifications() { lock (notifications) { var l = notifications.ToList(); notifications.Clear(); return l; } }
        public static List<Intent> TakeExternalIntents() { lock (external) { var l = external.ToList(); external.Clear(); return l; } }
        public static List<Exception> TakeCrashes() { lock (crashes) { var l = crashes.ToList(); crashes.Clear(); return l; } }

        internal static void ToastShown(string text) { lock (toasts) toasts.Add(text); }
        internal static void NotificationPosted(Notification n) { lock (notifications) notifications.Add(n); }
        internal static void ExternalIntent(Intent i) { lock (external) external.Add(new Intent(i)); }
        internal static void DialogShown(Dialog d) { lock (dialogs) { dialogs.Remove(d); dialogs.Add(d); } }
        internal static void DialogGone(Dialog d) { lock (dialogs) dialogs.Remove(d); }
        internal static void Resumed(Activity a) => InBackground = false;

        internal static void ActivityGone(Activity a)
        {
            lock (dialogs) dialogs.RemoveAll(d => d.Context == a || d.OwnerActivity == a);
        }

        public static void ReportCrash(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            lock (crashes) crashes.Add(e);
            Console.Error.WriteLine("FATAL EXCEPTION (main): " + e);
            Crashed?.Invoke(e);
        }

        /// <summary>Makes the calling thread the UI thread (main looper + SynchronizationContext).</summary>
        public static void Prepare() => Looper.PrepareMainLooper();

        /// <summary>Creates and starts the app's [Application] class (or a plain Application), as the system does first.</summary>
        public static Application StartApplication(string packageName = null)
        {
            Prepare();
            if (packageName != null) Application.PackageNameValue = packageName;
            var type = ActivityThread.AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application app;
            if (type == null) app = new Application();
            else
            {
                var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
                app = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }) : (Application)Activator.CreateInstance(type, true);
            }
            Application.Current = app;
            Run(app.OnCreate);
            return app;
        }

        /// <summary>The activity class marked MainLauncher.</summary>
        public static Type MainLauncher => ActivityThread.AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Starts the launcher activity (as a tap on the app icon), or brings the task back if it is running.</summary>
        public static void LaunchMain()
        {
            if (CurrentActivity != null) { Run(ActivityThread.BringToFront); return; }
            var i = new Intent(Application.Context, MainLauncher ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in the app"));
            i.SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask);
            StartActivity(i);
        }

        /// <summary>The home key: the app's task goes to the background.</summary>
        public static void Home() => Run(ActivityThread.MoveTaskToBack);

        /// <summary>Delivers an intent from outside the app (a deep link, a notification, a launcher shortcut).</summary>
        public static void StartActivity(Intent intent) => Run(() => ActivityThread.StartActivity(null, intent, -1, null));

        /// <summary>Runs an action on the UI thread (inline when called there), reporting its exception as a crash.</summary>
        public static void Run(Action action)
        {
            var looper = Looper.MainLooper;
            if (looper.IsCurrentThread)
            {
                // The app keeps running after the report, unlike Android, where an uncaught
                // exception on the main thread ends the process.
                try { action(); } catch (Exception e) { ReportCrash(e); }
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                looper.Enqueue(() => { try { action(); } finally { done.Set(); } }, 0, null, null);
                done.Wait();
            }
        }

        /// <summary>Requests the app waits on that the device can see being answered (the backend stand-in): busy, like a due message.</summary>
        public static Func<bool> RequestsBusy { get; set; }

        /// <summary>Runs the main loop until the app is idle: no message due within delayedMs, no running async-void handler, no request
        /// being answered (RequestsBusy), no work it started running on the thread pool, for quietMs (on the clock and in polls 20 ms apart:
        /// a pause of the whole process, as a garbage collection, is no quiet time), and then the thread pool has started all work queued
        /// until then. Returns false if still busy after timeoutMs. Must be called on the UI thread.</summary>
        public static bool RunUntilIdle(int timeoutMs = 30000, int quietMs = 100, int delayedMs = 800)
        {
            var looper = Looper.MainLooper;
            if (!looper.IsCurrentThread) throw new InvalidOperationException("RunUntilIdle must run on the UI thread");
            var end = System.Environment.TickCount + timeoutMs;
            var quietSince = System.Environment.TickCount;
            int quietPolls = 0;
            ManualResetEventSlim reached = null;
            while (System.Environment.TickCount - end < 0)
            {
                if (looper.RunOne()) { quietSince = System.Environment.TickCount; quietPolls = 0; reached = null; continue; }
                long next = looper.NextDelay();
                bool busy = Volatile.Read(ref looper.PendingOperations) > 0 || (next >= 0 && next <= Math.Max(quietMs, delayedMs)) || RequestsBusy?.Invoke() == true || Volatile.Read(ref Looper.Background) > 0;
                if (busy) { quietSince = System.Environment.TickCount; quietPolls = 0; reached = null; }
                else if (++quietPolls * 20 >= quietMs && System.Environment.TickCount - quietSince >= quietMs)
                {
                    // The pool's queue is first in, first out: once a mark queued now runs, nothing queued before it waits for a thread.
                    if (reached == null)
                    {
                        var mark = reached = new ManualResetEventSlim();
                        ThreadPool.UnsafeQueueUserWorkItem(_ => { mark.Set(); looper.Wake(); }, null);
                    }
                    else if (reached.IsSet) return true;
                }
                looper.Wait(20);
            }
            return false;
        }

        /// <summary>Runs the main loop for a time (messages due in that time run), e.g. for "wait MS".</summary>
        public static void RunFor(int millis)
        {
            var looper = Looper.MainLooper;
            var end = System.Environment.TickCount + millis;
            while (System.Environment.TickCount - end < 0)
            {
                if (looper.RunOne()) continue;
                looper.Wait(Math.Max(1, Math.Min(20, end - System.Environment.TickCount)));
            }
        }

        /// <summary>Finds a view by id that a touch reaches in the top window (the top dialog, else the activity).</summary>
        public static View FindView(int id) => FindView(v => v.Id == id);

        /// <summary>Finds a view that a touch reaches in the top window and that matches (e.g. the map showing a marker).</summary>
        public static View FindView(Func<View, bool> buscada) => Mostrada(TopWindow, buscada);

        /// <summary>Of several matching views (list rows), the first that is shown (it and its parents visible) and not covered: a person touches only
        /// what is on screen. An open drawer (its scrim), or a later child of a frame that fills it and takes touches (an overlay the app added over
        /// its content), covers the children before it.</summary>
        static View Mostrada(View v, Func<View, bool> buscada)
        {
            if (v == null || v.Visibility != ViewStates.Visible)
                return null;
            if (buscada(v))
                return v;
            if (v is ViewGroup g)
            {
                var hijos = Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt).ToList();
                var encima = hijos.FindLastIndex(h => g is AndroidX.DrawerLayout.Widget.DrawerLayout d ? d.IsDrawerView(h) && h.Visibility == ViewStates.Visible : g is FrameLayout && Cubre(h));
                foreach (var h in hijos.Skip(Math.Max(encima, 0)))
                    if (Mostrada(h, buscada) is View r)
                        return r;
            }
            return null;
        }

        /// <summary>A shown view that fills its parent (match_parent both ways) and takes every touch on it: clickable, or through a child that does the same.</summary>
        static bool Cubre(View v) => v.Visibility == ViewStates.Visible && v.LayoutParameters?.Width == ViewGroup.LayoutParams.MatchParent && v.LayoutParameters.Height == ViewGroup.LayoutParams.MatchParent
            && (v.Clickable || v.HasClickHandler || v is ViewGroup g && Enumerable.Range(0, g.ChildCount).Any(i => Cubre(g.GetChildAt(i))));

        /// <summary>Whether a touch reaches the current activity's options menu: its toolbar, or with no toolbar its window, is not covered.</summary>
        static bool MenuAlcanzable(Activity a) => TopWindow != null && ((a as AndroidX.AppCompat.App.AppCompatActivity)?.SupportToolbar is View barra ? Mostrada(TopWindow, v => v == barra) != null : TopDialog == null);

        /// <summary>Finds a view by its id name (as in @+id/name).</summary>
        public static View FindView(string idName)
        {
            var id = Android.Content.Res.ResourceTable.IdOf("Id", idName, false);
            // An expanded menu item's action view (a toolbar search field) goes by the item's id.
            var item = id == 0 ? null : CurrentActivity?.OptionsMenu.FindItem(id);
            var v = id == 0 ? null : FindView(id) ?? (item != null && item.IsActionViewExpanded && MenuAlcanzable(CurrentActivity) ? item.ActionView : null);
            if (v == null) id = Android.Resource.IdOf("id", idName);
            return v ?? (id == 0 ? null : FindView(id));
        }

        /// <summary>Id name of a view (app or framework id), or null.</summary>
        public static string IdName(View v) => v.Id == View.NoId ? null : Android.Content.Res.ResourceTable.NameOf("Id", v.Id) ?? Android.Resource.NameOf(v.Id);

        public static void Click(View v) => Run(() => v.PerformClick());

        /// <summary>Presses a view and holds it for some milliseconds (touch down, the app runs, touch up).</summary>
        public static void Press(View v, int millis)
        {
            Run(() => v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 0)));
            RunFor(millis);
            Run(() => v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, 0)));
        }

        /// <summary>Types text into a text field (focus, then the new text; text-changed events fire); a search view gets the query and submits it.</summary>
        public static void Type(View v, string text) => Run(() =>
        {
            v.RequestFocus();
            if (v is SearchView sv) sv.SetQuery(text, true);
            else if (v is TextView tv)
            {
                // A text ending in \n is followed by the keyboard's action key (search, go, done...).
                var tecla = text.EndsWith("\\n");
                tv.Text = tecla ? text.Substring(0, text.Length - 2) : text;
                if (tecla) tv.OnEditorAction(tv.ImeOptions == 0 ? Android.Views.InputMethods.ImeAction.Done : tv.ImeOptions);
            }
            else throw new ArgumentException(v + " takes no text");
        });

        /// <summary>Picks item n: a spinner selects it; a list/grid clicks it; a number picker takes the value; a radio group checks its n-th button.</summary>
        public static void SelectItem(View v, int position) => Run(() =>
        {
            if (v is Spinner s) s.SetSelection(position);
            else if (v is NumberPicker np) np.SetValueFromUser(np.MinValue + position);
            // A picker built in code has no id: selecting in its layout picks in it.
            else if (v is ViewGroup g && g.ChildCount == 1 && g.GetChildAt(0) is NumberPicker hijo) hijo.SetValueFromUser(hijo.MinValue + position);
            else if (v is AutoCompleteTextView ac) ac.PerformCompletion(position);
            else if (v is AdapterView av) av.PerformItemClick(av.GetViewForPosition(position), position, av.GetItemIdAtPosition(position));
            else if (v is RadioGroup rg) rg.GetChildAt(position).PerformClick();
        });

        /// <summary>The options menu of the current activity (action bar/toolbar items).</summary>
        public static IMenu OptionsMenu => CurrentActivity?.OptionsMenu;

        /// <summary>Taps a menu item by id: the open popup menu first, else the options menu.</summary>
        public static bool MenuItem(int id)
        {
            bool done = false;
            Run(() =>
            {
                var popup = OpenPopup;
                if (popup != null && popup.Menu.FindItem(id) is IMenuItem pi) { done = true; popup.ItemClicked(pi); return; }
                var a = CurrentActivity;
                if (a != null && !MenuAlcanzable(a)) return;
                var item = a?.OptionsMenu.FindItem(id);
                bool home = id == Android.Resource.Id.Home || Android.Content.Res.ResourceTable.NameOf("Id", id) == "home";
                if (item == null && home && a != null) item = new Menu(a).Add(0, Android.Resource.Id.Home, 0, "home");
                if (item == null) return;
                done = true;
                var av = item.ActionView;
                if (av != null && av.HasClickHandler) av.PerformClick();
                else
                {
                    a.PerformOptionsItem(item);
                    // As on Android, a collapsible action view (a search field) opens when its item is tapped.
                    if (av is ICollapsibleActionView && !item.IsActionViewExpanded) item.ExpandActionView();
                }
            });
            return done;
        }

        /// <summary>Taps a button of the top dialog: -1 positive, -2 negative, -3 neutral.</summary>
        public static bool DialogButton(int which)
        {
            var d = TopDialog;
            var b = d?.Window.DecorView.FindViewById(AlertContent.ButtonId(which));
            if (b == null || b.Visibility != ViewStates.Visible) return false;
            Click(b);
            return true;
        }

        /// <summary>The back key: closes the popup or top dialog, else goes to the activity.</summary>
        public static void Back() => Run(() =>
        {
            if (OpenPopup != null) { OpenPopup.Dismiss(); return; }
            var d = TopDialog;
            if (d != null)
            {
                if (!d.DispatchKey(Keycode.Back)) d.OnBackPressed();
                return;
            }
            var a = CurrentActivity;
            if (a == null) return;
            // As on Android: the base OnKeyDown tracks the key going down, and OnKeyUp then calls OnBackPressed.
            var abajo = new KeyEvent(KeyEventActions.Down, Keycode.Back);
            a.OnKeyDown(Keycode.Back, abajo);
            a.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back) { IsTracking = abajo.IsTracking });
        });

        /// <summary>Opens a posted notification as a tap on it does.</summary>
        public static void OpenNotification(PostedNotification n) => Run(() => NotificationManager.Open(n));
    }
}
