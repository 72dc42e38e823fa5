// Stand-in for the framework's Android.App.Fragment and FragmentManager, run by the activity's AndroidX fragment manager.
using System;
using Android.Runtime;

namespace Android.App
{
    public class Fragment : AndroidX.Fragment.App.Fragment
    {
        public Fragment() { }
        protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly AndroidX.Fragment.App.FragmentManager fm;
        internal FragmentManager(AndroidX.Fragment.App.FragmentManager fm) { this.fm = fm; }
        public AndroidX.Fragment.App.FragmentTransaction BeginTransaction() => fm.BeginTransaction();
        public Fragment FindFragmentByTag(string tag) => fm.FindFragmentByTag(tag) as Fragment;
        public Fragment FindFragmentById(int id) => fm.FindFragmentById(id) as Fragment;
        public bool ExecutePendingTransactions() => fm.ExecutePendingTransactions();
        public void PopBackStack() => fm.PopBackStack();
        public int BackStackEntryCount => fm.BackStackEntryCount;
    }
}
