/*
 * Shows one product's detail screen inside the catalog activity. On creation the product comes
 * from the product manager's last consulted product, or from the JSON saved in the instance state.
 * OnCreateView builds a vertical pager with one child page per product view, plus a page indicator
 * and an information panel filled by InitPopUp. It also wires the share, wish-list heart and
 * add-to-bag buttons, and most of their work runs in background tasks that return to the UI thread
 * through RunOnUiThread. The toolbar cart counter is filled in OnCreateOptionsMenu, and
 * AnimarProductoABolsa later animates it after an item is added to the bag.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Util;
using ZalvazoApp = CyvoMex.ZalvazoApp;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Datos;
using MUtiles = NorvaTor.Core.Utilerias.UtileriasDeTexto;
using CyvoMex.Utilerias.Clases;
using Newtonsoft.Json;
using Android.Util;
using CyvoMex.Utilerias.Dialogos;
using Android.Content;
using Android.Animation;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using Android.Graphics;
using static NorvaTor.Core.Negocio.AdministradorProductos;
using static AndroidX.ViewPager.Widget.ViewPager;
using static Android.Widget.AdapterView;

namespace CyvoMex
{
    /// <summary>
    /// Detail fragment for one product; most state lives in fields that OnCreate and OnCreateView
    /// fill, and event handlers read those fields later.
    /// </summary>
    public class FragmentDetalleProducto : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Public tag string that other code can use to find this fragment in a fragment manager.
        /// </summary>
        public const string TAG = "FragmentDetalleProducto";

        /// <summary>
        /// Inflated layout; InitPopUp, InitIndicator and AnimarProductoABolsa look up views through
        /// it, so it must be set before they run.
        /// </summary>
        private View rootView;

        /// <summary>Fragment adapter that contains the fragments to which the pagerSlidingTabStrip will be bound</summary>
        private FragmentAdapter _adapter;

        /// <summary>Container of the fragments that is bound to the sliding tab</summary>
        private VerticalViewPager _pager;

        /// <summary>Product that will be shown in the fragments</summary>
        private NorvaTor.Core.Datos.Producto producto;

        /// <summary>Parameter: producto of the product that will be shown in the fragments</summary>
        private NorvaTor.Core.Datos.Producto ProductoParametro;

        /// <summary>Contiene la vista seleccionada del viewPager</summary>
        private int _currentPosition = 0;

        /// <summary>
        /// Progessbar de FragmentDetalleProducto
        /// </summary>
        public ProgressBar ProgressBar;

        //POPUP LAYOUT INFORMACIÓN
        private bool showDetalle;
        /// <summary>
        /// True while the product is in the wish list; set from the wish-list check in OnCreateView
        /// and toggled by the heart button.
        /// </summary>
        private bool seleccionado;

        const int _undoHideDelay = 0;
        /// <summary>
        /// Heart button; its image reflects seleccionado and it stays disabled while a wish-list
        /// save is pending.
        /// </summary>
        private ImageView btncorazon;
        /// <summary>
        /// Cart counter in the toolbar action view; assigned in OnCreateOptionsMenu and read by
        /// AnimarProductoABolsa.
        /// </summary>
        private TextView counterView;
        /// <summary>
        /// Label that opens and closes the information panel; its text color changes with the panel
        /// state.
        /// </summary>
        private TextView Details;
        public DialogAgregarContacto _dialog_cliente;
        private LinearLayout btncompartir;

        private string code_producto;
        /// <summary>
        /// Constructor de FragmentDetalleProducto
        /// </summary>
        public FragmentDetalleProducto(NorvaTor.Core.Datos.Producto producto, string id)
        {
            ProductoParametro = producto;
        }

        /// <summary>
        /// Constructor de FragmentDetalleProducto
        /// </summary>
        public FragmentDetalleProducto()
        {

        }

        /// <summary>
        /// Add-to-bag button; disabled on click and enabled again by AbrirDialogoAgregarBolsa.
        /// </summary>
        private LinearLayout AgregarABolsaButton;
        private string RutaImagen;
        private NorvaTor.Core.Negocio.AdministradorProductos administradorProductos;
        /// <summary>
        /// Becomes true once the description request finishes; the Details label does nothing until
        /// then.
        /// </summary>
        private bool mostrarDetalle = false;
        private FrameLayout frameLayout;
        /// <summary>
        /// Bag dialog that is currently shown; OnPause dismisses it.
        /// </summary>
        private DialogAgregarBolsa dialogoBolsa;
        private AdapterIndicadorVistas adaptador;
        private ChecarPermisos verificadorPermiso;
        private bool consultaBolsa;
        /// <summary>
        /// Used to write the product in OnSaveInstanceState and to read it back in OnCreate, so
        /// both sides must keep the same settings to round-trip the object.
        /// </summary>
        private readonly JsonSerializerSettings serializationSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver()
        };

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
            // Sets the MostrarCalificar preference each time the fragment is created, and falls
            // back to the app's current activity if Activity is not available yet.
            AppPreferences preferences = new AppPreferences(this.Activity ?? ZalvazoApp.ActividadActual);
            preferences.MostrarCalificar = true;
            administradorProductos = NorvaTor.Core.Negocio.AdministradorProductos.Instance;
            // On first creation the product is the manager's last consulted one; after a
            // recreation it is rebuilt from the "producto" JSON that OnSaveInstanceState wrote.
            if (savedState == null)
                producto = administradorProductos.UltimoProductoConsultado;
            else
                producto = JsonConvert.DeserializeObject<NorvaTor.Core.Datos.Producto>(savedState.GetString("producto"),
                                                                    serializationSettings);
        }

        /// <summary>
        /// Fetches the product description in the current language and writes a size-range line
        /// plus that description into the given TextView.
        /// </summary>
        private void descripcionProducto(TextView descripcionTextView)
        {
            // The language key comes from a string resource, so each localized build asks for its
            // own description.
            String lang = (this.Activity??ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.idioma_actual);
            Task<string> proceso = administradorProductos.ObtenerDescripcionProductoLlamada(producto, lang);
            // The continuation runs off the UI thread, so all view changes are posted through
            // RunOnUiThread.
            proceso.ContinueWith(x => {
                (this.Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                {
                    try
                    {
                        string rangoTallas = "";
                        // Set before anything that can throw, so the Details toggle opens even
                        // when the size or description step fails.
                        mostrarDetalle = true;
                        // Example: sizes 22, 23 and 24 give label + "22 23 24 "; one size gives
                        // label + "22"; seven sizes give label + first + del text + last, using
                        // list order.
                        if (producto?.Tallas.Count() >= 1)
                        {
                            rangoTallas = Resources.GetString(Resource.String.rango_tallas) + " ";
                            if (producto.Tallas.Count() <= 5)
                            {
                                if (producto.Tallas.Count() != 1)
                                {
                                    foreach (var a_talla in producto.Tallas)
                                    {
                                        rangoTallas += a_talla.descTalla + " ";
                                    }
                                }
                                else
                                    rangoTallas += producto.Tallas[0].descTalla;
                            }
                            else
                                rangoTallas += producto.Tallas[0].descTalla + " " + Resources.GetString(Resource.String.del) + " " + producto.Tallas[producto.Tallas.Count-1].descTalla;
                        }
                        // The size line, blank when there are no sizes, is always followed by a
                        // newline before the description.
                        descripcionTextView.Text = rangoTallas + " \n";
                        // If the task faulted, reading Result throws; the catch below prints the
                        // exception and the text keeps only the size line.
                        if (!string.IsNullOrEmpty(x?.Result))
                        {
                            descripcionTextView.Text += x?.Result;
                        }
                        // Uses the same color that the toggle sets again when the panel closes.
                        this.Details?.SetTextColor(Android.Graphics.Color.ParseColor("#8B0000"));
                    }
                    catch(Exception e)
                    {
						Console.WriteLine(e);
                    }
                });
            });
        }

        
        /// <summary>
        /// Removes the fragments tagged "FragmentListadeClientes" and
        /// FragmentListaProductosBolsa.TAG from the current activity, one commit each; any failure
        /// is only logged.
        /// </summary>
        private void removerFragment()
        {
            try
            {
                //Obtener fragment de listado de clientes
                AndroidX.Fragment.App.Fragment fragment = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag("FragmentListadeClientes");
                if (fragment != null) {
                    ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
                }

                //Remover todos los fragments existentes de listado Productos
                AndroidX.Fragment.App.Fragment ProductsBag = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag(FragmentListaProductosBolsa.TAG);
                if (ProductsBag != null) {
                    ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction().Remove(ProductsBag).Commit();
                }

            }
            catch(Exception ex)
            {
                Log.Error("NorvaTor", "Error en RemoverFragment: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the view and wires every button; it relies on producto having been set in
        /// OnCreate.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Casts the current activity to CatalogoActivity and hides its progress indicator.
            base.OnCreateView(inflater, container, savedInstanceState);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            //Logica para obtener permisos
            verificadorPermiso = new ChecarPermisos();
            removerFragment();

            rootView = inflater.Inflate(Resource.Layout.fragment_detalle_producto, null);

            frameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.fl_item);
            // Must come after the inflate because InitPopUp reads views from rootView and starts
            // the description request.
            InitPopUp();
            List<ItemListaDeseos> productosListaDeseos = AdministradorListaDeseos.Instance.ProductosListaDeseos;
            if (productosListaDeseos != null && productosListaDeseos.Count > 0)
            {
                // The wish list stores only the part of the Id after the first underscore, e.g.
                // "ABC_123" gives "123"; an Id without an underscore throws here.
                string idProductoExiste = producto?.Id?.Split('_')[1];
                var productosIguales = productosListaDeseos
                                            .Where(item => item.idProducto.Equals(idProductoExiste))
                                            .ToList();
                if (productosIguales.Count() > 0)
                {
                    seleccionado = true;
                }
            }
            _pager = rootView.FindViewById<VerticalViewPager>(Resource.Id.view_pager);
            _pager.PageScrolled += (sender, e) =>
            {
            };
            // The adapter uses ChildFragmentManager because the pages are nested fragments, one
            // per entry in producto.Vistas.
            _adapter = new FragmentAdapter(producto, ChildFragmentManager, this);
            _pager.Adapter = _adapter;
            // Called after the adapter is set because it subscribes to the pager's PageSelected
            // event.
            InitIndicator();
            // Inicializar ProgressBar
            ProgressBar = rootView.FindViewById<ProgressBar>(Resource.Id.progressBar);
            ProgressBar.Visibility = ViewStates.Gone;

            var compartir = rootView.FindViewById<ImageView>(Resource.Id.shareButton);
            // Multiply blending tints the share icon with the given color.
            compartir.SetColorFilter(Color.ParseColor("#FF000000"), PorterDuff.Mode.Multiply);


            btncompartir = rootView.FindViewById<LinearLayout>(Resource.Id.toolbarIconButton_Left);
            // Asks for storage permission first; without it the tap does nothing.
            btncompartir.Click += async(sender, e) =>
            {
                bool _perStatusStorage = await verificadorPermiso.VerificarPermiso(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Storage });
                if (_perStatusStorage)
                {
                    // The message joins the first name entry, the code and the size property;
                    // _currentPosition makes the share use the view shown in the pager.
                    string message = producto.Nombre[0].NombreProducto + ", " + producto.Code + " " + AdministradorProductos.Instance.ObtenerPropiedadProducto(producto, Enumerados.TipoDatoObtener.Talla);
                    (this.Activity as CatalogoActivity)?.CompartirProducto(producto.Vistas, producto.esSMP, _currentPosition, null, message, producto.Code);
                }
            };

            // Shows a pressed background for any action other than Up; Handled stays false so the
            // Click event still fires.
            btncompartir.Touch += (sender, e) =>
            {
                if (e.Event.Action == MotionEventActions.Up)
                {
                    btncompartir.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ffffff"));
                }
                else
                {
                    btncompartir.SetBackgroundColor(Android.Graphics.Color.ParseColor("#CCCCCC"));
                }
                e.Handled = false;
            };

            btncorazon = rootView.FindViewById<ImageView>(Resource.Id.heartIcon);
            if (seleccionado)
            {
                btncorazon.SetImageResource(Resource.Drawable.if_ic_wish_list_added_partes_sup_inf);
            }
            else
            {
                btncorazon.SetImageResource(Resource.Drawable.if_ic_wish_list_partes_sup_inf);
            }

            AgregarABolsaButton = rootView.FindViewById<LinearLayout>(Resource.Id.agregarABolsaButton);
            AgregarABolsaButton.Click += (sender, e) =>
            {
                // Disabled at once so a second tap cannot open a second dialog before this one
                // appears.
                AgregarABolsaButton.Enabled = false;
                AbrirDialogoAgregarBolsa();
            };

            AgregarABolsaButton.Touch += (sender, e) =>
            {
                if (e.Event.Action == MotionEventActions.Up)
                {
                    AgregarABolsaButton.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ffffff"));
                }
                else
                {
                    AgregarABolsaButton.SetBackgroundColor(Android.Graphics.Color.ParseColor("#CCCCCC"));
                }
                e.Handled = false;
            };

            // Toggles wish-list membership, plays a 350 ms pulse from 1.5x to normal size, and
            // keeps the heart disabled until the save finishes.
            btncorazon.Click += (sender, e) =>
            {
                btncorazon.Enabled = false;
                Animator scaleX = ObjectAnimator.OfFloat(btncorazon, "scaleX", 1.5f, 1f);
                Animator scaleY = ObjectAnimator.OfFloat(btncorazon, "scaleY", 1.5f, 1f);
                AnimatorSet animSetXY = new AnimatorSet();
                animSetXY.Play(scaleX)
                        .With(scaleY);
                animSetXY.SetDuration(350);
                animSetXY.Start();
                if (!seleccionado)
                {
                    List<ItemListaDeseos> listaDeseos = AdministradorListaDeseos.Instance.ProductosListaDeseos;
                    string CantidadMaximaProductosListaDeseos = AdministradorComun.Instance
                                                                .ObtenerValorDeParametros("CantidadMaximaProductosListaDeseos");
                    // The limit comes from a server parameter as text; int.Parse throws if it is
                    // not numeric.
                    int maxVal = int.Parse(CantidadMaximaProductosListaDeseos);
                    var preciosZona = administradorProductos.ObtenerPreciosPorZona(producto);
                    // Example: with a limit of 10, a list of 9 items allows the add, and a list of
                    // 10 shows the limit message instead.
                    if(listaDeseos.Count < maxVal)
                    {
                        // The icon and seleccionado change before the save runs;
                        // ActualizarProductoLucene stores the EnUso flag, and only a successful
                        // save adds the Id suffix to the wish list.
                        producto.EnUso = true;
                        seleccionado = true;
                        btncorazon.SetImageResource(Resource.Drawable.if_ic_wish_list_added_partes_sup_inf);
                        Task<Boolean> proceso = administradorProductos.ActualizarProductoLucene(producto);
                        proceso.ContinueWith(x => {
                            bool saved = x.Result;
                            if (saved)
                            {
                                AdministradorListaDeseos.Instance
                                    .AgregarProductoListaDeseos(producto.Id.Split('_')[1]);
                                (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                    {
                                        btncorazon.Enabled = true;
                                    });
                            }
                            else
                            {
                                string titulo = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.sorry);
                                string texto = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_guardar_en_c_lista_deseos);
                                (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                {
                                    ((this.Activity ?? ZalvazoApp.ActividadActual)
                                        as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto, null);
                                    btncorazon.Enabled = true;
                                });
                               
                            }
                        });
                    }
                    else
                    {
                        // At the limit, CheckCountListaDeseos receives the maximum and the heart
                        // is enabled again at once, since no task is pending.
                        CheckCountListaDeseos checkCount = new CheckCountListaDeseos();
                        checkCount.CheckCount(maxVal);
                        btncorazon.Enabled = true;
                    }
                }
                else
                {
                    
                    seleccionado = false;
                    // ChecarUso decides the new EnUso value; that value is saved, and only after a
                    // successful save is the item deleted from the wish list on the UI thread.
                    Task<bool> proceso = administradorProductos.ChecarUso(producto?.Id, false);
                    btncorazon.SetImageResource(Resource.Drawable.if_ic_wish_list_partes_sup_inf);
                    proceso.ContinueWith(x => {
                        producto.EnUso = x.Result;
                        Task<Boolean> procesoGuardar = administradorProductos.ActualizarProductoLucene(producto);
                        procesoGuardar.ContinueWith(result => { 
                            bool saved = result.Result;
                            if(saved)
                            {
                                (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                {
                                    MetodosGeneralesListaDeseos metodosGenerales = new MetodosGeneralesListaDeseos();
                                    metodosGenerales.DeleteItem(producto.Id.Split('_')[1]);
                                    btncorazon.Enabled = true;
                                });
                            }
                            else
                            {
                                (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                {
                                    btncorazon.Enabled = true;
                                    string titulo = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.sorry);
                                    string texto = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_guardar_en_c_lista_deseos);
                                    ((this.Activity ?? ZalvazoApp.ActividadActual)
                                        as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto, null);
                                });
                            }
                        });
                    });
                }

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBadged("deseos");
            };

            return rootView;
        }

        /// <summary>
        /// Guarda el producto mostrado en el estado de la instancia
        /// </summary> 
        /// <param name="saveInstance"></param>
        public override void OnSaveInstanceState(Bundle saveInstance)
        {
            // Stores the product as JSON for OnCreate to read, and clears the manager's two
            // detail-search flags.
            base.OnSaveInstanceState(saveInstance);
            saveInstance.PutString("producto", JsonConvert.SerializeObject(producto, serializationSettings));
            AdministradorProductos.Instance.SegundaBusquedaDetalle = false;
            AdministradorProductos.Instance.EsBusquedaDetalle = false;
        }

		/// <summary>
		/// Dismisses any open bag dialog so it does not outlive the paused screen.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause();
			if(this.dialogoBolsa != null)
			{
				this.dialogoBolsa.Dismiss();
			}
			this.consultaBolsa = true;
		}

        /// <summary>
        /// Restores the share button and progress bar and sets the action bar title; a
        /// SystemException in these steps is only logged.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            try
            {
                btncompartir.Clickable = true;
                btncompartir?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ffffff"));
                if (ProgressBar != null)
                {
                    ProgressBar.Visibility = ViewStates.Gone;
                }
                string codigo = "";
                // Example: code "1234567" becomes "123-4567"; codes shorter than seven characters
                // throw and end up in the catch. An empty code uses Modelo instead.
                if (!producto.Code.Equals(""))
                {
                    codigo = producto.Code;
                    codigo = string.Format("{0}-{1}", codigo.Substring(0, 3), codigo.Substring(3, 4));
                }
                else
                {
                    codigo = producto.Modelo;
                }
                (this.Activity as BaseDrawerActivity).SetActionBarTitle(codigo);
            }
            catch (SystemException ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en OnResume: " + ex.Message);
            }
        }

        /// <summary>
        /// Formats the trimmed code as in OnResume and builds RutaImagen, from the SMP image
        /// parameter plus Imagen for SMP products, or from the large image URL plus the current
        /// view path without its first character.
        /// </summary>
        private void ValidarProducto(NorvaTor.Core.Datos.Producto producto)
        {
            if (producto.Code != null && producto.Code != string.Empty)
            {
                code_producto = producto.Code;
                code_producto = code_producto.Trim();
                code_producto = string.Format("{0}-{1}", code_producto.Substring(0, 3), code_producto.Substring(3, 4));
            }
            else
                code_producto = "";

            if (producto.esSMP == true)
                RutaImagen = string.Format("{0}{1}", AdministradorComun.Instance?.ObtenerValorDeParametros("UrlImagenesSMP") ??
                                                    "http://pedidos.tienda.example/SPIMXPV3/Imagenes/Productos/", producto.Imagen);
            else
                RutaImagen = AdministradorComun.Instance.urlImagenLARGE + producto.Vistas[_currentPosition].Vista.Substring(1, producto.Vistas[_currentPosition].Vista.Length - 1);
        }

        /// <summary>
        /// Flies the product frame toward the toolbar cart while shrinking and spinning it, then
        /// pulses the counter and brings the frame back in place.
        /// </summary>
        private void AnimarProductoABolsa(String cantidad)
        {
            float scale = this.Resources.DisplayMetrics.Density;
            DisplayMetrics displayMetrics = new DisplayMetrics();
            this.Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            int height = displayMetrics.HeightPixels;
            int width = displayMetrics.WidthPixels;
            frameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.fl_item);
            float tempX = frameLayout.GetX();
            float tempY = frameLayout.GetY();
            // Target is relative to screen width: with density 2 and width 1080 px, x goes to 1080
            // - 360 = 720 px and y to -440 px.
            Animator TraslateX = ObjectAnimator.OfFloat(frameLayout, "x", tempX, width - 180 * scale);
            Animator TraslateY = ObjectAnimator.OfFloat(frameLayout, "y", tempY, -220 * scale);
            Animator ScaleX = ObjectAnimator.OfFloat(frameLayout, "scaleX", 1.0F, 0.0F);
            Animator ScaleY = ObjectAnimator.OfFloat(frameLayout, "scaleY", 1.0F, 0.0F);
            Animator Rotacion = ObjectAnimator.OfFloat(frameLayout, "rotation", 0, 360);
            Animator Fade = ObjectAnimator.OfFloat(frameLayout, "alpha", 0, 1);

            Animator ScaleX2 = ObjectAnimator.OfFloat(frameLayout, "scaleX", 0.0F, 1.0F);
            Animator ScaleY2 = ObjectAnimator.OfFloat(frameLayout, "scaleY", 0.0F, 1.0F);
            // Both ends equal the start position, so the frame jumps back to where it began when
            // the second phase starts.
            Animator AntiTraslateX = ObjectAnimator.OfFloat(frameLayout, "x", tempX, tempX);
            Animator AntiTraslateY = ObjectAnimator.OfFloat(frameLayout, "y", tempY, tempY);

            Animator ScaleXCounter = ObjectAnimator.OfFloat(counterView, "scaleX", 1.5f, 1f);
            Animator ScaleYCounter = ObjectAnimator.OfFloat(counterView, "scaleY", 1.5f, 1f);
            
            AnimatorSet animSetXY = new AnimatorSet();
            animSetXY.Play(TraslateX)
                .With(TraslateY)
                .With(ScaleX)
                .With(ScaleY)
                .With(Rotacion);
            // After(Rotacion) makes the counter pulse and the restore animations start once the
            // first group ends.
            animSetXY.Play(ScaleYCounter)
                .With(ScaleXCounter)
                .After(Rotacion);
            animSetXY.Play(ScaleY2)
                .With(ScaleX2)
                .With(Fade)
                .With(AntiTraslateX)
                .With(AntiTraslateY)
                .After(Rotacion);
            // SetDuration on the set applies to every child, so each phase lasts one second and
            // the whole effect takes two.
            animSetXY.SetDuration(1000);
            animSetXY.Start();
            // The counter text changes when the animation starts, not when it ends.
            counterView.Text = cantidad;
        }

        /// <summary>
        /// Replaces the menu with the cart menu; the cart's action view opens the bag, and its
        /// counter is filled only for authenticated users.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Clear();
            inflater.Inflate(Resource.Menu.menu_cart_catalog_detail, menu);
            var item = menu.FindItem(Resource.Id.app_bar_cart);
            RelativeLayout v = item.ActionView as RelativeLayout;
            v.Click += (sender, e) =>
            {
                ((this.Activity ?? ZalvazoApp.ActividadActual)
                    as CatalogoActivity).MostrarBolsaCompras();
            };
            counterView = v.FindViewById<TextView>(Resource.Id.textocarrito);
            AdministradorUsuarios admin = AdministradorUsuarios.Instance;
            if (admin != null ? admin.Autenticado : false)
                Task.Run(() =>
                {
                    AdministradorBolsa adminBolsa = AdministradorBolsa.Instance;
                    return adminBolsa != null ? adminBolsa.NumeroProductos : 0;
                }).ContinueWith(rcount =>
                {
                    if ((this.Activity ?? ZalvazoApp.ActividadActual) != null)
                    {
                        int? cont = rcount?.Result;
                        (this.Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() => { counterView.Text = String.Format("{0}", cont); });
                    }
                });
            Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens the add-to-bag dialog, or the login screen first when the user is not
        /// authenticated, and animates the counter if items were added.
        /// </summary>
        private void AbrirDialogoAgregarBolsa()
        {
            AdministradorUsuarios admin = AdministradorUsuarios.Instance;
			if(admin.Autenticado)
			{
				CatalogoActivity catalogoActivity = (this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
				if(catalogoActivity != null){
					var couch = AdministradorBolsa.Instance;
					// The count taken before the dialog opens becomes PreviousCount; e.g. 3 before
					// and 5 after animates the counter to "5" and gives DialogCounter 3.
					var count = couch.NumeroProductos;
					DialogAgregarBolsa dialog = catalogoActivity.ShowDialogBolsa(producto);
					AgregarABolsaButton.Enabled = true;
					dialogoBolsa = dialog;
					dialog.Dismissed += (sender, e) =>
					{
                        AgregarABolsaButton.Enabled = true;
						int newCount = couch.NumeroProductos;
						catalogoActivity.dialog = null;
						// ShowCounter from the dismiss event decides whether the animation and
						// counter dialog run.
						if(e.ShowCounter)
						{
							catalogoActivity.ProductoAgregado = true;
							AnimarProductoABolsa(String.Format("{0}", newCount));
							DialogCounter cnt = new DialogCounter();
							cnt.PreviousCount = count;
							cnt.Show(this.ChildFragmentManager,"dialog");
						}
					};
				}
			}
			else{
				CatalogoActivity catalogoActivity = this.Activity as CatalogoActivity;
				if(catalogoActivity != null){
					FragmentLogin login = catalogoActivity.MostrarLoginResult();
					// After login completes, the same dialog flow runs with a count taken at that
					// moment.
					login.PostLogin += (sender, e) =>{
						if(catalogoActivity != null){
							var couch = AdministradorBolsa.Instance;
                            var count = couch.NumeroProductos;
							DialogAgregarBolsa dialog = catalogoActivity.ShowDialogBolsa(producto);
							AgregarABolsaButton.Enabled = true;
							dialog.Dismissed += (sender1, e1) =>
							{
								int newCount = couch.NumeroProductos;
								catalogoActivity.dialog = null;
								if(e1.ShowCounter)
								{
									AnimarProductoABolsa(String.Format("{0}", newCount));
									DialogCounter cnt = new DialogCounter();
									cnt.PreviousCount = count;
									cnt.Show(this.ChildFragmentManager, "dialog");
								}
							};
						}
					};
				}
			}
        }

        /// <summary>
        /// Makes the share button clickable again when a started activity returns.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            btncompartir.Clickable = true;
        }

        /// <summary>
        /// Fills the information panel with price, code, color, size and heel height, and sets up
        /// the Details toggle; rootView and producto must already be set.
        /// </summary>
        public void InitPopUp()
        {

            /*Obtencion de los elementos del layout*/
            ImageButton showDetails = rootView.FindViewById<ImageButton>(Resource.Id.showDetails);
            ImageButton closeDetails = rootView.FindViewById<ImageButton>(Resource.Id.closeDetails);
            View details = rootView.FindViewById(Resource.Id.details);

            var priceb = rootView.FindViewById<TextView>(Resource.Id.price);
            var price = rootView.FindViewById<TextView>(Resource.Id.textView_price);
            var detallecolor = rootView.FindViewById<TextView>(Resource.Id.DetalleColor);
            var textModelo = rootView.FindViewById<TextView>(Resource.Id.modelo);
            var Color = rootView.FindViewById<TextView>(Resource.Id.textView_Color);
            var Complemento = rootView.FindViewById<TextView>(Resource.Id.textView_Complemento);
            var separador = rootView.FindViewById<TextView>(Resource.Id.Separator);
            var titulo_alto = rootView.FindViewById<TextView>(Resource.Id.alto);
            Details = rootView.FindViewById<TextView>(Resource.Id.Details);
            var descripcionTextView = rootView.FindViewById<TextView>(Resource.Id.Descripcion);
            // Starts the async description load; the toggle below stays inert until it finishes.
            descripcionProducto(descripcionTextView);
            Details.Text = this.Resources.GetString(Resource.String.informacion);

            textModelo.Visibility = ViewStates.Gone;

            string coded = "";
            try
            {
                //*OBTENCIÓN DE PRECIO
                if (!producto.Code.Equals(""))
                {
                    coded = producto.Code;
                    coded = string.Format("{0}-{1}", coded.Substring(0, 3), coded.Substring(3, 4));
                }
                else
                {
                    // Without a code, the model is shown with a "MOD:" prefix in the code field.
                    textModelo.Text = "MOD:";
                    coded = producto.Modelo;
                }

                Producto.ZonaDto precios = administradorProductos.ObtenerPreciosPorZona(producto);
                priceb.Text = MUtiles.FormatoDePrecio(precios.PrecioConsumidor.ToString());
                // The consumer price is always shown; the base price is shown struck through only
                // when it is higher, e.g. base 899 over consumer 699.
                if (precios.PrecioBase > precios.PrecioConsumidor)
                {
                    price.PaintFlags = price.PaintFlags | PaintFlags.StrikeThruText;
                    price.Text = MUtiles.FormatoDePrecio(precios.PrecioBase.ToString());
                }
                detallecolor.Text = coded;
                Color.Text = administradorProductos.ObtenerPropiedadProducto(producto, Enumerados.TipoDatoObtener.Color);
                Complemento.Text = administradorProductos.ObtenerPropiedadProducto(producto, Enumerados.TipoDatoObtener.Talla);

                // Without a heel height, the separator is made invisible but still keeps its space
                // in the layout.
                if (!producto.AlturaTacon.Equals(""))
                    titulo_alto.Text = producto.AlturaTacon;
                else
                    separador.Visibility = ViewStates.Invisible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // showDetalle holds the open state: closing scales the panel's height from 1 to 0 and
            // hides it, and opening scales it from 0 to 1 and shows it.
            Details.Click += (sender, e) =>
            {
                if (mostrarDetalle)
                {
                    if (showDetalle)
                    {
                        showDetails.Visibility = ViewStates.Visible;
                        closeDetails.Visibility = ViewStates.Gone;
                        Details.SetTextColor(Android.Graphics.Color.ParseColor("#8B0000"));
                        ScaleAnimation anim_2 = AnimarLayout(1.0f, 1.0f, 1.0f, 0.0f); //horizontal, horizontal , vertical ,vertical
                        details.StartAnimation(anim_2);
                        anim_2.Dispose();
                        details.Visibility = ViewStates.Gone;
                        showDetalle = false;
                    }
                    else
                    {
                        closeDetails.Visibility = ViewStates.Visible;
                        showDetails.Visibility = ViewStates.Gone;
                        ScaleAnimation anim_1 = AnimarLayout(1.0f, 1.0f, 0.0f, 1.0f); //horizontal, horizontal , vertical ,vertical
                        details.StartAnimation(anim_1);
                        anim_1.Dispose();
                        details.Visibility = ViewStates.Visible;
                        Details.SetTextColor(Android.Graphics.Color.ParseColor("#DDDDDD"));
                        showDetalle = true;
                    }
                }
            };
        }

        /// <summary>
        /// Builds a 300 ms scale animation from (x1, y1) to (x2, y2); FillAfter is false, so the
        /// view goes back to its normal scale afterwards. On an exception it logs and returns null.
        /// </summary>
        public ScaleAnimation AnimarLayout(float x1, float x2, float y1, float y2)
        {
            try
            {
                ScaleAnimation anim_1 = new ScaleAnimation(x1, x2, y1, y2);
                anim_1.FillAfter = false;
                anim_1.Duration = 300;
                return anim_1;
            }
            catch (Exception ex)
            {
                Log.Error("NorvaTor", "Error en AnimarLayout: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Lets other code turn swiping on the vertical pager on (true) or off (false).
        /// </summary>
        public void LockPager(bool scrollable)
        {
            _pager.PagingEnabled = scrollable;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        
        }

        /// <summary>
        /// The indicator list is set up only when there is more than one view; with a single view,
        /// _currentPosition stays 0.
        /// </summary>
        private void InitIndicator()
        {
            try
            {
                ListView indicador = rootView.FindViewById<ListView>(Resource.Id.indicadorView);
                if (producto.Vistas.ToList().Count > 1)
                {
                    adaptador = new AdapterIndicadorVistas(this.Activity, producto.Vistas.ToList());

                    indicador.Adapter = adaptador;
                    // Keeps the indicator highlight and _currentPosition, which the share button
                    // uses, in step with the page shown.
                    _pager.PageSelected += (sender, e) =>
                    {
                        adaptador.SeleccionarItem(e.Position);
                        _currentPosition = e.Position;
                    };

                    // Tapping an indicator row scrolls the pager to that page with animation.
                    indicador.ItemClick += (sender, e) =>
                    {
                        _pager.SetCurrentItem(e.Position, true);
                    };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentDetalleProducto -> InitIndicator: " + ex.Message);
            }
        }

        

        /// <summary>
        /// Adapter in charge to communicate the sliding pager with the rest of fragments
        /// </summary>
        public class FragmentAdapter : FragmentPagerAdapter
        {
            /// <summary>
            /// Parent detail fragment, passed to each page so a page can reach it.
            /// </summary>
            private FragmentDetalleProducto _fragment;
            private Producto _product;

            public FragmentAdapter(Producto product, AndroidX.Fragment.App.FragmentManager fm, FragmentDetalleProducto fragment = null) : base(fm)
            {
                _fragment = fragment;
                _product = product;
            }

            public override int Count
            {
                get
                {
                    try
                    {
                        // With no product or no views the pager has zero pages.
                        return _product?.Vistas?.Count ?? 0;
                    }
                    catch (Exception)
                    {
                        return 0;
                    }
                }
            }

            public override AndroidX.Fragment.App.Fragment GetItem(int position)
            {
                // FragmentPagerAdapter calls this only for positions it has not created yet; each
                // page gets its own view and the parent fragment.
                return new FragmentProducto(_product.Vistas[position], _fragment);
            }
        }
    }
}
