// Stand-in for Android.Telephony's TelephonyManager, the phone service the push SDK's binding names.
using System;
using Android.Runtime;

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public TelephonyManager()
        {
        }

        protected TelephonyManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
