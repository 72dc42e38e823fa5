/*
 * Handles swipes on a contact's sales list: a right swipe marks the item delivered through the
 * sales adapter and any other direction marks it not delivered. Each adapter call is awaited, and
 * drag moves are refused.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex
{
    /// <summary>
    /// Deslizar una venta del contacto: a la derecha la marca entregada, a la izquierda no entregada.
    /// </summary>
    public class SwipeEventsVentasCallback : ItemTouchHelper.SimpleCallback
    {
        private readonly AdapterVentas adapter;

        public SwipeEventsVentasCallback(int dragDirs, int swipeDirs, Context contexto, AdapterVentas adapter, int anchoIcono, int altoIcono)
            : base(dragDirs, swipeDirs)
        {
            this.adapter = adapter;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        public override async void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            // Only Right counts as delivered; Left and every other direction fall through to
            // ItemNoEntregado.
            if (direction == ItemTouchHelper.Right)
            {
                await adapter.ItemEntregado(viewHolder.AdapterPosition);
            }
            else
            {
                await adapter.ItemNoEntregado(viewHolder.AdapterPosition);
            }
        }
    }
}
