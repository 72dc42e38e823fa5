/*
 * Renders the detail rows of one applied promotion and serves as the inner adapter that
 * PromocionAdapter attaches to each promotion row. Each row inflated from row_promocion_detalle
 * shows the promotion name, its discount percentage and the discount amount, the amount passed
 * through the shared price formatter. The list is held by reference and indexed directly by
 * position.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores
{
    public class PromocionDetalleAdapter : RecyclerView.Adapter
    {
        private List<DetallePromocionAplicadaDto> listaCupones;

        public PromocionDetalleAdapter(List<DetallePromocionAplicadaDto> listaCupones)
        {
            this.listaCupones = listaCupones;
        }

        public override int ItemCount => listaCupones.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dto = listaCupones[position];
            var vh = holder as PromocionDetalleAdapterViewHolder;

            vh.Promocion.Text = dto.NombrePromocion;
            // The percentage is shown in its plain string form, with no symbol added.
            vh.Porcentaje.Text = "" + dto.PorcentajeDescuento;
            // The amount is turned into text first because FormatoDePrecio takes a string, then
            // formatted as a price.
            vh.Importe.Text = UtileriasDeTexto.FormatoDePrecio("" +dto.ImporteDescuento);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.row_promocion_detalle, parent, false);
            PromocionDetalleAdapterViewHolder vh = new PromocionDetalleAdapterViewHolder(itemView);
            return vh;
        }
    }

    public class PromocionDetalleAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Promocion { get; private set; }
        public TextView Porcentaje { get; private set; }
        public TextView Importe { get; private set; }

        public PromocionDetalleAdapterViewHolder(View itemView) : base(itemView)
        {
            this.Promocion = itemView.FindViewById<TextView>(Resource.Id.txtPromocion);
            this.Porcentaje = itemView.FindViewById<TextView>(Resource.Id.txtPorcentaje);
            this.Importe = itemView.FindViewById<TextView>(Resource.Id.txtImporte);
        }
    }
}
