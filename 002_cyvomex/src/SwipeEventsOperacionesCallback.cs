/*
 * Handles swipes on a contact's movements list: every swipe sends the item's adapter position to
 * the movements adapter's payment deletion and awaits it. OnMove refuses drag reordering.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex
{
    /// <summary>
    /// Deslizar un movimiento del contacto lo elimina.
    /// </summary>
    public class SwipeEventsOperacionesCallback : ItemTouchHelper.SimpleCallback
    {
        private readonly AdapterMovimientos adapter;

        public SwipeEventsOperacionesCallback(int dragDirs, int swipeDirs, Context contexto, AdapterMovimientos adapter, int anchoIcono, int altoIcono)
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
            // The direction is not checked, so any enabled swipe deletes.
            await adapter.EliminarPago(viewHolder.AdapterPosition);
        }
    }
}
