/*
 * Handles swipes on the list of products to deliver. When ItemTouchHelper reports a swipe, the
 * item's adapter position goes to the delivery adapter: a right swipe marks it delivered and any
 * other direction marks it not delivered.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Sucursales.Adaptadores
{
    /// <summary>
    /// Deslizar un producto por entregar: a la derecha lo marca entregado, a la izquierda no entregado.
    /// </summary>
    public class SwipeEventsCallbackProductos : ItemTouchHelper.SimpleCallback
    {
        private readonly AdaptadorProductosEntregar adapter;

        public SwipeEventsCallbackProductos(int dragDirs, int swipeDirs, Context contexto, AdaptadorProductosEntregar adapter, int anchoIcono, int altoIcono)
            : base(dragDirs, swipeDirs)
        {
            this.adapter = adapter;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Drag moves are never accepted.
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            // Right is tested first, so Left and any other direction end in MarcarNoEntregado.
            if (direction == ItemTouchHelper.Right)
            {
                adapter.MarcarEntregado(viewHolder.AdapterPosition);
            }
            else
            {
                adapter.MarcarNoEntregado(viewHolder.AdapterPosition);
            }
        }
    }
}
