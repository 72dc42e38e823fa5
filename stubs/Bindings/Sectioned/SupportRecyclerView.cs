// Stand-in for the Support v7 RecyclerView the 003 binding was generated against: AndroidX's under its old name, as the AndroidX migration maps it.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Support.V7.Widget
{
    /// <summary>
    /// Only the two constructors shown; the Support class also has constructors that take an
    /// IAttributeSet.
    /// </summary>
    public class RecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public RecyclerView(Context context) : base(context)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
