/*
 * Shows a list of payment DTOs in a RecyclerView. It inflates ItemRow_Pagos rows and fills the
 * folio, order, color, date and size from the item at each position. The list is held by
 * reference, so RemovePago deletes from the caller's list and then triggers a rebind.
 */
using Android.Views;
using Android.Widget;
using NorvaTor.Core.And.BL.Productos.Dto;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;

namespace CyvoMex.Sucursales.Adaptadores
{
    public class AdaptadorPagos : RecyclerView.Adapter
    {
        public List<MPagoDto> Pagos;

        public AdaptadorPagos(List<MPagoDto> Pagos)
        {
            this.Pagos = Pagos;
        }


        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public TextView Folio;
            public TextView Orden;
            public TextView Color;
            public TextView Fecha;
            public TextView Talla;
            public ImageView ImagenProducto;
            private View view;

            public RecyclerViewHolder(View view) : base(view)
            {
                this.view = view;
                Folio = this.view.FindViewById<TextView>(Resource.Id.PMFolio);
                Orden = this.view.FindViewById<TextView>(Resource.Id.PMOrden);
                Color = this.view.FindViewById<TextView>(Resource.Id.PMColor);
                Fecha = this.view.FindViewById<TextView>(Resource.Id.PRFecha);
                Talla = this.view.FindViewById<TextView>(Resource.Id.PMTalla);
                ImagenProducto = this.view.FindViewById<ImageView>(Resource.Id.PImagenProducto);
            }
        }

        /// <summary>
        /// A null list yields zero rows. Otherwise the count is the list size.
        /// </summary>
        public override int ItemCount => Pagos == null ? 0 : Pagos.Count == 0 ? 0 : Pagos.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = (RecyclerViewHolder)holder;
            var producto = Pagos[position];

            h.Folio.Text = producto.Folio;
            h.Orden.Text = producto.Orden;
            h.Color.Text = producto.Color;
            // Date text is cut at the first space, so "A B" becomes "A".
            h.Fecha.Text = producto.FechaRegistro.Split(' ')[0];
            h.Talla.Text = producto.Talla;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemRow_Pagos, parent, false);

            return new RecyclerViewHolder(itemView);
        }

        /// <summary>
        /// Removes the entry at position from the shared list. An index outside 0..Count-1 makes
        /// RemoveAt throw before any refresh. NotifyDataSetChanged then redraws every row, so the
        /// rows after the removed one move up by one place.
        /// </summary>
        public void RemovePago(int position)
        {
            Pagos.RemoveAt(position);
            NotifyDataSetChanged();
            NotifyItemChanged(position);
        }
    }
}
