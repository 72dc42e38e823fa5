/*
 * Backs a chooser dialog list in which each row shows an app's label with its icon on the left.
 * The items are fixed at construction; a null array becomes an empty one, so Count is 0. A row
 * reuses the recycled view when one is passed and otherwise inflates ItemSpinner.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// Opciones de un dialogo para elegir la aplicacion (camara o galeria): texto con el icono de la aplicacion.
    /// </summary>
    public class IntentsAdapter : BaseAdapter<IntentsAdapter.IntentItem>
    {
        public class IntentItem
        {
            public string Label { get; set; }
            public Drawable Icon { get; set; }

            public override string ToString()
            {
                // Returning the label lets an item display as its text wherever it is turned into
                // a string.
                return Label;
            }
        }

        private readonly Context context;
        private readonly IntentItem[] items;

        public IntentsAdapter(Context context, params IntentItem[] items)
        {
            this.context = context;
            this.items = items ?? new IntentItem[0];
        }

        public override IntentItem this[int position] => items[position];

        public override int Count => items.Length;

        public override long GetItemId(int position)
        {
            // The position serves as the id because the item array never changes after
            // construction.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.ItemSpinner, parent, false);
            var texto = view.FindViewById<TextView>(Resource.Id.nombre);
            // If the row layout has no nombre TextView, the row is returned without text or icon.
            if (texto != null)
            {
                texto.Text = items[position].Label;
                texto.SetCompoundDrawablesWithIntrinsicBounds(items[position].Icon, null, null, null);
            }
            return view;
        }
    }
}
