/*
 * Handles swipes on a RecyclerView of notifications. When ItemTouchHelper reports a finished
 * swipe, the item's adapter position goes to the notifications adapter: a left swipe removes the
 * item and any other direction toggles its read state.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Sucursales.Adaptadores
{
    /// <summary>
    /// Deslizar una notificacion: a la izquierda la elimina, a la derecha la marca leida/no leida.
    /// </summary>
    public class SwipeEventsCallback : ItemTouchHelper.SimpleCallback
    {
        private readonly AdapterNotificaciones adapter;

        public SwipeEventsCallback(int dragDirs, int swipeDirs, Context contexto, AdapterNotificaciones adapter, int anchoIcono, int altoIcono)
            : base(dragDirs, swipeDirs)
        {
            this.adapter = adapter;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Returning false rejects every drag-reorder, so only swipes have an effect.
            return false;
        }

        public override async void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            // The position is read once, before any await, so both branches use the position the
            // item had when the swipe finished.
            int posicion = viewHolder.AdapterPosition;
            // Only Left removes; Right and any other enabled direction fall through to the
            // read/unread toggle.
            if (direction == ItemTouchHelper.Left)
            {
                await adapter.RemoveItem(posicion);
            }
            else
            {
                await adapter.markReadUnreadNotification(posicion);
            }
        }
    }
}
