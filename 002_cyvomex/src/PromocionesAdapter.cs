/*
 * Binds a product's promotions to item_promo rows, one per list entry, showing the name, discount
 * and amount. A null list is treated as empty. The amount goes through FormatoDePrecio.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.BL.Verificador.Dto;
using NorvaTor.Core.Utilerias;

namespace CyvoMex
{
    /// <summary>
    /// Promociones del producto en el verificador de precios: nombre, descuento e importe.
    /// </summary>
    public class PromocionesAdapter : RecyclerView.Adapter
    {
        private readonly List<PromocionesDto> promociones;

        public PromocionesAdapter(List<PromocionesDto> promociones)
        {
            this.promociones = promociones ?? new List<PromocionesDto>();
        }

        public override int ItemCount => promociones.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View vista = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_promo, parent, false);
            return new PromocionViewHolder(vista);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as PromocionViewHolder;
            var promocion = promociones[position];
            vh.Nombre.Text = promocion.NombrePromocion;
            // The percent sign is added only when a discount exists: "15" shows as "15%", while
            // null or "" leaves the field blank instead of showing a lone "%".
            vh.Descuento.Text = string.IsNullOrEmpty(promocion.PorcentajeDescuento) ? string.Empty : promocion.PorcentajeDescuento + "%";
            vh.Importe.Text = UtileriasDeTexto.FormatoDePrecio(promocion.Importe);
        }

        private class PromocionViewHolder : RecyclerView.ViewHolder
        {
            public TextView Nombre { get; }
            public TextView Descuento { get; }
            public TextView Importe { get; }

            /// <summary>
            /// The three views are looked up once per holder and reused on every bind.
            /// </summary>
            public PromocionViewHolder(View vista) : base(vista)
            {
                Nombre = vista.FindViewById<TextView>(Resource.Id.lblPromocion);
                Descuento = vista.FindViewById<TextView>(Resource.Id.lblDescPromo);
                Importe = vista.FindViewById<TextView>(Resource.Id.total_promo);
            }
        }
    }
}
