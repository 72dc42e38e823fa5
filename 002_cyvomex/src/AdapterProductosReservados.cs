/*
 * Shows an order's products in a RecyclerView with two collapsible sections: section 0 lists the
 * products passed as reserved, and section 1 lists the similar ones. The adapter reports section
 * counts and binds header and item rows from the two lists. Each row's position within its section
 * is saved in the row view's Tag and its section in the holder. The holder's click handlers read
 * both back, so binding must happen before any click. Checkbox changes go to the row's product and
 * to the matching entry in AdministradorPedidos.Instance.PedidoActual. Image taps open the catalog
 * activity's zoom dialog, and message taps expand the row and scroll to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.TiposObjeto.Elemento;
using CyvoMex.Utilerias.Clases;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using SectionedRecyclerview.Droid;

namespace CyvoMex
{
    public class AdapterProductosReservados : SectionedRecyclerViewAdapter
    {

        /// <summary>
        /// Section most recently seen by GetItemViewType or OnBindHeaderViewHolder.
        /// OnCreateViewHolder passes it to each new holder.
        /// </summary>
        public int seccion;
        private List<ItemProductoPedido> productos;
        private List<ItemProductoPedido> similares;
        private List<ContactoDto> contactos;
        private LinearLayoutManager layoutManager;
        private LayoutSmooth smooth;
        private Activity activity;
        private int paisActual;
        private string codigo;
        /// <summary>
        /// Static, so every instance of this adapter shares it; each constructor call reassigns it.
        /// </summary>
        private static AdministradorProductos administradorProductos;

        /// <summary>
        /// Fixed at two sections: 0 uses productos and 1 uses similares.
        /// </summary>
        public override int SectionCount => 2;
        /// <summary>
        /// Returns the size of the section's list, or 0 when that list is null or empty, so a
        /// missing list shows as an empty section. Any section number other than 0 or 1 also
        /// returns 0.
        /// </summary>
        public override int GetItemCount(int section)
        {
            switch (section)
            {
                case 0:
                    if (productos != null && productos.Count != 0)
                        return productos.Count;
                    return 0;
                case 1:
                    if (similares != null && similares.Count != 0)
                        return similares.Count;
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Index 0 picks productos, and any other section value picks similares, which is also the
        /// default. An out-of-range position or a null list raises an exception, which is caught
        /// and logged, and the method returns null. The click handlers then fall back to the first
        /// reserved product.
        /// </summary>
        public ItemProductoPedido ObtenerProductoActual(int pos,int section = 1)
        {
            try
            {
                return section == 0 ? productos[pos] : similares[pos];
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// One holder class serves both header rows and item rows. The constructor only looks up
        /// the views that belong to the given row type, so the other group of fields stays null.
        /// </summary>
        class MainVh: SectionedViewHolder, Android.Views.View.IOnClickListener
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

            public readonly TextView Title;
            public readonly ImageView Caret;
            private readonly AdapterProductosReservados _adapter;
            private  Toast _toast;
            public int seccionActual;

            public MainVh(View itemView, AdapterProductosReservados actividad,Activity activity, LinearLayoutManager layoutManager, LayoutSmooth smooth, SectionedRecyclerViewAdapterViewType tipo,int tipoSeccion)
                : base(itemView)
            {
                // Header rows get a click listener and a visible caret only when the similar list
                // has at least one entry. Without similar products no header can collapse or
                // expand its section.
                if (tipo == SectionedRecyclerViewAdapterViewType.Header)
                {
                    Title = itemView.FindViewById<TextView>(Resource.Id.lbln_titulo);
                    Caret = itemView.FindViewById<ImageView>(Resource.Id.caret_imageview);
                    _adapter = actividad;
                    if (actividad.similares.Count < 1)
                    {
                        Caret.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        itemView.SetOnClickListener(this);
                        Caret.Visibility = ViewStates.Visible;
                    }

                }

                if (tipo == SectionedRecyclerViewAdapterViewType.Item)
                {
                    this.view = itemView;
                    cardView = view.FindViewById<LinearLayout>(Resource.Id.cardView);
                    Imagen = view.FindViewById<ImageView>(Resource.Id.imagenProducto);
                    Modelo = view.FindViewById<TextView>(Resource.Id.lbln_modelo);
                    Numero = view.FindViewById<TextView>(Resource.Id.lbln_numero);
                    Tipo = view.FindViewById<TextView>(Resource.Id.lbln_tipo);
                    Cliente = view.FindViewById<TextView>(Resource.Id.lbln_cliente);
                    Precio = view.FindViewById<TextView>(Resource.Id.lbln_precio);
                    PrecioTotal = view.FindViewById<TextView>(Resource.Id.lbln_precio_line);
                    Cantidad = view.FindViewById<TextView>(Resource.Id.lbln_cantidad);
                    Check = view.FindViewById<CheckBox>(Resource.Id.seleccionar);
                    Estrella = view.FindViewById<ImageView>(Resource.Id.estrella);
                    linear_check = view.FindViewById<LinearLayout>(Resource.Id.linear_check);
                    fecha = view.FindViewById<TextView>(Resource.Id.lbln_fecha);
                    lblMensaje = view.FindViewById<TextView>(Resource.Id.lblMensaje);
                    lblMensajeCompleto = view.FindViewById<TextView>(Resource.Id.lblMensajeCompleto);
                    layoutMensajeServidor = view.FindViewById<LinearLayout>(Resource.Id.layoutMensajeServidor);
                    ContenedorDescripcionMensaje = view.FindViewById<RelativeLayout>(Resource.Id.ContenedorDescripcionMensaje);


                    // Underlines the short message label so it reads as a link; tapping it expands
                    // the full message below.
                    lblMensaje.PaintFlags = PaintFlags.UnderlineText;


                    int posicion = tipoSeccion;

                    // Tapping the area around the checkbox flips the checkbox in code, which does
                    // not raise Check.Click. The new state is therefore written to the product and
                    // to the order here as well.
                    linear_check.Click += (sender, e) =>
                    {
                       
                        Check.Checked = !Check.Checked;
                        // The Tag holds the position within the section set by OnBindViewHolder.
                        // seccionActual says which list it indexes.
                        int pos = int.Parse(view.Tag.ToString());

                        bool seleccionado = Check.Checked;

                        ItemProductoPedido contactoSeleccionado = actividad.ObtenerProductoActual(pos,seccionActual) ?? actividad.productos[0];
                        contactoSeleccionado.Seleccionado = seleccionado;
                        if (contactoSeleccionado.TipoProducto == EnumTipoProducto.Reservado)
                        {
                            // Finds the order entry with the same product key and contact key.
                            // Both the current and the last-selected flags are set on it, so the
                            // order keeps the user's latest choice.
                            var head = AdministradorPedidos.Instance.PedidoActual.Reservados.Where(x => x.ClaveProducto == contactoSeleccionado.ClaveProducto && x.ClaveContacto == contactoSeleccionado.ClaveContacto).FirstOrDefault();
                            head.Seleccionado = seleccionado;
                            head.UltimoSeleccionado = seleccionado;
                        }
                        else
                        {
                            var head = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.ClaveProducto == contactoSeleccionado.ClaveProducto && x.ClaveContacto == contactoSeleccionado.ClaveContacto).FirstOrDefault();
                            head.Seleccionado = seleccionado;
                            head.UltimoSeleccionado = seleccionado;
                        }
                    };

                    // By the time Click fires, the checkbox has already toggled itself, so Checked
                    // is already the new state.
                    Check.Click += (sender, e) =>
                    {
                        int pos = int.Parse(view.Tag.ToString());
                        bool seleccionado = Check.Checked;

                        ItemProductoPedido contactoSeleccionado = actividad.ObtenerProductoActual(pos, seccionActual) ?? actividad.productos[0];
                        contactoSeleccionado.Seleccionado = seleccionado;
                        // UltimoSeleccionado is only rewritten when it was true. A tap that
                        // unchecks the box clears it, and a tap that checks it leaves a false
                        // value unchanged on the product itself.
                        if (contactoSeleccionado.UltimoSeleccionado)
                        {
                            contactoSeleccionado.UltimoSeleccionado = seleccionado;
                        }
                        if (contactoSeleccionado.TipoProducto == EnumTipoProducto.Reservado)
                        {
                            var head = AdministradorPedidos.Instance.PedidoActual.Reservados.Where(x => x.ClaveProducto == contactoSeleccionado.ClaveProducto && x.ClaveContacto == contactoSeleccionado.ClaveContacto).FirstOrDefault();
                            head.Seleccionado = seleccionado;
                            head.UltimoSeleccionado = seleccionado;
                        }
                        else
                        {
                            var head = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.ClaveProducto == contactoSeleccionado.ClaveProducto && x.ClaveContacto == contactoSeleccionado.ClaveContacto).FirstOrDefault();
                            head.Seleccionado = seleccionado;
                            head.UltimoSeleccionado = seleccionado;
                        }
                    };




                    
                    // Opens the zoom dialog of the current CatalogoActivity and first shows its
                    // progress indicator. The dialog gets the product's views and two text lines
                    // built from price, color, material and model.
                    Imagen.Click += (sender, e) =>
                    {
                        var catalogo = ZalvazoApp.ActividadActual as CatalogoActivity;
                        catalogo.SetProgressVisibility(ViewStates.Visible);
                        int pos = int.Parse(view.Tag.ToString());
                        bool seleccionado = Check.Checked;

                        ItemProductoPedido contactoSeleccionado = actividad.ObtenerProductoActual(pos,seccionActual) ?? actividad.productos[0];

                        // Start point for the zoom: 10 pixels right of the image's left edge, and
                        // halfway down the image measured from the row's top. For example, a row
                        // top of 400 and an image height of 120 give y = 460.
                        float x = Imagen.GetX() + 10;
                        int height = Imagen.Height;
                        int width = Imagen.Width;
                        int top = view.Top;
                        int y = top + height / 2;

                        string descripcionZoom = contactoSeleccionado.PrecioCF + ", " + contactoSeleccionado.Color + ", " + contactoSeleccionado.Material + ", " + contactoSeleccionado.CodeModelo;

                        string descripcion = contactoSeleccionado.Color + " - " + contactoSeleccionado.Material + " " + contactoSeleccionado.CodeModelo;

                        catalogo.CrearDialogoZoomImagen(contactoSeleccionado.Vistas, null, descripcionZoom, descripcion, contactoSeleccionado.EsSMP, Imagen, x, y, width, height);
                    };
                    

                    // Shows or hides the full server message, then smooth-scrolls to the value
                    // stored in the row's Tag so the row moves into view.
                    layoutMensajeServidor.Click += (s, e) =>
                    {

                        if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                        {
                            ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                        }
                        smooth.TargetPosition = int.Parse(view.Tag.ToString());
                        layoutManager.StartSmoothScroll(smooth);

                    };

                    // Does the same as tapping the message area, and also swaps the card
                    // background. It uses the red top and bottom border while the message is open
                    // and the normal item background when it closes.
                    lblMensaje.Click += (s, e) =>
                    {
                        if (ContenedorDescripcionMensaje.Visibility == ViewStates.Gone)
                        {
                            ContenedorDescripcionMensaje.Visibility = ViewStates.Visible;
                            cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.border_top_bottom_red);
                        }
                        else
                        {
                            ContenedorDescripcionMensaje.Visibility = ViewStates.Gone;
                            cardView.Background = activity.Resources.GetDrawable(Resource.Drawable.custom_item_product);
                        }
                        smooth.TargetPosition = int.Parse(view.Tag.ToString());
                        layoutManager.StartSmoothScroll(smooth);
                    };
                }
            }

            /// <summary>
            /// Registered only on header rows, through the constructor. A header tap expands or
            /// collapses its section. The footer check returns early, and the item branch shows a
            /// short toast with the relative position.
            /// </summary>
            public void OnClick(View view)
            {
                if (IsFooter)
                {
                    return;
                }

                if (IsHeader)
                {
                    _adapter.ToggleSectionExpanded(RelativePosition.Section());
                }
                else
                {
                    // Cancels any toast still showing, so rapid taps replace it instead of queuing
                    // more.
                    _toast?.Cancel();
                    _toast = Toast.MakeText(view.Context, RelativePosition.ToString(), ToastLength.Short);
                    _toast.Show();
                }

            }
        }
        /// <summary>
        /// Keeps the two lists as given, not copies, so changes the caller makes to them show up on
        /// the next bind. It also reads the contact list and the numeric current country from their
        /// shared managers, and takes the host activity from the fragment for resources and
        /// strings.
        /// </summary>
        public AdapterProductosReservados(List<ItemProductoPedido> productos,
            List<ItemProductoPedido> similares,FragmentEstadosPedidos fragment,LinearLayoutManager layoutManager,LayoutSmooth smooth)
        {
            this.productos = productos;
            this.similares = similares;
            this.contactos = AdministradorContactos.Instance.ListaContactos;
            this.paisActual = AdministradorComun.Instance.PaisActualNumerico;
            administradorProductos = AdministradorProductos.Instance;
            this.layoutManager = layoutManager;
            this.smooth = smooth;
            activity = fragment.Activity;
        }


        /// <summary>
        /// The header title is the section's localized name followed by its item count. For
        /// example, three reserved items give "&lt;reservados text&gt; ( 3 )". The caret points up
        /// when the section is expanded and down when it is collapsed.
        /// </summary>
        public override void OnBindHeaderViewHolder(Java.Lang.Object holder, int section, bool expanded)
        {
            var itemHolder = holder as MainVh;
            if (itemHolder != null)
            {
                var reservados = section == 0 ? activity.GetString(Resource.String.reservados) : activity.GetString(Resource.String.similares);

                itemHolder.Title.Text = string.Format("{0} ( {1} )",reservados,GetItemCount(section));
                itemHolder.Caret.SetImageResource(expanded ? Resource.Drawable.ic_action_arrow_up : Resource.Drawable.ic_action_arrow_down);
                this.seccion = section;
            }
        }

        /// <summary>
        /// Binds one product row and stores its section and relative position, which the holder's
        /// click handlers read back later.
        /// </summary>
        public override void OnBindViewHolder(Java.Lang.Object holder, int section, int position, int absolutePosition)
        {
            var observacion = (holder as MainVh);
            if (observacion != null)
            {
                var itemHolder = (MainVh)holder;
                itemHolder.view.Tag = position;
                itemHolder.seccionActual = section;
                var contacto = ObtenerProductoActual(position, section);
                itemHolder.Cliente.Text = "";

                // Reserved products show their current selection, while similar products show
                // their last-selected flag.
                if (contacto.TipoProducto == EnumTipoProducto.Reservado)
                    itemHolder.Check.Checked = contacto.Seleccionado;
                else
                    itemHolder.Check.Checked = contacto.UltimoSeleccionado;

                // The star is shown only for products with no contact key, that is, ClaveContacto
                // equal to 0.
                if (contacto.ClaveContacto != 0)
                    itemHolder.Estrella.Visibility = ViewStates.Gone;
                else
                    itemHolder.Estrella.Visibility = ViewStates.Visible;

                string nombreImagen = "prod_" + contacto.ClaveProducto;
                var url = AdministradorComun.Instance.urlImagenMEDIUM + contacto.Imagen;
                // Loads the medium-size image from the shared base URL plus the product's image
                // name, with a placeholder resource. The flag passed is whether the image name
                // ends in "pm.jpg".
                ImagesUtilities.DisplayImage(itemHolder.Imagen, url, 250, Resource.Drawable.sinImagen, contacto.Imagen.EndsWith("pm.jpg"), null);
                var modelo = string.Empty;
                // A non-empty Code is shown as its first three characters, a dash, and the next
                // four. For example, "ABC1234XY" becomes "ABC-1234". A code shorter than seven
                // characters makes Substring throw. When Code is empty, CodeModelo is shown
                // unchanged.
                if (!contacto.Code.Equals(""))
                {
                    modelo = contacto.Code;                    
                    codigo = modelo;
                    modelo = modelo.Substring(0, 3) + "-" + modelo.Substring(3, 4);
                }
                else
                    modelo = contacto.CodeModelo;

                // Size and quantity are only written when they have a value. Otherwise these views
                // keep whatever text they already held.
                if (!string.IsNullOrEmpty(contacto.DescripcionTalla))
                    itemHolder.Numero.Text = contacto.DescripcionTalla;
                if (contacto.CantidadSolicitada > 0)
                    itemHolder.Cantidad.Text = string.Format("x{0}", contacto.CantidadSolicitada.ToString());
                itemHolder.Tipo.Text = (contacto.Color + " " + contacto.Material);
                itemHolder.Modelo.Text = modelo;
                itemHolder.Cliente.Text = (contacto.NombreContacto);
                itemHolder.Precio.Text = NorvaTor.Core.Utilerias.UtileriasDeTexto.FormatoDePrecio(contacto.PrecioCF);

                // Line total is the parsed unit price times the requested quantity. For example,
                // "150.5" times 2 gives 301, which is then passed through the same price
                // formatter.
                var totalArticulo = double.Parse(contacto.PrecioCF) * contacto.CantidadSolicitada;
                itemHolder.PrecioTotal.Text = NorvaTor.Core.Utilerias.UtileriasDeTexto.FormatoDePrecio(totalArticulo.ToString());
                itemHolder.fecha.Text = NorvaTor.Core.Utilerias.UtileriasDeTexto.FormatoFechaEstandar(contacto.FechaEntrega);

                // A server message shows the message row, with the short text in the label and a
                // bullet-prefixed copy in the expandable description. Without a message the whole
                // row is hidden.
                if (!string.IsNullOrEmpty(contacto.MensajeProceso))
                {
                    itemHolder.layoutMensajeServidor.Visibility = ViewStates.Visible;
                    itemHolder.lblMensaje.Text = contacto.MensajeProceso;
                    itemHolder.lblMensajeCompleto.Text = "•" + contacto.MensajeProceso;
                }
                else
                {
                    itemHolder.layoutMensajeServidor.Visibility = ViewStates.Gone;
                }

            }
        }

        /// <summary>
        /// Writes a plain "Section footer n" title when the holder is a MainVh.
        /// </summary>
        public override void OnBindFooterViewHolder(Java.Lang.Object holder, int section)
        {
            var observacion = (holder as MainVh);
            if (observacion != null)
            {
                var itemHolder = (MainVh)holder;
                itemHolder.Title.Text = string.Format("Section footer {0}", section);
            }
        }

       

        /// <summary>
        /// Records the section being laid out in seccion before returning the type. Section 2 maps
        /// to type 0, and every other section uses the base class's header or item type.
        /// </summary>
        public override int GetItemViewType(int section, int relativePosition, int absolutePosition)
        {
            seccion = section;
            if (section == 2)
            {
                return 0;
            }

            return base.GetItemViewType(section, relativePosition, absolutePosition);
        }

        /// <summary>
        /// Picks the header or product layout from the view type. Any other type keeps layout 0 and
        /// the Header kind. The view is inflated with attachToRoot set to false because the
        /// RecyclerView attaches it. The new holder also receives the last section recorded in
        /// seccion.
        /// </summary>
        public override  RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layout = 0;
            SectionedRecyclerViewAdapterViewType tipo = SectionedRecyclerViewAdapterViewType.Header;
            switch ((SectionedRecyclerViewAdapterViewType)viewType)
            {
                case SectionedRecyclerViewAdapterViewType.Header:
                    layout = Resource.Layout.AdapterItemHeader;
                    tipo = SectionedRecyclerViewAdapterViewType.Header;
                    break;
                case SectionedRecyclerViewAdapterViewType.Item:
                    layout = Resource.Layout.AdapterItemProducto;
                    tipo = SectionedRecyclerViewAdapterViewType.Item;
                    break;
            }

            var itemView = LayoutInflater.From(parent.Context).Inflate(layout, parent, false);
            return new MainVh(itemView, this, this.activity, layoutManager, smooth, tipo, this.seccion);
        }


    }
}
