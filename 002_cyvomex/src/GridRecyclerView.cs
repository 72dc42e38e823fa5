/*
 * A RecyclerView subclass with no behavior of its own, registered under a Java name so layouts can
 * refer to it. Its three constructors pass straight to the base constructors that Android uses
 * when the view is built from code or inflated from XML.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex
{
    /// <summary>
    /// RecyclerView de las cuadriculas de productos (layout fragment_productos).
    /// </summary>
    [Register("cyvomex.GridRecyclerView")]
    public class GridRecyclerView : RecyclerView
    {
        public GridRecyclerView(Context context) : base(context)
        {
        }

        public GridRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GridRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
