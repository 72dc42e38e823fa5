/*
 * Shows a flat list of ItemProductoConsultas in an Android RecyclerView, where items flagged
 * Encabezado render as order headers and the rest as product rows. GetItemViewType maps that flag
 * to view type 1 or 0, OnCreateViewHolder inflates the matching layout, and OnBindViewHolder fills
 * it. Each row's position is stored in its root view's Tag, and each header holder keeps its item,
 * so click handlers can find their data at click time. The header's link opens a dialog whose list
 * is driven by AdaptadorDialogoGuias and the small RecyclerViewHolder at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Seguimiento.Pedidos.Adaptadores
{
    /// <summary>
    /// Header and product rows share one list, Productos, and every position used for binding, view
    /// types and clicks indexes into it.
    /// </summary>
    public class AdaptadorEmbarcados : RecyclerView.Adapter
    {
        /// <summary>
        /// Public so the holders' click handlers can read it; SeleccionarHeader may swap it for a
        /// new list.
        /// </summary>
        public System.Collections.Generic.List<NorvaTor.Core.Negocio.ItemProductoConsultas> Productos;
        int clave;
        Context contexto;
        public Action SeleccionarTodos;
        /// <summary>
        /// Overwritten on every product-row bind, so it only holds the code of the most recently
        /// bound row.
        /// </summary>
        string codigo;

        public AdaptadorEmbarcados(List<ItemProductoConsultas> productos, int clave, Context contexto)
        {
            this.Productos = productos;
            this.clave = clave;
            this.contexto = contexto;
        }

        /// <summary>
        /// A null list reports zero rows instead of throwing.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (Productos != null && !Productos.Count.Equals(0))
                    return Productos.Count;

                return 0;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when pos is out of range, so callers must handle a
        /// null product.
        /// </summary>
        public ItemProductoConsultas ObtenerProductoActual(int pos)
        {
            try
            {
                return Productos[pos];
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ProductoActual: " + ex.Message);
            }

            return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is RecyclerViewHolder)
            {
                var view = (RecyclerViewHolder)holder;

                // The image click handler in RecyclerViewHolder parses this Tag back into an index
                // into Productos.
                view.view.Tag = position;
                var producto = Productos[position];

                string code = string.Empty;
                // A non-empty Code is shown as its first 3 characters, a dash, then the next 4,
                // e.g. "1234567" becomes "123-4567". A Code shorter than 7 characters makes
                // Substring throw. An empty Code falls back to CodeModelo.
                switch (!string.IsNullOrEmpty(producto.Code))
                {
                    case true:
                        code = producto.Code;
                        code = $"{code.Substring(0, 3)}-{code.Substring(3, 4)}";
                        break;
                    default:
                        code = producto.CodeModelo;
                        break;
                }
                codigo = code;

                view.Code.Text = code;
                view.Cantidad.Text = $"x{producto.Cantidad}";
                view.Talla.Text = producto.DescripcionTalla;
                // PrecioCF holds the row total, and the unit price is that total divided by
                // Cantidad, with a Cantidad of zero or less treated as 1. For example "300" with
                // Cantidad 3 shows 100. decimal.Parse throws if PrecioCF is not numeric.
                view.Precio.Text = UtileriasDeTexto.FormatoDePrecio((decimal.Parse(producto.PrecioCF) / (decimal)(producto.Cantidad <= 0 ? 1 : producto.Cantidad)).ToString());
                view.PrecioTotal.Text = UtileriasDeTexto.FormatoDePrecio(producto.PrecioCF);
                view.Tipo.Text = producto.Color + " " + producto.Material;

                // The star icon is made visible only for items with no contact when the current
                // user is EsEstrella.
                if (producto.ClaveContacto == 0 && AdministradorUsuarios.Instance.EsEstrella)
                {
                    view.es_estrella_phone.Visibility = ViewStates.Visible;
                }

                // When ClaveContacto is 0 the current user's own client name is shown instead of a
                // contact name.
                if (producto.ClaveContacto != 0)
                {
                    view.contacto.Text = producto.NombreContacto;
                }
                else
                {
                    view.contacto.Text = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre;

                }

                string urlImg = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
                // The image URL is the medium-size base plus Imagen. The boolean argument is true
                // only when Imagen ends with "pm.jpg".
                ImagesUtilities.DisplayImage(view.Imagen, urlImg, 250, Resource.Drawable.sin_imagen_mini, producto?.Imagen?.EndsWith("pm.jpg") == true, null);
            }
            else
            {
                // OnCreateViewHolder builds only two holder types, so anything that is not a
                // RecyclerViewHolder is a header holder.
                var view = (RecyclerViewHolderHeader)holder;

                view.view.Tag = position;
                var producto = Productos[position] as ItemProductoConsultas;
                view.Cabecera.Text = producto.NumeroPedido;
                // The singular string resource is used when Cantidad is exactly 1, and the plural
                // one otherwise.
                view.Cantidad.Text = producto.Cantidad.ToString() + " " + (producto.Cantidad == 1 ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_embarcado) : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_embarcados));
                view.PrecioHeader.Text = UtileriasDeTexto.FormatoDePrecio(producto.PrecioCF);
                view.ConsultarGuias.PaintFlags = PaintFlags.UnderlineText;
                // The holder keeps this item so its guide dialog shows this row's GuiasEmbarque
                // when clicked.
                view.SetDataItem(producto);

            }

        }

        /// <summary>
        /// Sets the Seleccionado flag of the headers that share the chosen item's FechaCancelacion,
        /// based on whether every item in that group is selected. Any exception, including a null
        /// prod from an invalid position, is only written to the console.
        /// </summary>
        public void SeleccionarHeader(int posicion)
        {
            try
            {
                ItemProductoConsultas prod = ObtenerProductoActual(posicion);

                // The continuation assigns its non-null result to Productos asynchronously. The
                // grouping steps below work on whichever list Productos refers to at that moment.
                AdministradorConsultaPedidos.Instance.ObtenerProductosSeleccionados(Productos, prod).ContinueWith(obj =>
                {
                    if (obj.Result != null)
                    {
                        Productos = obj.Result;
                    }
                });

                // A group is the non-header items with the same FechaCancelacion as prod.
                List<ItemProductoConsultas> productosTodos
                    = Productos.Where(z => { return z.FechaCancelacion == prod.FechaCancelacion && !z.Encabezado; }).ToList();

                // All returns true for an empty group, so a header with no matching items is
                // marked selected.
                bool seleccionTodos = productosTodos.All(z => { return z.Seleccionado; });

                if (seleccionTodos)
                {
                    // Select is used only for its assignment side effect, and ToList forces it to
                    // run on every matching header.
                    Productos.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado).Select(z => { return z.Seleccionado = true; }).ToList();
                }
                else
                {
                    Productos.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado).Select(z => { return z.Seleccionado = false; }).ToList();
                }

                // Rebinds every row so header and item selection states are redrawn.
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedido -> SeleccionarHeader: " + ex.Message);
            }
        }

        /// <summary>
        /// Header rows are view type 1 and product rows type 0, which OnCreateViewHolder relies on.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (Productos[position].Encabezado)
                return 1;

            return 0;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Any view type other than 0 gets the header layout.
            if (viewType == 0)
            {
                var vistaItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.catalogo_embarcados_item, null, false);
                return new RecyclerViewHolder(vistaItem, this);
            }

            var vistaHeader = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.catalogo_embarcados_header, null, false);
            return new RecyclerViewHolderHeader(vistaHeader, this);
        }

        public class RecyclerViewHolderHeader : RecyclerView.ViewHolder
        {
            public TextView Cabecera;
            public TextView Cantidad;
            public TextView Fecha;
            public TextView PrecioHeader;
            public TextView ConsultarGuias;

            public View view;

            public ItemProductoConsultas item;

            public RecyclerViewHolderHeader(View view, AdaptadorEmbarcados adapter) : base(view)
            {
                this.view = view;
                Cabecera = view.FindViewById<TextView>(Resource.Id.txt_titulo_reporte);
                Cantidad = view.FindViewById<TextView>(Resource.Id.txtcantidadheader);
                Fecha = view.FindViewById<TextView>(Resource.Id.txt_fecha_reporte);
                PrecioHeader = view.FindViewById<TextView>(Resource.Id.txtpreciototalheader);
                ConsultarGuias = view.FindViewById<TextView>(Resource.Id.txtconsultarguias);

                // Registered once per holder. It reads item when clicked, so it uses whatever item
                // was last passed to SetDataItem.
                ConsultarGuias.Click += delegate
                {
                    // The dialog is built on the current activity cast to CatalogoActivity.
                    var now = ZalvazoApp.ActividadActual as CatalogoActivity;
                    List<string> ListaGuias = item.GuiasEmbarque;

                    var dialogView = LayoutInflater.From(now).Inflate(Resource.Layout.DialogoGuias, null);

                    var RecyclerGuias = dialogView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerDialogGuias);
                    var BtnGuias = dialogView.FindViewById<Button>(Resource.Id.btnCerrarDialogoGuias);

                    AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager
                            = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ZalvazoApp.ActividadActual, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);

                    // AdaptadorDialogoGuias reads Count without a null check, so ListaGuias must
                    // not be null.
                    AdaptadorDialogoGuias adaptador = new AdaptadorDialogoGuias(ListaGuias);

                    RecyclerGuias.AddItemDecoration(new AndroidX.RecyclerView.Widget.DividerItemDecoration(now, AndroidX.RecyclerView.Widget.DividerItemDecoration.Vertical));

                    RecyclerGuias.SetLayoutManager(layoutManager);

                    RecyclerGuias.SetAdapter(adaptador);

                    // The dialog cannot be cancelled with back or an outside tap, so the close
                    // button below dismisses it.
                    var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(now).SetView(dialogView).SetCancelable(false);

                    var dialogo = builder.Show();

                    // The handler captures this dialog instance, so each dialog's button closes
                    // only that dialog.
                    BtnGuias.Click += (a, n) =>
                    {
                        dialogo.Dismiss();
                    };
                };
            }

            public void SetDataItem(ItemProductoConsultas item)
            {
                this.item = item;
            }
        }

        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public ImageView Imagen;
            public TextView Code;
            public TextView Talla, txttalla;
            public TextView Precio;
            public TextView contacto, Cantidad;
            public TextView PrecioTotal;
            public TextView Tipo;
            public ImageView es_estrella_phone;
            public TextView PrecioFinal;
            public View view;
            public CheckBox Check;

            public RecyclerViewHolder(View view, AdaptadorEmbarcados actividad) : base(view)
            {
                this.view = view;

                Imagen = view.FindViewById<ImageView>(Resource.Id.image_producto);
                Talla = view.FindViewById<TextView>(Resource.Id.txt_catalogo_embarcadostalla);
                txttalla = view.FindViewById<TextView>(Resource.Id.txttalla);
                Precio = view.FindViewById<TextView>(Resource.Id.preciounitario);
                contacto = view.FindViewById<TextView>(Resource.Id.txt_catalogo_embarcadosnombrecontacto);
                Cantidad = view.FindViewById<TextView>(Resource.Id.txtcantidad);
                PrecioTotal = view.FindViewById<TextView>(Resource.Id.preciototal);
                Tipo = view.FindViewById<TextView>(Resource.Id.txttipo);
                es_estrella_phone = view.FindViewById<ImageView>(Resource.Id.es_estrella_phone);
                Code = view.FindViewById<TextView>(Resource.Id.txt_catalogo_pedidocode);
                Check = view.FindViewById<CheckBox>(Resource.Id.checkEmbarcado);
                // The checkbox exists in the item layout but is hidden for every row this holder
                // shows.
                Check.Visibility = ViewStates.Gone;

                // The position comes from the Tag set in OnBindViewHolder, so the handler uses the
                // row currently bound to this recycled view.
                Imagen.Click += delegate
                {
                    int pos = int.Parse(view.Tag.ToString());

                    var prod = actividad.Productos[pos];

                    // Zoom geometry uses the image's x offset plus 10 and a vertical centre of the
                    // row's top plus half the image height. For example, Top 400 and height 250
                    // give 525.
                    float anchoImagen = Imagen.GetX() + 10;
                    int alturaImagen = Imagen.Height;
                    int anchoImagenparaelzoom = Imagen.Width;
                    int margenTop = view.Top;
                    int valorCentradoImagen = margenTop + (alturaImagen / 2);

                    // The price argument joins PrecioCF, Color, Material and CodeModelo with
                    // commas, and infoProducto gives a shorter Color - Material Code label.
                    string precio = prod.PrecioCF + ", " + prod.Color + ", " + prod.Material + ", " + prod.CodeModelo;

                    string infoProducto = prod.Color + " - " + prod.Material + " " + prod.CodeModelo;


                    (ZalvazoApp.ActividadActual as CatalogoActivity).CrearDialogoZoomImagen(prod.Vistas, prod, precio, infoProducto, prod.EsSMP, Imagen, anchoImagen, valorCentradoImagen, anchoImagenparaelzoom, alturaImagen);
                };


            }
        }
    }

    /// <summary>
    /// Lists the header item's GuiasEmbarque strings, one per row, inside the dialog.
    /// </summary>
    public class AdaptadorDialogoGuias : RecyclerView.Adapter
    {
        List<string> listaGuias;
        public AdaptadorDialogoGuias(List<string> listaGuias)
        {
            this.listaGuias = listaGuias;
        }

        public override int ItemCount
        {
            get { return this.listaGuias.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewholder = (RecyclerViewHolder)holder;
            string item = listaGuias[position];
            viewholder.guia.Text = item;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The platform's simple one-line list layout is used, and its Text1 view holds each
            // guide string.
            var altView = LayoutInflater.From(parent.Context).Inflate(Android.Resource.Layout.SimpleListItem1, null, false);
            RecyclerViewHolder vh = new RecyclerViewHolder(altView);
            return vh;
        }
    }

    /// <summary>
    /// This top-level holder is separate from the nested AdaptadorEmbarcados.RecyclerViewHolder and
    /// is used only by AdaptadorDialogoGuias.
    /// </summary>
    public class RecyclerViewHolder : RecyclerView.ViewHolder
    {
        public TextView guia;
        public View view;

        public RecyclerViewHolder(View view) : base(view)
        {
            this.view = view;
            guia = view.FindViewById<TextView>(Android.Resource.Id.Text1);
        }
    }
}
