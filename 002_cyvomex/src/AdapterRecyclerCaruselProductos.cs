/*
 * Feeds a horizontal RecyclerView carousel with ItemProductoCarrusel cards. OnBindViewHolder loads
 * each card's image and sets its prices from string fields, showing a struck-through base price
 * only when it differs from the consumer price. It also records the bound item on the
 * SubCategoriaProductosViewHolder. A card click tints the card and goes to the adapter's OnClick
 * callback, which raises ItemClick with that item.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using static NorvaTor.Core.Datos.Producto;
using NorvaTor.Core.Negocio;
using Java.Util;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Datos.Catalogo.Response;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.Negocio.Utilities;

namespace CyvoMex
{
    public class AdapterRecyclerCaruselProductos : RecyclerView.Adapter
    {
        /// <summary>
        /// May be null, and ItemCount then reports zero.
        /// </summary>
        private List<ItemProductoCarrusel> listProductos;

        public event EventHandler<ItemProductoCarrusel> ItemClick;

        public AdapterRecyclerCaruselProductos(List<ItemProductoCarrusel> listProductos)
        {
            this.listProductos = listProductos;
        }

        #region sobre escritura de metodos secretos

        public override int ItemCount => listProductos?.Count ?? 0;

        /// <summary>
        /// Fills a carousel card from the item at position. The image loads from the medium image
        /// URL, with a placeholder drawable.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var view = holder as SubCategoriaProductosViewHolder;

            ImagesUtilities.DisplayImage(view.Image, AdministradorComun.Instance.urlImagenMEDIUM + listProductos[position].Imagen, 250, Resource.Drawable.containerproductsmedium);

            string departamento = listProductos[position].Departamento.Trim();
            view.Image.SetScaleType(ImageView.ScaleType.CenterCrop);
            // Stored on the holder so that its click handler passes on the item bound most
            // recently.
            view.product = listProductos[position];
            // Compares the trimmed price strings, so two nulls count as equal. When they differ
            // both prices are shown, for example "499" struck through above "399". A missing value
            // is formatted as "0.0".
            if (view.product.PrecioBasePorUdn?.Trim() != view.product.PrecioConsumidorPorUdn?.Trim()) {
                view.precioBase.Visibility = ViewStates.Visible;
                view.precioBase.Text = UtileriasDeTexto.FormatoDePrecio(view.product.PrecioBasePorUdn ?? "0.0");
                view.precio.Text = UtileriasDeTexto.FormatoDePrecio(view.product.PrecioConsumidorPorUdn ?? "0.0");
            } else {
                // Invisible instead of Gone keeps the card height the same whether or not a base
                // price is shown.
                view.precioBase.Visibility = ViewStates.Invisible;
                view.precio.Text = UtileriasDeTexto.FormatoDePrecio(view.product.PrecioConsumidorPorUdn ?? "0.0");
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.container_nodo_subcategoria_productos, parent, false);

            SubCategoriaProductosViewHolder vh = new SubCategoriaProductosViewHolder(itemView, OnClick);
            return vh;
        }

        #endregion

        #region eventoListener
        /// <summary>
        /// Raises ItemClick only when someone has subscribed; with no subscribers the click does
        /// nothing beyond the tint.
        /// </summary>
        void OnClick(ItemProductoCarrusel productoSeleccionado)
        {
            if (ItemClick != null) {
                this.ItemClick(this, productoSeleccionado);
            }
        }
        #endregion
    }

    public class SubCategoriaProductosViewHolder : RecyclerView.ViewHolder
    {
        public View view;
        public ItemProductoCarrusel product { get; set; }
        public ImageView Image { get; private set; }
        public TextView precioBase { get; private set; }
        public TextView precio { get; private set; }

        public SubCategoriaProductosViewHolder(View itemView, Action<ItemProductoCarrusel> listener) : base(itemView)
        {
            view = itemView;
            Image = itemView.FindViewById<ImageView>(Resource.Id.subCategoryImageCarousel);
            precioBase = itemView.FindViewById<TextView>(Resource.Id.labelPrecioBase);
            precio = itemView.FindViewById<TextView>(Resource.Id.labelPrecio);
            // The strike-through is set once here, since this label only ever shows the base
            // price.
            precioBase.PaintFlags = precioBase.PaintFlags | PaintFlags.StrikeThruText;

            // Tints the card first and then passes the product bound last to the adapter callback.
            itemView.Click += (sender, e) => {
                this.ContainerTintRecycler(sender, e);
                listener(product);
            };
        }

        /// <summary>
        /// Finds the card inside the clicked item view and paints it light grey. A sender that is
        /// not a View is ignored.
        /// </summary>
        public void ContainerTintRecycler(object sender, EventArgs e)
        {
            var nodoView = sender as View;
            if (nodoView == null) {
                return;
            }
            var cardContenedor = nodoView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.fondoNodoSubcategoriaCard);                                
            cardContenedor.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
        }

    }
}
