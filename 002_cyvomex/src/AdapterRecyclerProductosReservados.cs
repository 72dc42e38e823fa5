/*
 * Shows a list of ItemProductoPedido records as cards in a RecyclerView, each with an image, a
 * formatted code, color and material, size, quantity, unit and total price, contact name, delivery
 * date and an optional server message. OnCreateViewHolder inflates a card and builds a
 * RecyclerViewHolder, whose click handlers are attached once. OnBindViewHolder fills the card and
 * stores the row position in the card view's Tag. Each handler parses that Tag back and looks the
 * product up through ObtenerProductoActual. Checkbox clicks write into the product's Seleccionado
 * flag, which the next bind reads back, and message clicks smooth-scroll the list through the
 * shared layout manager and LayoutSmooth.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex.Fragments;
using CyvoMex.Utilerias;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Util;
using Java.Lang;
using Org.Json;
using System;
using System.Collections.Generic;

namespace CyvoMex
{
    public class AdapterRecyclerProductosReservados : RecyclerView.Adapter
    {
        /// <summary>
        /// Holders are reused for different rows, so the handlers never capture a product; they
        /// read the current position from view.Tag each time they fire.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public LinearLayout cardView;
            public ImageView Imagen;
            public TextView Modelo;
            public TextView Tipo;
            public TextView Precio;
            public TextView Talla;
            public TextView Cliente;
            public TextView Numero;
            public TextView PrecioTotal;
            public TextView Cantidad;
            public CheckBox Check;
            public ImageView Estrella;
            public LinearLayout linear_check;
            public TextView fecha;
            public View view;

            public LinearLayout ContenerdorPrecioTotal;
            public RelativeLayout ContenedorDescripcionMensaje;
            public LinearLayout layoutMensajeServidor;

            public TextView lblMensaje;
            public TextView lblMensajeCompleto;

            /// <summary>
            /// actividad is the owning adapter, used to reach its product list; activity supplies
            /// resources for the background drawables; layoutManager and smooth drive the scroll
            /// after a message tap.
            /// </summary>
            public RecyclerViewHolder(View view, AdapterRecyclerProductosReservados actividad, Activity activity, LinearLayoutManager layoutManager, LayoutSmooth smooth)
                       : base(view)
            {
                this.view = view;

                cardView = view.FindViewById<LinearLayout>(Resource.Id.cardView);
                Imagen = view.FindViewById<ImageView>(Resource.Id.txt_photo);
                Modelo = view.FindViewById<TextView>(Resource.Id.txt_idModelo);
                Numero = view.FindViewById<TextView>(Resource.Id.txt_numero);
                Tipo = view.FindViewById<TextView>(Resource.Id.txt_tipo);
                Cliente = view.FindViewById<TextView>(Resource.Id.txt_cliente);

                Precio = view.FindViewById<TextView>(Resource.Id.txt_precio);

                PrecioTotal = view.FindViewById<TextView>(Resource.Id.txt_precioTotal);
                Cantidad = view.FindViewById<TextView>(Resource.Id.txt_cantidad);

                Check = view.FindViewById<CheckBox>(Resource.Id.check_estatus);
                Estrella = view.FindViewById<ImageView>(Resource.Id.imV_star);
                linear_check = view.FindViewById<LinearLayout>(Resource.Id.linear_check);
                fecha = view.FindViewById<TextView>(Resource.Id.lblFecha);
                lblMensaje = view.FindViewById<TextView>(Resource.Id.lblMensaje);
                lblMensajeCompleto = view.FindViewById<TextView>(Resource.Id.lblMensajeCompleto);
                layoutMensajeServidor = view.FindViewById<LinearLayout>(Resource.Id.layoutMensajeServidor);

                ContenedorDescripcionMensaje = view.FindViewById<RelativeLayout>(Resource.Id.ContenedorDescripcionMensaje);

                lblMensaje.PaintFlags = PaintFlags.UnderlineText;

                // Tapping the surrounding row area toggles the checkbox in code and then stores
                // the new state; if the lookup returns null, the flag is written to the first
                // product in the list.
                linear_check.Click += delegate
                {
                    Check.Checked = !Check.Checked;

                    // Conseguimos el producto que hemos clickado
                    var posicionSeleccionada = int.Parse(view.Tag.ToString());

                    // Si el checkbox está marcado, la variable tendrá TRUE
                    // sino, tendrá FALSE
                    bool tickbox = Check.Checked;

                    ItemProductoPedido producto = actividad.ObtenerProductoActual(posicionSeleccionada);

                    if (producto == null)
                        producto = actividad.productos[0];

                    producto.Seleccionado = tickbox;
                };

                // By the time Click fires, the CheckBox has already toggled itself, so Checked
                // already holds the new state and no manual flip is done here.
                Check.Click += delegate
                {
                    // Conseguimos el producto que hemos clickado
                    var posicionSeleccionada = int.Parse(view.Tag.ToString());

                    // Si el checkbox está marcado, la variable tendrá TRUE
                    // sino, tendrá FALSE
                    bool tickbox = Check.Checked;

                    ItemProductoPedido producto = actividad.ObtenerProductoActual(posicionSeleccionada);

                    //Esta validacion es por si el objeto es null
                    if (producto == null)
                        producto = actividad.productos[0];

                    producto.Seleccionado = tickbox;
                };

                // Opens the zoom dialog on the current activity, anchored near the tapped image.
                Imagen.Click += delegate
                {
                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Visible);
                    // Conseguimos el producto que hemos clickado
                    var posicionSeleccionada = int.Parse(view.Tag.ToString());

                    // Si el checkbox está marcado, la variable tendrá TRUE
                    // sino, tendrá FALSE
                    bool tickbox = Check.Checked;

                    ItemProductoPedido productoSeleccionado = actividad.ObtenerProductoActual(posicionSeleccionada);

                    //Esta validacion es por si el objeto es null
                    if (productoSeleccionado == null)
                        productoSeleccionado = actividad.productos[0];

                    // The anchor is the image's x plus 10 and the row top plus half the image
                    // height, e.g. row top 300 and image height 200 give y = 400.
                    var xImagen = Imagen.GetX() + 10; 
                    var alto = Imagen.Height;
                    var ancho = Imagen.Width;
                    var topImagen = view.Top;
                    var yMitadImagen = topImagen + alto / 2;
                    // Two captions are built: price, color, material and model code for the
                    // drawer, and color, material and model code for the other caption.
                    string textoDrawer = string.Format("{0}, {1}, {2}, {3}", productoSeleccionado.PrecioCF, productoSeleccionado.Color,
                                                                                productoSeleccionado.Material, productoSeleccionado.CodeModelo);
                    string textoViP = string.Format("{0} - {1} {2}", productoSeleccionado.Color, productoSeleccionado.Material, productoSeleccionado.CodeModelo);

                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).CrearDialogoZoomImagen(productoSeleccionado.Vistas, null,
                                                    textoDrawer, textoViP, productoSeleccionado.EsSMP, Imagen, xImagen, yMitadImagen, ancho, alto);
                };

                // Toggles the message detail panel without changing the card background.
                layoutMensajeServidor.Click += (sender, e) =>
                {
                    if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                    }

                    // The LayoutSmooth instance is shared by every holder, so its target is reset
                    // to this row's position before each scroll starts.
                    smooth.TargetPosition = int.Parse(view.Tag.ToString());
                    layoutManager.StartSmoothScroll(smooth);
                };

                // Same toggle as the message layout, but it also swaps the card background so it
                // matches whether the detail panel is open.
                lblMensaje.Click += (sender, e) =>
                {
                    if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;
                        cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.shadow_layout_mensaje);
                    }
                    else
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                        cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.shadow_layout_sin_mensaje);
                    }

                    smooth.TargetPosition = int.Parse(view.Tag.ToString());
                    layoutManager.StartSmoothScroll(smooth);
                };
            }
        }

        private List<ItemProductoPedido> productos;

        private List<ContactoDto> contactos;

        private LinearLayoutManager layoutManager;
        private LayoutSmooth smooth;

        private Activity activity;
        private int paisActual;
        private string codigo;


        /// <summary>
        /// Static, so it is shared by every adapter instance and reassigned each time one is
        /// constructed.
        /// </summary>
        private static AdministradorProductos administradorProductos;


        /// <summary>
        /// The activity is read from the fragment once, here; holders later use it to load
        /// drawables.
        /// </summary>
        public AdapterRecyclerProductosReservados(List<ItemProductoPedido> productos, FragmentEstadosPedidos fragment, LinearLayoutManager layoutManager, LayoutSmooth smooth)
        {
            this.productos = productos;
            contactos = AdministradorContactos.Instance.ListaContactos;
            paisActual = NorvaTor.Core.Negocio.AdministradorComun.Instance.PaisActualNumerico;
            administradorProductos = AdministradorProductos.Instance;
            this.layoutManager = layoutManager;
            this.smooth = smooth;
            activity = fragment.Activity;
        }

        /// <summary>
        /// Any exception, such as a position outside the list, is logged to the console and turned
        /// into null; callers then fall back to the first product.
        /// </summary>
        public ItemProductoPedido ObtenerProductoActual(int pos)
        {
            try
            {
                return productos[pos];
            } catch(System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// A null list counts as empty, so the RecyclerView shows no rows instead of throwing.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (productos == null || productos.Count == 0)
                    return 0;
                else
                    return productos.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            RecyclerViewHolder vh = holder as RecyclerViewHolder;

            // The position is stored as the view's Tag; the click handlers parse its string form
            // back into an int.
            vh.view.Tag = position;

            ItemProductoPedido producto = productos[position];
            vh.Cliente.Text = "";
            // The checkbox is restored from the model because the holder may still show the state
            // of a different product it displayed before.
            vh.Check.Checked = producto.Seleccionado;

            // The star is shown only when the product has no contact key, that is, ClaveContacto
            // is 0.
            if (producto.ClaveContacto != 0)
            {
                vh.Estrella.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.Estrella.Visibility = ViewStates.Visible;
            }

            string tagImagen = string.Format("prod_{0}", producto.ClaveProducto); //para identificar la imagen solo del adaptador
            string urlimg = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
            // The image URL is the medium-size base URL plus the product's image name; the flag
            // passed is true only when that name ends with "pm.jpg".
            ImagesUtilities.DisplayImage(vh.Imagen, urlimg, 250, Resource.Drawable.imagen_no_disponible,
                producto.Imagen.EndsWith("pm.jpg"), null); //cuadrada

            string codigoFormato = string.Empty;

            // A non-empty Code needs at least 7 characters and is shown as the first 3, a hyphen
            // and the next 4, e.g. "ABC1234" becomes "ABC-1234"; any characters past the seventh
            // are dropped. With an empty Code, CodeModelo is shown unchanged and the codigo field
            // is not updated.
            if (!producto.Code.Equals(""))
            {
                codigoFormato = producto.Code;
                codigo = codigoFormato;
                codigoFormato = string.Format("{0}-{1}", codigoFormato.Substring(0, 3), codigoFormato.Substring(3, 4));
            }
            else
            {
                codigoFormato = producto.CodeModelo;
            }

            // Size and quantity are written only when present; otherwise these views are left as
            // they are.
            if (!string.IsNullOrEmpty(producto.DescripcionTalla))
            {
                vh.Numero.Text = producto.DescripcionTalla;
            }

            if (producto.CantidadSolicitada > 0)
            {
                // A quantity of 3 is shown as "x3".
                vh.Cantidad.Text = string.Format("x{0}", producto.CantidadSolicitada.ToString());
            }

            vh.Tipo.Text = producto.Color + " " + producto.Material;
            vh.Modelo.Text = codigoFormato;
            vh.Cliente.Text = producto.NombreContacto;
            vh.Precio.Text = UtileriasDeTexto.FormatoDePrecio(producto.PrecioCF);
            // The total is PrecioCF parsed as a double times the requested quantity, e.g. "150.5"
            // and 2 give 301, which is then passed through the price formatter.
            vh.PrecioTotal.Text = UtileriasDeTexto.FormatoDePrecio(((System.Double.Parse(producto.PrecioCF)) * producto.CantidadSolicitada).ToString());

            vh.fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(producto.FechaEntrega);
            // The message row appears only for a non-empty MensajeProceso; the short label shows
            // it as is and the detail panel shows it prefixed with a bullet.
            if (!string.IsNullOrEmpty(producto.MensajeProceso))
            {
                vh.layoutMensajeServidor.Visibility = ViewStates.Visible;
                vh.lblMensaje.Text = producto.MensajeProceso;
                vh.lblMensajeCompleto.Text = "•" + producto.MensajeProceso;
            }
            else
            {
                vh.layoutMensajeServidor.Visibility = ViewStates.Gone;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflated with a null root and not attached, so the RecyclerView itself adds the view
            // to the list.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_card_view_reservado, null, false);

            // Passing this adapter lets the holder's handlers resolve positions into products.
            RecyclerViewHolder viewHolder = new RecyclerViewHolder(itemView, this, activity, layoutManager, smooth);

            return viewHolder;
        }
    }
}
