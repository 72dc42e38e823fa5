/*
 * Feeds a list of MetodoEntrega items to an Android spinner, one row per item showing its Nombre,
 * with the row's position used as its id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using CyvoMex.Inicio.Acceso.Utilerias;

namespace CyvoMex.Inicio.Acceso.Adaptadores
{
    /// <summary>
    /// Preferencias de envio en el spinner del pago con tarjeta.
    /// </summary>
    public class AdapterMetodoEntrega : BaseAdapter<MetodoEntrega>
    {
        private readonly Activity context;
        private readonly List<MetodoEntrega> metodos;

        public AdapterMetodoEntrega(Activity context, List<MetodoEntrega> metodos)
        {
            this.context = context;
            // A null list is replaced by an empty one, so Count gives 0 and the spinner shows no
            // rows instead of throwing.
            this.metodos = metodos ?? new List<MetodoEntrega>();
        }

        public override MetodoEntrega this[int position] => metodos[position];

        public override int Count => metodos.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // GetItem must return a Java.Lang.Object, so the item is passed to a new JavaHolder on
            // every call rather than returned directly.
            return new JavaHolder(metodos[position]);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused and its text is set again for this position, so it doesn't
            // show the previous item's name; a layout without the nombre view is returned
            // unchanged.
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.ItemSpinner, parent, false);
            var nombre = view.FindViewById<TextView>(Resource.Id.nombre);
            if (nombre != null)
            {
                nombre.Text = metodos[position].Nombre;
            }
            return view;
        }
    }
}
