/*
 * Runs a price-lookup screen: the user types a product code, presses the keyboard's search action,
 * and the fragment shows that product's model, name, size range, class, prices, discounts,
 * promotions and picture. OnCreateView binds every view and wires two handlers. The search handler
 * calls buscar with the typed code and the current user's udn, and the clear button empties the
 * results. buscar awaits AdministradorVerificador.VerificadorPrecios, fills the views from the
 * returned DTO, derives the customer discount from the user's discount level, then downloads the
 * product image over HTTP. A failed lookup shows an error dialog instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Contactos.Dto;
using NorvaTor.Core.BL.Dispositivos.Dto;
using NorvaTor.Core.BL.Mercancia.Dto;
using NorvaTor.Core.BL.Mercancia.Enums;
using NorvaTor.Core.BL.Mercancia.EnumS;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.BL.Verificador;
using NorvaTor.Core.BL.Verificador.Dto;
using NorvaTor.Core.DAL.Enums;
using NorvaTor.Core.DAL.Mercancia;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utils;
using CyvoMex.Adaptadores;
using CyvoMex.VerificadorPrecios.Adaptadores;
using Java.IO;
using Java.Util;
using Refractored.Controls;
using AlertDialog = Android.App.AlertDialog;
using static Android.Views.InputMethods.InputMethodManager;

namespace CyvoMex
{
    /// <summary>
    /// The host activity must be a BaseDrawerActivity, because OnCreateView casts Activity to it to
    /// set the toolbar title and subtitle.
    /// </summary>
    public class FragmentVerificador : AndroidX.Fragment.App.Fragment
    {

        public const string TAG = "FragmentVerificador";
		TextView vistaVacia;
        TextView etiqueta;
        TextView modeloTitulo;
        TextView alternativaTitulo;
        TextView tallaTitulo;
        TextView clasificacionTitulo;
        TextView precioProductoTitulo;
        TextView descuentoProductoTitulo;
        TextView descuentoClienteTitulo;
        TextView porcentajeDescuento;
        TextView montoPorcentaje;
        TextView subtotalTitulo;
        TextView totalTitulo;
        TextView modelo;
        TextView alternativa;
        TextView talla;
        TextView clasificacion;
        TextView precioProducto;
        TextView descuentoProducto;
        TextView subtotal;
        TextView total;
        TextView promocionTitulo;

        EditText codigo;  

        LinearLayout LayoutPromo;

        RecyclerView rcvPromo;

        ImageView imgProducto;

        Button limpiar;

        /// <summary>
        /// Business-unit code sent with each search; OnCreateView fills it from the current user's
        /// UdnCliente before any search can run.
        /// </summary>
        public string udn = "";
        public FragmentVerificador()
        {
           
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            // Lets this fragment add items to the host activity's options menu.
            HasOptionsMenu = true;

        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so the layout is not attached here; the fragment
            // manager attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.fragment_precio_screenshot1, null);

            AppPreferences appPreferences = new AppPreferences(Activity);
            // Read once per view creation, so a search uses the unit the user had when the screen
            // was built.
            udn = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;
            var NombreUdnActual = appPreferences.NombreUdnActualUsuario;
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.verificador_precios));
            (Activity as BaseDrawerActivity).toolbar.Subtitle = NombreUdnActual;

            // Each lookup must succeed for the matching id in this layout, or the later Text
            // assignments throw.
            this.vistaVacia = view.FindViewById<TextView>(Resource.Id.vistaVacia);
            this.codigo = view.FindViewById<EditText>(Resource.Id.Codigo);
            this.etiqueta = view.FindViewById<TextView>(Resource.Id.etiqueta);           
            this.modeloTitulo = view.FindViewById<TextView>(Resource.Id.modeloTitulo);     
            this.alternativaTitulo = view.FindViewById<TextView>(Resource.Id.alternativaTitulo);
            this.tallaTitulo = view.FindViewById<TextView>(Resource.Id.tallaTitulo);
            this.clasificacionTitulo = view.FindViewById<TextView>(Resource.Id.clasificacionTitulo);
            this.precioProductoTitulo = view.FindViewById<TextView>(Resource.Id.precioProductoTitulo);
            this.descuentoProductoTitulo = view.FindViewById<TextView>(Resource.Id.descuentoProductoTitulo);
            this.descuentoClienteTitulo = view.FindViewById<TextView>(Resource.Id.descuentoClienteTitulo);
            this.porcentajeDescuento = view.FindViewById<TextView>(Resource.Id.porcentajeDescuento);
            this.montoPorcentaje = view.FindViewById<TextView>(Resource.Id.montoPorcentaje);
            this.subtotalTitulo = view.FindViewById<TextView>(Resource.Id.subtotalTitulo);
            this.totalTitulo = view.FindViewById<TextView>(Resource.Id.totalTitulo);
            this.modelo = view.FindViewById<TextView>(Resource.Id.modelo);
            this.alternativa = view.FindViewById<TextView>(Resource.Id.alternativa);
            this.talla = view.FindViewById<TextView>(Resource.Id.talla);
            this.clasificacion = view.FindViewById<TextView>(Resource.Id.clasificacion);
            this.precioProducto = view.FindViewById<TextView>(Resource.Id.precioProducto);
            this.descuentoProducto = view.FindViewById<TextView>(Resource.Id.descuentoProducto);
            this.porcentajeDescuento = view.FindViewById<TextView>(Resource.Id.porcentajeDescuento);
            this.montoPorcentaje = view.FindViewById<TextView>(Resource.Id.montoPorcentaje);
            this.subtotal = view.FindViewById<TextView>(Resource.Id.subtotal);
            this.total = view.FindViewById<TextView>(Resource.Id.total);
            this.promocionTitulo = view.FindViewById<TextView>(Resource.Id.promocionTitulo);
            this.imgProducto = view.FindViewById<ImageView>(Resource.Id.imgProducto);
            this.limpiar = view.FindViewById<Button>(Resource.Id.limpiar);



            // Only the caption views get text here; the value views stay empty until a search
            // fills them.
            this.etiqueta.Text = Resources.GetString(Resource.String.text_verificador_precios);
            this.modeloTitulo.Text = Resources.GetString(Resource.String.title_modelo);
            this.alternativaTitulo.Text = Resources.GetString(Resource.String.alternativa);
            this.tallaTitulo.Text = Resources.GetString(Resource.String.tallas);
            this.clasificacionTitulo.Text = Resources.GetString(Resource.String.clasificaci_n);
            this.precioProductoTitulo.Text = Resources.GetString(Resource.String.precio_del_producto);
            this.descuentoProductoTitulo.Text = Resources.GetString(Resource.String.descuento_producto);
            this.descuentoClienteTitulo.Text = Resources.GetString(Resource.String.descuento_cliente);
            this.subtotalTitulo.Text = Resources.GetString(Resource.String.subtotal_sin_perspectiva);
            this.totalTitulo.Text = Resources.GetString(Resource.String.total);
            this.LayoutPromo = view.FindViewById<LinearLayout>(Resource.Id.LayoutPromo);
            this.rcvPromo = view.FindViewById<RecyclerView>(Resource.Id.rcvPromo);

            // Promotions stay hidden until a result with a non-null promotion list arrives.
            this.LayoutPromo.Visibility = ViewStates.Gone;

            // Sets the keyboard's action button to Search, which is the only action the
            // EditorAction handler responds to.
            codigo.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
            codigo.Hint = Resources.GetString(Resource.String.search_hint);
            codigo.EditorAction += (sender, e) =>
            {
                // Other editor actions, such as Done or Enter, are left unhandled, so they do not
                // start a lookup.
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    System.Console.WriteLine("búsqueda iniciada");
                    // Clears the previous product's picture first, so it is not shown while the
                    // new lookup and download run.
                    imgProducto.SetImageDrawable(null);
                    buscar(codigo.Text, udn);
                    e.Handled = true;
                }
            };

            // Empties the value fields, the code box and the image, and hides promotions. The
            // caption texts, including any promotion-specific subtotal caption, keep their current
            // text.
            limpiar.Click += delegate
            {
                modelo.Text = "";
                alternativa.Text = "";
                talla.Text = "";
                clasificacion.Text = "";
                precioProducto.Text = "";
                descuentoProducto.Text = "";
                porcentajeDescuento.Text = "";
                montoPorcentaje.Text = "";
                subtotal.Text = "";
                total.Text = "";
                codigo.Text = "";
                imgProducto.SetImageDrawable(null);
                LayoutPromo.Visibility = ViewStates.Gone;
            };


            return view;
        }

        /// <summary>
        /// async void, so the caller cannot await it and any exception outside the image try block
        /// is not returned to the caller. Runs on the UI thread after each await, so it can update
        /// views directly.
        /// </summary>
        public async void buscar(string producto, string udn)
        {
            DtoRespuestaVerificador resultado = await  AdministradorVerificador.Instance.VerificadorPrecios(producto, udn);
            // Stops if the fragment has been detached during the await, so Resources and views are
            // not used after the user leaves the screen.
            if (!IsAdded) return;

            if(resultado != null && resultado.MensajeProceso == "Ok")
            {
                // Turns the user's discount level into a fraction by swapping the "Nivel." prefix
                // for "0." and dropping the percent sign. For example, "Nivel.15%" becomes "0.15".
                string descuentoUsuario = AdministradorUsuarios.Instance.UsuarioActual.Datos.NivelDescuentoCliente.Replace("Nivel.", "0.").Replace("%","");
                modelo.Text = resultado.Modelo.ToString();
                alternativa.Text = resultado.Nombre;
                // Shows the range from the first listed size to the last one. For example, sizes
                // 22 through 27 display as "22 a 27", and an empty list displays nothing.
                talla.Text = resultado.Tallas.TallasProducto.Count > 0 ? resultado.Tallas.TallasProducto[0].DescripcionTalla + " a " + resultado.Tallas.TallasProducto[resultado.Tallas.TallasProducto.Count-1].DescripcionTalla : "";
                clasificacion.Text = resultado.Clasificacion;
                precioProducto.Text = "$" + resultado.PrecioBase.ToString();
                descuentoProducto.Text = resultado.DescuentoEstrella.ToString() + "%";
                // Shows the level without its prefix, so "Nivel.15%" displays as "15%".
                porcentajeDescuento.Text = AdministradorUsuarios.Instance.UsuarioActual.Datos.NivelDescuentoCliente.Replace("Nivel.", "");
                // Customer discount amount, computed from PrecioEstrella (not PrecioBase) times
                // the fraction. With PrecioEstrella 200 and fraction 0.15, this shows "$30".
                montoPorcentaje.Text = "$" + (resultado.PrecioEstrella * double.Parse(descuentoUsuario, System.Globalization.CultureInfo.InvariantCulture)).ToString();
                subtotal.Text = "$" + resultado.PrecioEstrella.ToString();
                // The total re-reads the discount from the displayed text rather than reusing the
                // computed number. Continuing the example, "30" is parsed and 200 - 30 gives
                // "$170".
                string montoDescuento = montoPorcentaje.Text.Replace("$","");
                total.Text = "$" + (resultado.PrecioEstrella - double.Parse(montoDescuento)).ToString();

                // Any non-null list, even an empty one, shows the promotion section and switches
                // the subtotal caption to its promotion wording. A fresh adapter and layout
                // manager replace the previous ones on each search.
                if (resultado.Promociones != null)
                {
                    LayoutPromo.Visibility = ViewStates.Visible;
                    promocionTitulo.Text = Resources.GetString(Resource.String.Promocion);
                    subtotalTitulo.Text = Resources.GetString(Resource.String.subtotalsinperspectivaybasadoenPrecioBase);

                    var adaptador = new PromocionesAdapter(resultado.Promociones);
                    var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                    rcvPromo.SetLayoutManager(layoutManager);
                    rcvPromo.SetAdapter(adaptador);

                }
                else
                {
                    // Restores the plain subtotal caption, which a previous search with promotions
                    // may have changed.
                    subtotalTitulo.Text = Resources.GetString(Resource.String.subtotal_sin_perspectiva);
                    LayoutPromo.Visibility = ViewStates.Gone;
                }

                // A null view list goes straight to the placeholder image. A non-null list is
                // downloaded inside one try block, so any download or decode failure also ends on
                // the placeholder.
                if (resultado.Vistas != null)
                {
                    try
                    {
                    // Each view whose name contains "pm" is downloaded in turn from the catalog
                    // image folder, with the "M_" prefix removed, and set on the image view.
                    for (int i = 0; i < resultado.Vistas.Count; i++)
                    {
                        VistasDto vista = resultado.Vistas[i];

                       if(vista.Vista.Contains("pm"))
                        {
                            string nombreImagen = "https://www.pedidos-catalogo.example/ImgProductos/" + vista.Vista.Replace("M_", "");
                            var httpClient = new System.Net.Http.HttpClient();

                            byte[] imageBytes = await httpClient.GetByteArrayAsync(nombreImagen);
                            Bitmap imagen = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                            imgProducto.SetImageBitmap(imagen);
                        }
                    }

                    // Runs after the loop whenever the list is non-empty, so the image left on
                    // screen is the one for Vistas[0], whatever the loop loaded.
                    if (imgProducto != null && resultado.Vistas.Count > 0)
                    {
                        string nombreImagen = "https://www.pedidos-catalogo.example/ImgProductos/" + resultado.Vistas[0].Vista.Replace("M_", "");
                        var httpClient = new System.Net.Http.HttpClient();

                        byte[] imageBytes = await httpClient.GetByteArrayAsync(nombreImagen);
                        Bitmap imagen = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                        imgProducto.SetImageBitmap(imagen);
                    }
                    }
                    catch (Exception)
                    {
                        // Also reached when Vistas[0] or a "pm" entry fails to download or decode,
                        // even if an earlier image was already set.
                        imgProducto.SetImageResource(Resource.Drawable.no_image);
                    }
                }
                else
                {
                    // A result with no view list shows the placeholder instead of leaving the
                    // previous product's picture.
                    imgProducto.SetImageResource(Resource.Drawable.no_image);
                }

            }
            else
            {
                // Reached when the service returns null or any MensajeProceso other than "Ok".
                // Uses the app's current activity and casts it to CatalogoActivity to show a
                // single-button dialog, leaving the previous results on screen.
                string tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.couldBeAnError);
                string mensajeError1 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.checkInternet);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloError, mensajeError1, null);
            }
        }

    }
}
