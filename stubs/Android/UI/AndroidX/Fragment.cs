// Stand-in for AndroidX.Fragment.App (Fragment, FragmentManager, FragmentTransaction, FragmentActivity, DialogFragment): fragments with views in containers, transactions and a back stack.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal FragmentManager Manager;
        FragmentManager child;
        bool hasMenu;

        public Fragment() { }
        protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        internal int ContainerId;
        public View View { get; internal set; }
        public FragmentActivity Activity => Manager?.Activity;
        public Context Context => Activity;
        /// <summary>
        /// Falls back to the application's resources when no activity is attached, where AndroidX's
        /// getResources throws IllegalStateException.
        /// </summary>
        public Resources Resources => (Activity ?? Application.Context).Resources;
        public bool IsAdded => Manager != null && Manager.Added.Contains(this);
        public bool IsHidden { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsResumed => State >= FragmentManager.Resumed;
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.Parent != null && View.Visibility == ViewStates.Visible;
        public bool IsInLayout { get; internal set; }
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get => hasMenu; set => SetHasOptionsMenu(value); }
        public bool MenuVisibility { get; private set; } = true;
        public FragmentManager FragmentManager => Manager;
        public FragmentManager ChildFragmentManager => child ??= new FragmentManager(null, this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException("Fragment " + this + " not attached to an activity.");

        public void SetHasOptionsMenu(bool hasMenu) { this.hasMenu = hasMenu; Activity?.InvalidateOptionsMenu(); }
        public void SetMenuVisibility(bool visible) => MenuVisibility = visible;
        public string GetString(int resId) => Resources.GetString(resId);
        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
        public void RequestPermissions(string[] permissions, int requestCode) => ActivityThread.GrantPermissions(permissions, granted => OnRequestPermissionsResult(requestCode, permissions, granted));
        /// <summary>
        /// Only the latest requesting fragment is kept, so a second request replaces the first and
        /// its result goes to the later fragment; AndroidX routes each result to the fragment that
        /// asked for it.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) { RequireActivity().ResultFragment = this; RequireActivity().StartActivityForResult(intent, requestCode); }

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal FragmentManager ChildManagerOrNull => child;

        public override string ToString() => GetType().Name + (Tag != null ? "{" + Tag + "}" : "");
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager fm;
        internal Fragment ResultFragment;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public FragmentManager SupportFragmentManager => fm ??= new FragmentManager(this, null);

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.Created); }
        protected override void OnStart() { base.OnStart(); SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.Started); }
        protected override void OnResume() { base.OnResume(); }
        protected override void OnPostResume() { base.OnPostResume(); SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.Resumed); }
        protected override void OnPause() { SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.Started); base.OnPause(); }
        protected override void OnStop() { SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.ActivityCreated); base.OnStop(); }
        protected override void OnDestroy() { SupportFragmentManager.MoveTo(AndroidX.Fragment.App.FragmentManager.None); base.OnDestroy(); }

        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate()) return;
            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            var f = ResultFragment;
            ResultFragment = null;
            f?.OnActivityResult(requestCode, (int)resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        internal override IMenu BuildOptionsMenu()
        {
            var menu = new Android.Views.Menu(this);
            bool show = OnCreateOptionsMenu(menu);
            foreach (var f in SupportFragmentManager.MenuFragments()) f.OnCreateOptionsMenu(menu, MenuInflater);
            // Prepare runs only when the activity's OnCreateOptionsMenu returned true; AndroidX
            // also shows and prepares the menu when any fragment has an options menu.
            if (show)
            {
                OnPrepareOptionsMenu(menu);
                foreach (var f in SupportFragmentManager.MenuFragments()) f.OnPrepareOptionsMenu(menu);
            }
            return menu;
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) return true;
            foreach (var f in SupportFragmentManager.MenuFragments()) if (f.OnOptionsItemSelected(item)) return true;
            return false;
        }
    }

    public interface IBackStackEntry : IJavaObject
    {
        int Id { get; }
        string Name { get; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        internal const int None = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

        public interface IOnBackStackChangedListener : IJavaObject { void OnBackStackChanged(); }

        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<Fragment> active = new List<Fragment>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        readonly List<object> pending = new List<object>(); // transactions and pops, run in the order they were asked for
        readonly List<IOnBackStackChangedListener> listeners = new List<IOnBackStackChangedListener>();
        int state;
        int nextId;
        bool posted;

        readonly FragmentActivity activity;

        // A child manager made late (after its fragment came up) starts at its fragment's state, as Android's does.
        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; Parent = parent; state = parent?.State ?? None; }

        internal FragmentActivity Activity => activity ?? Parent?.Activity;
        internal Fragment Parent { get; }
        public IList<Fragment> Fragments => Added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public bool IsDestroyed => state == None && Activity?.IsDestroyed == true;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public void AddOnBackStackChangedListener(IOnBackStackChangedListener l) => listeners.Add(l);
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : Added.LastOrDefault(f => f.Tag == tag) ?? active.LastOrDefault(f => f.Tag == tag);
        public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.Id == id || f.ContainerId == id) ?? active.LastOrDefault(f => f.Id == id);

        internal int Enqueue(FragmentTransaction t, bool now)
        {
            int id = t.AddToStack ? nextId++ : -1;
            if (now) { Run(t); return id; }
            Pendiente(t);
            return id;
        }

        void Pendiente(object op)
        {
            pending.Add(op);
            if (!posted)
            {
                posted = true;
                new Handler(Looper.MainLooper).Post(() => { posted = false; ExecutePendingTransactions(); });
            }
        }

        /// <summary>
        /// Runs even when called from inside a running transaction; AndroidX throws
        /// IllegalStateException for such recursive execution.
        /// </summary>
        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (pending.Count > 0)
            {
                var t = pending[0];
                pending.RemoveAt(0);
                if (t is FragmentTransaction ft) Run(ft); else ((Func<bool>)t)();
                any = true;
            }
            return any;
        }

        void Run(FragmentTransaction t)
        {
            t.Apply(true);
            if (t.AddToStack)
            {
                backStack.Add(t);
                Changed();
            }
        }

        void Changed()
        {
            foreach (var l in listeners.ToArray()) l.OnBackStackChanged();
            Activity?.InvalidateOptionsMenu();
        }

        public void PopBackStack() => Pendiente((Func<bool>)PopTop);
        public void PopBackStack(string name, int flags) => Pendiente((Func<bool>)(() => PopNombre(name, flags)));

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return PopTop();
        }

        bool PopTop()
        {
            // Every added fragment's child back stack is tried first here; AndroidX tries only the
            // primary navigation fragment's child manager.
            foreach (var f in Added.ToArray())
            {
                var c = f.ChildManagerOrNull;
                if (c != null && c.BackStackEntryCount > 0 && c.PopBackStackImmediate()) return true;
            }
            if (backStack.Count == 0) return false;
            Pop(backStack.Count - 1);
            return true;
        }

        bool PopNombre(string name, int flags)
        {
            // A null name without the inclusive flag pops nothing here (i equals Count), while
            // AndroidX pops the top entry; with the flag, i is 0 and the whole stack goes, as in
            // AndroidX.
            int i = name == null ? ((flags & PopBackStackInclusive) != 0 ? 0 : backStack.Count) : backStack.FindLastIndex(t => t.Name == name);
            if (i < 0) return false;
            if ((flags & PopBackStackInclusive) == 0 && name != null) i++;
            if (i >= backStack.Count) return false;
            Pop(i);
            return true;
        }

        void Pop(int from)
        {
            for (int i = backStack.Count - 1; i >= from; i--)
            {
                var t = backStack[i];
                backStack.RemoveAt(i);
                t.Apply(false);
            }
            Changed();
        }

        internal IEnumerable<Fragment> MenuFragments()
        {
            foreach (var f in Added.ToArray())
            {
                if (f.IsHidden || f.IsDetached || f.State < Created) continue;
                if (f.HasOptionsMenu && f.MenuVisibility) yield return f;
                var c = f.ChildManagerOrNull;
                if (c != null) foreach (var g in c.MenuFragments()) yield return g;
            }
        }

        internal void AddInflated(ViewGroup host, Fragment f, string tag)
        {
            f.Tag = tag;
            f.IsInLayout = true;
            f.Id = host.Id;
            AddFragment(f, host.Id, tag);
        }

        internal void AddFragment(Fragment f, int containerId, string tag)
        {
            if (tag != null) f.Tag = tag;
            if (containerId != 0) f.ContainerId = containerId;
            if (f.Id == 0) f.Id = containerId;
            f.Manager = this;
            f.IsRemoving = false;
            if (!Added.Contains(f)) Added.Add(f);
            if (!active.Contains(f)) active.Add(f);
            MoveFragment(f, state);
        }

        internal void RemoveFragment(Fragment f, bool keep)
        {
            if (!Added.Remove(f)) return;
            f.IsRemoving = true;
            MoveFragment(f, keep ? Created : None);
            if (!keep) { active.Remove(f); f.Manager = null; }
        }

        internal void MoveTo(int newState)
        {
            state = newState;
            ExecutePendingTransactionsIfAlive();
            foreach (var f in Added.ToArray()) MoveFragment(f, newState);
        }

        void ExecutePendingTransactionsIfAlive() { if (state >= Created) ExecutePendingTransactions(); }

        ViewGroup Container(Fragment f)
        {
            if (f.ContainerId == 0) return null;
            var root = Parent != null ? Parent.View : Activity?.Window.DecorView;
            var c = root?.FindViewById(f.ContainerId) as ViewGroup;
            if (c == null) throw new ArgumentException("No view found for id 0x" + f.ContainerId.ToString("x") + " (" + (ResourceTable.NameOf("Id", f.ContainerId) ?? "unknown") + ") for fragment " + f);
            return c;
        }

        /// <summary>Moves a fragment up or down its lifecycle (attach, create, view, start, resume and back).</summary>
        internal void MoveFragment(Fragment f, int target)
        {
            if (f.IsDetached && target > Created) target = Created;
            if (f.State < target)
            {
                if (f.State < Created)
                {
                    // Both overloads are called here; AndroidX calls only OnAttach(Context), whose
                    // base calls OnAttach(Activity), so an override that skips base stops the
                    // second call there but not here.
                    f.OnAttach((Context)Activity);
                    f.OnAttach((Android.App.Activity)Activity);
                    // Saved state is always null from this manager; AndroidX passes the saved
                    // Bundle when a fragment is recreated.
                    f.OnCreate(null);
                    f.State = Created;
                    (f as DialogFragment)?.CreateDialog();
                }
                if (target >= ActivityCreated && f.State < ActivityCreated)
                {
                    CreateView(f);
                    f.OnActivityCreated(null);
                    f.OnViewStateRestored(null);
                    f.State = ActivityCreated;
                    f.ChildManagerOrNull?.MoveTo(ActivityCreated);
                }
                if (target >= Started && f.State < Started)
                {
                    f.OnStart();
                    f.State = Started;
                    f.ChildManagerOrNull?.MoveTo(Started);
                    (f as DialogFragment)?.ShowDialog();
                }
                if (target >= Resumed && f.State < Resumed)
                {
                    f.OnResume();
                    f.State = Resumed;
                    f.ChildManagerOrNull?.MoveTo(Resumed);
                }
            }
            else if (f.State > target)
            {
                if (f.State >= Resumed && target < Resumed)
                {
                    f.ChildManagerOrNull?.MoveTo(Started);
                    f.OnPause();
                    f.State = Started;
                }
                if (f.State >= Started && target < Started)
                {
                    f.ChildManagerOrNull?.MoveTo(ActivityCreated);
                    f.OnStop();
                    (f as DialogFragment)?.HideDialog();
                    f.State = ActivityCreated;
                }
                if (f.State >= ActivityCreated && target < ActivityCreated)
                {
                    f.ChildManagerOrNull?.MoveTo(Created);
                    DestroyView(f);
                    (f as DialogFragment)?.DestroyDialog();
                    f.State = Created;
                }
                if (f.State >= Created && target < Created)
                {
                    f.ChildManagerOrNull?.MoveTo(None);
                    f.OnDestroy();
                    f.OnDetach();
                    f.State = None;
                }
            }
        }

        void CreateView(Fragment f)
        {
            var dialogFragment = f as DialogFragment;
            var container = dialogFragment != null && dialogFragment.ShowsDialog ? null : Container(f);
            var view = f.OnCreateView(LayoutInflater.From(Activity), container, null);
            f.View = view;
            if (view != null)
            {
                if (dialogFragment != null && dialogFragment.ShowsDialog) dialogFragment.SetDialogView(view);
                else if (container != null)
                {
                    if (view.Parent is ViewGroup p) p.RemoveView(view);
                    container.AddView(view);
                }
                if (f.IsHidden) view.Visibility = ViewStates.Gone;
                f.OnViewCreated(view, null);
            }
        }

        void DestroyView(Fragment f)
        {
            f.OnDestroyView();
            if (f.View?.Parent is ViewGroup p) p.RemoveView(f.View);
            f.View = null;
        }

        internal void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        internal void SetDetached(Fragment f, bool detached)
        {
            if (f.IsDetached == detached) return;
            f.IsDetached = detached;
            MoveFragment(f, detached ? Created : state);
        }
    }

    public class FragmentTransaction : Java.Lang.Object, IBackStackEntry
    {
        /// <summary>
        /// Hide and Show have no public methods on this transaction, unlike AndroidX's hide() and
        /// show().
        /// </summary>
        enum OpKind { Add, Replace, Remove, Hide, Show, Attach, Detach }

        class Op
        {
            public OpKind Kind;
            public Fragment Fragment;
            public int Container;
            public string Tag;
            public List<Fragment> Removed = new List<Fragment>();
        }

        readonly FragmentManager fm;
        readonly List<Op> ops = new List<Op>();
        bool committed;

        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }

        internal bool AddToStack;
        public int Id { get; private set; } = -1;
        public string Name { get; private set; }

        FragmentTransaction Do(OpKind k, Fragment f, int container = 0, string tag = null)
        {
            if (f == null) throw new ArgumentNullException("fragment");
            ops.Add(new Op { Kind = k, Fragment = f, Container = container, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Do(OpKind.Add, fragment, 0, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(OpKind.Add, fragment, containerViewId, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(OpKind.Add, fragment, containerViewId, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(OpKind.Replace, fragment, containerViewId);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(OpKind.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Do(OpKind.Remove, fragment);
        public FragmentTransaction Attach(Fragment fragment) => Do(OpKind.Attach, fragment);
        public FragmentTransaction Detach(Fragment fragment) => Do(OpKind.Detach, fragment);
        public FragmentTransaction AddToBackStack(string name) { AddToStack = true; Name = name; return this; }
        /// <summary>
        /// Animations are ignored here; AndroidX plays them on enter, exit and pop.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        /// <summary>
        /// Saved state is never checked, so Commit acts like CommitAllowingStateLoss; AndroidX's
        /// commit throws IllegalStateException after the activity has saved its state.
        /// </summary>
        public int Commit() => CommitCore(false);
        public int CommitAllowingStateLoss() => CommitCore(false);
        /// <summary>
        /// Accepts a transaction added to the back stack and stacks it; AndroidX's commitNow throws
        /// IllegalStateException for one.
        /// </summary>
        public void CommitNow() => CommitCore(true);
        public void CommitNowAllowingStateLoss() => CommitCore(true);

        int CommitCore(bool now)
        {
            if (committed) throw new InvalidOperationException("commit already called");
            committed = true;
            Id = fm.Enqueue(this, now);
            return Id;
        }

        internal void Apply(bool forward)
        {
            if (forward)
            {
                foreach (var op in ops)
                {
                    switch (op.Kind)
                    {
                        case OpKind.Add: fm.AddFragment(op.Fragment, op.Container, op.Tag); break;
                        case OpKind.Replace:
                            op.Removed = fm.Added.Where(f => f.ContainerId == op.Container && f != op.Fragment).ToList();
                            foreach (var f in op.Removed) fm.RemoveFragment(f, AddToStack);
                            fm.AddFragment(op.Fragment, op.Container, op.Tag);
                            break;
                        case OpKind.Remove: fm.RemoveFragment(op.Fragment, AddToStack); break;
                        case OpKind.Hide: fm.SetHidden(op.Fragment, true); break;
                        case OpKind.Show: fm.SetHidden(op.Fragment, false); break;
                        case OpKind.Detach: fm.SetDetached(op.Fragment, true); break;
                        case OpKind.Attach: fm.SetDetached(op.Fragment, false); break;
                    }
                }
                return;
            }
            for (int i = ops.Count - 1; i >= 0; i--)
            {
                var op = ops[i];
                switch (op.Kind)
                {
                    case OpKind.Add: fm.RemoveFragment(op.Fragment, false); break;
                    case OpKind.Replace:
                        fm.RemoveFragment(op.Fragment, false);
                        foreach (var f in op.Removed) fm.AddFragment(f, f.ContainerId, null);
                        break;
                    case OpKind.Remove: fm.AddFragment(op.Fragment, op.Fragment.ContainerId, null); break;
                    case OpKind.Hide: fm.SetHidden(op.Fragment, false); break;
                    case OpKind.Show: fm.SetHidden(op.Fragment, true); break;
                    case OpKind.Detach: fm.SetDetached(op.Fragment, false); break;
                    case OpKind.Attach: fm.SetDetached(op.Fragment, true); break;
                }
            }
        }
    }
}
