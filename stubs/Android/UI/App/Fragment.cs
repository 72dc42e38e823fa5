// Stand-in for the framework's Android.App.Fragment, run by the activity's AndroidX fragment manager.
using System;
using Android.Runtime;

namespace Android.App
{
    public class Fragment : AndroidX.Fragment.App.Fragment
    {
        public Fragment() { }
        protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
