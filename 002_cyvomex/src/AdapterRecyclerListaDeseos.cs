/*
 * Binds a list of products into a RecyclerView of wishlist rows, each showing an image, a
 * formatted code or model name, a zone price, type plus material, and a checkbox. OnBindViewHolder
 * stores the row's position in its view Tag. The holder's click handlers parse that Tag back to
 * find the product, write the checkbox state onto the product itself, raise ItemCheck,
 * ItemClickDetail or ItemClicked, and call seleccionarTodos. The list passed to the constructor is
 * kept as a reference, so selection changes made here show up in the caller's own Producto
 * objects.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Newtonsoft.Json;

namespace CyvoMex
{
    public class AdapterRecyclerListaDeseos : RecyclerView.Adapter
    {
        /// <summary>
        /// Holds the caller's list itself. The checkbox handlers set seleccionado directly on these
        /// objects.
        /// </summary>
        public List<Producto> Productos;
        /// <summary>
        /// Overwritten on every bind, so it refers to the product bound last, not to any particular
        /// visible row.
        /// </summary>
        public Producto item;

        /// <summary>
        /// Catches the exception and returns null when pos falls outside the list or the list is
        /// null.
        /// </summary>
        public Producto ObtenerProductoActual(int pos)
        {
            try
            {
                return Productos[pos];
            }
            catch(System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);

                return null;
            }

        }

        /// <summary>
        /// Assigned only by the list constructor. The parameterless constructor leaves it and
        /// Productos null.
        /// </summary>
        AdministradorProductos administradorProductos;

        public event EventHandler<ClickArgs> ItemClicked;
        public event EventHandler<ClickArgs> ItemClickDetail;
        public event EventHandler<ClickArgs> ItemCheck;

        /// <summary>
        /// Called through null-conditional access after each checkbox change, so it may be left
        /// unset.
        /// </summary>
        public System.Action seleccionarTodos;


        /// <summary>
        /// Position is the adapter position parsed from the row's Tag. Seleccionado is filled only
        /// for ItemCheck.
        /// </summary>
        public class ClickArgs : System.EventArgs
        {
            public int Position { get; set; }
            public bool Seleccionado { get; set; }
        }

        public AdapterRecyclerListaDeseos(List<Producto> productos)
        {
            Productos = productos;
            administradorProductos = AdministradorProductos.Instance;
        }

        /// <summary>
        /// Leaves Productos null, which ItemCount reports as zero rows.
        /// </summary>
        public AdapterRecyclerListaDeseos()
        {


        }
        /// <summary>
        /// Not guarded: an out-of-range position or a null list throws here.
        /// </summary>
        public Java.Lang.Object GetItem(int position)
        {
            var item = new JavaObjectHandler(Productos[position]);
            return item;
        }


        public override int ItemCount
        {
            get
            {
                try
                {
                    List<Producto> source = Productos;
                    int num;
                    if (source != null)
                    {
                        // Roundabout form of "empty means 1". Count 0 gives inner 1, so num = 1
                        // and the getter returns 0. Count 5 gives num = 0, so it returns 5.
                        num = (source.Count == 0 ? 1 : 0) != 0 ? 1 : 0;
                    }
                    else
                    {
                        num = 1;
                    }
                    return num != 0 ? 0 : Productos.Count;
                }
                catch(System.Exception ex)
                {
                    Console.WriteLine($"Error en clase Listado Deseos -> Contar items {ex.Message}");
                }
                return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            RecyclerViewHolder vh = holder as RecyclerViewHolder;
            // Recycled holders change position, so the Tag is rewritten on each bind. Click
            // handlers read it at click time.
            vh.view.Tag = position;

            item = Productos[position];

            // Uses the first entry of Vistas, so a product with no views throws here.
            string imagen = AdministradorComun.Instance.urlImagenMEDIUM + item.Vistas[0].Vista;

            // Shows the recurso_no_disponible drawable as fallback. A null esSMP is passed as
            // false.
            ImagesUtilities.DisplayImage(vh.imagen, imagen, 250, Resource.Drawable.recurso_no_disponible, item.esSMP.GetValueOrDefault());


            string texto = "";

            // Restores the checkbox from the product so a recycled row does not keep another
            // product's check state.
            vh.check.Checked = item.seleccionado;

            if (item.Code != null && item.Code != "")
            {
                texto = item.Code;

                // Takes three characters, a dash, then the next four. For example, "1234567"
                // becomes "123-4567". A Code shorter than seven characters makes Substring throw.
                texto = string.Format("{0}-{1}", texto.Substring(0, 3), texto.Substring(3, 4));
            }
            else
                texto = item.Modelo;

            vh.modelo.Text = texto;

            // The price shown is the consumer price for the product's zone, not a field of the
            // product.
            Producto.ZonaDto zonaDto = AdministradorProductos.Instance.ObtenerPreciosPorZona(item);

            vh.precio.Text = UtileriasDeTexto.FormatoDePrecio(zonaDto.PrecioConsumidor.ToString());

            string tipo = administradorProductos.ObtenerPropiedadProducto(item, TipoDatoObtener.descripcion);
            string material = administradorProductos.ObtenerPropiedadProducto(item, TipoDatoObtener.material);

            vh.tipo.Text = $"{tipo} {material}";
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            // With a null root, the layout_* attributes on the item layout's root view are not
            // applied.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_catalogosimilar, null, false);
            RecyclerViewHolder viewHolder = new RecyclerViewHolder(itemView, this);
            return viewHolder;
        }

        /// <summary>
        /// Looks up the row's child views once and wires the click handlers. Every handler reads
        /// the position from view.Tag when it fires, not when it is created.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public ImageView imagen;
            public TextView modelo;
            public TextView tipo;
            public TextView precio;
            public ImageView bolsaCompras;
            public LinearLayout layoutCheck;
            public CheckBox check;
            public LinearLayout layoutOptions;
            public View view;
            public LinearLayout container;

            public RecyclerViewHolder(View view, AdapterRecyclerListaDeseos actividad) : base(view)

            {
                this.view = view;

                imagen = view.FindViewById<ImageView>(Resource.Id.imgProducto);
                modelo = view.FindViewById<TextView>(Resource.Id.txtModelo);
                tipo = view.FindViewById<TextView>(Resource.Id.txtDescripcion);
                precio = view.FindViewById<TextView>(Resource.Id.txtPrecio);
                bolsaCompras = view.FindViewById<ImageView>(Resource.Id.btnBolsa);
                layoutCheck = view.FindViewById<LinearLayout>(Resource.Id.layoutCheck);
                check = view.FindViewById<CheckBox>(Resource.Id.check);
                layoutOptions = view.FindViewById<LinearLayout>(Resource.Id.layoutOptions);
                container = view.FindViewById<LinearLayout>(Resource.Id.container);

                modelo.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
                tipo.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
                precio.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);

                // Opens detail only; the selection state is untouched.
                layoutOptions.Click += (sender, e) =>
                {

                    if (actividad.ItemClickDetail != null)
                        actividad.ItemClickDetail(this, new ClickArgs { Position = int.Parse(view.Tag.ToString()) });


                };

                // Tapping the surrounding area toggles the box by hand, then follows the same
                // steps as check.Click.
                layoutCheck.Click += (sender, e) =>
                {
                    check.Checked = !check.Checked;

                    bool seleccionado = check.Checked;
                    int pos = int.Parse(view.Tag.ToString());
                    actividad.ObtenerProductoActual(pos).seleccionado = seleccionado;

                    if (actividad.ItemCheck != null)
                        actividad.ItemCheck(this, new ClickArgs { Position = pos, Seleccionado = seleccionado });


                    actividad?.seleccionarTodos?.Invoke();

                };

                // The CheckBox has already toggled itself before Click fires, so the new state is
                // simply read.
                check.Click += (sender, e) =>
                {

                    bool seleccionado = check.Checked;

                    int pos = int.Parse(view.Tag.ToString());

                    actividad.ObtenerProductoActual(pos).seleccionado = seleccionado;



                    if (actividad.ItemCheck != null)

                        actividad.ItemCheck(this, new ClickArgs { Position = pos, Seleccionado = seleccionado });


                    actividad?.seleccionarTodos?.Invoke();
                };

                // Whole-row tap. It reports only the position, without a selection value.
                container.Click += (sender, e) =>
                {

                    if (actividad.ItemClicked != null)
                        actividad.ItemClicked(this, new ClickArgs { Position = int.Parse(view.Tag.ToString()) });

                };

            }

        }
    }
}
