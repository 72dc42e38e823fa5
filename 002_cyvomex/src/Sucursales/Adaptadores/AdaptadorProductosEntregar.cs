/*
 * Binds a list of product DTOs to RecyclerView rows for delivery. OnCreateViewHolder inflates an
 * ItemRow_Productos row, and its holder looks up the child views once. OnBindViewHolder then
 * copies the folio, order, color, date and size text from the item at the given position. The list
 * passed to the constructor is held by reference, so MarcarEntregado and MarcarNoEntregado change
 * the caller's own DTOs and then ask the RecyclerView to rebind.
 */
using Android.Views;
using Android.Widget;
using NorvaTor.Core.And.BL.Productos.Dto;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;

namespace CyvoMex.Sucursales.Adaptadores
{
    public class AdaptadorProductosEntregar : RecyclerView.Adapter
    {
        public List<MProductosDto> Productos;

        public AdaptadorProductosEntregar(List<MProductosDto> Productos)
        {
            this.Productos = Productos;
        }


        /// <summary>
        /// Caches the row's child views so each rebind reuses them instead of searching the layout
        /// again.
        /// </summary>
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
        /// A null list counts as empty, so the RecyclerView shows no rows instead of failing.
        /// Otherwise the count is the list's size.
        /// </summary>
        public override int ItemCount => Productos == null ? 0 : Productos.Count == 0 ? 0 : Productos.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = (RecyclerViewHolder)holder;
            var mProducto = Productos[position];

            h.Folio.Text = mProducto.Folio;
            h.Orden.Text = mProducto.Orden;
            h.Color.Text = mProducto.Color;
            // Keeps only the text before the first space, so a value "A B" shows "A". A value with
            // no space is shown whole.
            h.Fecha.Text = mProducto.FechaRegistro.Split(' ')[0];
            h.Talla.Text = mProducto.Talla;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemRow_Productos, parent, false);

            return new RecyclerViewHolder(itemView);
        }

        /// <summary>
        /// Position must be a valid index into Productos. The flag is set on the shared DTO before
        /// the refresh calls, so the rebind sees the new value.
        /// </summary>
        public void MarcarEntregado(int position)
        {
            Productos[position].IsEntregado = true;
            NotifyDataSetChanged();
            NotifyItemChanged(position);
        }

        public void MarcarNoEntregado(int position)
        {
            Productos[position].IsEntregado = false;
            NotifyDataSetChanged();
            NotifyItemChanged(position);
        }
    }
}
