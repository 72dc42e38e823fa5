/*
 * Fills a RecyclerView with one row per coupon benefit from the list given at construction,
 * showing each entry's description and quantity to grant. OnCreateViewHolder inflates row_cupon
 * and keeps its two text views in a CuponesAdapterViewHolder, and OnBindViewHolder writes the item
 * at the requested position into them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores
{
    public class CuponesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Held by reference, so ItemCount reads the caller's list live; it must be non-null before
        /// the RecyclerView asks for items.
        /// </summary>
        private List<BeneficioCuponDto> listaCupones;

        public CuponesAdapter(List<BeneficioCuponDto> listaCupones)
        {
            this.listaCupones = listaCupones;
        }

        public override int ItemCount => listaCupones.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dto = listaCupones[position];
            var vh = holder as CuponesAdapterViewHolder;


            vh.Description.Text = dto.Descripcion;
            // Concatenating with an empty string gives the quantity's string form, since Text
            // takes a string.
            vh.Cantidad.Text = "" + dto.CantidadOtorgar;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.row_cupon, parent, false);
            CuponesAdapterViewHolder vh = new CuponesAdapterViewHolder(itemView);
            return vh;
        }
    }

    public class CuponesAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Description { get; private set; }
        public TextView Cantidad { get; private set; }

        public CuponesAdapterViewHolder(View itemView) : base(itemView)
        {
            this.Description = itemView.FindViewById<TextView>(Resource.Id.txtDescCupon);
            this.Cantidad = itemView.FindViewById<TextView>(Resource.Id.txtCantidadCupon);
        }
    }
}
