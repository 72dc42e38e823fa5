/*
 * Shows the ItemProductoPedido lines of the shopping bag in a RecyclerView. Each row has an image,
 * a dashed model code, size, color and material, the contact name with a star, the unit price,
 * quantity, line total and a selection checkbox. Each bind stores the row position in the view's
 * Tag, and handlers attached once per holder parse it back to find the product. Checkbox changes
 * set Seleccionado on the adapter's item; a direct checkbox tap also sets it on the matching entry
 * in AdministradorBolsa.Instance.ListaProductos, and both paths then call seleccionarTodos.
 * Tapping the row raises ItemClicked, and tapping the image opens a zoom dialog through the
 * current CatalogoActivity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core.Negocio;          
using NorvaTor.Core.Utilerias;
using AndroidX.RecyclerView.Widget;              
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using Java.Lang;
using Solnetra;

namespace CyvoMex
{
    public class AdapterRecyclerProductosBolsa: RecyclerView.Adapter
    {
        /// <summary>
        /// Raised with the tapped row's position when the row container is clicked; with no
        /// subscribers nothing happens.
        /// </summary>
        public event EventHandler<ClickArgs> ItemClicked;
        public List<ItemProductoPedido> Productos;
        public bool MostrarPrecioEstrella;
        /// <summary>
        /// Called after each checkbox change, from the container tap and from the checkbox tap;
        /// when it is null the call is skipped.
        /// </summary>
        public Action seleccionarTodos;
        /// <summary>
        /// Static, so every adapter instance shares it; each constructor reassigns it from
        /// AdministradorProductos.Instance.
        /// </summary>
        static AdministradorProductos administradorProductos;
        AdministradorBolsa bolsaCompras = AdministradorBolsa.Instance;
        TextView numeroProductos;

        public Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(Productos[position]);
        }

        public AdapterRecyclerProductosBolsa(List<ItemProductoPedido> productos, TextView numeroProductos)
        {
            this.Productos = productos;
            administradorProductos = AdministradorProductos.Instance;
            this.numeroProductos = numeroProductos;
        }

        /// <summary>
        /// A null list shows zero rows instead of throwing.
        /// </summary>
        public override int ItemCount => Productos != null ? Productos.Count : 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any exception while filling the row is caught here. The catch logs it and clears the
            // text fields, so a recycled row does not keep the previous product's text.
            try
            {
                var vholder = holder as RecyclerViewHolder;

                // The click handlers parse this Tag back into the position, so it must be set
                // before any tap can be handled.
                vholder.view.Tag = position;

                var producto = Productos[position];

                vholder.Check.Checked = producto.Seleccionado;
                //PRODUCTO
                //IMAGENPRODUCTO
                string url = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
                
                // The image URL is the medium-size base URL plus the image name. The flag before
                // the last argument is true only when the name ends in "pm.jpg", and a null Imagen
                // passes false.
                ImagesUtilities.DisplayImage(vholder.Imagen, url, 250, Resource.Drawable.sin_imagen_bolsa, producto?.Imagen != null ? producto.Imagen.EndsWith("pm.jpg") : false, null);


                vholder.Contacto.Text = producto.NombreContacto;
                // A contact key of 0 shows the star; any other key uses Gone, so the star takes no
                // space.
                if (producto.ClaveContacto == 0)
                {
                    vholder.estrella.Visibility = ViewStates.Visible;
                }
                else
                {
                    vholder.estrella.Visibility = ViewStates.Gone;
                }

                // The length is checked on the trimmed code. Seven characters split 3+4, so
                // "1234567" becomes "123-4567". Any other length uses the first two and next two
                // characters, so "123456" becomes "12-34" and the rest is dropped. Codes shorter
                // than 4 characters throw and reach the catch.
                if (producto.CodeModelo.Trim().Length == 7)
                {
                    vholder.Modelo.Text = producto.CodeModelo.Substring(0, 3) + "-" + producto.CodeModelo.Substring(3, 4);

                }
                else
                {
                    vholder.Modelo.Text = producto.CodeModelo.Substring(0, 2) + "-" + producto.CodeModelo.Substring(2, 2);

                }

                // A null size shows as empty text.
                vholder.Numero.Text = producto.DescripcionTalla == null ? "" : producto.DescripcionTalla;   
                vholder.Tipo.Text = producto.Color + " " + producto.Material.ToLower();

                vholder.Check.Checked = producto.Seleccionado;
                vholder.Precio.Text = UtileriasDeTexto.FormatoDePrecio(producto.PrecioCF);
                vholder.Cantidad.Text = string.Format("x{0}", producto.CantidadSolicitada);

                // The unit price string is parsed and multiplied by the quantity, so "150.50" with
                // quantity 2 formats 301. A price that does not parse throws, and the catch blanks
                // the fields.
                vholder.PrecioTotal.Text = UtileriasDeTexto.FormatoDePrecio((System.Double.Parse(producto.PrecioCF) * producto.CantidadSolicitada).ToString());


            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerProductosBolsa -> OnBindViewHolder: " + ex.Message);
                if (holder is RecyclerViewHolder vh)
                {
                    vh.Modelo.Text = "";
                    vh.Numero.Text = "";
                    vh.Tipo.Text = "";
                    vh.Precio.Text = "";
                    vh.Cantidad.Text = "";
                    vh.PrecioTotal.Text = "";
                }
            }

        }

        /// <summary>
        /// Returns null instead of throwing for a bad position and logs the message to the console;
        /// the click handlers then fall back to Productos[0].
        /// </summary>
        public ItemProductoPedido ObtenerContactoActual(int pos)
        {
            try
            {
                return Productos[pos];
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);
            }
            return null;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.item_row_recycler_productos_bolsa, null, false);


            return new RecyclerViewHolder(itemView, this, numeroProductos);
        }
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public LinearLayout Container;
            public ImageView Imagen;
            public TextView Modelo;
            public TextView Numero;
            public TextView Tipo;
            public TextView Contacto;
            public TextView Precio;
            public TextView PrecioTotal;
            public TextView Cantidad;
            public CheckBox Check;


            public ImageView estrella;
            public LinearLayout linear_check;
            public TextView lblfecha;
            public TextView fecha;


            public TextView lblMensaje;
            public LinearLayout ContenedorPrecioTotalDescto;
            public LinearLayout ContenerdorFechaCompromiso;

            public View view;
            IEnumerable<object> listaProductos;

            public RecyclerViewHolder(View view, AdapterRecyclerProductosBolsa actividad, TextView numeroProductos) : base(view)
            {
                this.view = view;

                Container = view.FindViewById<LinearLayout>(Resource.Id.LinearRecyclerHolder);
                Imagen = view.FindViewById<ImageView>(Resource.Id.ImageRecycler);
                Modelo = view.FindViewById<TextView>(Resource.Id.Modelo);
                Numero = view.FindViewById<TextView>(Resource.Id.Numero);
                Tipo = view.FindViewById<TextView>(Resource.Id.Tipo);
                Contacto = view.FindViewById<TextView>(Resource.Id.Contacto);
                Precio = view.FindViewById<TextView>(Resource.Id.Precio);
                PrecioTotal = view.FindViewById<TextView>(Resource.Id.precioTotale);
                Cantidad = view.FindViewById<TextView>(Resource.Id.cantidad);
                Check = view.FindViewById<CheckBox>(Resource.Id.checkRow);
                estrella = view.FindViewById<ImageView>(Resource.Id.img_estrella);
                linear_check = view.FindViewById<LinearLayout>(Resource.Id.linear_check);
                fecha = view.FindViewById<TextView>(Resource.Id.fecha);


                // A tap on the surrounding layout flips the checkbox by hand and updates only the
                // adapter's item, not the bag's ListaProductos entry.
                linear_check.Click += (sender, e) =>
                {
                    var pos = int.Parse(view.Tag.ToString());
                    Check.Checked = !Check.Checked;
                    var ischeked = Check.Checked;
                    var contactoSeleccionado = actividad.ObtenerContactoActual(pos) ?? actividad.Productos[0];
                    contactoSeleccionado.Seleccionado = ischeked;
                    actividad.seleccionarTodos?.Invoke();
                };

                // The CheckBox has already toggled itself when Click fires, so its state is used
                // as it is.
                Check.Click += (sender, e) =>
                {
                    var pos = int.Parse(view.Tag.ToString());
                    var ischeked = Check.Checked;
                    var contactoSeleccionado = actividad.ObtenerContactoActual(pos) ?? actividad.Productos[0];
                    contactoSeleccionado.Seleccionado = ischeked;
                    // A bag entry is matched by product, contact and size keys together, and the
                    // first match gets the same Seleccionado value as the adapter's item.
                    var productoActual = AdministradorBolsa.Instance.ListaProductos.Where(x =>
                    x.ClaveProducto == contactoSeleccionado.ClaveProducto
                    && x.ClaveContacto == contactoSeleccionado.ClaveContacto
                    && x.ClaveTalla == contactoSeleccionado.ClaveTalla).FirstOrDefault();

                    productoActual.Seleccionado = ischeked;
                    actividad.seleccionarTodos?.Invoke();


                };

                Container.Click += (sender, e) =>
                {
                    if (actividad.ItemClicked != null)
                    {
                        actividad.ItemClicked(this, new ClickArgs { Position = int.Parse(view.Tag.ToString()) });
                    }
                };

                // Shows the progress indicator on the current activity, cast to CatalogoActivity,
                // before the zoom dialog is built.
                Imagen.Click += (sender, e) =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var pos = int.Parse(view.Tag.ToString());
                    var producto = actividad.Productos[pos];
                    // The dialog's origin is the image's X plus 10, and the row's Top plus one
                    // ninth of the image height; for example, Top 400 and height 270 give a Y of
                    // 430.
                    float posX = Imagen.GetX() + 10;
                    int alto = Imagen.Height;
                    int ancho = Imagen.Width;
                    int arriba = view.Top;
                    int posY = arriba + (alto / 9);

                    // The caption puts the price first, and the description joins color, material
                    // and model code.
                    var caption = producto.PrecioCF + ", " + producto.Color + ", " + producto.Material + ", " + producto.CodeModelo;
                    var descripcion = producto.Color + " - " + producto.Material + " " + producto.CodeModelo;

                    (ZalvazoApp.ActividadActual as CatalogoActivity).CrearDialogoZoomImagen(producto.Vistas, null, caption, descripcion, producto.EsSMP, Imagen, posX, posY, ancho, alto);

                };
            }
        }

        /// <summary>
        /// Carries the adapter position of the tapped row to ItemClicked subscribers.
        /// </summary>
        public class ClickArgs : EventArgs
        {
            public int Position { get; set; }
        }
    }
}
