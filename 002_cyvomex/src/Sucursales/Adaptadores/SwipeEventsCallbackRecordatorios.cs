/*
 * Handles swipes on the reminders list: any swipe, in any direction, passes the item's adapter
 * position to the reminders adapter for removal. Drag moves are refused.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Sucursales.Adaptadores
{
    /// <summary>
    /// Deslizar un recordatorio lo elimina.
    /// </summary>
    public class SwipeEventsCallbackRecordatorios : ItemTouchHelper.SimpleCallback
    {
        private readonly AdapterRecordatorios adapter;

        public SwipeEventsCallbackRecordatorios(int dragDirs, int swipeDirs, Context contexto, AdapterRecordatorios adapter, int anchoIcono, int altoIcono)
            : base(dragDirs, swipeDirs)
        {
            this.adapter = adapter;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            // The direction argument is not checked, so left and right swipes both remove.
            adapter.RemoveRecordatorio(viewHolder.AdapterPosition);
        }
    }
}
