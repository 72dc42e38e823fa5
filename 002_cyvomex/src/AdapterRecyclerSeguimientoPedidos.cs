/*
 * Binds a flat list of order-tracking items to a RecyclerView, drawing items flagged Encabezado as
 * group headers and the rest as product rows. The integer clave given to the constructor picks the
 * mode: it sets the header title and its date source, hides checkboxes, and decides whether
 * checkbox click handlers are attached at all (only for 3, 1 and 8). Each bound view stores its
 * list position in Tag, and the holders' click handlers parse it back to find the item. A header
 * click selects every item sharing the header's FechaCancelacion, and a row click updates one item
 * and then recomputes its header's state; both then run the optional SeleccionarTodos callback.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using System;
using Android.Views;
using Android.Content;
using NorvaTor.Core.Negocio;
using Android.Graphics;
using NorvaTor.Core.Utilerias;
using System.Linq;

namespace CyvoMex
{
    public class AdapterRecyclerSeguimientoPedidos : RecyclerView.Adapter
    {
        /// <summary>
        /// Headers and products in display order; an index into this list is the adapter position.
        /// SeleccionarHeader may replace the whole list from a background continuation.
        /// </summary>
        public List<ItemProductoConsultas> Productos;

        /// <summary>
        /// Mode selector set once at construction and compared against 1, 2, 3, 8, 10, 11 and 16
        /// while binding and in the holder constructors.
        /// </summary>
        private int clave;
        private Context contexto;
        /// <summary>
        /// Optional callback run after each checkbox change made through the attached click
        /// handlers; when it is null, nothing is notified.
        /// </summary>
        public Action SeleccionarTodos;
        private String codigo;
        public AdapterRecyclerSeguimientoPedidos(List<ItemProductoConsultas> productos, int clave, Context contexto)
        {
            this.Productos = productos;
            this.clave = clave;
            this.contexto = contexto;
        }

        public override int ItemCount
        {
            get
            {
                // A null list and an empty list both report zero items, so the RecyclerView shows
                // nothing instead of throwing.
                if(this.Productos != null && this.Productos.Count > 0)
                {
                    return this.Productos.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public ItemProductoConsultas ObtenerProductoActual(int pos)
        {
            // An out-of-range position or a null list throws inside the try; the error is logged
            // and null is returned, which the row click handlers replace with the first item.
            try
            {
                return this.Productos[pos];
            }catch(Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ProductoActual: "+ex.Message);
            }
            return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is RecyclerViewHolder)
            {
                RecyclerViewHolder view = (RecyclerViewHolder)holder;

                // Holders are recycled, so the position is rewritten on every bind; the click
                // handlers parse this Tag back into an index.
                view.view.Tag = position;
                ItemProductoConsultas prod = this.Productos[position];
                
                string code;
                // A non-empty Code is split into three characters, a dash, then the next four, so
                // "1234567" becomes "123-4567"; characters after the seventh are dropped and a
                // shorter code throws. Without a Code, the model code is shown unchanged.
                if (prod.Code != null && !prod.Code.Equals(""))
                {
                    code = prod.Code;
                    code = string.Format("{0}-{1}", code.Substring(0, 3), code.Substring(3, 4));
                }
                else
                {
                    code = prod.CodeModelo;
                }
                // Mode 2 hides the row checkbox; the later check also hides it for modes 10, 11
                // and 16.
                if (clave == 2)
                {
                    view.Check.Visibility = ViewStates.Gone;
                }

                codigo = code;
                view.Code.Text = code;
                view.Cantidad.Text = string.Format("x{0}", prod.Cantidad);
                view.Talla.Text = prod.DescripcionTalla;
                // Unit price is the total PrecioCF divided by the quantity, with a zero or
                // negative quantity treated as 1 so there is no division by zero. PrecioCF "300"
                // with Cantidad 3 gives 100, and with Cantidad 0 gives 300. decimal.Parse follows
                // the current culture and throws on text it cannot read.
                view.Precio.Text = UtileriasDeTexto.FormatoDePrecio(((decimal.Parse(prod.PrecioCF)) / (prod.Cantidad <= 0 ? 1 : prod.Cantidad)).ToString());
                view.PrecioTotal.Text = UtileriasDeTexto.FormatoDePrecio(prod.PrecioCF);
                view.Tipo.Text = prod.Color + " " + prod.Material;
                if (prod.Prorroga)
                {
                    view.ContenedorProrroga.Visibility = ViewStates.Visible;
                }
                else
                {
                    view.ContenedorProrroga.Visibility = ViewStates.Gone;
                }
                // ClaveContacto 0 marks an item of the signed-in customer rather than a contact;
                // in that case the customer's own name is shown, and for star users the extra
                // indicator appears.
                if(prod.ClaveContacto== 0 && AdministradorUsuarios.Instance.EsEstrella)
                {
                    view.es_estrella_phone.Visibility = ViewStates.Visible;
                }
                if (prod.ClaveContacto != 0)
                {
                    view.contacto.Text =prod.NombreContacto;
                }
                else {
                    view.contacto.Text = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre;   
                }
                if (clave == 10 || clave == 11 || clave == 2 || clave ==16)
                {
                    view.Check.Visibility = ViewStates.Gone;
                }

                // The checkbox mirrors the model on every bind so a recycled row does not keep
                // another item's state.
                view.Check.Checked = prod.Seleccionado;
                var url = string.Empty;
                var UrlCompletaDeProducto = AdministradorComun.Instance.urlImagenMEDIUM + prod.Imagen;
                // The image URL is the medium-size base address followed by the item's Imagen
                // name; the last argument is true only when Imagen is present and ends with
                // "pm.jpg".
                ImagesUtilities.DisplayImage(view.Imagen, UrlCompletaDeProducto, 250,Resource.Drawable.imagenestandar, (prod?.Imagen!=null?prod.Imagen.EndsWith("pm.jpg"):false));
            }
            else
            {
                // Any holder that is not a product row is cast to the header holder, matching
                // OnCreateViewHolder, which builds a header for every view type other than 0.
                RecyclerViewHolderHeader view = (RecyclerViewHolderHeader)holder;

                view.view.Tag = position;

                ItemProductoConsultas prod = this.Productos[position];
                view.CheckBoxCabecera.Checked = prod.Seleccionado;

                // Modes 1, 3, 8 and 16 show a cancellation header; mode 16 shows it without a
                // checkbox.
                if (clave == 3 || clave == 8 || clave == 1 || clave ==16)
                {
                    if(clave == 16)
                    {
                        view.CheckBoxCabecera.Visibility = ViewStates.Gone;
                    }
                    view.Cabecera.Text = contexto.Resources.GetString(Resource.String.PedidosConsultaCancelados);
                    view.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(prod.FechaCancelacion);

                    //Comparar con la fecha actual y si es menor a 2 días, poner imagen de alerta
                    DateTime fechaCancelacion = Convert.ToDateTime(prod.FechaCancelacion);
                    DateTime hoy = DateTime.Now.Date;
                    // Only calendar dates are compared, so the time of day is ignored. A
                    // cancellation tomorrow gives Days 1 and is flagged with the alert icon and
                    // red text. One two days away gives 2 and keeps the original color. Past dates
                    // give negative values and are also flagged.
                    TimeSpan ts = fechaCancelacion.Date - hoy.Date;

                    if(ts.Days < 2)
                    {
                        view.ImageAlert.Visibility = ViewStates.Visible;
                        view.Fecha.SetTextColor(Color.Red);
                    }
                    else
                    {
                        view.ImageAlert.Visibility = ViewStates.Gone;
                        // Restoring the color captured in the holder constructor keeps a recycled
                        // header from staying red after it showed an urgent date.
                        view.Fecha.SetTextColor(view.FechaColorOriginal);
                    }
                }
                else if (clave == 2)
                {
                    view.Cabecera.Text = contexto.Resources.GetString(Resource.String.PedidosConsultaPorSurtir);
                    // FechaCompromiso here and FechaPedido below are strings read with
                    // DateTime.Parse, which throws on unreadable text.
                    view.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(DateTime.Parse(prod.FechaCompromiso));
                    view.CheckBoxCabecera.Visibility = ViewStates.Gone;
                } else if (clave == 10 || clave == 11)
                {
                    // The title appends the order number to the resource text; these resources
                    // come from the current activity, not from the adapter's context.
                    view.Cabecera.Text = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.SurtidoPedidoFechaHeader) +" "+ prod.NumeroPedido;
                    view.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(DateTime.Parse(prod.FechaPedido));
                    view.CheckBoxCabecera.Visibility = ViewStates.Gone;
                }
                // Exactly 1 uses the singular resource string; every other count, including 0,
                // uses the plural.
                view.Cantidad.Text = prod.Cantidad.ToString() +" "+ (prod.Cantidad == 1 ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.PedidosArticulo) : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.PedidosArticulos));
                view.PrecioHeader.Text = UtileriasDeTexto.FormatoDePrecio(prod.PrecioCF);
            }
        }

        /// <summary>
        /// Runs after a row's selection changes and recomputes the selection of the header items
        /// that share the row's FechaCancelacion.
        /// </summary>
        public void SeleccionarHeader(int posicion)
        {
            try
            {
                ItemProductoConsultas prod = ObtenerProductoActual(posicion);

                // The manager call runs asynchronously and this method does not wait for it. When
                // a non-null result arrives, the continuation swaps in the returned list, while
                // the lines below work on the list as it stands now.
                AdministradorConsultaPedidos.Instance.ObtenerProductosSeleccionados(this.Productos, prod).ContinueWith((obj) => {
                    if (obj.Result != null)
                    {
                        this.Productos = obj.Result;
                    }
                });

                // Only non-header items with the same cancellation date decide the header's state.
                // All returns true for an empty group, so a date with no products marks its header
                // selected.
                var productosFecha = this.Productos.Where(z => z.FechaCancelacion == prod.FechaCancelacion && z.Encabezado == false).ToList();
                //Validar y setear el check del encabezado actual dependiendo el check de todos los productos
                //debajo de este fecha de cancelacion lo ponemos
                if (productosFecha.All(z => z.Seleccionado == true))
                {
                    // Select is used only for its assignment; ToList forces the lazy query to run,
                    // and without it no item would change.
                    this.Productos.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado).Select(z => z.Seleccionado = true).ToList();
                }
                else
                {
                    this.Productos.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado).Select(z => z.Seleccionado = false).ToList();
                }
                // A full refresh redraws both the changed row and its header checkbox.
                NotifyDataSetChanged();
            }catch(Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedido -> SeleccionarHeader: "+ex.Message);
            }
        }

        /// <summary>
        /// Header click handler. It applies one selection state to every item, header included,
        /// whose FechaCancelacion equals that of the item at the position given as the view's Tag
        /// text.
        /// </summary>
        public void ValidarCheckProductos(string posicion, bool seleccionado)
        {
            try
            {
                // A non-numeric tag makes int.Parse throw, and a null item makes the comparison in
                // the loop throw; both are caught and logged, and items already updated stay
                // changed.
                ItemProductoConsultas prod = ObtenerProductoActual(int.Parse(posicion));

                for (int i = 0; i < this.Productos.Count; i++)
                {
                    if (this.Productos[i].FechaCancelacion == prod.FechaCancelacion)
                    {
                        this.Productos[i].Seleccionado = seleccionado;
                    }
                }
                NotifyDataSetChanged();
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ValidarCheckProductos: "+ex.Message);
            }
        }

        public override int GetItemViewType(int position)
        {
            // The base result is discarded. Headers get view type 1 and products get 0, and
            // OnCreateViewHolder uses that value to choose the layout.
            base.GetItemViewType(position);

            //Validar si es encabezado, para poner un layout distinto
            if (Productos[position].Encabezado)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == 0)
            {
                LayoutInflater prox1 = LayoutInflater.From(parent.Context);
                // Inflated without a parent view; the RecyclerView attaches the returned view
                // itself.
                View view1 = prox1.Inflate(Resource.Layout.ItemProducto_RecyclerView, null, false);
                var recycler = new RecyclerViewHolder(view1, this);

                return recycler;
            }
            else
            {
                LayoutInflater prox = LayoutInflater.From(parent.Context);
                View view = prox.Inflate(Resource.Layout.ItemProducto_RecyclerView_Header, null, false);
                var recycler = new RecyclerViewHolderHeader(view,this);
                return recycler;
            }
        }

        /// <summary>
        /// Holder for header rows; it captures the date text's starting colors so binding can
        /// restore them.
        /// </summary>
        public class RecyclerViewHolderHeader : RecyclerView.ViewHolder
        {
            public TextView Cabecera, Cantidad, Fecha, PrecioHeader;
            public ImageView ImageAlert;
            public Android.Content.Res.ColorStateList FechaColorOriginal;
            public CheckBox CheckBoxCabecera;
            public View view;
            public RecyclerViewHolderHeader(View view,AdapterRecyclerSeguimientoPedidos adapter) : base(view)
            {
                this.view = view;

                Cabecera = view.FindViewById<TextView>(Resource.Id.itemProducto_cabecera);
                Cantidad = view.FindViewById<TextView>(Resource.Id.tvCantidadTotalHeader);
                Fecha = view.FindViewById<TextView>(Resource.Id.tv_FechaProxCompra);
                FechaColorOriginal = Fecha.TextColors;
                PrecioHeader = view.FindViewById<TextView>(Resource.Id.tvPrecioTotalEncabezado);
                CheckBoxCabecera = view.FindViewById<CheckBox>(Resource.Id.itemProducto_check);
                ImageAlert = view.FindViewById<ImageView>(Resource.Id.ImageAlert);
                // The header checkbox reacts to taps only in modes 3, 1 and 8; in other modes it
                // is shown or hidden but does nothing when tapped.
                if (adapter.clave == 3 || adapter.clave == 1 || adapter.clave == 8)
                {
                    CheckBoxCabecera.Click += delegate {
                        // Tag holds the position set during binding, and Checked already reflects
                        // the new state when Click fires.
                        adapter.ValidarCheckProductos(view.Tag.ToString(),this.CheckBoxCabecera.Checked);
                        if (adapter.SeleccionarTodos != null)
                            adapter.SeleccionarTodos();
                    };
                }




            }
        }

        /// <summary>
        /// Holder for product rows; its click handlers reach back into the adapter for the item at
        /// the stored position.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public ImageView Imagen;
            public TextView Code, Talla, txttalla, Precio;
            public CheckBox Check;
            public TextView contacto;
            public ImageView Prorroga ;
            public TextView Cantidad, PrecioTotal, Tipo;
            public RelativeLayout checkCont1;
            public ImageView es_estrella_phone;
            public TextView PrecioFinal;
            public LinearLayout ContenerdorFechaCompromiso, ContenedorProrroga;
            public View view;

            public RecyclerViewHolder(View view, AdapterRecyclerSeguimientoPedidos actividad) : base(view)
            {
                this.view = view;

                Imagen = view.FindViewById<ImageView>(Resource.Id.itemProducto_Imagen);
                Talla = view.FindViewById<TextView>(Resource.Id.itemProducto_Talla);
                txttalla = view.FindViewById<TextView>(Resource.Id.itemProducto_txtTalla);
                Precio = view.FindViewById<TextView>(Resource.Id.cf02_Precio);
                Check = view.FindViewById<CheckBox>(Resource.Id.itemProducto_Check);
                contacto = view.FindViewById<TextView>(Resource.Id.Card_txtNameContacto);
                Cantidad = view.FindViewById<TextView>(Resource.Id.itemProducto_Cantidad);
                PrecioTotal = view.FindViewById<TextView>(Resource.Id.itemProducto_PrecioTot);
                Tipo = view.FindViewById<TextView>(Resource.Id.itemProducto_Color);
                checkCont1 = view.FindViewById<RelativeLayout>(Resource.Id.itemProducto_CheckContenedor1);
                es_estrella_phone = view.FindViewById<ImageView>(Resource.Id.es_estrella_phone);
                Code = view.FindViewById<TextView>(Resource.Id.itemProducto_Code);
                ContenedorProrroga = view.FindViewById<LinearLayout>(Resource.Id.LinearContenedorProrroga);
                // Same modes as the header: the checkbox handlers are attached only for 3, 1 and
                // 8.
                if (actividad.clave == 3 || actividad.clave == 1 || actividad.clave == 8)
                {
                    checkCont1.Click += delegate
                    {
                        // A tap on the surrounding container does not toggle the checkbox by
                        // itself, so it is flipped here before the same update that the checkbox
                        // handler performs.
                        this.Check.Checked = !Check.Checked;

                        int posicion = int.Parse(view.Tag.ToString());
                        bool isChecked = this.Check.Checked;
                        // A null from ObtenerProductoActual falls back to the first item in the
                        // list.
                        var producto = actividad.ObtenerProductoActual(posicion) ?? actividad.Productos[0];
                        producto.Seleccionado = isChecked;

                        //Si todos los hijos están seleccionados, seleccionar Header
                        actividad.SeleccionarHeader(posicion);
                        if (actividad.SeleccionarTodos != null)
                            actividad.SeleccionarTodos();
                    };

                    Check.Click += delegate
                    {
                        int posicion = int.Parse(view.Tag.ToString());
                        bool isChecked = this.Check.Checked;
                        var producto = actividad.ObtenerProductoActual(posicion) ?? actividad.Productos[0];
                        producto.Seleccionado = isChecked;

                        //Si todos los hijos están seleccionados, seleccionar Header
                        actividad.SeleccionarHeader(posicion);
                        if (actividad.SeleccionarTodos != null)
                            actividad.SeleccionarTodos();
                    };
                }
                // Opens the zoom dialog of the current activity, which must be a CatalogoActivity;
                // otherwise the as-cast yields null and the call throws.
                Imagen.Click += delegate
                {

                    // The item is read directly from the list, so an out-of-range position throws
                    // here instead of giving null.
                    int posicion = int.Parse(view.Tag.ToString());

                    ItemProductoConsultas produc = actividad.Productos[posicion];
                    float x;
                    int height;
                    int width;
                    int top;
                    int y;
                    // Two descriptive strings for the zoom dialog: price, color, material and
                    // model code joined by commas, and color and material joined by a dash and
                    // followed by the model code.
                    string listaPrecioDisponibilidad = produc.PrecioCF + ", " + produc.Color + ", " + produc.Material + ", " + produc.CodeModelo;
                    string colorMaterial = produc.Color + " - " + produc.Material + " " + produc.CodeModelo;

                    x = Imagen.GetX() + 10;
                    height = Imagen.Height;
                    width = Imagen.Width;
                    top = view.Top;
                    // The point passed on is 10 pixels right of the image's left edge, and half
                    // the image's height below the row's top. For example, a row Top of 400 and an
                    // image height of 250 give y 525.
                    y = top + (height / 2);


                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).CrearDialogoZoomImagen(produc.Vistas, produc, listaPrecioDisponibilidad, colorMaterial, produc.EsSMP, Imagen, x, y, width, height);
                };

            }
        }
    }
}
