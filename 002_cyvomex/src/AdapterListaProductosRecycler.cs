/*
 * Feeds a RecyclerView with product cards and handles the actions on each card. AgregarProducto
 * appends pages to the shared Productos list and reports only the inserted range. OnBindViewHolder
 * fills a card's image, formatted model code and zone prices, and stores the position in the
 * view's Tag. The click handlers in RecyclerViewHolder read that position back to find the
 * product. A row click goes to FragmentProductos, an image click opens the zoom dialog of the
 * current CatalogoActivity, and the plus and minus buttons open or close a detail panel that
 * InitPopUp fills.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using System.Linq;
using static NorvaTor.Core.Datos.Producto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using Java.Util;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Utilerias;
using Com.Nostra13.Universalimageloader.Core;
using NorvaTor.Core.Negocio.Utilities;

namespace CyvoMex
{
    public class AdapterListaProductosRecycler : RecyclerView.Adapter
    {
        /// <summary>
        /// Public so each RecyclerViewHolder can reach the product for a position through its
        /// actividad reference.
        /// </summary>
        public List<Producto> Productos;
        
        readonly DisplayImageOptions options;
        private int cantidadProductos;
        /// <summary>
        /// After this many binds OnBindViewHolder starts a generation-0 collection and sets the
        /// counter back to zero.
        /// </summary>
        private const int limiteParaReciclar = 51;
        private FragmentProductos FragProductos;

        public AdapterListaProductosRecycler(List<Producto> items, FragmentProductos FragProductos)
        {
            Productos = items;
            //Se genera la configuracion de las imagenes
            options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.containerproductsmedium);
            this.FragProductos = FragProductos;
        }

        #region Metodos del Recycler

        /// <summary>
        /// Appends a page of products. The old count is the first new position: with 20 products
        /// present and 10 added, the call reports 10 items inserted at position 20. Exceptions are
        /// only written to the console.
        /// </summary>
        public void AgregarProducto(List<Producto> productos)
        {
            try
            {
                if (Productos == null)
                {
                    Productos = new List<Producto>();
                }
                var oldCount = Productos.Count;

                Productos.AddRange(productos);
                // Notifica del cambio en los datos
                NotifyItemRangeInserted(oldCount, productos.Count);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdapterListaProductosRecycler -> AgregarProducto: " + e.Message);
            }
        }

        /// <summary>
        /// Wraps the product so it can be handed over as a Java object; the position must be inside
        /// the list.
        /// </summary>
        public Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(Productos[position]);
        }


        /// <summary>
        /// Reports zero items while Productos is null, so the RecyclerView draws nothing.
        /// </summary>
        public override int ItemCount => Productos?.Count ?? 0;

        #endregion

        #region Propiedades del xml
        public TextView Details { get; private set; }
        #endregion

        #region Metodos por recycler


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Relies on OnCreateViewHolder always returning a RecyclerViewHolder.
            var view = holder as RecyclerViewHolder;
            Producto item = Productos[position];
            // Must be set on every bind, because holders are reused and their click handlers parse
            // this Tag to find the product.
            view.view.Tag = position;

            //Parseo la imagen
            string urlImage = AdministradorComun.Instance.urlImagenMEDIUM + item.Imagen;
            // A null esSMP flag is passed as false.
            ImagesUtilities.DisplayImage(view.ImageView, urlImage, 250, Resource.Drawable.containerproductsmedium, item.esSMP ?? false);

            string modelo = "";
            // A non-empty Code must have at least seven characters: "ABC1234" becomes "ABC-1234",
            // and any characters after the seventh are dropped. An empty Code falls back to
            // Modelo.
            if (!item.Code.Equals(""))
            {
                modelo = item.Code;
                modelo = $"{modelo.Substring(0, 3)}-{modelo.Substring(3, 4)}";
            }
            else
            {
                modelo = item.Modelo;
            }

            ZonaDto zonaProducto = AdministradorProductos.Instance.ObtenerPreciosPorZona(item);

            view.LabelModelo.Text = modelo;
            view.LabelPrecio.Text = UtileriasDeTexto.FormatoDePrecio(zonaProducto.PrecioConsumidor.ToString());

            // The base price is shown struck through only when it is above the consumer price.
            // Otherwise it is set to Gone, which also clears it from a reused card.
            if (zonaProducto.PrecioBase > zonaProducto.PrecioConsumidor)
            {
                view.LabelPrecioBase.Visibility = ViewStates.Visible;
                view.LabelPrecioBase.PaintFlags = view.LabelPrecioBase.PaintFlags | PaintFlags.StrikeThruText;
                view.LabelPrecioBase.Text = UtileriasDeTexto.FormatoDePrecio(zonaProducto.PrecioBase.ToString());
            }
            else
            {
                view.LabelPrecioBase.Visibility = ViewStates.Gone;
            }

            // Counts binds across all cards: after the 51st bind a generation-0 collection runs on
            // a thread-pool task and the count starts over.
            cantidadProductos++;
            if (cantidadProductos >= limiteParaReciclar)
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    GC.Collect(0);
                });
                cantidadProductos = 0;
            }
        }

         /// <summary>
         /// Inflates with attachToRoot false because the RecyclerView attaches the card itself.
         /// </summary>
         public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.layout_productos_item_list, parent, false);

            return new RecyclerViewHolder(itemView, FragProductos, this);

        }
        
        /// <summary>
        /// Reports one insertion and then a full data change; any exception is written to the
        /// console.
        /// </summary>
        public void RecargarRecycler(int posicion)
        {
            try
            {
                NotifyItemInserted(posicion);
                NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en GridBigAdapterRecycler -> RecargarRecycler: " + e.Message);
            }
        }

        #endregion


        #region ClaseViewHolder
        /// <summary>
        /// Holds one card's views and wires its clicks. It implements IOnClickListener for the plus
        /// and minus detail buttons.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public ImageView ImageView;
            public TextView LabelColor;
            public TextView LabelModelo;
            public TextView LabelPrecio;
            public TextView LabelPrecioBase;
            public TextView LabelCode;
            public ImageView btnCorazon;
            public ImageView btnDetalleMas, btnDetalleMenos;
            public ImageView btnBolsa;
            public LinearLayout linearDetalle;
            public RelativeLayout linearBolsa;
            public AdapterListaProductosRecycler actividad;

            public View view;

            /// <summary>
            /// Set to true only once the async description has loaded, and the Details toggle does
            /// nothing before then; _showDetalle records whether the popDetails panel is open.
            /// </summary>
            private bool _mostrarDetalle;
            private bool _showDetalle = false;
            private bool Seleccionado = false;

            public TextView Details { get; private set; }

            public RecyclerViewHolder(View view, FragmentProductos FragProductos, AdapterListaProductosRecycler actividad) : base(view)
            {
                this.view = view;
                this.actividad = actividad;
                ImageView = view.FindViewById<ImageView>(Resource.Id.ivBackground);
                LabelModelo = view.FindViewById<TextView>(Resource.Id.tvProductoModelo);
                LabelPrecio = view.FindViewById<TextView>(Resource.Id.tvProductoPrecio);
                LabelPrecioBase = view.FindViewById<TextView>(Resource.Id.tvProductoPrecioBase);
                btnDetalleMas = view.FindViewById<ImageView>(Resource.Id.btnShowDetail);
                btnDetalleMenos = view.FindViewById<ImageView>(Resource.Id.btnCloseDetail);
                linearDetalle = view.FindViewById<LinearLayout>(Resource.Id.contenidoDetalle);
                linearBolsa = view.FindViewById<RelativeLayout>(Resource.Id.btnBolsa);

                // Uses typefaces held as static fields on ZalvazoApp.
                LabelPrecio.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
                LabelPrecioBase.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);
                LabelModelo.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Bold);

                // Both detail buttons start hidden; OnClick swaps their visibility later.
                btnDetalleMenos.Visibility = ViewStates.Invisible;
                btnDetalleMas.Visibility = ViewStates.Invisible;


                // Passes the whole card view so the fragment can read the position from its Tag.
                view.Click += (sender, e) => {
                    FragProductos.ClicItemRecyclerLista(view);
                };

                // Reads the position from the Tag set in OnBindViewHolder. It then sends the zoom
                // dialog a start point near the top-left of the image: with Top 400 and height
                // 270, y = 400 + 270/9 = 430, and x is the image's X plus 10. The current activity
                // must be a CatalogoActivity, or the cast gives null.
                ImageView.Click += (sender, e) =>
                {
                    int posicion = int.Parse(view.Tag.ToString());
                    Producto producto = actividad.Productos[posicion];
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    float x = ImageView.GetX() + 10;
                    int heigth = ImageView.Height;
                    int width = ImageView.Width;
                    int viewTop = view.Top;
                    int y = viewTop + (heigth / 9);

                    var zonaProducto = AdministradorProductos.Instance.ObtenerPreciosPorZona(producto);
                    var categoria = AdministradorProductos.Instance.ObtenerPropiedadProducto(producto, NorvaTor.Core.Negocio.Enumerados.TipoDatoObtener.categoriaString);
                    var subcategoria = AdministradorProductos.Instance.ObtenerPropiedadProducto(producto, NorvaTor.Core.Negocio.Enumerados.TipoDatoObtener.subCategoriaString);
                    // Joins base price, category, subcategory and code with ", "; the description
                    // joins category and subcategory with " - " and adds the code.
                    string cverlist = zonaProducto.PrecioBase.ToString() + ", " + categoria + ", " + subcategoria + ", " + producto.Code;
                    string description = categoria + " - " + subcategoria + " " + producto.Code;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).CrearDialogoZoomImagen(producto.Vistas, null,
                        cverlist, description, producto.esSMP, ImageView, x, y, width, heigth);

                };

                // Each tag is stored under its own button's resource id, but OnClick only reads
                // the btnShowDetail key. The minus button therefore finds no tag and takes the
                // closing branch.
                btnDetalleMenos.SetTag(Resource.Id.btnCloseDetail, "menos");
                btnDetalleMas.SetTag(Resource.Id.btnShowDetail, "mas");

                btnDetalleMenos.SetOnClickListener(this);
                btnDetalleMas.SetOnClickListener(this);



            }

            /// <summary>
            /// Fills the detail popup inside rootView and starts loading the product description.
            /// It sets the code, category, subcategory and heel height labels, then attaches the
            /// Details click that opens or closes the popDetails panel.
            /// </summary>
            public void InitPopUp(View rootView, AdministradorProductos administradorProductos, Producto producto)
            {
                CatalogoActivity activity = ZalvazoApp.ActividadActual as CatalogoActivity;
                var showDetails = rootView.FindViewById<ImageView>(Resource.Id.btnShowDetail);
                var closeDetails = rootView.FindViewById<ImageView>(Resource.Id.btnCloseDetail);
                var details = rootView.FindViewById(Resource.Id.popDetails);
                var labelAltoTacon = rootView.FindViewById<TextView>(Resource.Id.labelAltoTacon);
                var labelAltoTaconTitulo = rootView.FindViewById<TextView>(Resource.Id.labelAltoTaconTitle);
                var labelCode = rootView.FindViewById<TextView>(Resource.Id.labelDetailCode);
                var labelModelo = rootView.FindViewById<TextView>(Resource.Id.labelDetailModel);
                var labelCategory = rootView.FindViewById<TextView>(Resource.Id.labelDetailCategory);
                var labelSubcategory = rootView.FindViewById<TextView>(Resource.Id.labelDetailSubCategory);
                var layerAlturaTacon = rootView.FindViewById<TextView>(Resource.Id.layerAlturaTacon);
                var labelAlturaTacon = rootView.FindViewById<TextView>(Resource.Id.layerAlturaDetalle);

                // Assigned before descripcionProducto is called; that method's UI callback colours
                // this label when the description arrives.
                Details = rootView.FindViewById<TextView>(Resource.Id.textDetails);

                TextView detailsTextView = rootView.FindViewById<TextView>(Resource.Id.detailsTextView);

                descripcionProducto(detailsTextView, administradorProductos, producto);


                Details.Text = activity.Resources.GetString(Resource.String.detailLabel);
                labelModelo.Visibility = ViewStates.Gone;
                string modelo = "";
                // A Code shorter than seven characters or a failing lookup is written to the
                // console, and any labels not yet reached keep their old text.
                try
                {
                    if (!producto.Code.Equals(""))
                    {
                        modelo = producto.Code;
                        modelo = $"{modelo.Substring(0, 3)}-{modelo.Substring(3, 4)}";
                    }
                    else
                    {
                        labelModelo.Text = "MOD:";
                        modelo = producto.Modelo;
                    }

                    var zonaProducto = administradorProductos.ObtenerPreciosPorZona(producto);
                    labelCode.Text = modelo;
                    var currentCategory = administradorProductos.ObtenerPropiedadProducto(producto, NorvaTor.Core.Negocio.Enumerados.TipoDatoObtener.categoriaString);
                    var currentSubCategory = administradorProductos.ObtenerPropiedadProducto(producto, NorvaTor.Core.Negocio.Enumerados.TipoDatoObtener.subCategoriaString);
                    labelCategory.Text = currentCategory;
                    labelSubcategory.Text = currentSubCategory;
                    // An empty heel height hides its layer with Invisible, so the space it takes
                    // stays in the layout.
                    if (!producto.AlturaTacon.Equals(""))
                    {
                        labelAlturaTacon.Text = producto.AlturaTacon;
                    }
                    else
                    {
                        layerAlturaTacon.Visibility = ViewStates.Invisible;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }


                // Opening scales the panel's height from 0 to 1, makes it visible, and swaps the
                // close and show icons. Closing scales it from 1 to 0 and sets it to Gone. Both
                // branches flip _showDetalle.
                Details.Click += (sender, e) =>
                {
                    if (_mostrarDetalle)
                    {
                        if (_showDetalle == true)
                        {
                            showDetails.Visibility = ViewStates.Visible;
                            closeDetails.Visibility = ViewStates.Gone;
                            Details.SetTextColor(Color.ParseColor("#8B0000"));
                            ScaleAnimation animation = AnimarLayout(1.0f, 1.0f, 1.0f, 0.0f);
                            details.StartAnimation(animation);
                            animation.Dispose();
                            details.Visibility = ViewStates.Gone;
                            _showDetalle = false;

                        }
                        else
                        {
                            closeDetails.Visibility = ViewStates.Visible;
                            showDetails.Visibility = ViewStates.Gone;
                            ScaleAnimation animation = AnimarLayout(1.0f, 1.0f, 0.0f, 1.0f);
                            details.StartAnimation(animation);
                            animation.Dispose();
                            details.Visibility = ViewStates.Visible;
                            Details.SetTextColor(Color.ParseColor("#DDDDDD"));
                            _showDetalle = true;

                        }
                    }
                };
            }

            /// <summary>
            /// The description call runs off the UI thread, so the continuation moves all view
            /// updates onto the UI thread through RunOnUiThread.
            /// </summary>
            private void descripcionProducto(TextView descripcionTextView, AdministradorProductos administradorProductos, Producto producto)
            {

                CatalogoActivity activity = ZalvazoApp.ActividadActual as CatalogoActivity;
                string stocksUdn = activity.Resources.GetString(Resource.String.StocksUdn);
                administradorProductos.ObtenerDescripcionProductoLlamada(producto, stocksUdn).ContinueWith(x =>
                {
                    activity.RunOnUiThread(() =>
                    {
                        try
                        {

                            string tallas = "";
                            _mostrarDetalle = true;
                            // Builds the size line. One size is shown alone, two to five are
                            // listed with a trailing space each, and more than five become the
                            // first size, the "a" string resource and then the last size. For
                            // example, eight sizes from 22 to 29 show 22 and 29 only.
                            if (producto?.Tallas.Count >= 1)
                            {
                                tallas = activity.Resources.GetString(Resource.String.TallasActividad) + " ";
                                if (producto.Tallas.Count <= 5)
                                {
                                    if (producto.Tallas.Count != 1)
                                    {
                                        foreach (TallaDto tallaDto in producto.Tallas)
                                        {
                                            tallas += tallaDto.descTalla + " ";
                                        }
                                    }
                                    else
                                    {
                                        tallas += producto.Tallas[0].descTalla;
                                    }
                                }
                                else
                                {
                                    tallas += producto.Tallas[0].descTalla + " " + activity.Resources.GetString(Resource.String.a) + " " + producto.Tallas[producto.Tallas.Count - 1].descTalla;
                                }

                            }
                            descripcionTextView.Text = tallas + " \n";
                            // Reading Result from a faulted task throws; that exception lands in
                            // the catch below, and the size line already set stays as it is.
                            if (!String.IsNullOrEmpty(x?.Result))
                            {
                                descripcionTextView.Text += x?.Result;
                            }
                            Details?.SetTextColor(Color.ParseColor("#8B0000"));
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    });
                });

            }

            /// <summary>
            /// Builds a scale animation with arguments from-X, to-X, from-Y, to-Y that lasts 300
            /// ms. FillAfter is false, so the view goes back to its normal scale when the animation
            /// ends, and callers set Visibility themselves. On failure it returns null.
            /// </summary>
            public ScaleAnimation AnimarLayout(float x1, float x2, float y1, float y2)
            {
                try
                {
                    var animar = new ScaleAnimation(x1, x2, y1, y2);
                    animar.FillAfter = false;
                    animar.Duration = 300;
                    return animar;
                }
                catch (Exception ex)
                {
                    Console.Write("NorvaTor", "Error en AnimarLayout: " + ex.Message);
                    return null;
                }


            }

            /// <summary>
            /// Only the plus button carries a "mas" tag under this key. That button opens the
            /// detail panel, swaps the two buttons and fills the popup from the product at the
            /// card's position. Any other click closes the panel.
            /// </summary>
            public void OnClick(View v)
            {
                var position = v.GetTag(Resource.Id.btnShowDetail);
                if (position != null && position.Equals((Java.Lang.Object)"mas"))
                {
                    int posicion = int.Parse(view.Tag.ToString());
                    Producto producto = actividad.Productos[posicion];
                    this.linearDetalle.Visibility = ViewStates.Visible;
                    btnDetalleMas.Visibility = ViewStates.Gone;
                    btnDetalleMenos.Visibility = ViewStates.Visible;
                    var getProductoLucene = AdministradorProductos.Instance.ObtenerProductoLucene(producto.Id);
                    InitPopUp(view, AdministradorProductos.Instance, producto);
                }
                else
                {
                    this.linearDetalle.Visibility = ViewStates.Gone;
                    btnDetalleMas.Visibility = ViewStates.Visible;
                    btnDetalleMenos.Visibility = ViewStates.Gone;
                }
            }
        }


        #endregion
    }
}
