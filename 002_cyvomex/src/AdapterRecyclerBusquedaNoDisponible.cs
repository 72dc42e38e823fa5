/*
 * Binds a list of ItemProductoPedido entries to RecyclerView rows and lets the user mark each
 * entry and pick an alternative for it. OnBindViewHolder stores each row's position in the row
 * view's Tag, and each click handler in the nested RecyclerViewHolder parses that Tag back and
 * fetches the entry through ObtenerProductoActual. Alternatives live in the shared
 * AdministradorPedidos.Instance.PedidoActual.Similares list. They are matched to an entry by base
 * product key, contact key and size key. When the match is marked Seleccionado, the row shows the
 * alternative's data instead of the entry's. The reservation checkbox toggles that marking and
 * then detaches and reattaches the fragment tagged FragmentEstadosPedidos2, while the price label
 * loads alternatives before opening them in CatalogoActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core;
using static NorvaTor.Core.Datos.Producto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Vistas;
using AndroidX.RecyclerView.Widget;
using static Android.Widget.ImageView;
using Android.App;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex
{

    public class AdapterRecyclerBusquedaNoDisponible : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {

        /// <summary>
        /// The list is held by reference, so selection flags written by the click handlers land on
        /// the caller's objects; the nested holders also read this field directly as
        /// actividad.productos when they fall back to the first entry.
        /// </summary>
        private List<ItemProductoPedido> productos;
        private AdministradorUsuarios usuarios;
        /// <summary>
        /// The layout manager and the smooth scroller are handed to every holder, which points the
        /// scroller at its own row and starts it when the server message area is toggled.
        /// </summary>
        AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager;
        LayoutSmooth smooth;
        /// <summary>
        /// Decides for every row whether the selection checkbox and the lblBusqueda label are
        /// visible.
        /// </summary>
        bool mostrarCheck;
        bool reservadoSimilar = false;
        Activity activity;
        public AdapterRecyclerBusquedaNoDisponible(List<ItemProductoPedido> productos, bool mostrarCheck, AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager, LayoutSmooth smooth, Activity activity)
        {
            this.productos = productos;
            this.usuarios = AdministradorUsuarios.Instance;
            this.mostrarCheck = mostrarCheck;
            this.layoutManager = layoutManager;
            this.smooth = smooth;
            this.activity = activity;
        }

        public override int ItemCount
        {
            get
            {
                // Returns 0 for both a null and an empty list, so an adapter built with null shows
                // no rows instead of throwing.
                if (productos != null && productos.Count > 0)
                    return productos.Count;
                else
                    return 0;

            }
        }

        /// <summary>
        /// Any exception from the indexer, such as a position past the end after the list shrank,
        /// is logged to the console and becomes null. The checkbox and image handlers then fall
        /// back to productos[0]; the reservation and price handlers have no fallback.
        /// </summary>
        public ItemProductoPedido ObtenerProductoActual(int pos)
        {
            try
            {
                return productos[pos];
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en AdapterRecyclerBusquedaNoDisponible -> ProductoActual: " + e.Message);
            }

            return null;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {

            RecyclerViewHolder vh = holder as RecyclerViewHolder;
            // Tag must be rewritten on every bind because recycled views move between positions,
            // and every handler reads it at click time to find its entry.
            vh.view.Tag = position;
            ItemProductoPedido item = productos[position];
            if (item != null)
            {
                try
                {
                    vh.Check.Checked = item.Seleccionado; //Asignar Seleccionado

                    ItemProductoPedido producto = null;

                    // An alternative can be chosen in two ways: a suggested size flagged
                    // TallaSeleccionada, or a similar product flagged UltimoSeleccionado. Only the
                    // first flagged one of each is used, and the size choice wins when both exist.
                    TallasDisponiblesDto TallaSeleccionada = item
                                      ?.TallasSugeridas
                                      ?.Where(z => z.TallaSeleccionada == true)
                                      .FirstOrDefault();

                    ItemProductoPedido SimilarSeleccionado = item
                                      ?.ProductosSimilares
                                      ?.Where(z => z.UltimoSeleccionado == true)
                                      .FirstOrDefault();

                    if (TallaSeleccionada != null)
                    {

                        // Looks up the alternative in the order by base product key equal to this
                        // entry's ClaveProducto, the same contact and the chosen size id; if
                        // Similares is null, the ?. leaves producto null.
                        producto = AdministradorPedidos.Instance.PedidoActual.Similares
                                    ?.Where(x => x.ClaveProductoBase == item.ClaveProducto && x.ClaveContacto == item.ClaveContacto && x.ClaveTalla == TallaSeleccionada.TallaId)
                                    .FirstOrDefault();                               


                    }else if (SimilarSeleccionado != null)
                    {
                        // Same lookup, keyed on the size of the chosen similar product instead of
                        // a suggested size.
                        producto = AdministradorPedidos.Instance.PedidoActual.Similares
                                    ?.Where(x => x.ClaveProductoBase == item.ClaveProducto && x.ClaveContacto == item.ClaveContacto && x.ClaveTalla == SimilarSeleccionado.ClaveTalla)
                                    .FirstOrDefault();
                    }

                    if (producto != null)
                    {
                        // The flag is set on the shared object inside the order, so it stays set
                        // after this row scrolls away.
                        producto.EsSimilar = producto != null ? true : false;
                    }


                    //Mostrar información del producto

                    //Mostrar Imagen
                    bool SelecionadoResumen = producto != null ? producto.Seleccionado : false;
                    // The alternative's data is shown only when it was found and is itself marked
                    // Seleccionado; otherwise every label below uses the entry's own values. The
                    // image URL is the medium base URL plus the file name of whichever source is
                    // shown. The pm.jpg test always checks the entry's image, even when the
                    // alternative's image is displayed.
                    string urlImagen = SelecionadoResumen ? AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen : AdministradorComun.Instance.urlImagenMEDIUM + item.Imagen;
                    ImagesUtilities.DisplayImage(vh.Imagen, urlImagen, 250, Resource.Drawable.imageempty, item.Imagen.EndsWith("pm.jpg"));

                    //Mostrar Modelo
                    string modelo = SelecionadoResumen ? (producto.Code == null ? producto.CodeModelo : producto.Code) : item.Code;
                    if (!string.IsNullOrEmpty(modelo))
                    {
                        // Keeps the first seven characters as three plus four: "1234567" and
                        // "12345678" both become "123-4567". A code shorter than seven characters
                        // throws in Substring and ends in the catch below, which shows the error
                        // dialog.
                        modelo = string.Format("{0}-{1}", modelo.Substring(0, 3), modelo.Substring(3, 4));
                    }
                    else
                    {
                        // When Code is null or empty, CodeModelo is shown without the dash
                        // formatting.
                        modelo = SelecionadoResumen ? producto.CodeModelo : item.CodeModelo;
                    }
                    vh.Modelo.Text = modelo;

                    //Mostrar Talla
                    vh.Talla.Text = SelecionadoResumen ? producto.DescripcionTalla : item.DescripcionTalla;

                    //Mostrar nombre del cliente
                    vh.Cliente.Text = SelecionadoResumen ? producto.NombreContacto : item.NombreContacto;

                    bool isPrecioVisible;
                    // The star is shown only for entries whose contact key is 0.
                    if (item.ClaveContacto != 0)
                    {
                        vh.Estrella.Visibility = ViewStates.Gone;

                    }
                    else
                    {
                        vh.Estrella.Visibility = ViewStates.Visible;

                    }



                    // Shows the alternative's reserved quantity or the entry's requested quantity,
                    // e.g. "x3".
                    vh.Cantidad.Text = string.Format("x{0}", SelecionadoResumen ? producto.CantidadReservada : item.CantidadSolicitada);

                    // The price label, which opens the alternatives, is shown only when the entry
                    // has at least one suggested size or at least one similar; a null collection
                    // counts as none.
                    if (item?.TallasSugeridas?.Count > 0 || item?.Similares?.Count() > 0)
                    {
                        isPrecioVisible = true;
                    }
                    else
                    {
                        isPrecioVisible = false;
                    }

                    // The layer label and chkReservado's checked state follow whether the
                    // alternative is shown. The reservation checkbox and its label use Invisible
                    // instead of Gone, so they keep their space when MostrarCheckSimilar is false.
                    // The price turns green when the alternative is shown and red otherwise.
                    vh.lblCapaSimilar.Visibility = SelecionadoResumen ? ViewStates.Visible : ViewStates.Gone;
					vh.Check.Visibility = !mostrarCheck ? ViewStates.Gone : ViewStates.Visible;
					vh.lblBusqueda.Visibility = !mostrarCheck ? ViewStates.Gone : ViewStates.Visible;
					vh.PrecioTotal.Visibility = isPrecioVisible ? ViewStates.Visible : ViewStates.Gone;
					vh.lblReservado.Visibility = item.MostrarCheckSimilar ? ViewStates.Visible : ViewStates.Invisible;
					vh.chkReservado.Visibility = item.MostrarCheckSimilar ? ViewStates.Visible : ViewStates.Invisible;
					vh.chkReservado.Checked = SelecionadoResumen;
                    vh.PrecioTotal.SetTextColor(SelecionadoResumen ? Color.ParseColor("#43a047") : Color.ParseColor("#c62828"));

                    //Mensaje del servidor
                    string mensajeServidor = SelecionadoResumen ? producto.MensajeProceso : item.MensajeProceso;
                    // The short label shows the message of the displayed source, while
                    // lblMensajeCompleto always takes the entry's own MensajeProceso after a
                    // bullet. The whole area is hidden when there is no message.
                    if (!string.IsNullOrEmpty(mensajeServidor))
                    {
                        vh.layoutMensajeServidor.Visibility = ViewStates.Visible;
                        vh.lblMensaje.Text = mensajeServidor;
                        vh.lblMensajeCompleto.Text = "•" + item.MensajeProceso;
                    }
                    else
                    {
                        vh.layoutMensajeServidor.Visibility = ViewStates.Gone;

                    }

                }
                catch (Exception e)
                {
                    // Any failure while binding is printed and reported in an OK-only dialog
                    // titled with the error_envio_reserva string; this casts the current activity
                    // to CatalogoActivity, and the row keeps whatever was bound before the
                    // failure.
                    System.Console.Write(e.Message);
                    string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_envio_reserva);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(mensaje, e.Message, null);
                }
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Infla la celda
            View item_catalogoBusquedaNoDIsponible = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_catalogoBusquedaNoDIsponible, null, false);

            // The holder receives the adapter itself so its handlers can reach the list and
            // ObtenerProductoActual, plus the activity for loading drawables.
            RecyclerViewHolder vh = new RecyclerViewHolder(item_catalogoBusquedaNoDIsponible, this, activity, layoutManager, smooth);
            return vh;
        }

        /// <summary>
        /// Wires all click handlers once per holder. Because the handlers read their position from
        /// view.Tag, one holder serves whichever position was last bound to it.
        /// </summary>
        public class RecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public LinearLayout cardView;
            public ImageView Imagen;
            public TextView Modelo;
            public TextView Talla;
            public TextView Precio;
            public TextView Tipo;
            public TextView Cliente;
            public TextView Numero;
            public TextView Cantidad;
            public CheckBox Check;
            public ImageView Estrella;
            public LinearLayout linear_check;
            public TextView fecha;
            public TextView PrecioTotal;
            public LinearLayout ContenedorPrecioTotalDescto;
            public LinearLayout ContenerdorFechaCompromiso;
            public View view;
            public RelativeLayout ContenedorDescripcionMensaje;
            public LinearLayout layoutMensajeServidor;
            public TextView lblMensaje;
            public TextView lblMensajeCompleto;

            public TextView lblReservado;

            public TextView lblBusqueda;

            public CheckBox chkReservado;

            public TextView lblCapaSimilar;
            /// <summary>
            /// Keeps the reservation state last set by chkReservado on this holder. When neither a
            /// size nor a similar is chosen, the checkbox gets this holder's previous value, false
            /// at first.
            /// </summary>
            public bool bandera = false;


            public RecyclerViewHolder(View view, AdapterRecyclerBusquedaNoDisponible actividad, Activity activity, AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager, LayoutSmooth smooth) :
                       base(view)
            {
                this.view = view;
                // Referencias UI
                cardView = view.FindViewById<LinearLayout>(Resource.Id.cardView);
                Imagen = view.FindViewById<ImageView>(Resource.Id.Imagen);
                Modelo = view.FindViewById<TextView>(Resource.Id.Modelo);
                Numero = view.FindViewById<TextView>(Resource.Id.numero);
                Talla = view.FindViewById<TextView>(Resource.Id.numero);
                Cliente = view.FindViewById<TextView>(Resource.Id.Cliente);
                Precio = view.FindViewById<TextView>(Resource.Id.precio);
                PrecioTotal = view.FindViewById<TextView>(Resource.Id.PrecioTotal);
                Cantidad = view.FindViewById<TextView>(Resource.Id.cantidad);
                Check = view.FindViewById<CheckBox>(Resource.Id.Check);
                Estrella = view.FindViewById<ImageView>(Resource.Id.estrella);
                linear_check = view.FindViewById<LinearLayout>(Resource.Id.linear_check);
                lblMensaje = view.FindViewById<TextView>(Resource.Id.lblMensaje);
                lblMensajeCompleto = view.FindViewById<TextView>(Resource.Id.lblMensajeCompleto);
                layoutMensajeServidor = view.FindViewById<LinearLayout>(Resource.Id.layoutMensajeServidor);
                ContenedorDescripcionMensaje = view.FindViewById<RelativeLayout>(Resource.Id.ContenedorDescripcionMensaje);
                // These two labels get click handlers further down.
                lblMensaje.PaintFlags = PaintFlags.UnderlineText;
                PrecioTotal.PaintFlags = PaintFlags.UnderlineText;
                lblReservado = view.FindViewById<TextView>(Resource.Id.lblReservado);
                chkReservado = view.FindViewById<CheckBox>(Resource.Id.chkReservado);
                lblBusqueda = view.FindViewById<TextView>(Resource.Id.lblBusqueda);
                lblCapaSimilar = view.FindViewById<TextView>(Resource.Id.lblCapaSimilar);


                // A tap on the row area around the checkbox does not toggle the CheckBox by
                // itself, so it is negated by hand before Checked is read.
                linear_check.Click += (s, e) =>
                {
                    //Asignar Si Mostrar Check Marcado
                    Check.Checked = !Check.Checked;

                    // The position comes from the Tag set at bind time; when the lookup fails, the
                    // handler works on the first entry.
                    int pos = int.Parse((view.Tag).ToString());
                    bool isChecked = Check.Checked;

                    //Obtener la posicion del producto
                    ItemProductoPedido producto = actividad.ObtenerProductoActual(pos) ?? actividad.productos[0];

                    //Asignar Seleccionado
                    producto.Seleccionado = isChecked;
                };


                // Opens the zoom dialog for either the entry or its chosen alternative.
                Imagen.Click += (s, e) =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible); //Mostrar el Progressbar
                    AdministradorProductos adminProd = AdministradorProductos.Instance;


                    int pos = int.Parse((view.Tag).ToString());

                    //Obtener el producto
                    ItemProductoPedido producto = actividad.ObtenerProductoActual(pos) ?? actividad.productos[0];

                    //Si hay similares, buscar cual fue seleccionado

                    ItemProductoPedido similarSeleccionado = AdministradorPedidos.Instance.PedidoActual.Similares
                                    .Where(x => x.ClaveProductoBase == producto.ClaveProducto && x.ClaveContacto == producto.ClaveContacto && x.ClaveTalla == producto.ClaveTalla)
                                    .FirstOrDefault();

                    //Si se encuentra el similar, asignar a producto para mostrar siguiente zoom
                    if (similarSeleccionado != null)
                    {
                        // This lookup uses the entry's own ClaveTalla, not a chosen size. The
                        // alternative replaces the entry only when it is flagged
                        // UltimoSeleccionado.
                        producto = similarSeleccionado.UltimoSeleccionado ? similarSeleccionado : producto;
                    }


                    //Buscar la posicion del item que se movió
                    float posXImagen = Imagen.GetX() + 10;

                    //Obtener la mitad del item.
                    int height = Imagen.Height;
                    int width = Imagen.Width;
                    int alturaItem = view.Top;
                    // Anchors the dialog at the image's X plus 10 and at the row's Top plus half
                    // the image height, e.g. Top 400 and height 250 give 525.
                    int middleAltura = alturaItem + (height / 2);


                    // data joins price, color, material and model with ", "; mainData reads "Color
                    // - Material CodeModelo".
                    string data = producto.PrecioCF + ", " + producto.Color + ", " + producto.Material + ", " + producto.CodeModelo;
                    string mainData = producto.Color + " - " + producto.Material + " " + producto.CodeModelo;


                    (ZalvazoApp.ActividadActual as CatalogoActivity).CrearDialogoZoomImagen(producto.Vistas, null, data, mainData, producto.EsSMP, Imagen, posXImagen, middleAltura, width, height);
                };


                // When a CheckBox's Click fires, the box has already toggled itself, so Checked
                // already holds the new state written to Seleccionado.
                Check.Click += (s, e) =>
                {
                    int pos = int.Parse((view.Tag).ToString());
                    bool isChecked = Check.Checked;

                    //Obtener la posicion del producto
                    ItemProductoPedido producto = actividad.ObtenerProductoActual(pos) ?? actividad.productos[0];

                    //Asignar Seleccionado
                    producto.Seleccionado = isChecked;
                };

                // Toggles the reservation of the entry's chosen alternative.
                chkReservado.Click += (s, e) =>
                {
                   int pos = int.Parse((view.Tag).ToString()); //Posicion

                    ItemProductoPedido producto = actividad.ObtenerProductoActual(pos);

                    TallasDisponiblesDto TallaSeleccionada = producto
                                      ?.TallasSugeridas
                                      ?.Where(z => z.TallaSeleccionada == true)
                                      .FirstOrDefault();

                    ItemProductoPedido SimilarSeleccionado = producto
                                      ?.ProductosSimilares
                                      ?.Where(z => z.UltimoSeleccionado == true)
                                      .FirstOrDefault();

                    ItemProductoPedido productoSeleccionado = null;

                    // bandera becomes the opposite of the alternative's current
                    // UltimoSeleccionado, e.g. false becomes true and the alternative is reserved.
                    // The similar branch matches on the entry's own ClaveTalla rather than the
                    // similar's size used at bind time.
                    if (TallaSeleccionada != null)
                    {
                        productoSeleccionado = AdministradorPedidos.Instance.PedidoActual.Similares
                        .Where(x => x.ClaveProductoBase == producto.ClaveProducto && x.ClaveContacto == producto.ClaveContacto && x.ClaveTalla == TallaSeleccionada.TallaId)
                        .FirstOrDefault();

                        bandera = !productoSeleccionado.UltimoSeleccionado;

                    }
                    else if (SimilarSeleccionado != null)
                    {

                        productoSeleccionado = AdministradorPedidos.Instance.PedidoActual.Similares
                           .Where(x => x.ClaveProductoBase == producto.ClaveProducto && x.ClaveContacto == producto.ClaveContacto && x.ClaveTalla == producto.ClaveTalla)
                           .FirstOrDefault();

                        bandera = !productoSeleccionado.UltimoSeleccionado;
                    }

                    //Asignar Seleccionado
                    chkReservado.Checked = bandera;
                    // Updates the checkbox and the price color at once, without waiting for a
                    // rebind.
                    PrecioTotal.SetTextColor(bandera ? Color.Green : Color.Red);

                    //Asignar a normales
                    producto.UltimoSeleccionado = bandera;

                    
                    //Asigna a similares
                    if (productoSeleccionado != null)
                    {
                        // The new state goes to the entry's UltimoSeleccionado and to the
                        // alternative's UltimoSeleccionado and Seleccionado. When it is true, the
                        // next bind of this row shows the alternative's data.
                        productoSeleccionado.UltimoSeleccionado = bandera;
                        productoSeleccionado.Seleccionado = bandera;
                    }

                    AndroidX.Fragment.App.FragmentManager adminFragment = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    AndroidX.Fragment.App.FragmentTransaction transaction = adminFragment.BeginTransaction();
                    AndroidX.Fragment.App.Fragment foundFrag = adminFragment.FindFragmentByTag("FragmentEstadosPedidos2");

                    AndroidX.Fragment.App.FragmentTransaction tr = adminFragment.BeginTransaction();
                    // Detaching and reattaching in one transaction makes the fragment tagged
                    // FragmentEstadosPedidos2 destroy and rebuild its view, so it redraws with the
                    // changed selection. Commit only schedules this, so it runs after the handler
                    // returns.
                    tr.Detach(foundFrag);
                    tr.Attach(foundFrag);
                    tr.Commit();

                };



                layoutMensajeServidor.Click += (s, e) =>
                {
                    // Expands or collapses the full message, then smooth-scrolls the list to this
                    // row with the shared scroller.
                    if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                    }
                    smooth.TargetPosition = int.Parse((view.Tag).ToString());
                    layoutManager.StartSmoothScroll(smooth);
                };
                lblMensaje.Click += (s, e) =>
                {
                    // Same toggle from the short message label, which also swaps the card
                    // background: the top-rounded shape when expanded, the fully rounded shape
                    // when collapsed.
                    if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;

                        cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.shape_rectangle_rounder_middle_border_top);
                    }
                    else
                    {
                        ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                        cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.shape_rectangle_rounder_border);
                    }

                    smooth.TargetPosition = int.Parse((view.Tag).ToString());
                    layoutManager.StartSmoothScroll(smooth);
                };
                PrecioTotal.Click += async (s, e) =>
                {
                    int pos = int.Parse((view.Tag).ToString());

                    //Item producto
                    ItemProductoPedido producto = actividad.ObtenerProductoActual(pos);
                    // Cleared first, so it stays null unless alternatives are found below.
                    ZalvazoApp.ProductoSeleccionado = null;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible); //Mostrar el Progressbar


                    // Loads alternatives when TallasSugeridas is an empty list or
                    // ProductosSimilares is null. A null TallasSugeridas makes the comparison
                    // false, so with TallasSugeridas null and ProductosSimilares set, nothing is
                    // loaded. The check below runs only after the awaited call completes.
                    if (producto.TallasSugeridas?.Count() == 0 || producto.ProductosSimilares == null)
                    {
                        await AdministradorPedidos.Instance.ReservarAlternativasSimilares(producto);
                    }

                    // With at least one alternative, the entry becomes ProductoSeleccionado and
                    // the similar view opens; otherwise an OK-only dialog shows the sizes title
                    // and message. In both cases the progress bar is hidden afterwards.
                    if (producto.ProductosSimilares?.Count() > 0 || producto.TallasSugeridas?.Count() > 0)
                    {
                        ZalvazoApp.ProductoSeleccionado = producto;
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductoSimilar(producto);
                    }
                    else
                    {
                        string titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.dialog_tallas_title);
                        string mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.dialog_tallas_card);
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
                    }

                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);

                };


            }


            /// <summary>
            /// Copies only the suggested size's id and description into a new TallaDto; no other
            /// field is set.
            /// </summary>
            public TallaDto TallaDtoSimilar(TallasDisponiblesDto talla)
            {
                TallaDto tallaDto = new TallaDto();
                tallaDto.claveTalla = talla.TallaId;
                tallaDto.descTalla = talla.TallaDescripcion;

                return tallaDto;
            }

        }
    }
}
