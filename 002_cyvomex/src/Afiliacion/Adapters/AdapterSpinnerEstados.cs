/*
 * Supplies a spinner with state DTOs, showing each Nombre with its Id as the row id. It also holds
 * AdapterSpinnerTexto.Vista, the row builder shared with the cities and colonias adapters.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Usuarios.Dto;

namespace CyvoMex.Afiliacion.Adapters
{
    /// <summary>
    /// Estados del pais para el spinner de direccion; el elemento se entrega como JavaObjectHandler.
    /// </summary>
    public class AdapterSpinnerEstados : BaseAdapter<EstadosPorPaisDto>
    {
        public List<EstadosPorPaisDto> Estados { get; set; }
        Context Context { get; set; }

        public AdapterSpinnerEstados(List<EstadosPorPaisDto> estados, Context context)
        {
            // Null becomes an empty list, so Count is 0 instead of failing.
            Estados = estados ?? new List<EstadosPorPaisDto>();
            Context = context;
        }

        public override EstadosPorPaisDto this[int position] => Estados[position];

        public override int Count => Estados?.Count ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(Estados[position]);
        }

        public override long GetItemId(int position)
        {
            return Estados[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return AdapterSpinnerTexto.Vista(Context, convertView, parent, Resource.Layout.ItemSpinner, Estados[position].Nombre);
        }
    }

    /// <summary>
    /// Renglon de texto de los spinners de direccion.
    /// </summary>
    internal static class AdapterSpinnerTexto
    {
        internal static View Vista(Context context, View convertView, ViewGroup parent, int layout, string texto)
        {
            // A recycled convertView is reused as is; only when there is none is the layout
            // inflated with parent's layout params and left unattached, because the spinner adds
            // the row itself.
            var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            var nombre = view.FindViewById<TextView>(Resource.Id.nombre);
            // A layout without a view whose id is nombre is returned with no text set rather than
            // throwing.
            if (nombre != null)
            {
                nombre.Text = texto;
            }
            return view;
        }
    }
}
