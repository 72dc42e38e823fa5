using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace CyvoMex.Utilerias.Clases
{
    /// <summary>
    /// ViewPager vertical de las vistas del producto: se bloquea mientras la imagen esta acercada.
    /// </summary>
    [Register("cyvomex.utilerias.clases.VerticalViewPagerZalvazo")]
    public class VerticalViewPagerZalvazo : ViewPager
    {
        private bool pagingEnabled = true;
        private bool zoomEnabled;

        public VerticalViewPagerZalvazo(Context context) : base(context)
        {
            OverScrollMode = OverScrollMode.Never;
        }

        public VerticalViewPagerZalvazo(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            OverScrollMode = OverScrollMode.Never;
        }

        /// <summary>
        /// Permite o bloquea el cambio de pagina.
        /// </summary>
        public void SetPagingEnabled(bool enabled)
        {
            pagingEnabled = enabled;
        }

        /// <summary>
        /// Indica que la imagen actual esta acercada; mientras tanto no se cambia de pagina.
        /// </summary>
        public void SetZoomEnabled(bool enabled)
        {
            zoomEnabled = enabled;
        }

        /// <summary>
        /// The two flags are independent. Paging needs paging enabled and no zoom active.
        /// </summary>
        private bool PuedePaginar => pagingEnabled && !zoomEnabled;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (!PuedePaginar)
            {
                // Returning false here and in OnTouchEvent leaves the gesture to the child, such
                // as the zoomed image.
                return false;
            }
            // X and Y are swapped so the horizontal ViewPager logic treats vertical drags as
            // horizontal. They are swapped back afterwards because the same event then goes on to
            // the children.
            ev.SetLocation(ev.GetY(), ev.GetX());
            bool interceptado = base.OnInterceptTouchEvent(ev);
            ev.SetLocation(ev.GetY(), ev.GetX());
            return interceptado;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (!PuedePaginar)
            {
                return false;
            }
            // The swap is not undone here because this is where the event ends.
            ev.SetLocation(ev.GetY(), ev.GetX());
            return base.OnTouchEvent(ev);
        }
    }
}
