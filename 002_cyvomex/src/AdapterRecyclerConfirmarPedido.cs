/*
 * Shows the current order's confirmed products in an Android RecyclerView, with header rows
 * grouping items by contact and body rows for each product. The constructor builds the item list
 * from the current order's selected reserved and in-search items. GetItemViewType maps each item's
 * Encabezado flag to view type 1 (header) or 0 (product), and OnCreateViewHolder inflates the
 * matching layout. OnBindViewHolder then fills the holder, computing header totals again from the
 * order's selections each time a header is bound. Taps on a product row's image or discount label
 * open zoom or discount dialogs on the current CatalogoActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.CardView.Widget;
using NorvaTor.Core.Negocio.Enumerados;

namespace CyvoMex
{
    public class AdapterRecyclerConfirmarPedido : RecyclerView.Adapter
    {
        #region Fields

        /// <summary>
        /// Mixed list of header and product items; positions index straight into it for binding and
        /// view-type lookup.
        /// </summary>
        List<ItemProductoPedido> productos;
        /// <summary>
        /// Numeric current country, read once from AdministradorComun when the adapter is created.
        /// </summary>
        int pais;
        /// <summary>
        /// Snapshot of the discount-ladder flag taken at construction.
        /// </summary>
        bool escalera;

        #endregion

        #region Constructor

        public AdapterRecyclerConfirmarPedido(List<ItemProductoPedido> productos)
        {
            // Passes only items whose Seleccionado is set, from both Reservados and EnBusqueda of
            // PedidoActual, to obtenerListaProductosConfirmados.
            this.productos = AdministradorPedidos.Instance.obtenerListaProductosConfirmados(AdministradorPedidos.Instance.PedidoActual.Reservados.Where(x => x.Seleccionado).ToList(), AdministradorPedidos.Instance.PedidoActual.EnBusqueda.Where(x => x.Seleccionado).ToList());
            pais = AdministradorComun.Instance.PaisActualNumerico;
            escalera = AdministradorPedidos.Instance.EscaleraDescuentosActiva;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reports zero rows when the list is null, so RecyclerView binds nothing.
        /// </summary>
        public override int ItemCount => productos != null && productos.Count() != null ? productos.Count() : 0;

        #endregion

        #region Public Methods

        /// <summary>
        /// Dispatches on holder type: RecyclerViewHolder gets product data, anything else is
        /// treated as a header holder.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is RecyclerViewHolder)
            {
                RecyclerViewHolder view = (RecyclerViewHolder)holder;
                // Tag stores the bound position so click handling elsewhere can map the view back
                // to its item.
                view.view.Tag = position;
                var producto = productos[position];
                // The holder keeps the item so its OnClick can read prices and codes without the
                // adapter.
                view.SetProductoItem(producto);

                #region Imagen

                var urlimgMedium = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
                // Loads the medium-size image at size 250 with a loading placeholder; the last
                // argument is true only when the file name ends in "pm.jpg".
                ImagesUtilities.DisplayImage(view.Imagen, urlimgMedium, 250, Resource.Drawable.img_products_loading, producto.Imagen.EndsWith("pm.jpg"));

                #endregion
                #region Info Producto

                string modelo;
                // A non-empty Code must be at least seven characters: "ABC1234" becomes
                // "ABC-1234". Empty codes fall back to CodeModelo unchanged.
                if (!producto.Code.Equals(""))
                {
                    modelo = producto.Code;
                    modelo = $"{modelo.Substring(0, 3)}-{modelo.Substring(3, 4)}";
                }
                else
                {
                    modelo = producto.CodeModelo;
                }

                view.Modelo.Text = modelo;
                view.Talla.Text = producto.DescripcionTalla;
                var admin = AdministradorUsuarios.Instance;

                // Items with nothing reserved that are Descatalogado or Armado are shown as
                // unavailable: red price, requested quantity, product label hidden.
                if (producto.CantidadReservada == 0 && (producto.TipoProducto == EnumTipoProducto.Descatalogado || producto.TipoProducto == EnumTipoProducto.Armado))
                {
                    view.lblDescuento.Text = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.no_disponible);
                    view.Precio.SetTextColor(Color.Red);
                    view.Cantidad.Text = "x" + string.Format("{0}", producto.CantidadSolicitada);
                    view.Busqueda.Visibility = ViewStates.Invisible;
                    view.Producto.Visibility = ViewStates.Gone;
                }
                else if (producto.CantidadReservada > 0 && producto.TipoProducto == EnumTipoProducto.Armado || producto.TipoProducto == EnumTipoProducto.Reserva || producto.TipoProducto == EnumTipoProducto.Descatalogado)
                {
                    view.Producto.Text = UtileriasDeTexto.FormatoDePrecio(producto.Importe.ToString());
                    // Line price is unit price times reserved quantity, e.g. 199.5 × 3 = 598.5.
                    view.Precio.Text = UtileriasDeTexto.FormatoDePrecio((producto.PrecioVenta * producto.CantidadReservada).ToString());
                    view.Cantidad.Text = "x" + string.Format("{0}", producto.CantidadReservada);
                    view.Busqueda.Visibility = ViewStates.Invisible;
                    view.Producto.Visibility = ViewStates.Visible;
                    // Restores the color captured in the holder, because a recycled row may still
                    // show the red set by the unavailable branch.
                    view.Precio.SetTextColor(view.PrecioColorOriginal);

                    if (producto.TieneDescuento)
                    {
                        view.lblDescuento.Text = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.precio_especial);
                        view.lblDescuento.PaintFlags = PaintFlags.UnderlineText;
                        view.linearDescuento.Visibility = ViewStates.Visible;
                    }
                    else
                        view.linearDescuento.Visibility = ViewStates.Gone;
                }

                // Runs for every product row whatever branch was taken.
                view.Tipo.Text = producto.Color + " " + producto.Material;
                #endregion
            }
            else
            {
                // Recomputes the confirmed list from the live order rather than using the
                // adapter's list, so header totals follow current selections.
                var seleccionados = AdministradorPedidos.Instance.obtenerListaProductosConfirmados(AdministradorPedidos.Instance.PedidoActual.Reservados.Where(x => x.Seleccionado).ToList(), AdministradorPedidos.Instance.PedidoActual.EnBusqueda.Where(x => x.Seleccionado).ToList());

                RecyclerViewHolderHeader view = (RecyclerViewHolderHeader)holder;
                view.view.Tag = position;
                var producto = productos[position];
                view.NombreContacto.Text = producto.NombreContacto;

                // Sums PrecioEspecial × CantidadReservada for this contact's reserved items that
                // are selected or last selected, e.g. 150×2 + 80×1 = 380.
                view.Total.Text = UtileriasDeTexto.FormatoDePrecio(seleccionados.Where(x => x.ClaveContacto == producto.ClaveContacto && x.CantidadReservada > 0 && (x.Seleccionado || x.UltimoSeleccionado)).Sum(x => x.PrecioEspecial * x.CantidadReservada).ToString());
                // Counts the same set of items as the total, shown as "x2" for two matching items.
                view.Count.Text = $"x{seleccionados.Where(x => x.ClaveContacto == producto.ClaveContacto && x.CantidadReservada > 0 && (x.Seleccionado || x.UltimoSeleccionado)).Count().ToString()}";
                // Contact key 0 gets the star icon; other contacts hide it.
                view.Estrella.Visibility = producto.ClaveContacto == 0 ? ViewStates.Visible : ViewStates.Gone;
                if (producto.ClaveContacto == 0)
                {
                    view.Estrella.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Returns 1 for header items and 0 for product items; OnCreateViewHolder relies on these
        /// two values.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            base.GetItemViewType(position);
            if (productos[position].Encabezado)
                return 1;
            return 0;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            // Header layout for type 1; every other type gets the product row layout.
            if (viewType == 1)
            {
                View itemView1 = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.catalogoheaderitem, null);
                return new RecyclerViewHolderHeader(itemView1, this);
            }

            itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.confirmarpedido_rowbody, null);

            return new RecyclerViewHolder(itemView);
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// Holds the product row's views and handles taps on the image and discount label.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public CardView contenedor;
            public ImageView Imagen;
            public TextView Modelo;
            public TextView Talla;
            public TextView Tipo;
            public TextView Precio;
            /// <summary>
            /// Original price colors, saved before any binding changes them, so OnBindViewHolder
            /// can undo the red color.
            /// </summary>
            public Android.Content.Res.ColorStateList PrecioColorOriginal;
            public TextView Numero;
            public TextView Cantidad;
            public TextView Producto;
            public TextView Busqueda;
            public TextView lblDescuento;
            public TextView lblDescuentoCliente;
            public TextView lblDescuentoProducto;
            public TextView lblDescuentoTotal;
            public RelativeLayout layoutDescuentos;
            public LinearLayout linearDescuento;
            public View view;
            public ItemProductoPedido item;

            /// <summary>
            /// Looks up views from confirmarpedido_rowbody and registers itself as click listener
            /// for the image and discount label only.
            /// </summary>
            public RecyclerViewHolder(View view) : base(view)
            {
                this.view = view;
                contenedor = view.FindViewById<CardView>(Resource.Id.cv_CatalogPedido);
                Imagen = view.FindViewById<ImageView>(Resource.Id.imgPrd);
                Modelo = view.FindViewById<TextView>(Resource.Id.lblCodigo);
                Talla = view.FindViewById<TextView>(Resource.Id.lblTalla);
                Tipo = view.FindViewById<TextView>(Resource.Id.lblTipo);
                Precio = view.FindViewById<TextView>(Resource.Id.lblPrecio);
                PrecioColorOriginal = Precio.TextColors;
                Cantidad = view.FindViewById<TextView>(Resource.Id.lblCantidad);
                Numero = view.FindViewById<TextView>(Resource.Id.lblNumero);
                Producto = view.FindViewById<TextView>(Resource.Id.lblProducto);
                Busqueda = view.FindViewById<TextView>(Resource.Id.lblBusqueda);
                linearDescuento = view.FindViewById<LinearLayout>(Resource.Id.linearDescuento);
                lblDescuento = view.FindViewById<TextView>(Resource.Id.lblDescuento);


                Imagen.SetOnClickListener(this);
                lblDescuento.SetOnClickListener(this);
            }

            /// <summary>
            /// Must be called on every bind so OnClick acts on the item currently shown, not a
            /// recycled one.
            /// </summary>
            public void SetProductoItem(ItemProductoPedido producto)
            {
                item = producto;
            }
            /// <summary>
            /// Distinguishes the two listened views by runtime type: the image is an
            /// AppCompatImageView, and any other view is the discount label.
            /// </summary>
            public void OnClick(View v)
            {
                var tipo = v.GetType();
                if (tipo == typeof(AndroidX.AppCompat.Widget.AppCompatImageView))
                {
                    var adminProd = AdministradorProductos.Instance;
                    // Fetches the full product by ClaveProducto to get its views for the zoom
                    // dialog.
                    var prod = adminProd.ObtenerProductoLucene(item.ClaveProducto);
                    // Zoom origin is 10 px right of the image's X, and vertically the row's top
                    // plus half the image height, e.g. top 300 and height 200 give Y 400.
                    var AbsciX = Imagen.GetX() + 10;
                    var sizeHeight = Imagen.Height;
                    var sizeWidth = Imagen.Width;
                    var imageViewTop = view.Top;
                    var AbsciY = imageViewTop + sizeHeight / 2;
                    var precio = item.PrecioVenta.ToString() + ", " + item.Color + ", " + item.Material + ", " + item.CodeModelo;
                    var nombre = item.Color + " - " + item.Material + " " + item.CodeModelo;
                    var activity = ZalvazoApp.ActividadActual as CatalogoActivity;
                    activity.CrearDialogoZoomImagen(prod.Vistas, null, precio, nombre, item.EsSMP, Imagen, AbsciX, AbsciY, sizeWidth, sizeHeight);
                }

                else if (item.TieneDescuento && item.CantidadReservada > 0)
                {
                    var activity = ZalvazoApp.ActividadActual as CatalogoActivity;
                    // With the ladder active, the total customer discount and special price are
                    // shown as is; otherwise they are split per unit, e.g. discount 60 over 3
                    // units gives 20, and special price 250 becomes 230.
                    activity.CrearDialogoLayoutPersonalizado(item.Code,
                        UtileriasDeTexto.FormatoDePrecio(item.PrecioVenta.ToString()),
                        "(-)" + UtileriasDeTexto.FormatoDePrecio(item.Ahorro.ToString()),
                        "(-)" + UtileriasDeTexto.FormatoDePrecio(AdministradorPedidos.Instance.EscaleraDescuentosActiva ?
                        UtileriasDeTexto.FormatoDePrecio((item.TotalDescuentoCliente).ToString()) :
                        UtileriasDeTexto.FormatoDePrecio(((item.TotalDescuentoCliente) / item.CantidadReservada).ToString())),
                        UtileriasDeTexto.FormatoDePrecio(AdministradorPedidos.Instance.EscaleraDescuentosActiva ?
                        UtileriasDeTexto.FormatoDePrecio((item.PrecioEspecial).ToString()) :
                        UtileriasDeTexto.FormatoDePrecio((item.PrecioEspecial - (item.TotalDescuentoCliente / item.CantidadReservada)).ToString())));

                }
            }
        }

        /// <summary>
        /// Holds the views of a contact header row built from catalogoheaderitem.
        /// </summary>
        public class RecyclerViewHolderHeader : RecyclerView.ViewHolder
        {
            public ImageView Imagen;
            public TextView NombreContacto;
            public TextView Total;
            public TextView Count;
            public ImageView Estrella;
            public View view;

            /// <summary>
            /// Applies the app's light typeface to the name and count and its semibold typeface to
            /// the total.
            /// </summary>
            public RecyclerViewHolderHeader(View view, AdapterRecyclerConfirmarPedido actividad) : base(view)
            {
                this.view = view;
                Imagen = view.FindViewById<ImageView>(Resource.Id.iv_CatalogHeader);
                NombreContacto = view.FindViewById<TextView>(Resource.Id.tv_CatalogHeader);
                Total = view.FindViewById<TextView>(Resource.Id.tvp_TotalHeader);
                Count = view.FindViewById<TextView>(Resource.Id.tv_CountHeader);
                Estrella = view.FindViewById<ImageView>(Resource.Id.iv_starHeader);

                NombreContacto.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);
                Count.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);
                Total.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            }
        }

        #endregion
    }
}
