/*
 * Progress dialog that records a Dispose call, so callers can check IsDisposed before touching it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    public class ProgressComun : ProgressDialog
    {
        private bool isDiposed;
        public ProgressComun(Context context, int estilo) : base(context, estilo)
        {
        }

        public bool IsDisposed
        {
            get
            {
                return this.isDiposed;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Stores the disposing flag, so a finalizer-path call with false leaves IsDisposed
            // false.
            this.isDiposed = disposing;
            base.Dispose(disposing);
        }
    }
}
