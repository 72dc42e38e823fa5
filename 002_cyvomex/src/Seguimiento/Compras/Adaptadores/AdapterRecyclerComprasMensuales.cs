/*
 * Binds monthly purchase statistics to ItemListaCompra rows, one per month. Each row shows the
 * upper-cased month name and year, purchases, cambios, net purchases and the discount level. A
 * null list is treated as empty. The compras field is public and ItemCount reads it directly, so
 * replacing it only shows on screen after the adapter is notified of the change.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex.Seguimiento.Compras.Adaptadores
{
    /// <summary>
    /// Compras del cliente por mes: compras, cambios, compras netas y nivel de descuento.
    /// </summary>
    public class AdapterRecyclerComprasMensuales : RecyclerView.Adapter
    {
        public List<EstadisticaMensualDto> compras;

        public AdapterRecyclerComprasMensuales(List<EstadisticaMensualDto> compras)
        {
            this.compras = compras ?? new List<EstadisticaMensualDto>();
        }

        public override int ItemCount
        {
            get { return compras.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View vista = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemListaCompra, parent, false);
            return new CompraMensualViewHolder(vista);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as CompraMensualViewHolder;
            var compra = compras[position];

            // GetMonthName throws for values outside 1..12, so those show as the raw number
            // instead. For example, month 3 under a Spanish culture gives "MARZO" plus the year,
            // while 13 gives "13" plus the year.
            string nombreMes = compra.Mes >= 1 && compra.Mes <= 12
                ? ViewsUtils.CultureInfo.DateTimeFormat.GetMonthName(compra.Mes)
                : compra.Mes.ToString();
            viewHolder.Mes.Text = (nombreMes + " " + compra.Anio).ToUpper();
            // Numbers become invariant-culture strings, so FormatoDePrecio always receives a dot
            // as the decimal separator.
            viewHolder.Compras.Text = UtileriasDeTexto.FormatoDePrecio(compra.Compras.ToString(CultureInfo.InvariantCulture));
            viewHolder.Cambios.Text = UtileriasDeTexto.FormatoDePrecio(compra.Cambios.ToString(CultureInfo.InvariantCulture));
            viewHolder.Neto.Text = UtileriasDeTexto.FormatoDePrecio(compra.ComprasNetas.ToString(CultureInfo.InvariantCulture));
            // The discount is printed unchanged with a percent sign; 25 becomes "25%".
            viewHolder.Descuento.Text = compra.Descuento + "%";
        }

        public class CompraMensualViewHolder : RecyclerView.ViewHolder
        {
            public TextView Mes { get; }
            public TextView Compras { get; }
            public TextView Cambios { get; }
            public TextView Neto { get; }
            public TextView Descuento { get; }

            /// <summary>
            /// The five views are looked up once per holder and reused on every bind.
            /// </summary>
            public CompraMensualViewHolder(View vista) : base(vista)
            {
                Mes = vista.FindViewById<TextView>(Resource.Id.mes);
                Compras = vista.FindViewById<TextView>(Resource.Id.compras);
                Cambios = vista.FindViewById<TextView>(Resource.Id.cambios);
                Neto = vista.FindViewById<TextView>(Resource.Id.neto);
                Descuento = vista.FindViewById<TextView>(Resource.Id.descuento);
            }
        }
    }
}
