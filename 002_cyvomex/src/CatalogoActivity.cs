using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using CyvoMex.Promociones.Contenedor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.CurrentActivity;
using Refractored.Controls;
using Refractored.Fab;
using Xamarin.Essentials;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using CyvoMex.Utilerias.Clases;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using CyvoMex.Membresia.Contenedores;
using Android.Net;
using System.Text;
using AndroidX.Core.Content.Resources;
using CyvoMex.Premia;
using NorvaTor.Core.Negocio.Enumerados;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using CyvoMex.Seguimiento.Compras.Contenedores;
using Org.Json;
using CyvoMex.BolsaCompra.Pedido.Contenedores;
using CyvoMex.Inicio.Acceso.Contenedores;
using CyvoMex.Sucursales.Contenedores;
using Android.Gms.Extensions;
using Firebase.Analytics;
using Crashlytics = Com.Crashlytics.Android.Crashlytics;

using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Utils;
using LinearLayoutManager = AndroidX.RecyclerView.Widget.LinearLayoutManager;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using AlertDialog = Android.App.AlertDialog;

using AndroidX.AppCompat.Widget;
using Solnetra;
using Solnetra.Tags;
using Android.Gms.Location;
using Android.Text;
using CyvoMex.Utilerias;
using CyvoMex.Catalogo.Contenedores;
using CyvoMex.Utilerias.Adaptadores;
using Android.Media;
using Solnetra.Internal.Platform;
using Solnetra.Internal.Preference;
using Android.Runtime;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.Negocio.Constantes;
using Solnetra.Badge;
using NorvaTor.Core.BL.Enumerados;
using NorvaTor.Core;
using CyvoMex.Utilerias.Utilerias;

namespace CyvoMex
{
    /// <summary>
    /// Registers the activity for VIEW intents with scheme "Seguimiento" and host
    /// "CatalogoActivity", including ones from a browser. OnCreate sees these as a non-null
    /// Intent.Data together with ActionView and hands the URI to AbrirFragmentDeNotificacion, whose
    /// path switch picks the screen. The class also acts as the drawer's navigation listener and
    /// receives the result of the location permission request.
    /// </summary>
    [Android.App.IntentFilter(new[] { Android.Content.Intent.ActionView },
    Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
    DataScheme = "Seguimiento",
    DataHost = "CatalogoActivity")
    ]
    public class CatalogoActivity : BaseDrawerActivity, BaseDrawerActivity.IZalvazoNavigationListener, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        public DateTime lastPressTime = DateTime.Now;

        // Search text used by EjecutarBusqueda, both as the query and as the title of the results
        // list; the notification route for screen "4" sets it just before starting the search.
        public string ultimaBusqueda { get; set; }

        // Extra key that OnActivityResult reads from the data of a successful
        // PRODUCT_DETAIL_REQUEST result.
        public const string LOOK_ZALVAZO_ID = "ID_LOOKANDREA";
        // Request codes matched by the switch in OnActivityResult; SELECT_PICTURE results are
        // passed on to the open DialogAgregarContacto fragment rather than handled here.
        public const int PRODUCT_DETAIL_REQUEST = 1;
        public const int SELECT_PICTURE = 2;

        // Refreshed from ZalvazoApp.actionPayPaResult each time a result with request code 3, 4 or
        // 5 arrives, so the handler the app object holds at that moment is the one invoked.
        public Action<int, Result, Intent> actionPayPaResult;
        public Action actionDestroyPayPal;

        // Callback run by the retry dialog of MostrarAlertaInternetReintentar once a download
        // succeeds. DescargarPaqueteProductos replaces it with a lambda, while
        // MostrarSubCategorias adds MostrarSubCategoriasDelegado to whatever it already holds, so
        // what a retry shows depends on which entry point ran last.
        public Action<object> DelegadoMostrarProductos;

        // Static flag raised in OnCreate on the normal start path, the one taken when the intent
        // carries no data URI.
        public static bool run = false;
        public DialogAgregarContacto dialog_clientes = null;
        // Raised on every OnStart.
        public bool LimpiarCacheBanners = false;

        // Holds the DialogAgregarBolsa last opened by ShowDialogBolsa, which drops the previous
        // reference before creating the next dialog.
        public DialogAgregarBolsa dialog;
        public bool ProductoAgregado = false;

        // The single spinner shared by every SetProgressVisibility call; it is created lazily and
        // rebuilt when it is null or has been disposed.
        public ProgressComun progressdialog;

        // The one AlertDialog kept by MostrarDialogoGenerico. A new call dismisses and disposes
        // the previous dialog if it is still showing, so at most one generic dialog from this
        // activity is on screen at a time.
        AlertDialog alertaGlobal;
        // The last fragment created by a navigation method. Every call overwrites it, so it
        // reflects the most recent request and not necessarily what the container shows.
        AndroidX.Fragment.App.Fragment fragment;
        // When true, OnResume clears the back stack and returns to the banners screen.
        bool irAInicio = false;

        public TextView lblNombre;
        public TextView lblSesion;
        public TextView lblPreferenciaEnvio;
        public ImageView imgUdn;
        TextView lblFooter;
        TextView lblNumero;
        TextView lblNivel;

        // Last image path given to ShowImage; ObtenerUDNSAsync also writes v_imagepath after
        // choosing the profile photo.
        string v_imagepath = "";
        string v_path = "";

        // Written to the saved state as JSON under "ListaSuc"; CerrarSesion sets it to null.
        List<ClaveClientePorUDNDto> listaUdns;
        // Number of the signed-in client's current udn, taken from usuario.UdnCliente by
        // ObtenerUDNSAsync and replaced by CambiarUdn; it is saved under "UdnActual".
        string UdnActualNumero;
        // Serializer settings used only to save listaUdns into the bundle. TypeNameHandling.All
        // and PreserveReferencesHandling.Objects embed $type and $id metadata, so a reader needs
        // matching settings to rebuild the same types and shared references; RoundtripKind keeps
        // each DateTime's kind.
        private JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
        };
        // The "JSON" string extra of the starting intent. InitFragments runs the version check or
        // the rating prompt when it is absent, and shows a notification alert built from it when
        // it is present.
        private string datosExtra;
        // Drawer header photo; ShowImage loads into it and the signed-out branch of
        // ObtenerUDNSAsync resets it to the placeholder.
        CircleImageView img_photo;


        private string tituloNotificacion { get; set; }
        private string contenidoNotificacion { get; set; }

        // Tag of the screen this class last put in the container. OnSaveInstanceState stores it as
        // "Fragment", and OnCreate and OnRestoreInstanceState read it back; an empty restored
        // value makes OnCreate rebuild the start screen.
        public string fragment_tag

        {
            get; set;
        }

        // Name of the current udn, set in ObtenerUDNSAsync and CambiarUdn and emptied when nobody
        // is signed in.
        public string nombreSucursal;
        // The client's udn names with the current one first; see the ordering trace in
        // ObtenerUDNSAsync.
        List<string> listaUdnsOrdenada;
        // Copy of AdministradorPedidos.Instance.EscaleraDescuentosActiva, refreshed each time
        // ObtenerUDNSAsync runs.
        private bool escalera;
        PreferenceIntValue intValue;
        // Client, request and callback are built once in OnCreate and reused by OnResume and
        // OnRequestPermissionsResult whenever updates are started.
        private FusedLocationProviderClient fusedLocationProvider;
        private LocationRequest locationRequest;
        private LocationCallback locationCallback;

        // Shares the value 1 with PRODUCT_DETAIL_REQUEST, but permission results arrive in
        // OnRequestPermissionsResult and activity results in OnActivityResult, so the two never
        // meet.
        private const int RequestLocationPermissionRequestCode = 1;
        // Set after a denial so that later OnResume calls stop asking again. It is not saved with
        // the instance state, so a recreated activity asks once more.
        private bool permisoUbicacionDenegado = false;
        // Options menu captured in OnCreateOptionsMenu. ContarProducto looks up the bag badge in
        // it, so it must not run before the menu has been created.
        IMenu menu;
        // Exposes _lastItem: MostrarBanners sets it to "inicio" and MenuItemPressed to the chosen
        // section, or to the item id for consultations.
        public string UltimoItemSeleccionado { get => _lastItem; set => _lastItem = value; }

        // Created in OnCreate. MenuItemPressed and ObtenerUDNSAsync log through it, so both depend
        // on OnCreate having run first.
        public FirebaseAnalytics mFirebaseAnalitics;

        // Created in OnCreate; ConfirmarCancelarBolsa resets and stops its elapsed-time counter
        // after cancelling an order.
        public CyvoMex.Utilerias.Clases.FuncionesGenerales FuncionesGenerales;

        private bool sentFirstScreen;

        // Handler for AdministradorComun.DelegateEventMostrarMensaje1. When the event fires, it
        // opens the no-internet retry dialog for a CarruselDto download of the same file number
        // and validation flag. MostrarSubCategorias subscribes it and irASubCategorias removes it
        // once a carousel has been shown.
        public void descargarCarrusel(string tipoArchivo, NorvaTor.Core.Datos.IDocBase x, int numeroArchivo, bool necesitaValidar)
        {
            MostrarAlertaInternetReintentar<NorvaTor.Core.Datos.CarruselDto>(tipoArchivo, numeroArchivo, necesitaValidar);

        }

        // Same handler shape for EstructuraItem downloads; DescargarPaqueteProductos subscribes it
        // and removes it when the package arrives.
        public void descargarProducto(string tipoArchivo, NorvaTor.Core.Datos.IDocBase x, int numeroArchivo, bool necesitaValidar)
        {
            MostrarAlertaInternetReintentar<NorvaTor.Core.Datos.EstructuraItem>(tipoArchivo, numeroArchivo, necesitaValidar);

        }

        // Sets up the window and the platform libraries, binds the toolbar and drawer header
        // views, then either routes a data URI from the intent or builds the start screen. It then
        // wires the header click handlers, tags crash reports with the user, and starts location
        // updates if permission is already granted.
        [Obsolete]
        protected override void OnCreate(Bundle bundle)
        {
            // Runs the base setup before any FindViewById below, since every view lookup in this
            // method expects the layout to be in place.
            OnCreate(bundle, null);
            // AdjustPan moves the window so a focused field stays visible, instead of resizing the
            // layout when the keyboard opens.
            Window.SetSoftInputMode(SoftInput.AdjustPan);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);   //Agregado para que pantalla esté activa
            FuncionesGenerales = new FuncionesGenerales();

            (Application.Context as ZalvazoApp).IniciarMonitoreoConectividad();
            // Both libraries need the current activity: CrossCurrentActivity for plugins that look
            // it up, and Xamarin.Essentials.Platform.Init before any Essentials API or the
            // permission forwarding in OnRequestPermissionsResult.
            CrossCurrentActivity.Current.Activity = this;
            Xamarin.Essentials.Platform.Init(this, bundle);

            Intent intent = Intent;
            global::Android.Net.Uri data = intent.Data;
            // Read here, before InitFragments runs further down, because InitFragments decides its
            // path from this value.
            datosExtra = Intent.GetStringExtra("JSON");


            #region Iniciando servicios de Solnetra 

            // Initializes the push and platform modules before RegistrarDispositivo or any tag
            // sending can use PushNotificationsManager.
            SolnetraInitializer.Init(this);
            AndroidPlatformModule.Init(this);
            PushManager.Instance = PushManager.Instance;

            #endregion

            var administradorUsuarios = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance;
            // Every new creation of this activity starts outside the affiliation process.
            administradorUsuarios.EsProcesoAfiliacion = false;


            string action = intent.Action;

            // toolbar is a base-class field; it is set as the support action bar before the home
            // button is enabled, because SupportActionBar is only available after
            // SetSupportActionBar.
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetLogo(Resource.Mipmap.icon);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            img_photo = FindViewById<CircleImageView>(Resource.Id.img_navdrawer_header_photo);

            lblNombre = FindViewById<TextView>(Resource.Id.lblNombre);
            lblSesion = FindViewById<TextView>(Resource.Id.lblSesion);
            lblFooter = FindViewById<TextView>(Resource.Id.lblFooter);
            lblNumero = FindViewById<TextView>(Resource.Id.lblNumero);
            lblNivel = FindViewById<TextView>(Resource.Id.lblNivel);
            lblPreferenciaEnvio = FindViewById<TextView>(Resource.Id.lblPreferenciaEnvio);
            imgUdn = FindViewById<ImageView>(Resource.Id.imgUdn);

            // A data URI means the activity was opened by a link or a notification; otherwise this
            // is a normal start or a recreation.
            if (data != null)
            {
                Android.Util.Log.Verbose("Valor del intent, ActividadBase: ", data.ToString());

                if (data != null)
                {
                    // VIEW intents, such as those matching the filter on the class, open the
                    // linked screen; any other action only shows the URI in a toast.
                    if (action == Android.Content.Intent.ActionView)
                    {
                        AbrirFragmentDeNotificacion(data);
                    }
                    else
                    {
                        Toast.MakeText(this, "Mensaje notificacion: " + data, ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                // Registers this instance for code that reaches the activity through
                // ZalvazoApp.ActividadActual, and as the drawer's navigation listener. This
                // happens only on the path without a data URI.
                ZalvazoApp.ActividadActual = this;
                run = true;
                Listener = this;

                SetActionBarTitle("Inicio");

                // A non-null bundle means the activity is being recreated: header labels come back
                // from the saved state, and the start screen is rebuilt only when the saved tag is
                // exactly empty. A null tag does not equal string.Empty, so in that case the
                // restored fragments are left to the FragmentManager.
                if (bundle != null)
                {
                    fragment_tag = bundle.GetString("Fragment");

                    if (fragment_tag == string.Empty)
                    {
                        InitFragments();
                    }

                    lblNombre.Text = bundle.GetString("NombreUsuario");
                    lblNumero.Text = bundle.GetString("NumeroUsuario");
                    lblNivel.Text = bundle.GetString("Nivel");
                }
                else//Inicializado la primera vez
                { InitFragments(); }

            }

            // Tapping the session label toggles sign-in or sign-out and closes the drawer in the
            // same gesture.
            lblSesion.Click += delegate { ToggleSession(); drawerLayout.CloseDrawer((int)GravityFlags.Start); };
            // The header click handlers are attached only if the name label is visible when the
            // activity is created.
            if (lblNombre.Visibility == ViewStates.Visible)
            {
                // A tap on the photo shows the spinner. Without client data it opens sign-in; with
                // data it refreshes the header without waiting for it, opens the personal data
                // screen as the root and closes the drawer and its expanded groups. The spinner is
                // reached through ZalvazoApp.ActividadActual, so it appears on whichever activity
                // is registered.
                img_photo.Click += async delegate
                {
                    try
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                        if (AdministradorUsuarios.Instance.UsuarioActual.Datos == null)
                        {
                            ToggleSession();
                        }
                        else
                        {
                            ObtenerUDNSAsync();
                            MostrarConsultas(TipoConsulta.DatosPersonales);
                            drawerLayout.CloseDrawer((int)GravityFlags.Start);
                            MenuAdapter.CloseAll();
                        }

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }
                };

                // Same behaviour as the photo tap, so either the name or the photo leads to
                // personal data or to sign-in.
                lblNombre.Click += async delegate
                {
                    try
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                        if (AdministradorUsuarios.Instance.UsuarioActual.Datos == null)
                        {
                            ToggleSession();
                        }
                        else
                        {
                            ObtenerUDNSAsync();
                            MostrarConsultas(TipoConsulta.DatosPersonales);
                            drawerLayout.CloseDrawer((int)GravityFlags.Start);
                            MenuAdapter.CloseAll();
                        }

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }
                };

                // The delivery preference label and the udn image both open
                // FragmentActualizarMetodoEntrega as a dialog tagged "dialog".
                lblPreferenciaEnvio.Click += delegate
                {
                    FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    FragmentTransaction t = ft.BeginTransaction();
                    FragmentActualizarMetodoEntrega dialogoNotificacion = new FragmentActualizarMetodoEntrega();
                    dialogoNotificacion.Show(t, "dialog");
                };

                imgUdn.Click += delegate
                {
                    FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    FragmentTransaction t = ft.BeginTransaction();
                    FragmentActualizarMetodoEntrega dialogoNotificacion = new FragmentActualizarMetodoEntrega();
                    dialogoNotificacion.Show(t, "dialog");
                };

            }

            // A URI left in Shortcuts_notification is routed once here;
            // AbrirFragmentDeNotificacion clears it at the end, so it is not handled twice.
            if (ZalvazoApp.Shortcuts_notification != null)
                AbrirFragmentDeNotificacion(ZalvazoApp.Shortcuts_notification);

            // Must exist before MenuItemPressed or ObtenerUDNSAsync log events or user properties.
            mFirebaseAnalitics = FirebaseAnalytics.GetInstance(this);

            NorvaTor.Core.Datos.Usuario usuarioFirebase = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance.UsuarioActual;
            // Crash reports carry the client key when a user object exists and fixed placeholder
            // values otherwise.
            Crashlytics.SetUserIdentifier(usuarioFirebase != null ? usuarioFirebase.ClaveCliente : "zalvazo@fabric.io");
            Crashlytics.SetUserName(usuarioFirebase != null ? usuarioFirebase?.Datos?.DatosCliente?.Nombre ?? " " + usuarioFirebase.Datos?.DatosCliente?.ApellidoPaterno : "TestUser");

            // Builds the location request: balanced power, updates about every 30 s, never faster
            // than every 10 s, and batches delivered at least every 60 s.
            fusedLocationProvider = LocationServices.GetFusedLocationProviderClient(this);
            locationRequest = new LocationRequest();
            locationRequest.SetInterval(30000); // Intervalo de actualizaciÃ³n en milisegundos
            locationRequest.SetFastestInterval(10000); // Intervalo mÃ­nimo de actualizaciÃ³n en milisegundos
            locationRequest.SetPriority(LocationRequest.PriorityBalancedPowerAccuracy); // Prioridad de precisión balanceada
            locationRequest.SetMaxWaitTime(60000); // Tiempo mÃ¡ximo de espera para obtener una actualizaciÃ³n en milisegundos
            locationCallback = new LocationCallback();
            // MyLocationCallback receives this activity and handles the updates; the same instance
            // is passed to every later RequestLocationUpdates, and the fused client treats a
            // repeated request with the same callback as a replacement.
            locationCallback = new MyLocationCallback(this);
            // Starts updates here only if fine location is already granted; otherwise OnResume
            // asks for it. A null looper delivers the callbacks on the calling thread's looper.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
                fusedLocationProvider.RequestLocationUpdates(locationRequest, locationCallback, null);
        }

        // Restores the saved screen tag. Any exception while restoring relaunches SplashActivity
        // with ClearTop, SingleTop and NewTask, restarting the app flow from the splash screen.
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {

            try
            {
                base.OnRestoreInstanceState(savedInstanceState);

                fragment_tag = savedInstanceState.GetString("Fragment");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var intento = new Intent(this, typeof(SplashActivity));
                intento.AddFlags(ActivityFlags.ClearTop);
                intento.AddFlags(ActivityFlags.SingleTop);
                intento.AddFlags(ActivityFlags.NewTask);
                this.StartActivity(intento);
            }
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();

            // Forces a full garbage collection whenever the system reports low memory.
            GC.Collect();
        }

        // Registers this activity as current and resumed before the base call. Because the method
        // is async void, the lifecycle goes on while its awaits are pending. In order, it saves
        // the bag, loads the bag for the current udn, fetches the client configuration when a user
        // exists, refreshes the header without waiting, and returns home if irAInicio is set. It
        // then starts location updates on the main looper, or asks for permission once if it has
        // not been denied before; the answer arrives in OnRequestPermissionsResult.
        protected override async void OnResume()
        {
            ZalvazoApp.ActividadActual = this;
            ZalvazoApp.ActivityResumed();

            base.OnResume();

            string fragment_actual = fragment_tag;

            // Saves the current bag first and only then loads the bag for the current udn; both
            // are awaited in that order.
            await AdministradorBolsa.Instance.GuardarBolsaCompras();
            await AdministradorBolsa.Instance.ObtenerBolsaUdn();

            // Reconsultar la configuraciÃ³n del cliente
            if (AdministradorUsuarios.Instance != null && AdministradorUsuarios.Instance.UsuarioActual != null)
            {
                // Fetches this client's configuration again on every resume, so changes made
                // elsewhere are picked up.
                await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente);
            }

            // Not awaited: the header refresh runs alongside the rest of OnResume and catches its
            // own exceptions.
            ObtenerUDNSAsync();

            if (irAInicio)
            {
                ClearBackStack();
                MostrarBanners();
            }

            Android.Util.Log.Info("Guardado bolsa compra", "Productos OnResume: " +
                AdministradorBolsa.Instance.ProductosBolsa.Count.ToString());

            // Check location permissions
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                // Request location updates for close to real-time data after the app is resumed (e.g. by clicking a notification)
                fusedLocationProvider.RequestLocationUpdates(locationRequest, locationCallback, Android.OS.Looper.MainLooper);

            }
            else if (!permisoUbicacionDenegado)
            {
                // Request dangerous permission for Android versions >= 6.0
                RequestPermissions(new string[] { Android.Manifest.Permission.AccessFineLocation }, RequestLocationPermissionRequestCode);
            }
        }

        // Marks this activity as current again, raises LimpiarCacheBanners and removes the login
        // image from the image caches so it is downloaded again next time.
        protected override void OnStart()
        {
            base.OnStart();
            string fragment_actual = fragment_tag;
            ZalvazoApp.ActividadActual = this;

            System.Console.WriteLine("=========ONSTART CATALOGO ACTIVITY ==========");

            LimpiarCacheBanners = true;

            LimpiarImagenCacheLogin();

        }

        // Marks the app as paused. For a signed-in user it requests the price zone for the current
        // udn without waiting; OnStop returns before the continuation runs.
        protected override void OnStop()
        {
            base.OnStop();
            ZalvazoApp.ActivityPaused();

            try
            {

                AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

                if (administrador.Autenticado)
                {
                    (Application.Context as ZalvazoApp)?.ConsultarZonaDePreciosPorUDN(administrador.UsuarioActual.UdnCliente, administrador.UsuarioActual.ClaveCliente, administrador.UsuarioActual.Datos.DatosCliente.Email)
                        .ContinueWith(resultado =>
                        {
                            string zonaPrecios = resultado.Result;
                            // Only a non-empty answer replaces the current price zone, and it is
                            // stored trimmed; a null or empty answer keeps the previous value.
                            if (!string.IsNullOrEmpty(zonaPrecios))
                            {                              
                                AdministradorComun.Instance.ZonaPreciosActual = zonaPrecios.Trim();
                            }
                        });
                }


                fragment_tag = fragment_tag;

                Android.Util.Log.Info("Guardado bolsa compra", "Productos: OnStop " +
                  AdministradorBolsa.Instance.ProductosBolsa.Count.ToString());
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("Error ", ex.Message);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            ZalvazoApp.ActivityPaused();

            try
            {

                // Drops the cached catalog list on every pause.
                AdministradorProductos.Instance.ListaCatalogosConsultados = null;

                fragment_tag = fragment_tag;

                Android.Util.Log.Info("Guardado bolsa compra", "Productos: OnPause " +
                  AdministradorBolsa.Instance.ProductosBolsa.Count.ToString());

            }
            catch(Exception ex)
            {
                Android.Util.Log.Error("Error ",  ex.Message);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Keeps the menu so ContarProducto can reach the bag badge later.
            this.menu = menu;
            return base.OnCreateOptionsMenu(menu);
        }

        // Handles the toolbar home button. Checked in this order: an order-state screen asks to
        // cancel the order, the card payment screen asks to cancel the payment, and the payment
        // confirmation screen returns home. Each of these returns false without the base handling.
        // Otherwise the selected product's size or similar selection is restored from the current
        // order before the base handles the tap.
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool result = false;

            if (item.ItemId == Android.Resource.Id.Home)
            {
                var productoSimilar = SupportFragmentManager.FindFragmentByTag("FragmentProductoSimilar");
                var fragmentEstadosPedidos = SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos");
                var fragmentEstadosPedidos2 = SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos2");


                // Matches when exactly one of the two order-state tags is found and that one is
                // visible. Example: FragmentEstadosPedidos visible and FragmentEstadosPedidos2 not
                // found leads to the cancel dialog; when both are found, neither side matches and
                // the check further down decides.
                if ((fragmentEstadosPedidos == null && fragmentEstadosPedidos2?.IsVisible == true) || (fragmentEstadosPedidos?.IsVisible == true && fragmentEstadosPedidos2 == null))
                {
                    ConfirmarCancelarBolsa();
                    return false;

                }

                if ((fragmentEstadosPedidos == null && fragmentEstadosPedidos2?.IsVisible == true) || (fragmentEstadosPedidos?.IsVisible == true && fragmentEstadosPedidos2 == null))
                {
                    ConfirmarCancelarBolsa();
                    return false;

                }

                // Covers the case where both order-state fragments exist: FragmentEstadosPedidos
                // visible and FragmentEstadosPedidos2 added but hidden. A missing
                // FragmentEstadosPedidos2 gives null, which is not equal to false.
                if ((fragmentEstadosPedidos?.IsVisible == true && fragmentEstadosPedidos2?.IsVisible == false) || (fragmentEstadosPedidos2?.IsVisible == false && fragmentEstadosPedidos?.IsVisible == true))
                {
                    ConfirmarCancelarBolsa();
                    return false;
                }

                // The visible card payment screen asks before leaving; the confirm button of that
                // dialog returns to the banners.
                var pagoProductot = SupportFragmentManager.FindFragmentByTag(PagoTarjetaFragment.TAG);
                if (pagoProductot != null && pagoProductot?.IsVisible == true)
                {
                    cancelarPagoProducto();
                    return false;
                }


                // From the visible payment confirmation screen, home goes straight back to the
                // banners with no dialog; ejecutarFragmentBackStack is cleared first.
                var fragmentConfirmarPago = SupportFragmentManager.FindFragmentByTag(FragmentConfirmarPago.TAG);
                if (fragmentConfirmarPago != null && fragmentConfirmarPago?.IsVisible == true)
                {
                    AdministradorPedidos.Instance.ejecutarFragmentBackStack = false;
                    PopAll();
                    return false;
                }

                //Validaciones para regresar a la página anterior

                //preguntar hacia atras
                if (AdministradorPedidos.Instance.PedidoActual != null && ZalvazoApp.ProductoSeleccionado != null)
                {
                    //validamos si el producto tiene un similar
                    ItemProductoPedido? tieneSimilar = null;

                    // Finds the order's similar entry that belongs to the selected product. A size
                    // match needs the same Indice, IndiceBase equal to the product's
                    // IndicePadreBase, TallaId equal to ClaveTalla, and the same ClaveProducto and
                    // ClaveContacto. A similar-product match needs the same Indice and IndiceBase,
                    // the same ClaveContacto, and ClaveProductoBase equal to the product's
                    // ClaveProducto. Later matches overwrite earlier ones, so the last matching
                    // entry in the list wins.
                    AdministradorPedidos.Instance.PedidoActual.Similares.ForEach(obj =>
                    {
                        //Busca en talla sugerida
                        if (ZalvazoApp.ProductoSeleccionado?.TallasSugeridas != null)
                        {
                            foreach (TallasDisponiblesDto talla in ZalvazoApp.ProductoSeleccionado?.TallasSugeridas)
                            {
                                if (obj.Indice == talla.Indice && obj.IndiceBase == ZalvazoApp.ProductoSeleccionado?.IndicePadreBase && talla.TallaId == obj.ClaveTalla)
                                {
                                    if (obj.ClaveProducto == ZalvazoApp.ProductoSeleccionado?.ClaveProducto)
                                    {
                                        if (obj.ClaveContacto == ZalvazoApp.ProductoSeleccionado?.ClaveContacto)
                                        {
                                            if (talla.Indice == obj.Indice)
                                            {
                                                tieneSimilar = obj;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //Busca en productos similares
                        if (ZalvazoApp.ProductoSeleccionado?.ProductosSimilares != null)
                        {
                            foreach (ItemProductoPedido similares in ZalvazoApp.ProductoSeleccionado?.ProductosSimilares)
                            {
                                if (obj.Indice == similares.Indice && obj.IndiceBase == ZalvazoApp.ProductoSeleccionado?.IndicePadreBase)
                                {
                                    if (obj.ClaveContacto == ZalvazoApp.ProductoSeleccionado?.ClaveContacto)
                                    {
                                        if (obj.ClaveProductoBase == ZalvazoApp.ProductoSeleccionado?.ClaveProducto)
                                        {
                                            tieneSimilar = obj;
                                        }
                                    }
                                }
                            }
                        }
                    });

                    // A size entry marks the matching suggested size as selected and clears the
                    // selected and last-selected flags on every similar product.
                    if (tieneSimilar?.TipoProducto == EnumTipoProducto.TIPO_PRODUCTO_TALLA)
                    {
                        var tallaSimilar = ZalvazoApp.ProductoSeleccionado?.TallasSugeridas?.Where(x => x.TallaId == tieneSimilar?.ClaveTalla).FirstOrDefault();
                        tallaSimilar.TallaSeleccionada = true;
                        ZalvazoApp.ProductoSeleccionado?.ProductosSimilares?.ForEach(x =>
                        {
                            x.UltimoSeleccionado = false;
                            x.Seleccionado = false;
                        });


                    }

                    // A similar-product entry marks that product as selected and last-selected and
                    // clears every suggested size. Either way, the product's flags end up agreeing
                    // with what the order recorded for it.
                    if (tieneSimilar?.TipoProducto == EnumTipoProducto.TIPO_PRODUCTO_SIMILAR)
                    {
                        var productoSimilarSeleccionado = ZalvazoApp.ProductoSeleccionado?.ProductosSimilares?.Where(x => x.ClaveProducto == tieneSimilar?.ClaveProducto).FirstOrDefault();
                        productoSimilarSeleccionado.UltimoSeleccionado = true;
                        productoSimilarSeleccionado.Seleccionado = true;


                        ZalvazoApp.ProductoSeleccionado?.TallasSugeridas?.ForEach(x =>
                        {
                            x.TallaSeleccionada = false;
                        });
                    }
                }
            }

            // Reached for items other than home and for home when no screen intercepted it, after
            // any selection has been restored.
            return base.OnOptionsItemSelected(item);
        }

        // Handles the hardware Back key with the same checks as the toolbar home button, but with
        // a single order-state test. The intercepting branches return false without calling the
        // base.
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (e.KeyCode == Keycode.Back)
            {
                var fragmentEstadosPedidos = SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos");
                var fragmentEstadosPedidos2 = SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos2");
                var productoSimilar = SupportFragmentManager.FindFragmentByTag("FragmentProductoSimilar");

                // Matches when exactly one of the two order-state tags is found and that one is
                // visible; the cancel dialog then asks before anything is popped.
                if ((fragmentEstadosPedidos == null && fragmentEstadosPedidos2?.IsVisible == true) || (fragmentEstadosPedidos?.IsVisible == true && fragmentEstadosPedidos2 == null))
                {
                    ConfirmarCancelarBolsa();
                    return false;

                }

                // The visible card payment screen gets the cancel-payment dialog instead of a back
                // navigation.
                var fragmentPagarPedido = SupportFragmentManager.FindFragmentByTag(PagoTarjetaFragment.TAG);
                if (fragmentPagarPedido != null && fragmentPagarPedido?.IsVisible == true)
                {
                    cancelarPagoProducto();
                    return false;
                }

                // The payment confirmation screen goes straight back to the banners, with
                // ejecutarFragmentBackStack cleared first.
                var fragmentConfirmarPago = SupportFragmentManager.FindFragmentByTag(FragmentConfirmarPago.TAG);
                if (fragmentConfirmarPago != null && fragmentConfirmarPago?.IsVisible == true)
                {
                    AdministradorPedidos.Instance.ejecutarFragmentBackStack = false;
                    PopAll();
                    return false;
                }

                //Validaciones para regresar a la página anterior

                //preguntar hacia atras
                if (AdministradorPedidos.Instance.PedidoActual != null && ZalvazoApp.ProductoSeleccionado != null)
                {
                    //validamos si el producto tiene un similar
                    ItemProductoPedido? tieneSimilar = null;

                    // Same matching rules as in OnOptionsItemSelected: the last entry in Similares
                    // that fits the selected product by size or by similar product wins.
                    AdministradorPedidos.Instance.PedidoActual.Similares.ForEach(obj =>
                    {
                        //Validar en talla
                        if (ZalvazoApp.ProductoSeleccionado?.TallasSugeridas != null)
                        {
                            foreach (TallasDisponiblesDto talla in ZalvazoApp.ProductoSeleccionado?.TallasSugeridas)
                            {
                                if (obj.Indice == talla.Indice && obj.IndiceBase == ZalvazoApp.ProductoSeleccionado?.IndicePadreBase && talla.TallaId == obj.ClaveTalla)
                                {
                                    if (obj.ClaveProducto == ZalvazoApp.ProductoSeleccionado?.ClaveProducto)
                                    {
                                        if (obj.ClaveContacto == ZalvazoApp.ProductoSeleccionado?.ClaveContacto)
                                        {
                                            if (talla.Indice == obj.Indice)
                                            {
                                                tieneSimilar = obj;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //Validar en similares 
                        if (ZalvazoApp.ProductoSeleccionado?.ProductosSimilares != null)
                        {
                            foreach (ItemProductoPedido similares in ZalvazoApp.ProductoSeleccionado?.ProductosSimilares)
                            {
                                if (obj.Indice == similares.Indice && obj.IndiceBase == ZalvazoApp.ProductoSeleccionado?.IndicePadreBase)
                                {
                                    if (obj.ClaveContacto == ZalvazoApp.ProductoSeleccionado?.ClaveContacto)
                                    {
                                        if (obj.ClaveProductoBase == ZalvazoApp.ProductoSeleccionado?.ClaveProducto)
                                        {
                                            tieneSimilar = obj;
                                        }
                                    }
                                }
                            }
                        }
                    });

                    // A size entry selects that size and clears the selected and last-selected
                    // flags of every similar product.
                    if (tieneSimilar?.TipoProducto == EnumTipoProducto.TIPO_PRODUCTO_TALLA)
                    {
                        var tallaSimilar = ZalvazoApp.ProductoSeleccionado?.TallasSugeridas?.Where(x => x.TallaId == tieneSimilar?.ClaveTalla).FirstOrDefault();
                        tallaSimilar.TallaSeleccionada = true;
                        ZalvazoApp.ProductoSeleccionado?.ProductosSimilares?.ForEach(x =>
                        {
                            x.UltimoSeleccionado = false;
                            x.Seleccionado = false;
                        });


                    }

                    // A similar-product entry selects that product and clears every suggested
                    // size.
                    if (tieneSimilar?.TipoProducto == EnumTipoProducto.TIPO_PRODUCTO_SIMILAR)
                    {
                        var productoSimilarSeleccionado = ZalvazoApp.ProductoSeleccionado?.ProductosSimilares?.Where(x => x.ClaveProducto == tieneSimilar?.ClaveProducto).FirstOrDefault();
                        productoSimilarSeleccionado.UltimoSeleccionado = true;
                        productoSimilarSeleccionado.Seleccionado = true;


                        ZalvazoApp.ProductoSeleccionado?.TallasSugeridas?.ForEach(x =>
                        {
                            x.TallaSeleccionada = false;
                        });
                    }
                }
            }

            // The base handles the key after any selection has been restored.
            return base.OnKeyDown(keyCode, e);

        }

        protected override void OnDestroy()
        {
            // Base teardown runs first, then a pending subcategory deletion is cancelled if its
            // token exists and has not already been cancelled.
            base.OnDestroy();

            if (AdministradorProductos.Instance.TokenCancelacionBorrarSubCategorias != null && !AdministradorProductos.Instance.TokenCancelacionBorrarSubCategorias.IsCancellationRequested)
                AdministradorProductos.Instance.TokenCancelacionBorrarSubCategorias.Cancel();

            Android.Util.Log.Info("Guardado bolsa compra", "Productos: OnDestroy " +
                  AdministradorBolsa.Instance.ProductosBolsa.Count.ToString());
        }

        // Request codes 3, 4 and 5 go to the handler held by the app object; all codes then go
        // through the switch below.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 3 || requestCode == 4 || requestCode == 5)
            {
                actionPayPaResult = ZalvazoApp.actionPayPaResult;
                actionPayPaResult?.Invoke(requestCode, resultCode, data);
            }

            switch (requestCode)
            {
                case PRODUCT_DETAIL_REQUEST:
                    if (resultCode == Result.Ok)
                    {
                        var clientId = data.GetStringExtra(LOOK_ZALVAZO_ID);

                    }
                    break;
                case SELECT_PICTURE:
                    // The picked image is passed on to the open contact dialog found by its TAG;
                    // if that dialog is gone, nothing happens.
                    var dialogAgregarContactofragment = SupportFragmentManager.FindFragmentByTag(DialogAgregarContacto.TAG);

                    dialogAgregarContactofragment?.OnActivityResult(requestCode, (int)resultCode, data);
                    break;
            }
        }

        // Back navigation used by OnBackPressed when the web view is involved. With an empty back
        // stack it sends the task to the background if the banners screen is present, or shows the
        // banners otherwise. It then always attempts an immediate pop, which does nothing when the
        // stack is empty.
        public void PresionarBack()
        {
            try
            {
                DateTime oldDate = DateTime.Now;

                if (SupportFragmentManager.BackStackEntryCount <= 0)
                {
                    var fragment = SupportFragmentManager.FindFragmentByTag("MainBannersFragment");

                    if (fragment != null)
                    {
                        // Moves the whole task to the background instead of finishing, so the
                        // activity and its state stay alive.
                        MoveTaskToBack(true);
                    }
                    else
                    {
                        MostrarBanners();
                    }
                }

                // Runs even after the empty-stack branch; PopBackStackImmediate returns false and
                // pops nothing when no entry exists.
                SupportFragmentManager.PopBackStackImmediate();
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en PresionarBack: " + ex.Message);
            }
        }

        // A found web view fragment takes priority. If it is neither visible nor added, plain back
        // navigation runs. If the catalog list is not visible, RetrocederWebView lets the web view
        // step back through its own history. Otherwise plain back navigation runs. The base is
        // never called, so Back never finishes this activity.
        public override void OnBackPressed()
        {
            var webViewFragment = SupportFragmentManager.FindFragmentByTag("FragmentWebViewTablet");
            if (webViewFragment != null)
            {
                if (!webViewFragment.IsVisible && !webViewFragment.IsAdded)
                {
                    PresionarBack();
                    return;
                }

                if (!FragmentListaCatalogos.ListaCatalogosVisible)
                {
                    RetrocederWebView?.Invoke();
                    return;
                }

                PresionarBack();
                return;
            }

            try
            {
                DateTime oldDate = DateTime.Now;

                // Without a web view: with an empty stack, the app goes to the background from the
                // banners screen, the affiliation flow steps back through its own views, and any
                // other root screen stays. With entries on the stack, the top one is popped at
                // once.
                if (SupportFragmentManager.BackStackEntryCount <= 0)
                {
                    var fragment = SupportFragmentManager.FindFragmentByTag("MainBannersFragment");

                    if (fragment != null)
                    {
                        MoveTaskToBack(true);
                    }
                    else
                    {
                        var fragmentAfiliacion = SupportFragmentManager.FindFragmentByTag("FragmentAfiliacionPrincipal");

                        if (fragmentAfiliacion != null)
                        {
                            if (fragmentAfiliacion.Tag == "FragmentAfiliacionPrincipal")
                            {
                                // The affiliation flow is handled by its own RegresarVista, which
                                // moves back within that fragment instead of popping it.
                                var afiliacion = (Afiliacion.Contenedores.FragmentAfiliacionPrincipal)fragmentAfiliacion;

                                afiliacion.RegresarVista();
                            }
                        }
                    }
                }
                else
                {
                    SupportFragmentManager.PopBackStackImmediate();
                }

            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en PresionarBack: " + ex.Message);
            }


        }


        // Builds the start screen: the back stack is cleared and the banners are shown. Without
        // the JSON extra it either checks the app version in the background or offers the rating
        // prompt; with it, it shows an alert built from the extra.
        public void InitFragments()
        {
            string fragment_actual = fragment_tag;

            ClearBackStack();

            MostrarBanners();

            if (datosExtra == null || string.IsNullOrEmpty(datosExtra))
            {
                // The "ValidarVersion" parameter must be text that bool.Parse accepts, "true" or
                // "false" in any letter case; anything else throws out of this method.
                bool validarVersion = bool.Parse(AdministradorComun.Instance.ObtenerValorDeParametros("ValidarVersion"));

                if (validarVersion)
                {
                    // The version check runs on a worker thread; CheckVersion posts its dialogs
                    // back to the UI thread.
                    Task.Run(() =>
                    {
                       
                        CheckVersion(this);
                    });
                }
                else
                {
                    MostrarDialogoCalificar();
                }
            }

            // The extra is parsed with org.json. "header" is optional and falls back to a fixed
            // title; the "title" value becomes the dialog body, and the whole object goes to
            // AlertaDialogo, which reads the link from its "u" key.
            if (datosExtra != null && !string.IsNullOrEmpty(datosExtra))
            {
                //super JSON
                Org.Json.JSONObject datosJson = new Org.Json.JSONObject(datosExtra);

                Android.Util.Log.Verbose("Valor de JSON ActividadBase: ", datosJson.ToString());
                if (datosJson != null)
                {
                    string title;

                    try
                    {
                        title = datosJson.Get("header").ToString();
                    }
                    catch
                    {
                        title = "Zalvazo";
                    }

                    AlertaDialogo(title,
                                    datosJson.Get("title").ToString(), this, datosJson);
                }
            }
        }

        // Saves the current screen tag and the header labels. OnCreate reads back "Fragment",
        // "NombreUsuario", "NumeroUsuario" and "Nivel".
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("Fragment", fragment_tag);


            outState.PutString("NombreUsuario", lblNombre.Text.ToString());
            outState.PutString("NumeroUsuario", lblNumero.Text.ToString());
            outState.PutString("NombreUdn", lblNombre.Text.ToString());
            outState.PutString("Nivel", lblNivel.Text.ToString());
            outState.PutString("UdnActual", UdnActualNumero);
            // listaUdns is written with the type and reference metadata of serializationSettings;
            // a null list is written as the text "null".
            outState.PutString("ListaSuc", JsonConvert.SerializeObject(listaUdns, serializationSettings));
        }

        // Forwards the result to Xamarin.Essentials and Plugin.Permissions so their pending
        // permission requests complete, then calls the base and handles this class's own location
        // request.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == RequestLocationPermissionRequestCode)
            {
                // An empty grantResults array, which Android sends for an interrupted request,
                // counts as a denial, the same as an explicit refusal.
                if (grantResults.Length != 0 && grantResults[0] == Permission.Granted)
                {
                    fusedLocationProvider.RequestLocationUpdates(locationRequest, locationCallback, Android.OS.Looper.MainLooper);
                    return;
                }

                // Marks the denial so that OnResume does not ask again while this activity
                // instance lives.
                permisoUbicacionDenegado = true;
                Toast.MakeText(this, "Location permission denied", ToastLength.Long).Show();
            }
        }


        // Async void: downloads the promotions document for the current numeric country, for
        // example "Promociones_2" for country 2, and filters it. If any promotions remain, it
        // shows FragmentPromociones without a back stack entry; a missing document or an empty
        // filtered list shows the same error dialog.
        public async void MostrarPromociones()
        {
            var promocionesModelo = await AdministradorComun.Instance.ValidarDescargaGZ<DocumentoPromociones>($"Promociones_{NorvaTor.Core.Negocio.AdministradorComun.Instance.PaisActualNumerico}", 1, true);

            if (promocionesModelo != null)
            {
                List<PromocionalDto> promociones = promocionesModelo?.Promociones;

                promociones = AdministradorComun.Instance.ObtenerPromocionesFiltradas(promociones);

                // A null filtered list also fails this check, because null > 0 is false for a
                // nullable count.
                if (promociones?.Count > 0)
                {
                    FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                    fragment = new FragmentPromociones();

                    trans.Replace(Resource.Id.container, fragment);
                    // CommitAllowingStateLoss lets this run after the state has been saved, since
                    // the method resumes after an await; the transaction is then lost if the
                    // activity is recreated.
                    trans.CommitAllowingStateLoss();
                    fragment_tag = FragmentPromociones.TAG;
                }
                else
                {
                    string tituloDialogo = this.Resources.GetString(Resource.String.errorCargaPromocionesTitulo);
                    string mensajeDialogo = this.Resources.GetString(Resource.String.errorCargaPromocionesMensaje);

                    MostrarDialogoSoloAceptar(tituloDialogo, mensajeDialogo);
                }
            }
            else
            {
                string tituloDialogo = this.Resources.GetString(Resource.String.errorCargaPromocionesTitulo);
                string mensajeDialogo = this.Resources.GetString(Resource.String.errorCargaPromocionesMensaje);
                MostrarDialogoSoloAceptar(tituloDialogo, mensajeDialogo);
            }



        }

        // Replaces the container with reminders. With no back stack entry, Back from here follows
        // the activity's root-screen rules.
        public void MostrarRecordatorios()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            fragment = new FragmentListaRecordatorios();

            trans.Replace(Resource.Id.container, fragment);
            trans.CommitAllowingStateLoss();
            fragment_tag = FragmentListaRecordatorios.TAG;
        }

        // Signed-in users get the price checker as a root screen. Everyone else gets the login
        // screen pushed onto the back stack with a slide animation, so Back returns to where they
        // were. MostrarPremia, NavegarABeneficios, NavegarADescuentos, NavegarAMembresia,
        // MostrarBolsaCompras and MostrarListaNotificaciones follow the same pattern.
        public void MostrarVerificador()
        {
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                fragment = new FragmentVerificador();

                trans.Replace(Resource.Id.container, fragment);
                trans.CommitAllowingStateLoss();
                fragment_tag = "FragmentVerificador";
            }
            else
            {
                fragment = new FragmentLogin();

                // The login transaction goes through the manager of ZalvazoApp.ActividadActual, so
                // it lands in whichever activity is registered as current.
                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        //Premia
        public void MostrarPremia()
        {

            // Premia is shown only to a signed-in user; other users are sent to the login screen
            // with a back stack entry.
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                fragment = new FragmentPremia();

                trans.Replace(Resource.Id.container, fragment);
                trans.CommitAllowingStateLoss();
                fragment_tag = "FragmenPremia";
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        //Beneficios
        public void NavegarABeneficios()
        {
            // Records the same fragment_tag value as MostrarPremia.
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                fragment = new BeneficiosFragment();

                trans.Replace(Resource.Id.container, fragment);
                trans.CommitAllowingStateLoss();
                fragment_tag = "FragmenPremia";
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        //Descuentos
        public void NavegarADescuentos()
        {
            // Discounts follow the same sign-in rule: a root replace for a signed-in user, or
            // login on the back stack.
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                fragment = new DescuentosFragment();

                trans.Replace(Resource.Id.container, fragment);
                trans.CommitAllowingStateLoss();
                fragment_tag = "DescuentosFragment";
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        //Mi Membresia
        public void NavegarAMembresia()
        {
            // Membership follows the same sign-in rule as the other sections of this menu group.
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                fragment = new MiMembresia();

                trans.Replace(Resource.Id.container, fragment);
                trans.CommitAllowingStateLoss();
                fragment_tag = "MiMembresia";
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        // Pushes the similar-product screen with a back stack entry. The spinner is turned on here
        // and left for later code to turn off.
        public void MostrarProductoSimilar(ItemProductoPedido item)
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            fragment = new FragmentProductoSimilar(item);
            SetProgressVisibility(ViewStates.Visible);
            trans.Replace(Resource.Id.container, fragment);
            trans.AddToBackStack(null);
            trans.Commit();
            fragment_tag = "FragmentProductoSimilar";
        }

        // Opens a URL in FragmentWebView, pushed with enter, exit and pop animations. Its tag
        // "FragmentWebViewTablet" is what OnBackPressed looks for to decide how Back behaves.
        // esCatalogo and esIPaper are passed through to the fragment unchanged.
        public void MostrarWeb(string url, string tittle, bool esCatalogo = false, bool esIPaper = false)
        {
            ((Activity)ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            trans.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);
            fragment = new FragmentWebView(url, tittle, esCatalogo, esIPaper);
            trans.Replace(Resource.Id.container, fragment, "FragmentWebViewTablet");
            trans.AddToBackStack(null);
            trans.CommitAllowingStateLoss();
            fragment_tag = "FragmentWebViewTablet";
        }

        // For a signed-in user, asks before signing out; accepting awaits CerrarSesion(true),
        // which also shows the login screen. Otherwise it opens a login screen with no back stack
        // entry whose PostLogin rebuilds the drawer and opens personal data.
        public void ToggleSession()
        { //Inciar o cerrar sesiÃ³n

            AndroidX.AppCompat.App.AlertDialog.Builder builder1 = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            AndroidX.AppCompat.App.AlertDialog alert11 = builder1.Create();

            bool TodoBien = AdministradorUsuarios.Instance.Autenticado;

            if (TodoBien)
            {
                // Cerrar SesiÃ³n...
                string titulo = this.Resources.GetString(Resource.String.CerrarSesionTitulo);
                string mensajeDialogo = this.Resources.GetString(Resource.String.CerrarSesionMensaje);
                string cancelar = this.Resources.GetString(Resource.String.Cancelar);
                string aceptar = this.Resources.GetString(Resource.String.Aceptar);

                // The dialog handler is async, so the dialog closes before the sign-out completes.
                EventHandler<DialogClickEventArgs> eventoAceptar = async (object sender, DialogClickEventArgs e) =>
                {
                    await CerrarSesion(true);
                };

                EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                {

                };

                MostrarDialogoGenerico(titulo, mensajeDialogo, eventoAceptar, eventoCancelar, null, aceptar, cancelar, null);
            }
            else
            {
                fragment = new FragmentLogin(0, false);
                (fragment as FragmentLogin).PostLogin += delegate
                {
                    InitDrawerListView();
                    MostrarConsultas(TipoConsulta.DatosPersonales);
                };
                FragmentTransaction fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.container, fragment);
                fragmentTransaction.Commit();
            }
        }

        //Cerrar sesiÃ³n
        public async Task CerrarSesion(bool mostrarLogin)
        {

            // The login screen built here shows its sign-out state and, after a later sign-in,
            // rebuilds the drawer and opens personal data.
            fragment = new FragmentLogin(0, false)
            {
                ShowLogOut = true
            };

            // The bag is saved while the session is still active, before LogOut runs further down.
            await AdministradorBolsa.Instance.GuardarBolsaCompras();

            (fragment as FragmentLogin).PostLogin += delegate
            {

                string nombre = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre + " " + AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoPaterno + " " + AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoMaterno;

                InitDrawerListView();
                MostrarConsultas(TipoConsulta.DatosPersonales);
            };

            // The login screen replaces the container only when asked; the sign-out itself happens
            // either way.
            if (mostrarLogin)
            {
                FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.container, fragment);
                fragmentTransaction.Commit();
            }


            await LogOut();

            // Limpiar la lista de cuentas
            listaUdns = null;
            // The account list and udn number are cleared before the header refresh, which then
            // finds no user and shows the signed-out labels.
            UdnActualNumero = null;
            ObtenerUDNSAsync();

            CreateFlightShortcut();

            // After a sign-out, the login prompt is flagged to show again and the attempt counter
            // goes back to 3.
            AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
            preferencias.MostrarLoginFecha = true;
            preferencias.NumeroIntentos = 3;
        }

        // Clears the wish list, ends the session in the core layer, clears the stored udn
        // coordinates, name and number, and rebuilds the drawer for the signed-out state.
        public async Task LogOut()
        {
            AdministradorListaDeseos.Instance.ProductosListaDeseos = null;
            await AdministradorUsuarios.Instance.CerrarSesion();
            AppPreferences preferencias = new AppPreferences(this);
            preferencias.LatitudDNCliente = "";
            preferencias.LongitudUDNCliente = "";
            preferencias.NombreUdnActualUsuario = "";
            preferencias.NumeroUdnActualUsuario = "";
            this?.InitDrawerListView();
        }

        // Reads the connectivity flag kept by the core layer; nothing is awaited, so the task
        // completes synchronously. A toast tells the user when it is false.
        public async Task<bool> ValidateNetwork()
        {
            bool bExiste = NorvaTor.Core.Utilerias.ValidateConexionInternet.internet;

            if (!bExiste)
            {
                Toast.MakeText(Android.App.Application.Context, this.Resources.GetString(Resource.String.error_sin_conexion), ToastLength.Short).Show();
            }

            return bExiste;
        }

        public void MostrarBolsaCompras()
        {
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            // Signed-in users get the client list pushed with a slide animation and tagged
            // "FragmentListadeClientes"; others get the login screen.
            if (administrador.Autenticado)
            {
                fragment = new FragmentListadeClientes();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "FragmentListadeClientes");
                ft2.Commit();
                fragment_tag = "FragmentListadeClientes";
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }

        // The notification list is shown only to a signed-in user and is pushed onto the back
        // stack; others are sent to login.
        public void MostrarListaNotificaciones()
        {
            AdministradorUsuarios administrador = AdministradorUsuarios.Instance;

            if (administrador.Autenticado)
            {
                fragment = new FragmentListaNotificaciones();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "FragmentListadeClientes");
                ft2.Commit();
                fragment_tag = FragmentListaNotificaciones.TAG;
            }
            else
            {
                fragment = new FragmentLogin();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left);
                ft2.AddToBackStack(null);
                ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                ft2.Commit();
                fragment_tag = "LoginFragment";
            }
        }


        // Replaces the container with the wish list, without a back stack entry. Commit, unlike
        // CommitAllowingStateLoss, throws if called after the state has been saved.
        public void MostrarListaDeseos()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            fragment = new FragmentListaDeseos();
            SetProgressVisibility(ViewStates.Visible);
            trans.Replace(Resource.Id.container, fragment);
            trans.Commit();
            fragment_tag = FragmentListaDeseos.TAG;

        }

        // Personal data is a root screen, so the back stack is cleared first. Every other
        // consultation type comes from the FragmentsConsultas factory and is placed over the
        // current stack. The spinner is turned on here, and no tag is given to Replace.
        public void MostrarConsultas(TipoConsulta tipo)
        {
            SetProgressVisibility(ViewStates.Visible);

            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            if (tipo == TipoConsulta.DatosPersonales)
            {
                ClearBackStack();
                fragment = new FragmentDatosPersonales();
                fragment_tag = "FragmentDatosPersonales";
            }
            else
            {
                fragment = FragmentsConsultas.FragmentConsulta(tipo);
                fragment_tag = "FragmentsConsultas";
            }
            trans.Replace(Resource.Id.container, fragment);
            
            trans.CommitAllowingStateLoss();
        }

        public void MostrarBanners()
        {
            // Resets the remembered delivery choices of the last order, meaning pickup and ocurre
            // branches and addresses, and turns the order confirmation dialog back on, so the next
            // order starts from scratch.
            AdministradorPedidos.Instance.mostrarDialogoConfirmarPedido = true;
            AdministradorPedidos.Instance.sucursalAnteriorPickUp = null;
            AdministradorPedidos.Instance.sucursalAnteriorOcurre = null;
            AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
            AdministradorPedidos.Instance.direccionAnterior = null;

            ((Activity)ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            // ShowFragment creates MainBannersFragment and queues the Replace under that tag;
            // PresionarBack and OnBackPressed look for it by that tag.
            ShowFragment("MainBannersFragment", trans);

            // Allowing state loss lets the banners be shown from OnResume, back handling and
            // dialog handlers even after the state has been saved.
            trans.CommitAllowingStateLoss();
            _lastItem = "inicio";
        }

        public void MostrarListaCatalogos()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            fragment = new FragmentListaCatalogos();

            // ShowFragment supplies the catalog list and its tag; no back stack entry is added.
            ShowFragment("FragmentListaCatalogos", trans);
            trans.Commit();
            fragment_tag = "FragmentListaCatalogos";
        }

        public void MostrarClientes()
        {
            // Contacts become the root screen: the back stack is cleared before the replace.
            ClearBackStack();
            fragment = new FragmentContactos();
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            ShowFragment("FragmentContactos", trans);
            trans.Commit();
            fragment_tag = "FragmentContactos";
        }

        public void MostrarEditarContacto(ContactoDto contacto)
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            trans.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);

            // Adding to the back stack before Replace is fine, because the flag applies to the
            // whole transaction at commit time.
            trans.AddToBackStack(null);
            fragment = new FragmentUpdateCliente(contacto);
            trans.Replace(Resource.Id.container, fragment, "FragmentUpdateCliente"); ;
            trans.Commit();
            fragment_tag = "FragmentUpdateCliente";
        }

        // Replaces the container with the settings screen, tagged so it can be found later, with
        // no back stack entry.
        public void MostrarConfiguracion()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            fragment = new FragmentConfiguracion();

            trans.Replace(Resource.Id.container, fragment, "FragmentConfiguracion"); ;


            trans.Commit();
            fragment_tag = "FragmentConfiguracion";
        }

        // Pushes the product detail with a back stack entry. Any exception while building or
        // committing the transaction restarts the app from the splash screen.
        public void MostrarProducto(Producto producto, string id)
        {
            try
            {
                FragmentManager ft = SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.AddToBackStack(null);
                fragment = new FragmentDetalleProducto(producto, id);
                ft2.Replace(Resource.Id.container, fragment, "FragmentDetalleProducto");
                ft2.Commit();
            }
            catch (Exception ex)
            {
                ReiniciarZalvazo();
            }

        }

        public void DescargarPaqueteProductos(EstructuraItem item, bool agregarAPila = true)
        {
            // Removing before adding keeps exactly one subscription of descargarProducto, since
            // removing a handler that is not subscribed does nothing.
            NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= descargarProducto;
            NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 += descargarProducto;

            // The retry callback is replaced, not combined, so a successful retry opens this
            // item's product list with an empty starting list.
            DelegadoMostrarProductos = (a) =>
            {
                this.RunOnUiThread(() =>
                {
                    SetProgressVisibility(ViewStates.Gone);
                    MostrarProductos(new List<Producto>(), NorvaTor.Core.Utilerias.UtileriasDeTexto.ObtenerTituloIdioma(item?.Titulo), item, false, agregarAPila);
                });
            };

            SetProgressVisibility(ViewStates.Visible);
            // The continuation is scheduled on the context captured here, so this method must be
            // called from the UI thread for the fragment work that follows.
            AdministradorComun.Instance.ValidarDescargaGZ<EstructuraItem>(item?.ItemId, 1, true)
                .ContinueWith(x =>
                {
                    EstructuraItem documentoArchivoModelo = x.Result;
                    SetProgressVisibility(ViewStates.Gone);

                    // A null result leaves descargarProducto subscribed, so the retry path can
                    // still reach DelegadoMostrarProductos; a document removes the subscription
                    // and opens the list titled by ObtenerTituloIdioma.
                    if (documentoArchivoModelo != null)
                    {
                        NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= descargarProducto;

                        MostrarProductos(new List<Producto>(), NorvaTor.Core.Utilerias.UtileriasDeTexto.ObtenerTituloIdioma(item?.Titulo), item, false, agregarAPila);

                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        // Replaces the container with a product list tagged "FragmentProductos". When agregarAPila
        // is true, the back stack entry is named after the title. Exceptions are only logged.
        public void MostrarProductos(List<Producto> productos, string titulo, EstructuraItem item, bool esBusqueda, bool agregarAPila = true)
        {
            try
            {
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

                fragment = new FragmentProductos(titulo, esBusqueda, item, productos);

                trans.Replace(Resource.Id.container, fragment, "FragmentProductos");

                if (agregarAPila)
                {
                    trans.AddToBackStack(titulo);
                }

                trans.Commit();
                fragment_tag = "FragmentProductos";
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CatalogoActivity -> MostrarProductos: " + e.Message);
            }
        }

        public void MostrarSubCategorias(EstructuraItem itemSubcategoria, bool agregarPila = true)
        {
            // Both the event handler and MostrarSubCategoriasDelegado are removed before being
            // added again, keeping one subscription each. DelegadoMostrarProductos is combined
            // with +=, so a lambda left by DescargarPaqueteProductos stays in it as well.
            NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= descargarCarrusel;
            DelegadoMostrarProductos -= MostrarSubCategoriasDelegado;

            NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 += descargarCarrusel;

            DelegadoMostrarProductos += MostrarSubCategoriasDelegado;


            SetProgressVisibility(ViewStates.Visible);

            // The lambda is async and runs on the UI thread: it fills the carousel, stores the
            // back stack flag and item on AdministradorProductos, then opens the subcategory
            // screen from those stored values.
            this.RunOnUiThread(async () =>
                {
                    CarruselDto carrusel;



                    //PONER RAPIDO PARA EVITAR EL LAG DE 2 SEGUNDOS PARA LLENAR ENUMVIEW
                    carrusel = await AdministradorProductos.Instance.LlenarCarrusel(itemSubcategoria);

                    // Storing both values lets MostrarSubCategoriasDelegado repeat the navigation
                    // with the same item and flag after a retried download.
                    AdministradorProductos.Instance.UltimoAgregarPila = agregarPila;
                    AdministradorProductos.Instance.UltimoEstructuraItemConsultado = itemSubcategoria;


                    await irASubCategorias(carrusel, AdministradorProductos.Instance.UltimoEstructuraItemConsultado, AdministradorProductos.Instance.UltimoAgregarPila);
                });
        }

        // With a carousel, it records the category path for analytics, loads the carousel's
        // products, shows SubCategoriaFragment, optionally pushes a back stack entry, and removes
        // both retry subscriptions. A null carousel only hides the spinner. The finally block
        // hides the spinner in every case.
        private async Task irASubCategorias(CarruselDto carrusel, EstructuraItem itemSubcategoria, bool agregarPila)
        {
            try
            {
                if (carrusel != null)
                {
                    string itemCategory = ZalvazoApp.AnaliticsFirebase.GetString(FirebaseAnalytics.Param.ItemCategory);
                    // Adds " -" plus the title whose Idioma is "1" to the stored item category: a
                    // stored "A" and a title "B" give "A-B". If no title has Idioma "1",
                    // FirstOrDefault returns null, the access throws and the catch below only
                    // hides the spinner.
                    ZalvazoApp.AnaliticsFirebase.PutString(FirebaseAnalytics.Param.ItemCategory, itemCategory + "-" + itemSubcategoria.Titulo.Where(x => x.Idioma == "1").FirstOrDefault().Traduccion);

                    List<Producto> productos = await AdministradorProductos.Instance.ObtenerProductosCarrusel(carrusel);

                    var subCategoriaFragment = new SubCategoriaFragment(itemSubcategoria, productos);
                    FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    FragmentTransaction ft2 = ft.BeginTransaction();

                    if (agregarPila)
                        ft2.AddToBackStack(null);

                    ft2.Replace(Resource.Id.container, subCategoriaFragment, "FragmentSubCategoria");
                    ft2.Commit();

                    // The subscriptions are removed only after a carousel has been shown, so a
                    // failed download keeps the retry path in place.
                    NorvaTor.Core.Negocio.AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= descargarCarrusel;
                    DelegadoMostrarProductos -= MostrarSubCategoriasDelegado;

                    fragment_tag = "FragmentSubCategoria";

                }
                else
                {
                    SetProgressVisibility(ViewStates.Gone);


                }
            }
            catch (Exception e)
            {
                SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en CatalogoActivity -> irASubCategorias: " + e.Message);
            }
            finally
            {
                SetProgressVisibility(ViewStates.Gone);
            }
        }


        // Retry callback for subcategories: the object is used as the CarruselDto received from
        // the retried download, and the navigation is repeated with the item and flag that
        // MostrarSubCategorias stored.
        public void MostrarSubCategoriasDelegado(object carruselObjeto)
        {
            try
            {
                this.RunOnUiThread(async () =>
                {
                    NorvaTor.Core.Datos.CarruselDto carrusel = (CarruselDto)carruselObjeto;

                    await irASubCategorias(carrusel, AdministradorProductos.Instance.UltimoEstructuraItemConsultado, AdministradorProductos.Instance.UltimoAgregarPila);
                });

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en CatalogoActivity -> MostrarSubCategoriasDelegado: " + e.Message);
            }
        }

        //Nueva
        public void MostrarSucursales()
        {
            // Branches screen through ShowFragment, without a back stack entry.
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            fragment = new CyvoMex.Sucursales.Contenedores.FragmentSucursales();
            ShowFragment("FragmentSucursales", trans);

            trans.Commit();
            fragment_tag = "FragmentSucursales";
        }

        // Pushes the branch list with animations and a back stack entry, so Back returns to the
        // previous screen.
        public void MostrarListaSucursales()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            trans.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);

            fragment = new FragmentListaSucursales();

            trans.AddToBackStack(null);
            trans.Replace(Resource.Id.container, fragment, "FragmentListaSucursales");

            trans.Commit();
            fragment_tag = "FragmentListaSucursales";
        }

        // Pushes the branch map the same way as the list, tagged "FragmentSucursalesMapa".
        public void MostrarMapaSucursales()
        {
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            trans.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);

            fragment = new FragmentSucursalesMapa();

            trans.AddToBackStack(null);
            trans.Replace(Resource.Id.container, fragment, "FragmentSucursalesMapa");

            trans.Commit();
            fragment_tag = "FragmentSucursalesMapa";
        }


        public void MostrarComprasMensuales(CompraMensual tipo_vista)
        {
            // Offline, it shows the retry dialog instead. Retry shows the spinner for 1.5 s and
            // calls this method again, which checks connectivity anew, so repeated retries keep
            // returning here until the connection is back.
            if (!NorvaTor.Core.Utilerias.ValidateConexionInternet.internet)
            {
                EventHandler<DialogClickEventArgs> eventoAceptar = async (object sender, DialogClickEventArgs e) =>
                {
                    SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    SetProgressVisibility(ViewStates.Gone);
                    MostrarComprasMensuales(tipo_vista);
                };

                EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                {

                };

                MostrarDialogoSinInternetConfirmar(eventoAceptar, eventoCancelar, "Internet");
                return;
            }

            // Online, the chosen monthly view is pushed with animations and a back stack entry.
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();

            trans.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);
            trans.AddToBackStack(null);

            fragment = null;

            // Lista gives the monthly list, Grafica the chart and Devolucion the returns screen.
            switch (tipo_vista)
            {
                case CompraMensual.Lista:
                    fragment = new FragmentComprasMensuales();
                    break;
                case CompraMensual.Grafica:
                    fragment = new FragmentComprasGrafico();
                    break;
                case CompraMensual.Devolucion:
                    fragment = new FragmentDevoluciones();
                    break;
            }

            trans.Replace(Resource.Id.container, fragment);

            trans.Commit();
            fragment_tag = fragment.Tag;
        }

        // Pushes a login screen with a back stack entry and returns it, so the caller can attach
        // handlers such as PostLogin before it appears.
        public FragmentLogin MostrarLoginResult()
        {
            FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
            ft.SetCustomAnimations(Resource.Animation.enter_from_rigth, Resource.Animation.exit_to_left, Resource.Animation.delay_animation_pop_enter, Resource.Animation.delay_animation_pop_exit);
            ft.AddToBackStack(null);

            var login = new FragmentLogin(true);
            ft.Replace(Resource.Id.container, login);


            ft.Commit();
            fragment_tag = "LoginFragment";

            return login;
        }

        // Empties the back stack and, unless told otherwise, shows the banners.
        public void PopAll(bool IrABanners = true)
        {
            ClearBackStack();
            if (IrABanners)
            {
                MostrarBanners();
            }
        }

        public void ClearBackStack()
        {
            // A null name with the inclusive flag pops every entry. The pop is queued rather than
            // run at once, and transactions committed afterwards run after it, so a Replace that
            // follows lands on an empty stack.
            SupportFragmentManager.PopBackStack(null, FragmentManager.PopBackStackInclusive);
        }
        //Preparing FragmentTransaction before calling ShowFragment!

        //Just call FragmentTransaction.commit() after all the logic!
        private void ShowFragment(string tag, FragmentTransaction ft, string id = null, List<NorvaTor.Core.Datos.Producto> productos = null, NorvaTor.Core.Datos.EstructuraItem itemSubcategoria = null)
        {
            // Chooses the fragment for a known tag and queues a Replace under that tag; it does
            // not commit. Only FragmentProductos and FragmentConfigurarIdioma add a back stack
            // entry.
            fragment = null;

            switch (tag)
            {

                case "MainBannersFragment":
                    fragment = new MainBannersFragment();
                    break;
                case "FragmentListaCatalogos":
                    fragment = new FragmentListaCatalogos();
                    break;
                case "FragmentProductos":
                    // id goes in the first constructor position, which MostrarProductos fills with
                    // the list title.
                    fragment = new FragmentProductos(id, false, itemSubcategoria);
                    ft.AddToBackStack("FragmentProductos");
                    break;
                case "FragmentSucursales":
                    fragment = new FragmentSucursales();
                    break;
                case "FragmentContactos":
                    fragment = new FragmentContactos();
                    break;
                case "FragmentConfiguracion":
                    fragment = new FragmentConfiguracion();
                    break;
                case "FragmentConfigurarIdioma":
                    fragment = new FragmentConfigurarIdioma();
                    ft.AddToBackStack(null);
                    break;
            }

            // fragment_tag is recorded before the caller commits, so it already names the incoming
            // screen.
            ft.Replace(Resource.Id.container, fragment, tag);
            fragment_tag = tag;
        }

        // The positive button carries the retry label and runs botonAceptar; the negative button
        // carries the cancel label and runs botonCancelar. An empty title falls back to the
        // no-connection title resource.
        public void MostrarDialogoSinInternetConfirmar(EventHandler<DialogClickEventArgs> botonAceptar, EventHandler<DialogClickEventArgs> botonCancelar, string tituloAlerta = "")
        {
            try
            {
                string titulo = string.IsNullOrEmpty(tituloAlerta) ? this.Resources.GetString(Resource.String.error_sin_conexion_title) : tituloAlerta;
                string mensajeDialogo = this.Resources.GetString(Resource.String.error_sin_conexion_message);
                string texto_boton_cancelar = this.Resources.GetString(Resource.String.InternetReintentar);
                string texto_boton_aceptar = this.Resources.GetString(Resource.String.Cancelar);

                MostrarDialogoGenerico(titulo, mensajeDialogo, botonAceptar, botonCancelar, null, texto_boton_cancelar, texto_boton_aceptar, null);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CatalogoActivity -> MostrarDialogoSinInternetConfirmar: " + e.Message);
            }
        }


        public void MostrarDialogoSoloAceptar(string titulo, string mensaje, EventHandler<DialogClickEventArgs> btnAceptar = null)
        {
            try
            {
                // MostrarDialogoGenerico adds a button only for a non-null handler, and its
                // dialogs cannot be cancelled. The no-op handler guarantees an OK button, so the
                // dialog can always be closed.
                if (btnAceptar == null)
                {
                    btnAceptar = (object sender, DialogClickEventArgs e) =>
                    {
                    };
                }

                string aceptar = this.Resources.GetString(Resource.String.Aceptar);
                MostrarDialogoGenerico(titulo, mensaje, btnAceptar, null, null, aceptar, null, null);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CatalogoActivity -> MostrarDialogoSoloAceptar: " + e.Message);
            }
        }


        // Shows the no-internet dialog on the UI thread with the spinner hidden. Retry waits 800
        // ms with the spinner on, downloads the same file again with the same number and
        // validation flag, hides the spinner, and hands a non-null result to
        // DelegadoMostrarProductos. Cancel does nothing.
        public void MostrarAlertaInternetReintentar<T>(string tipoArchivo, int numeroArchivo, bool necesitaValidar) where T : class, NorvaTor.Core.Datos.IDocBase, NorvaTor.Core.IDocumentosMd5, new()
        {
            try
            {

                this.RunOnUiThread(() =>
                {

                    ((Activity)ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                    string titulo = this.Resources.GetString(Resource.String.error_sin_conexion_title);
                    string mensajeDialogo = this.Resources.GetString(Resource.String.error_sin_conexion_message);

                    EventHandler<DialogClickEventArgs> eventoAceptar = (object sender, DialogClickEventArgs e) =>
                    {
                        AlertDialog a = sender as AlertDialog;
                        if (a != null)
                        {
                            a.Dismiss();
                        }

                        SetProgressVisibility(ViewStates.Visible);

                        // The delay continuation runs on the UI context captured when Retry is
                        // clicked. The inner ContinueWith uses TaskScheduler.Current, which in
                        // that continuation is the same UI scheduler, so the spinner and the
                        // callback also run on the UI thread.
                        Task.Delay(800).ContinueWith(m =>
                        {
                            AdministradorComun.Instance.ValidarDescargaGZ<T>(tipoArchivo, numeroArchivo, necesitaValidar)
                            .ContinueWith(x =>
                            {
                                SetProgressVisibility(ViewStates.Gone);

                                T carruselCategoria = x.Result;
                                if (carruselCategoria != null)
                                {
                                    DelegadoMostrarProductos?.Invoke(x.Result);
                                }


                            });
                        }, TaskScheduler.FromCurrentSynchronizationContext());


                    };

                    EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                    {
                    };

                    string texto_boton_cancelar = this.Resources.GetString(Resource.String.InternetReintentar);
                    string texto_boton_aceptar = this.Resources.GetString(Resource.String.Cancelar);

                    MostrarDialogoGenerico(titulo, mensajeDialogo, eventoAceptar, eventoCancelar, null, texto_boton_cancelar, texto_boton_aceptar);
                });
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CatalogoActivity -> MostrarAlertaInternetReintentar: " + e.Message);
            }
        }



        /// <summary>
        /// Funcion para mostrar dialogos personalizados de zalvazo, usar SOLO para dialogos importantes, por ejemplo en login y otros.
        /// que necesiten funcionar en otros layouts diferentes de las actividades.
        /// </summary>
        /// <param name="titulo">Titulo del dialogo.</param>
        /// <param name="mensaje">Mensaje del dialogo.</param>
        /// <param name="botonAceptar">Evento del botón de aceptar.</param>
        /// <param name="botonCancelar">Evento del botón de cancelar.</param>
        /// <param name="botonNeutral">Evento del botón de botón neutral.</param>
        /// <param name="textoBotonAceptar">Texto del boton de aceptar.</param>
        /// <param name="textoBotonCancelar">Texto del botón de cancelar.</param>
        /// <param name="textoBotonNeutral">Texto del botón neutral.</param>
        public void MostrarDialogoGenerico(string titulo, string mensaje, EventHandler<DialogClickEventArgs> botonAceptar = null, EventHandler<DialogClickEventArgs> botonCancelar = null, EventHandler<DialogClickEventArgs> botonNeutral = null, string textoBotonAceptar = null, string textoBotonCancelar = null, string textoBotonNeutral = null)
        {
            // Each button appears only when its handler is non-null. Because the dialog cannot be
            // cancelled, a call with no handlers gives a dialog the user cannot close.
            try
            {
                AlertDialog.Builder builder = null;

                // The previous generic dialog is closed and released before the new one is built,
                // so only one is kept in alertaGlobal.
                if (alertaGlobal != null && alertaGlobal.IsShowing)
                {
                    alertaGlobal.Dismiss();
                    alertaGlobal.Dispose();
                    alertaGlobal = null;
                }

                builder = (this == null)
                    ? new AlertDialog.Builder(ZalvazoApp.ActividadActual, Resource.Style.ZalvazoProgressDialogTheme)
                    : new AlertDialog.Builder(this, Resource.Style.ZalvazoProgressDialogTheme);

                builder.SetTitle(titulo);
                builder.SetMessage(mensaje);
                builder.SetCancelable(false);

                if (botonAceptar != null)
                    builder.SetPositiveButton(textoBotonAceptar, botonAceptar);

                if (botonCancelar != null)
                    builder.SetNegativeButton(textoBotonCancelar, botonCancelar);

                if (botonNeutral != null)
                    builder.SetNeutralButton(textoBotonNeutral, botonNeutral);

                // The button styling below comes after Show, because AlertDialog.GetButton returns
                // null until the dialog has been shown.
                alertaGlobal = builder.Create();
                alertaGlobal.Show();

                var textView = (TextView)alertaGlobal.FindViewById(Android.Resource.Id.Message);

                // The positive button is bold and the others normal, which sets the confirm action
                // apart.
                if (botonAceptar != null)
                    ((TextView)alertaGlobal.GetButton((int)DialogButtonType.Positive)).SetTypeface(null, TypefaceStyle.Bold);

                if (botonCancelar != null)
                    ((TextView)alertaGlobal.GetButton((int)DialogButtonType.Negative)).SetTypeface(null, TypefaceStyle.Normal);

                if (botonNeutral != null)
                    ((TextView)alertaGlobal.GetButton((int)DialogButtonType.Neutral)).SetTypeface(null, TypefaceStyle.Normal);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CatalogoACtivity -> MostrarDialogoGenerico: " + e.Message);
            }
        }


        // Builds a notification alert from the payload. Without a link it shows a plain OK dialog.
        // With a link and no order or payment in progress, it asks first and opens the linked
        // screen on accept. During an order or payment it stores the notification for
        // mostrarNotificaciones to show later. Every dialog goes through
        // ZalvazoApp.ActividadActual.
        public void AlertaDialogo(String header, String body, Android.App.Activity context, Org.Json.JSONObject sid)
        {

            try
            {
                string rutaNotificacion = string.Empty;

                try

                {
                    // A missing "u" key throws inside org.json; the catch turns that into an empty
                    // route, meaning no link.
                    rutaNotificacion = sid.Get("u").ToString();
                }
                catch (Exception)
                {
                    rutaNotificacion = string.Empty;
                }

                Android.Net.Uri ruta;

                ruta = !rutaNotificacion.Equals("") ? Android.Net.Uri.Parse(rutaNotificacion) : null;

                string titulo = "Zalvazo";

                // Blank or whitespace-only header and body fall back to fixed defaults.
                if (!string.IsNullOrEmpty(header) && !string.IsNullOrWhiteSpace(header))
                {
                    titulo = header;
                }

                string contenido = "Zalvazo";
                if (!string.IsNullOrEmpty(body) && !string.IsNullOrWhiteSpace(body))
                {
                    contenido = body;
                }

                System.Console.WriteLine("Link de notificación: " + ruta?.ToString());

                if (ruta == null)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, contenido);
                }
                else if (AdministradorPedidos.Instance.PedidoActual == null && AdministradorPedidos.Instance.PagoActual == null)
                {

                    System.Console.WriteLine("Entra a dialogo opciones: " + ruta?.ToString());

                    String tituloDialogo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.notificacion_titulo);
                    String mensajeDialogo = contenido;

                    // Accepting dismisses the dialog and routes the link through
                    // AbrirFragmentDeNotificacion, which applies its own order and payment checks
                    // again.
                    EventHandler<DialogClickEventArgs> eventoAceptar = (object sender, DialogClickEventArgs e) =>
                    {
                        // This line dismisses all open DialogFragments
                        AlertDialog dialogActual = sender as AlertDialog;

                        if (dialogActual != null)
                        {
                            dialogActual.Dismiss();
                        }

                        AbrirFragmentDeNotificacion(ruta);
                    };

                    EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                    {

                    };

                    string aceptar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Aceptar);
                    string cancelar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Cancelar);

                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(tituloDialogo, mensajeDialogo, eventoAceptar, eventoCancelar, null, aceptar, cancelar, null);
                }
                else
                {
                    // The stored copy gets a random 7-character id, the current date as dd/MM/yyyy
                    // and time as HH:mm, and the raw body rather than the default text used above.
                    NotificacionModel notificacion = new NotificacionModel();
                    notificacion.IdNotificacion = new RandomString(7).GetRandomString();
                    notificacion.ContenidoNotificacion = body;
                    notificacion.FechaNotificacion = DateTime.Now.ToString("dd/MM/yyyy");
                    notificacion.HoraNotificacion = DateTime.Now.ToString("HH:mm");
                    notificacion.AccionNotificacion = ruta.ToString();
                    notificacion.TituloNotificacion = titulo;
                    notificacion.SubTituloNotificacion = titulo;
                    NorvaTor.Core.BL.Notificaciones.AdministradorNotificaciones.Instance.AgregarNotificacion(notificacion);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error", ex.Message);
            }
        }

        // Shows a pushed message on the UI thread in the app-wide ZalvazoApp.alert. A new alert is
        // built only when none exists or the current one is no longer showing, so a message that
        // arrives while one is on screen is dropped.
        public void ZalvazoApp_OnMessageEvent(string message)
        {
            RunOnUiThread(() =>
            {
                if (ZalvazoApp.alert == null)
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    ZalvazoApp.alert = builder.Create();
                    ZalvazoApp.alert.RequestWindowFeature((int)WindowFeatures.NoTitle);
                    ZalvazoApp.alert.SetMessage(message);
                    ZalvazoApp.alert.SetCanceledOnTouchOutside(false);
                    // Both the OK button and any dismissal remove all of the app's notifications
                    // from the status bar.
                    ZalvazoApp.alert.SetButton((int)(DialogButtonType.Positive), Resources.GetString(Resource.String.Aceptar), (s, ev) =>
                    {
                        NotificationManager notifyManager = (NotificationManager)GetSystemService(NotificationService);
                        notifyManager.CancelAll();
                    });
                    ZalvazoApp.alert.DismissEvent += (sender, e) =>
                    {
                        NotificationManager notifyManager = (NotificationManager)GetSystemService(NotificationService);
                        notifyManager.CancelAll();
                    };
                    ZalvazoApp.alert.Show();
                }
                else
                {
                    if (!ZalvazoApp.alert.IsShowing)
                    {
                        AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                        ZalvazoApp.alert = builder.Create();
                        ZalvazoApp.alert.RequestWindowFeature((int)WindowFeatures.NoTitle);
                        ZalvazoApp.alert.SetMessage(message);
                        ZalvazoApp.alert.SetCanceledOnTouchOutside(false);
                        ZalvazoApp.alert.SetButton((int)(DialogButtonType.Positive), Resources.GetString(Resource.String.Aceptar), (s, ev) =>
                        {
                            NotificationManager notifyManager = (NotificationManager)GetSystemService(NotificationService);
                            notifyManager.CancelAll();
                        });
                        ZalvazoApp.alert.DismissEvent += (sender, e) =>
                        {
                            NotificationManager notifyManager = (NotificationManager)GetSystemService(NotificationService);
                            notifyManager.CancelAll();
                        };
                        ZalvazoApp.alert.Show();
                    }
                }
            });
        }

        // Async void, started from a worker thread by InitFragments. It sends the app sentinel
        // parameter, which int.Parse requires to be numeric, together with the platform and
        // version to ValidarVersion. When an update is required, an update dialog is shown on the
        // UI thread; otherwise the rating prompt is offered.
        public async void CheckVersion(Context context)
        {
            try
            {
                var response = await AdministradorComun.Instance.ValidarVersion(int.Parse(AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaAplicacionNorvaTor")), PlataformaMovil.Android, ZalvazoApp.version);


                if (response != null)
                {
                    ((Activity)this).RunOnUiThread(() =>
                    {
                        if (response.RequiereActualizar) //Hay actualizacion
                        {
                            String titulo = this.Resources.GetString(Resource.String.nuevaVersion);
                            String mensaje = this.Resources.GetString(Resource.String.nuneva_version_disponible);

                            EventHandler<DialogClickEventArgs> btnAceptar = (object sender, DialogClickEventArgs e) => {
                                try
                                {
                                    // With the Play Store installed, accepting opens the download
                                    // link from the response; without it, a second dialog offers
                                    // the store page.
                                    bool isStoreInstalled = new CheckPlayServices(this).isGooglePlayStoreInstalled();

                                    if (isStoreInstalled)
                                    {
                                        var uri = Android.Net.Uri.Parse(response.LinkDescarga);
                                        Intent goToMarket = new Intent(Intent.ActionView, uri);
                                        ZalvazoApp.ActividadActual.StartActivity(goToMarket);
                                    }
                                    else
                                    {
                                        EventHandler<DialogClickEventArgs> btnAceptar2 = (object sender2, DialogClickEventArgs ea) => {
                                            Intent intent = new Intent(Intent.ActionView);
                                            // Uses the "UrlCalificarAndroid" parameter, or a fixed
                                            // store base address when the parameter is null.
                                            intent.SetData(Android.Net.Uri.Parse(NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("UrlCalificarAndroid") == null ? "http://play.google.com/store/apps/details?id=" : NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("UrlCalificarAndroid")));
                                            this.StartActivity(intent);

                                        };

                                        String tituloDialogo = this.Resources.GetString(Resource.String.descargarTienda);
                                        String mensajeDialogo = this.Resources.GetString(Resource.String.descargarTiendaMensaje);

                                        MostrarDialogoSoloAceptar(tituloDialogo, mensajeDialogo, btnAceptar2);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex);
                                }
                            };

                            EventHandler<DialogClickEventArgs> btnCancelar = (object sender, DialogClickEventArgs e) => {
                            };

                            MostrarDialogoGenerico(titulo, mensaje, btnAceptar, btnCancelar, null, this.Resources.GetString(Resource.String.Aceptar), this.Resources.GetString(Resource.String.Cancelar), null);

                        }
                        else
                            MostrarDialogoCalificar();
                    });

                }
                else
                    MostrarDialogoCalificar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void MostrarDialogoCalificar()
        {
            try
            {
                AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
                // The rating prompt appears only when both rating preferences are on and no
                // notification is active.
                if (preferencias.MostrarCalificar == true && preferencias.DejarMostrarCalificar == true && ZalvazoApp.NotificacionActiva == false)
                {
                    DialogoCalificar dialogCalificar = new DialogoCalificar();
                    dialogCalificar.Show(SupportFragmentManager, "Calificar");
                    // Marked not cancelable, so it cannot be dismissed with Back and only its own
                    // buttons close it.
                    dialogCalificar.Cancelable = false;
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("NorvaTor", "Error en MostrarDialogoCalificar: " + e.Message);
            }
        }
        public void SetProgressVisibility(ViewStates visibility)
        {
            try
            {
                // The spinner is bound to ZalvazoApp.ActividadActual at the moment it is created,
                // not necessarily to this instance; it is rebuilt once disposed.
                if (progressdialog == null || progressdialog.IsDisposed)
                {
                    progressdialog = new ProgressComun(ZalvazoApp.ActividadActual, Resource.Style.ZalvazoProgressDialogTheme);
                    progressdialog.SetCancelable(false);
                    progressdialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progressdialog.SetMessage(this.Resources.GetString(Resource.String.Cargando));
                    progressdialog.SetCanceledOnTouchOutside(false);
                }

                // Showing or hiding twice has no extra effect, because each step checks IsShowing
                // first; any exception is only logged.
                if (visibility == ViewStates.Visible)
                {
                    if (!progressdialog.IsShowing)
                    {
                        progressdialog.Show();
                    }
                }
                else
                {
                    if (progressdialog.IsShowing)
                    {
                        progressdialog.Dismiss();
                    }

                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("NorvaTor", "Error en SetProgressVisibility: " + e.Message);
            }
        }

        public DialogAgregarBolsa ShowDialogBolsa(Producto product, bool deseos = false)
        {
            // Drops the old dialog reference and asks for a background collection before creating
            // a new dialog; the dialog is shown cancelable under the tag "dialog".
            dialog = null;
            EjecutarGC();

            dialog = new DialogAgregarBolsa(product, deseos);

            dialog.Cancelable = true;
            dialog.Show(SupportFragmentManager, "dialog");

            return dialog;
        }


        // Sets the static path and listener on DialogElegirAgregarContacto before showing it.
        // Listener must be a FragmentContactos for "FragmentContactos" and a DialogAgregarBolsa
        // for DialogAgregarBolsa.TAG, or the cast throws. Any other path leaves Contactos as it
        // was.
        public DialogElegirAgregarContacto ShowDialogCliente(string IdentificarCamino, object Listener)
        {
            DialogElegirAgregarContacto dialog = null;

            // IdentificarCamino must not be null, because Equals is called on it.
            DialogElegirAgregarContacto.IdentificarCamino = IdentificarCamino;
            if (IdentificarCamino.Equals("FragmentContactos"))
                DialogElegirAgregarContacto.Contactos = (FragmentContactos)Listener;
            else if (IdentificarCamino.Equals(DialogAgregarBolsa.TAG))
                DialogElegirAgregarContacto.Contactos = (DialogAgregarBolsa)Listener;

            dialog = new DialogElegirAgregarContacto();
            dialog.Cancelable = false;
            dialog.Show(SupportFragmentManager, "DialogoElegirAgregarContacto");

            return dialog;
        }
        #region Show Image
        public void ShowImage(string path, bool icono)
        {
            v_path = path;
            v_imagepath = path;


            path = @"file://" + ImagesUtilities.ImagePath(path);

            DisplayImageOptions options;
            if (icono)
            {
                options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Mipmap.noimage, false);
            }
            else
            {
                options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Mipmap.noimage, false);
            }

            // Loads asynchronously into the header photo, using the noimage placeholder from the
            // options.
            ImageLoader.Instance.DisplayImage(path, img_photo, options, new ImagesUtilities.LoadListener());
        }
        #endregion



        // Shows the spinner and opens the zoom dialog through AnimacionCircular, passing the image
        // view and the four float values along unchanged.
        public void CrearDialogoZoomImagen(List<Producto.VistaDto> productoBolsa, ItemProductoConsultas productoConsulta, string contenido, string contenidoCompartir, bool? esSMP, ImageView imagen, float px, float py, float pw, float ph)
        {
            this.SetProgressVisibility(ViewStates.Visible);
            AnimacionCircular animacionCircular = new AnimacionCircular(this, LayoutInflater, imagen, px, py, pw, ph);
            animacionCircular.ShowDilog(productoBolsa, productoConsulta, contenido, contenidoCompartir, esSMP);

        }


        // Shows a title-less dialog with a transparent background that displays the given code,
        // price, product discount, client discount and total exactly as passed in; the floating
        // button closes it.
        public void CrearDialogoLayoutPersonalizado(string codigo, string precio, string descuentoProducto, string descuentoCliente, string total)
        {
            Dialog dialog = new Dialog(this);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
            dialog.SetContentView(Resource.Layout.dialog_desgloce_producto);

            var txtCodigo = dialog.FindViewById<TextView>(Resource.Id.txtDialogoProductoCodigo);
            var txtPrecio = dialog.FindViewById<TextView>(Resource.Id.txtDialogoProductoPrecio);
            var txtDescuentoProducto = dialog.FindViewById<TextView>(Resource.Id.txtDialogoProductoDescuentoNivel);
            var txtDescuentoCliente = dialog.FindViewById<TextView>(Resource.Id.txtDialogoProductoDescuentoCliente);
            var txtTotal = dialog.FindViewById<TextView>(Resource.Id.txtDialogoProductoTotal);

            var btnCerrar = dialog.FindViewById<FloatingActionButton>(Resource.Id.fabCerrarDialogo);

            txtCodigo.Text = codigo;
            txtPrecio.Text = precio;
            txtDescuentoProducto.Text = descuentoProducto;
            txtDescuentoCliente.Text = descuentoCliente;
            txtTotal.Text = total;

            btnCerrar.Click += (s, e) =>
            {
                dialog.Dismiss();
            };


            dialog.Show();
        }


        // Lists the existing alternatives in a vertical RecyclerView with dividers inside a dialog
        // that cannot be cancelled, so only the two supplied buttons close it.
        public void CrearDialogoPersonalizadoExistente(List<AlternativasExistentesModel> lista, EventHandler<DialogClickEventArgs> eventoAceptar, EventHandler<DialogClickEventArgs> eventoCancelar, string titulo, string aceptar, string cancelar)
        {
            View view = LayoutInflater.From(this).Inflate(Resource.Layout.dialog_producto_existente, null);

            //Titulo
            TextView txtTitulo = view.FindViewById<TextView>(Resource.Id.lblTituloAlbum);

            RecyclerView listProductosExistentes = view.FindViewById<RecyclerView>(Resource.Id.rvAlbumList);

            LinearLayoutManager llm = new LinearLayoutManager(ZalvazoApp.ActividadActual, (int)Orientation.Vertical, false);

            AdaptadorAlternativasExistentes adapter = new AdaptadorAlternativasExistentes(lista);

            listProductosExistentes.AddItemDecoration(new DividerItemDecoration(this, DividerItemDecoration.Vertical));

            listProductosExistentes.SetLayoutManager(llm);

            listProductosExistentes.SetAdapter(adapter);

            var listCuentas = new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                   .SetView(view)
                    .SetTitle(titulo)
                   .SetPositiveButton(aceptar, eventoAceptar)
                   .SetNegativeButton(cancelar, eventoCancelar).SetCancelable(false);

            listCuentas.Show();
        }


        // Date-of-birth dialog that cannot be cancelled. Day and month take at most 2 characters
        // and the year 4, and focus moves left from day to month to year, then down to accept.
        public void CrearDialogoFechaNacimiento(EventHandler eventoAceptar, EventHandler eventoCancelar)
        {
            Dialog dialog = new Dialog(this);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
            dialog.SetContentView(Resource.Layout.dialog_fecha_nacimiento_cliente);
            dialog.SetCancelable(false);

            var btnAceptar = dialog.FindViewById<Button>(Resource.Id.btnFechaNacimientoAceptar);
            var btnCerrar = dialog.FindViewById<Button>(Resource.Id.btnFechaNacimientoCancelar);


            var txtDia = dialog.FindViewById<EditText>(Resource.Id.dobDateMonth);
            var txtMes = dialog.FindViewById<EditText>(Resource.Id.dobMonth);
            var txtAnio = dialog.FindViewById<EditText>(Resource.Id.dobYear);

            txtDia.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(2) });
            txtMes.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(2) });
            txtAnio.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });

            txtDia.NextFocusLeftId = txtMes.Id;
            txtMes.NextFocusLeftId = txtAnio.Id;
            txtAnio.NextFocusDownId = btnAceptar.Id;

            // The three fields and the dialog are published on ZalvazoApp; the supplied handlers
            // only receive the clicked button, so this is how they reach the values and can close
            // the dialog.
            ZalvazoApp.dia = txtDia;
            ZalvazoApp.mes = txtMes;
            ZalvazoApp.anio = txtAnio;

            btnAceptar.Click += eventoAceptar;

            btnCerrar.Click += eventoCancelar;

            dialog.Show();
            ZalvazoApp.dialogoFecha = dialog;
        }
        #region MetodosPagoProducto

        public async void AbrirFragmentDeNotificacion(Android.Net.Uri uri)
        {

            //notification://local
            //?Pantalla={"Catalogo":1, "Promociones":2, "Sucursales":3, "Buscador":4 },
            //Valor={ #CatalogoId, #Id-Promocion, #Id-Busqueda,#ClaveSucursal }
            Newtonsoft.Json.Linq.JObject jsonObject = null;
            try
            {
                // The whole URI text is parsed as JSON; an ordinary URI fails to parse, leaves
                // jsonObject null, and falls through to the path switch below.
                jsonObject = JObject.Parse(uri.ToString());
            }
            catch (Exception ex)
            {
            }
            var notificacionPantalla = jsonObject?.GetValue("Pantalla")?.ToString();
            var notificacionValor = jsonObject?.GetValue("Valor")?.ToString();

            // Nothing is opened while an order or a payment is in progress; the pending shortcut
            // is still cleared at the end.
            if (AdministradorPedidos.Instance.PedidoActual == null && AdministradorPedidos.Instance.PagoActual == null)
            {
                if (notificacionPantalla != null)
                {
                    TipoConsulta consulta = TipoConsulta.Cargos;
                    switch (notificacionPantalla)
                    {
                        // A catalog id looks up the catalog and opens its route in the web view
                        // with an upper-case title; without an id, the catalog list opens.
                        case "1":
                            if (!string.IsNullOrEmpty(notificacionValor))
                            {
                                await FuncionesCatalogo.Instance.ConsultarCatalogos(notificacionValor);
                                var catalogo = FuncionesCatalogo.catalogoSeleccionado;

                                if (catalogo != null)
                                {
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarWeb(catalogo.RutaCatalogo, catalogo.Titulo.ToUpper(), true);
                                }

                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            }
                            else
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarListaCatalogos();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            }

                            break;
                        case "2":
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                            if (!string.IsNullOrEmpty(notificacionValor))
                            {
                                // The value must be numeric, because int.Parse throws otherwise.
                                // MostrarPromociones is async void and not awaited, so the spinner
                                // is hidden before the promotions load.
                                ZalvazoApp.ClavePromocion = int.Parse(notificacionValor);
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarPromociones();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            }
                            else
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarPromociones();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            }
                            break;
                        case "3":
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarListaSucursales();
                            break;
                        case "4":
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                            if (!string.IsNullOrEmpty(notificacionValor))
                            {
                                // Example: "A, B" splits into "A" and " B", which are trimmed and
                                // sent as two codes to NavegarAProductos. A single value such as
                                // "A" yields one element and runs a full search for it instead.
                                var datosnotificacion = notificacionValor.Split(new[] { ',' }, StringSplitOptions.None);
                                List<string> codigoBusqueda = new List<string>();
                                if (datosnotificacion != null && datosnotificacion.Length > 1)
                                {

                                    for (int i = 0; i < datosnotificacion.Length; i++)
                                    {
                                        codigoBusqueda.Add(datosnotificacion[i].Trim());
                                    }

                                    if (codigoBusqueda?.Count > 0)
                                    {
                                        await FuncionesCatalogo.Instance.NavegarAProductos(codigoBusqueda);
                                    }
                                }
                                else
                                {
                                    ultimaBusqueda = notificacionValor;
                                    EjecutarBusqueda();
                                }
                            }
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            break;
                    }
                }
                //NO se necesitan validaciones adicionales
                else
                {
                    // Routes plain links by path: "/catalogo" and "/bolsa" clear the stack first,
                    // and "/seguimiento" opens order tracking only for a signed-in user, offering
                    // sign-in otherwise.
                    switch (uri.Path)
                    {
                        case "/catalogo":
                            ClearBackStack();
                            MostrarListaCatalogos();
                            break;
                        case "/bolsa":
                            ClearBackStack();
                            MostrarBolsaCompras();
                            break;
                        case "/seguimiento":
                            ClearBackStack();
                            if (AdministradorUsuarios.Instance.Autenticado)
                            {
                                MostrarConsultas(TipoConsulta.Seguimientos);
                            }
                            else
                            {
                                ToggleSession();
                            }
                            break;
                    }
                }
            }
            // Cleared on every path so that OnCreate does not route the same shortcut again.
            ZalvazoApp.Shortcuts_notification = null;
        }

        #endregion
        #region Shortcuts

        // Asks the package manager for launcher activities and returns the class name of the first
        // one in this app's package; it returns null when none matches or the query fails.
        public static string NombreClaseLanzador()
        {
            try
            {
                global::Android.Content.PM.PackageManager pm =
                    ZalvazoApp.ActividadActual.PackageManager;
                Intent intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryLauncher);
                IList<ResolveInfo> resolveInfos =
                        pm.QueryIntentActivities(intent, 0);
                foreach (ResolveInfo info in resolveInfos)
                {
                    string cadena = info.ActivityInfo.ApplicationInfo.PackageName;
                    if (cadena.Equals(ZalvazoApp.ActividadActual.PackageName))
                    {
                        string nombreClase = info.ActivityInfo.Name;
                        return nombreClase;
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en NombreClaseLanzador: " + ex.Message);
            }

            return null;
        }
        #endregion

        #region DiskCache
        // Removes one URL from both the disk and memory caches of the image loader, so the next
        // display downloads it again.
        public void LimpiarCachePorImagen(string url)
        {
            try
            {
                DiskCacheUtils.RemoveFromCache(url, ImageLoader.Instance.DiskCache);
                MemoryCacheUtils.RemoveFromCache(url, ImageLoader.Instance.MemoryCache);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en CatalogoActivity -> LimpiarCachePorImagen: " + e.Message);
            }
        }


        private void LimpiarImagenCacheLogin()
        {
            try
            {
                // The login image is addressed as urlLogin followed by "login.jpg"; OnStart
                // removes it from both caches.
                string url = NorvaTor.Core.Negocio.AdministradorComun.Instance.urlLogin + "login.jpg";
                DiskCacheUtils.RemoveFromCache(url, ImageLoader.Instance.DiskCache);
                MemoryCacheUtils.RemoveFromCache(url, ImageLoader.Instance.MemoryCache);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Menu Lateral
        // Handles a side menu choice. It logs "SelectOptionMenu" with the item's id and section,
        // allows fragment back stack handling again, and branches on the section. _lastItem then
        // becomes the section, or the item id for consultations.
        public void MenuItemPressed(EstructuraItem item)
        {
            string itemSeleccionado = item.Seccion;
            DocumentoMenuLateral menu = AdministradorComun.Instance.MenuLateralZalvazo;

            // Forgets the previous product list before any new section is opened.
            AdministradorProductos.Instance.ProductosAnteriores = null;

            //Guardando itemSeleccionado en analytics
            var bundle = new Bundle();
            bundle.PutString(FirebaseAnalytics.Param.ItemId, item.Id);
            bundle.PutString(FirebaseAnalytics.Param.ItemName, item.Seccion);
            bundle.PutString(FirebaseAnalytics.Param.ContentType, "Menu");
            mFirebaseAnalitics.LogEvent("SelectOptionMenu", bundle);

            AdministradorPedidos.Instance.ejecutarFragmentBackStack = true;

            switch (itemSeleccionado)
            {
                case "inicio":
                    MostrarBanners();
                    break;
                case "productos":
                    // An id containing ":departamento" opens subcategories and an id starting with
                    // "Cate_" opens a product package, neither with a back stack entry; other
                    // product ids do nothing.
                    if (item.ItemId.Contains(":departamento"))
                    {
                        MostrarSubCategorias(item, false);
                    }
                    else if (item.ItemId.StartsWith("Cate_"))
                    {
                        DescargarPaqueteProductos(item, false);
                    }
                    break;
                case "estilovida": MostrarListaCatalogos(); break;
                case "listadeseos": MostrarListaDeseos(); break;
                // Like MostrarBolsaCompras, but without an animation, a back stack entry or an
                // update to fragment_tag.
                case "bolsacpras":
                    if (AdministradorUsuarios.Instance.Autenticado)
                    {
                        fragment = new FragmentListadeClientes();

                        FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                        FragmentTransaction ft2 = ft.BeginTransaction();
                        ft2.Replace(Resource.Id.container, fragment, "FragmentListadeClientes");
                        ft2.Commit();
                    }
                    else
                    {
                        fragment = new FragmentLogin();

                        FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                        FragmentTransaction ft2 = ft.BeginTransaction();
                        ft2.Replace(Resource.Id.container, fragment, "LoginFragment"); ;
                        ft2.Commit();
                    }
                    break;
                case "consultas":
                    // Offline consultations other than personal data show the retry dialog: Retry
                    // waits 1.5 s and calls this method again with the same item, Cancel returns
                    // to the banners. The early return leaves _lastItem unchanged.
                    if (!NorvaTor.Core.Utilerias.ValidateConexionInternet.internet && item.ItemId != "datos_pers")
                    {
                        EventHandler<DialogClickEventArgs> eventoAceptar = async (object sender, DialogClickEventArgs e) =>
                        {
                            SetProgressVisibility(ViewStates.Visible);
                            await Task.Delay(1500);
                            SetProgressVisibility(ViewStates.Gone);
                            MenuItemPressed(item);
                        };

                        EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                        {
                            MostrarBanners();
                        };

                        MostrarDialogoSinInternetConfirmar(eventoAceptar, eventoCancelar, "Internet");
                        return;
                    }
                    // An unknown id falls back to Cargos. Example: "saldo_favor" gives Saldos, and
                    // _lastItem becomes "saldo_favor".
                    TipoConsulta consulta = TipoConsulta.Cargos;
                    itemSeleccionado = item.ItemId;

                    switch (item.ItemId)
                    {
                        case "datos_pers":
                            consulta = TipoConsulta.DatosPersonales;
                            break;
                        case "seg_pedidos":
                            consulta = TipoConsulta.Seguimientos;
                            break;
                        case "cargo_cancel":
                            consulta = TipoConsulta.Cargos;
                            break;
                        case "cpras_mensuales":
                            consulta = TipoConsulta.Compras;
                            break;
                        case "saldo_favor":
                            consulta = TipoConsulta.Saldos;
                            break;
                    }


                    MostrarConsultas(consulta);
                    break;
                case "ayuda": MostrarConfiguracion(); break;
                case "sucursales": MostrarSucursales(); break;
                case "clientes": MostrarClientes(); break;
                case "sesion": ToggleSession(); break;
                case "promos": MostrarPromociones(); break;
                case "recordatorios": MostrarRecordatorios(); break;
                case "precios": MostrarVerificador(); break;
                case "premia": MostrarPremia(); break;
                // The item id picks benefits, discounts or membership; any other id does nothing.
                case "membresia":
                    if (item.ItemId == "beneficios")
                    {
                        NavegarABeneficios();
                    }
                    else if (item.ItemId == "descuentos")
                    {
                        NavegarADescuentos();
                    }
                    else if (item.ItemId == "mimembresia")
                    {
                        NavegarAMembresia();
                    }

                    break;
            }

            _lastItem = itemSeleccionado;
        }



        // Asks before leaving the card payment screen. The positive button, labelled for
        // cancelling the payment, returns to the banners; the negative one keeps the user on the
        // payment screen.
        private void cancelarPagoProducto()
        {
            try

            {
                EventHandler<DialogClickEventArgs> NoClickHandler = delegate
                {
                    PopAll();
                };
                String message;
                String titulo = this.Resources.GetString(Resource.String.cancelarPedidoTitulo);
                message = this.Resources.GetString(Resource.String.cancelarpagoProductoMensaje);
                String cancelarPedido = this.Resources.GetString(Resource.String.btnCancelarPago);
                String continuarPago = this.Resources.GetString(Resource.String.btnCancelarPagoNo);

                EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs ea) => {

                };

                MostrarDialogoGenerico(titulo, message, NoClickHandler, eventoCancelar, null, cancelarPedido, continuarPago, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en CatalogoActivity -> cancelarPagoProducto: " + ex.Message);
            }


        }

        //Mostrat mensaje de confirmación para cancelar la bolsa
        protected void ConfirmarCancelarBolsa()
        {
            // On confirmation it shows the spinner, awaits the order cancellation, returns to the
            // banners, then resets and stops both the order timer and the elapsed-time counter of
            // FuncionesGenerales.
            String titulo = this.Resources.GetString(Resource.String.cancelarPedidoTitulo);
            String message = this.Resources.GetString(Resource.String.cancelarPedidoMensaje); ;
            String cancelarPedido = this.Resources.GetString(Resource.String.btnCancelarPago);
            String continuarPedido = this.Resources.GetString(Resource.String.btnCancelarPagoNo);

            EventHandler<DialogClickEventArgs> botonCancelarPedido = async (object sender, DialogClickEventArgs e) =>
            {
                SetProgressVisibility(ViewStates.Visible);
                await CancelarPedido();
                (ZalvazoApp.ActividadActual as CatalogoActivity).PopAll();
                SetProgressVisibility(ViewStates.Gone);
                AdministradorPedidos.Instance.ContadorTiempo = 0;
                AdministradorPedidos.Instance.PararContador();
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.TiempoTranscurrido = 0;
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.PararContadorDiferencia();
            };

            EventHandler<DialogClickEventArgs> cancelar = (object sender, DialogClickEventArgs ea) => {

            };

            MostrarDialogoGenerico(titulo, message, botonCancelarPedido, cancelar, null, cancelarPedido, continuarPedido, null);

        }

        //Funcion para cancelar el pedido
        public async Task CancelarPedido()
        {
            // A local exception shows its own message in a dialog; any other failure shows the
            // generic web service error.
            try
            {
                var admin = AdministradorPedidos.Instance;
                // A session number of 0 means there is no order session, and nothing is cancelled.
                if (admin.SesionPedidoActual != 0)
                {
                    await AdministradorPedidos.Instance.CancelarPedido(admin.SesionPedidoActual);
                    // Clearing the order, the payment and the selected product is what lets
                    // notifications and links open screens again, since those paths check the
                    // first two for null.
                    AdministradorPedidos.Instance.PedidoActual = null;
                    AdministradorPedidos.Instance.PagoActual = null;
                    ZalvazoApp.ProductoSeleccionado = null;
                }
            }
            catch (ExcepcionLocal exl)
            {
                String tituloDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.cancelarPedidoTitulo);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloDialogo, exl.Message);
            }
            catch (Exception ex)
            {

                Console.WriteLine("Error en CatalogoActivity -> CancelarPedido: " + ex.Message);

                String tituloDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.cancelarPedidoTitulo);
                String mensajeDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ErrorClienteWS);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloDialogo, mensajeDialogo);
            }
        }

        #endregion
        #region Device Lock

        // Tells the user the bag session has ended. Tapping outside does not close it, but Back
        // still can. OK clears the back stack and opens the client list as the root screen.
        public void SesionBolsaTerminada()
        {
            AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            var alertDialog = alert.Create();
            alertDialog.SetCanceledOnTouchOutside(false);
            alertDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            alertDialog.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            alertDialog.SetMessage(this.Resources.GetString(Resource.String.sesion_terminada));
            alertDialog.SetButton((int)(DialogButtonType.Positive), Resources.GetString(Resource.String.Aceptar), (s, ev) =>
            {
                ClearBackStack();
                Fragment clientes = new FragmentListadeClientes();

                FragmentManager ft = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction ft2 = ft.BeginTransaction();
                ft2.Replace(Resource.Id.container, clientes, "FragmentListadeClientes");
                ft2.Commit();
            });
            alertDialog.SetCanceledOnTouchOutside(false);
            alertDialog.Show();
        }
        #endregion

        #region GC Intento de optimizacion del MalaError

        // Requests a full collection on the thread pool without waiting; callers continue
        // immediately.
        public void EjecutarGC()
        {

            Task.Run(() =>
                    {
                        GC.Collect();
                    }
            );
        }
        #endregion

        #region Compartir Producto

        public async Task CompartirProducto(List<Producto.VistaDto> producto = null, bool? esSMP = false, int posicion = 0, string rutaCatalogo = null, string contenido = null, string titulo = null)
        {
            // Sharing needs a connection; offline, the user only gets a toast.
            bool inNetwork = NorvaTor.Core.Utilerias.ValidateConexionInternet.internet;
            if (inNetwork)
            {
                try
                {
                    //Permiso para compartir productos
                    var builder = new StrictMode.VmPolicy.Builder();
                    StrictMode.SetVmPolicy(builder.Build());

                    SetProgressVisibility(ViewStates.Visible);

                    if (producto != null)
                    {

                        string pathimageProducto = string.Empty;
                        // Products without esSMP use the large image base URL plus the view path
                        // without its first character: a view "/a/b.jpg" becomes the base followed
                        // by "a/b.jpg". posicion must be a valid index into producto.
                        if (esSMP == true)
                        {
                            pathimageProducto = string.Format("{0}{1}", ImagesUtilities.ValidarRutaImagen(producto[posicion].Vista, true), producto[posicion].Vista);
                        }
                        else
                        {
                            pathimageProducto = NorvaTor.Core.Negocio.AdministradorComun.Instance.urlImagenLARGE + producto[posicion].Vista.Substring(1, producto[posicion].Vista.Length - 1);
                        }

                        var compartir = new CompartirEnRedesSociales(contenido, contenido, true, pathimageProducto, this);
                        await compartir.CompartirImagen();
                    }
                    else
                    {
                        // Without a product list, the catalog route is shared as both link and
                        // image, with the given title.
                        var compartir = new CompartirEnRedesSociales(rutaCatalogo, titulo, false, rutaCatalogo, this);
                        await compartir.CompartirImagen();
                    }

                    SetProgressVisibility(ViewStates.Gone);
                }
                catch (Exception ex)
                {
                    SetProgressVisibility(ViewStates.Gone);

                    Android.Util.Log.Error("NorvaTor", "Error en clic de btnCompartir: " + ex.Message);
                }
            }
            else
            {
                Toast.MakeText(Android.App.Application.Context, this.Resources.GetString(Resource.String.error_sin_conexion), ToastLength.Long).Show();
            }
        }
        #endregion

        #region UDN y la confirguracion de recoleccion

        // Opens the udn chooser only for a signed-in user with more than one udn; a choice that is
        // not cancelled switches through CambiarUdn.
        private void AbrirDialogoUdns()
        {
            try
            {
                if (AdministradorUsuarios.Instance.Autenticado)
                {
                    AppPreferences preferencias = new AppPreferences(this);
                    Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;
                    var udns = usuario.ListaUdns;

                    if (udns.Count > 1)
                    {
                        DialogSelectUDN dialogo = new DialogSelectUDN(udns);
                        dialogo.Show(ZalvazoApp.ActividadActual.SupportFragmentManager, "");
                        dialogo.Dismissed += async delegate (object ss, DialogSelectUDN.DismissArgs ee)
                        {
                            if (ee.SelectedUDN != null && !DialogSelectUDN.cancelado)
                                await CambiarUdn(ee.SelectedUDN, udns, usuario, preferencias);

                        };
                    }
                }
            }
            catch (Exception ex)
            {
                SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en BaseActivity -> AbrirDialogoUdns" + ex.Message);
            }
            finally
            {
                // Runs as soon as the dialog is shown, not when it closes, so the spinner is
                // hidden while the chooser is open.
                SetProgressVisibility(ViewStates.Gone);
            }
        }
        #endregion


        // Refreshes the drawer header and session state. Callers usually do not await it, and
        // exceptions are caught inside. For a user it fills the labels, orders the udns, loads or
        // creates the delivery configuration, sets the photo and analytics properties, then
        // refreshes the client data in the background. For no user it clears everything.
        public async Task ObtenerUDNSAsync()
        {
            try
            {
                // Starts from the signed-out labels; the user branch replaces them.
                lblSesion.Text = Resources.GetString(Resource.String.IniciarSesion);
                lblSesion.PaintFlags |= PaintFlags.UnderlineText;

                AppPreferences preferencias = new AppPreferences(this);
                Dictionary<string, string> FotosPerfilEstrella = AdministradorUsuarios.Instance.FotosEstrella;

                Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;

                List<ClaveClientePorUDNDto> udns = null;

                string clave = string.Empty;

                img_photo.ContentDescription = Resources.GetString(Resource.String.IniciarSesion);



                Android.Widget.ArrayAdapter adaptador = null;

                escalera = AdministradorPedidos.Instance.EscaleraDescuentosActiva;

                AppSettings config = NorvaTor.Core.Negocio.AdministradorComun.Instance.AppSettings;
                string udn = NorvaTor.Core.Negocio.AdministradorComun.Instance.ZonaPreciosNumerico;

                // Footer format: "v" + version + " " + country id + " " + price zone, for example
                // "v1.0 1 5".
                lblFooter.Text = "v" + ZalvazoApp.version + " " + config.countryId + " " + udn;

                lblPreferenciaEnvio.Visibility = ViewStates.Visible;
                imgUdn.Visibility = ViewStates.Visible;

                // A user with a null client key passes this test, because only the empty string is
                // excluded.
                if (usuario != null && usuario?.ClaveCliente != string.Empty)
                {
                    //SolneTra 
                    escalera = AdministradorPedidos.Instance.EscaleraDescuentosActiva;

                    int pais = 0;

                    UdnActualNumero = usuario.UdnCliente;

                    clave = usuario.ClaveCliente;
                    udns = usuario.ListaUdns;
                    lblNombre.Text = usuario.Datos.DatosCliente.Nombre + " " +
                                                     usuario.Datos.DatosCliente.ApellidoPaterno;
                    lblNombre.PaintFlags |= PaintFlags.UnderlineText;

                    lblNumero.Text = usuario.ClaveCliente;
                    lblSesion.Text = Resources.GetString(Resource.String.CerrarSesion);
                    lblSesion.PaintFlags |= PaintFlags.UnderlineText;

                    lblNivel.Text = usuario.Datos.NivelDescuentoCliente;

                    // The user's list must contain the entry for UdnCliente; if it does not,
                    // NombreUDN throws and the catch leaves the remaining labels as they were.
                    var udnActual = udns.Where(x => x.UDN == UdnActualNumero).FirstOrDefault();
                    nombreSucursal = udnActual.NombreUDN;
                    // Ordering descending by a boolean puts true after false, so descending puts
                    // the current udn first and keeps the others in their order: [A, B, C] with
                    // current B gives [B, A, C]. The new list goes on the user; the local udns
                    // keeps the original order.
                    usuario.ListaUdns = udns.OrderByDescending(x => x.UDN == UdnActualNumero).ToList();
                    listaUdnsOrdenada = udns.OrderByDescending(x => x.UDN == UdnActualNumero).Select(x => x.NombreUDN).ToList();



                    var configuracion = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(usuario.ClaveCliente);


                    // Without a saved udn name, the default is the first udn that is neither of
                    // the two call center keys; with one, the udn whose name matches.
                    var udnPredeterminada = usuario.NombreUdnCliente == null || usuario.NombreUdnCliente == "" ? udns.FirstOrDefault(x => x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") && x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")) : udns.Where(s => s.NombreUDN == usuario.NombreUdnCliente).FirstOrDefault();

                    preferencias.NombreUdnActualUsuario = udnActual.NombreUDN;
                    preferencias.NumeroUdnActualUsuario = udnActual.ClaveCliente;
                    lblPreferenciaEnvio.Text = usuario.NombreUdnCliente;

                    //Si tiene configuracion
                    if (configuracion is not null)
                    {
                        // A configuration without parameters leaves the label at the user's udn
                        // name set just above.
                        if (configuracion != null && configuracion?.Parametros != null && configuracion?.Parametros.Count > 0)
                        {
                            //Si tiene tipo de envio predeterminado no cambiar nada
                            ParametrosDto? unidadNegocio = configuracion != null ? configuracion.Parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId") : null;


                            // Only the last "TipoEnvioId" parameter counts, because each match
                            // overwrites the label.
                            foreach (var item in configuracion.Parametros)
                            {
                                if (item.Nombre == "TipoEnvioId")
                                {
                                    string nombreUdn = udnPredeterminada != null ? udnPredeterminada.NombreUDN : udnActual?.NombreUDN;


                                    // Valor "1" shows the pickup text; "2" the default udn name,
                                    // or the current one; "3" the home delivery text, but only
                                    // when the numeric country is 2; "4" the parcel text. Anything
                                    // else gives an empty label, so "3" in country 1 shows
                                    // nothing.
                                    lblPreferenciaEnvio.Text = item.Valor == "1" ? Resources.GetString(Resource.String.RecoleccionSucursal) : item.Valor == "2" ? nombreUdn : item.Valor == "3" && NorvaTor.Core.Negocio.AdministradorComun.Instance.PaisActualNumerico == 2 ? Resources.GetString(Resource.String.EnvioDireccion) : item.Valor == "4" ? Resources.GetString(Resource.String.EnvioPaqueteria) : "";



                                }
                            }
                        }
                    }
                    else
                    {
                        //Si no tiene configuración ponle UDN predeterminado o UDN default a tipo de envio
                        ClienteConfiguracionDto configuracionNueva = new ClienteConfiguracionDto();
                        // Without a configuration, a new one is built from udns[0], the first udn
                        // in the original order, not the reordered one. A call center udn gets the
                        // in-store send type and the default udn label; any other udn gets home
                        // delivery with the pickup label.
                        configuracionNueva.ClienteId = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                        List<ParametrosDto> parametros = new List<ParametrosDto>();
                        parametros.Add(new ParametrosDto()
                        {
                            Nombre = "TipoEnvioId",
                            Valor = udns[0].UDN == NorvaTor.Core.Negocio.AdministradorComun.Instance.ClaveCallCenterNacional || udns[0].UDN == NorvaTor.Core.Negocio.AdministradorComun.Instance.ClaveCallCenterInternacional ? NorvaTor.Core.Negocio.AdministradorComun.Instance.TipoEnvioEnTienda : NorvaTor.Core.Negocio.AdministradorComun.Instance.TipoEnvioEntregaDomicilio
                        });
                        parametros.Add(new ParametrosDto()
                        {
                            Nombre = "UnidadDeNegocioId",
                            Valor = udns[0].UDN
                        });
                        configuracionNueva.Parametros = parametros;
                        lblPreferenciaEnvio.Text = udns[0].UDN == NorvaTor.Core.Negocio.AdministradorComun.Instance.ClaveCallCenterNacional || udns[0].UDN == NorvaTor.Core.Negocio.AdministradorComun.Instance.ClaveCallCenterInternacional ? NorvaTor.Core.Negocio.AdministradorComun.Instance.UdnPredeterminada : Resources.GetString(Resource.String.RecoleccionSucursal);
                        // The registration result is awaited but not checked.
                        var RespuestaRegistroConfiguracion = await AdministradorUsuarios.Instance.RegistrarConfiguracion(configuracionNueva);
                    }

                    // The subtitle comes from the preference written above, so it shows the
                    // current udn's name.
                    toolbar.Subtitle = preferencias.NombreUdnActualUsuario;
                    lblNivel.Visibility = ViewStates.Visible;

                    // The profile photo comes from FotosEstrella by client key; without an entry,
                    // the placeholder path is used.
                    if (FotosPerfilEstrella.ContainsKey(usuario.ClaveCliente))
                    {
                        ShowImage(FotosPerfilEstrella[usuario.ClaveCliente], true);
                        v_imagepath = FotosPerfilEstrella[usuario.ClaveCliente];
                    }
                    else
                    {
                        ShowImage(null, true);
                        v_imagepath = null;
                    }

                    //Lista de UDNs del usuario
                    pais = usuario.PaisCliente;
                    var udnsPush = new List<string>();

                    foreach (var udnUsuario in usuario.ListaUdns)
                    {
                        udnsPush.Add(udnUsuario.UDN);
                    }

                    // After the reordering, the first udn is the current one, and that is what the
                    // "Udn" analytics property receives.
                    string udnPrincipal = udnsPush[0];
                    mFirebaseAnalitics.SetUserProperty("Autenticado", "true");
                    mFirebaseAnalitics.SetUserProperty("Udn", udnPrincipal);

                    // Runs on the thread pool without being awaited. It refreshes contacts and
                    // then the user's client data and discount level; the labels pick up those
                    // values on the next call.
                    Task.Run(async () =>
                    {
                        if (NorvaTor.Core.Utilerias.ValidateConexionInternet.Validar())
                        {
                            try
                            {
                                await AdministradorContactos.Instance.ConsultarContactosPorEstrella();

                                ConsultarDatosClienteRespuestaDto result = await AdministradorUsuarios.Instance.ConsultarDatosCliente();

                                usuario.Datos.DatosCliente = result.DatosCliente;
                                usuario.Datos.NivelDescuentoCliente = result.NivelDescuentoCliente;

                                escalera = AdministradorPedidos.Instance.EscaleraDescuentosActiva;

                                UdnActualNumero = usuario.UdnCliente;

                                clave = usuario.ClaveCliente;
                                udns = usuario.ListaUdns;
                                pais = usuario.PaisCliente;
                                udnsPush = new List<string>();

                                foreach (var udnCliente in usuario.ListaUdns)
                                {
                                    udnsPush.Add(udnCliente.UDN);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.Write(ex.Message);
                            }
                        }
                    });
                }
                else
                {

                    // The signed-out branch empties the name, number, level and preference labels,
                    // hides the preference row and udn image, and resets the photo and analytics
                    // properties.
                    nombreSucursal = string.Empty;

                    lblNombre.Text = string.Empty;
                    lblNumero.Text = string.Empty;
                    lblNivel.Text = string.Empty;

                    lblPreferenciaEnvio.Text = string.Empty;

                    nombreSucursal = string.Empty;

                    lblPreferenciaEnvio.Visibility = ViewStates.Invisible;
                    imgUdn.Visibility = ViewStates.Invisible;

                    lblSesion.Text = Resources.GetString(Resource.String.IniciarSesion);
                    lblSesion.PaintFlags |= PaintFlags.UnderlineText;

                    img_photo.SetImageResource(Resource.Mipmap.noimage);
                    mFirebaseAnalitics.SetUserProperty("Autenticado", "false");
                    mFirebaseAnalitics.SetUserProperty("Udn", "0");
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                if (NorvaTor.Core.Utilerias.ValidateConexionInternet.Validar())
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            bool internet = NorvaTor.Core.Utilerias.ValidateConexionInternet.internet;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    });
                }

                Console.WriteLine("Token solnetra " + AdministradorComun.Instance.TokenNotificaciones);
            }
        }

        // Switches the active udn: the bag is saved first, the user and the current number change,
        // the udn is signed in through LoginUDNs with its coordinates, and the drawer closes. Any
        // failure signs the user out.
        public async Task CambiarUdn(ClaveClientePorUDNDto udn, List<ClaveClientePorUDNDto> udns, NorvaTor.Core.Datos.Usuario usuario, AppPreferences preferencias)
        {
            try
            {
                SetProgressVisibility(ViewStates.Visible);
                await AdministradorBolsa.Instance.GuardarBolsaCompras();
                usuario.UdnCliente = udn.UDN;
                UdnActualNumero = udn.UDN;

                // The chosen udn must be in udns, or FirstOrDefault yields null and the access
                // throws into the sign-out path.
                nombreSucursal = udns.Where(x => x.UDN == udn.UDN).FirstOrDefault().NombreUDN;


                await new LoginUDNs(this).LogUDN(udn.UDN, usuario.ClaveCliente, udn.Latitud.ToString(), udn.Longitud.ToString(), string.Empty);
                drawerLayout.CloseDrawer((int)GravityFlags.Start);
            }
            catch (Exception ex)
            {
                SetProgressVisibility(ViewStates.Gone);
                await LogOut();
            }
            finally
            {
                SetProgressVisibility(ViewStates.Gone);
            }
        }

        // Updates the bag badge on the options menu. It needs OnCreateOptionsMenu to have run and
        // the bolsaCompras item to have a RelativeLayout action view with a badge. Signed-out
        // users keep the old count.
        public void ContarProducto()
        {
            IMenuItem item = menu.FindItem(Resource.Id.bolsaCompras);
            RelativeLayout badgeLayout = item.ActionView as RelativeLayout;

            TextView counterView = badgeLayout.FindViewById<TextView>(Resource.Id.badge);

            if (AdministradorUsuarios.Instance.Autenticado)
            {
                // The count is read on the thread pool and written to the badge on the UI thread.
                Task.Run(() =>
                {
                    int count = AdministradorBolsa.Instance.NumeroProductos;
                    if ((this ?? ZalvazoApp.ActividadActual) != null)
                    {
                        (this ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                        {
                            counterView.Text = string.Format("{0}", count);
                        });
                    }
                });
            }
        }

        //Se necesita ejecutar cuando baje el puntero o not responding
        public void ReiniciarZalvazo()
        {
            // Restarts from SplashActivity; ClearTop with SingleTop reuses an existing splash
            // instance and drops the activities above it.
            var intento = new Intent(this, typeof(SplashActivity));
            intento.AddFlags(ActivityFlags.ClearTop);
            intento.AddFlags(ActivityFlags.SingleTop);
            intento.AddFlags(ActivityFlags.NewTask);
            this.StartActivity(intento);
        }


        public void CreateFlightShortcut()
        {
        }

        // Async void search with the current price zone, country and language, starting at page 1
        // as a main search. One result opens its detail, several open a list titled by the search
        // text, and the failures below end in a dialog.
        private async void EjecutarBusqueda()
        {
            AdministradorProductos administradorProductos = AdministradorProductos.Instance;
            try
            {
                string udn = AdministradorComun.Instance.ZonaPreciosActual;
                int pais = AdministradorComun.Instance.PaisActualNumerico;
                // The current language code must be numeric for int.Parse.
                int idioma = int.Parse(AdministradorComun.Instance.CodigoLenguajeActual);

                // Resets main search paging so that later pages continue from this first one.
                administradorProductos.PaginaActualBusquedaPrincipal = 1;
                administradorProductos.EsBusquedaPrincipal = true;
                administradorProductos.EsBusquedaSecundaria = false;

                List<NorvaTor.Core.Datos.Producto> productos = await administradorProductos.BusquedaProductos(ultimaBusqueda, udn, pais, idioma, administradorProductos.PaginaActualBusquedaPrincipal);

                if (productos?.Count > 0)
                {
                    if (productos?.Count == 1)
                    {
                        Producto producto = productos?.FirstOrDefault();
                        administradorProductos.UltimoProductoConsultado = producto;

                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProducto(producto, producto.Id);
                    }
                    else
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(productos, ultimaBusqueda, null, true);
                    }
                }
                else if (productos == null && !string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError))
                {
                    // A null list with a stored error message shows that message as is.
                    throw new ExcepcionLocal(AdministradorProductos.UltimoMensajeError);
                }
                else if (productos?.Count == 0)
                {
                    // No results throws an exception carrying the text of the "no results"
                    // resource; the general catch recognises that text and shows it instead of the
                    // generic error.
                    throw new System.Exception(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.NoHayResultados));
                }
                else
                {
                    throw new System.Exception("Error");
                }

            }
            catch (ExcepcionLocal exl)
            {
                String tituloDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.notificaciones);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloDialogo, exl.Message);
                return;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en MainBannersFragment -> EjecutarBusqueda: " + ex.Message);

                String mensajeDialogo = string.Empty;
                // Recognised by comparing the message to the resource text, so both must come from
                // the same resource.
                if (ex.Message == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.NoHayResultados))
                {
                    mensajeDialogo = ex.Message;
                }
                else
                {
                    mensajeDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ErrorClienteWS);
                }

                String tituloDialogo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.notificaciones);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloDialogo, mensajeDialogo);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // The finally block always hides the spinner and re-enables main search paging,
                // whatever the outcome.
                ZalvazoApp.PaginacionBusquedaPrincipal = true;
            }

        }

        #region Solnetra
        // Reports an app open, then unregisters from push and registers again only if
        // unregistering succeeded. A successful registration stores the new token and sends user
        // tags. The badge count is reset to 0 right away, without waiting for the callbacks.
        public void RegistrarDispositivo()
        {
            Usuario UsuarioActual = AdministradorUsuarios.Instance?.UsuarioActual;

            var manager = PushNotificationsManager.Instance;
            manager.SendAppOpen();

            manager.UnregisterForPushNotifications(new CyvoMex.Utilerias.Clases.CallbackWrapper { Callback = result =>
                {
                    //Se desregistró exitosamente
                    if (result != null && result.IsSuccess)
                    {
                        Android.Util.Log.Info("AM_INFO_PUSH", result != null ? result.ToString() : null);


                        Android.Util.Log.Info("AM_INFO_PUSH", "Device unregister");
                        // Registration is nested in the unregister callback, so it never runs when
                        // unregistering fails.
                        manager.RegisterForPushNotifications(new CyvoMex.Utilerias.Clases.CallbackWrapper { Callback = result2 =>
                            {
                                if (result2 != null && result2.IsSuccess)
                                {
                                    Android.Util.Log.Info("AM_INFO_PUSH", result2 != null ? result2.ToString() : null);
                                    Android.Util.Log.Info("AM_INFO_PUSH_TOKEN", result2 != null ? result2.Data.ToString() : null);

                                    var estado = result2.Data.ToString();

                                    // The registration result's data is stored as the notification
                                    // token that ObtenerUDNSAsync later logs.
                                    AdministradorComun.Instance.TokenNotificaciones = estado;

                                    PackageInfo pInfo = PackageManager.GetPackageInfo(this.PackageName, 0);

                                    // With client data, the tags carry the user's country, name,
                                    // udns, client key and an active flag, and the in-app user id
                                    // becomes the client key.
                                    if (AdministradorUsuarios.Instance?.UsuarioActual?.Datos?.DatosCliente != null)
                                    {
                                        Android.Util.Log.Info("AM_INFO_PUSH_TOKEN", estado);
                                        System.Console.WriteLine("Token de firebase: -- " + estado);

                                        Usuario usuarioSesion = AdministradorUsuarios.Instance?.UsuarioActual;
                                        int pais = usuarioSesion.PaisCliente;

                                        var udnsPush = new List<string>();

                                        foreach (var udn in usuarioSesion.ListaUdns)
                                        {
                                            udnsPush.Add(udn.UDN);
                                        }

                                        PushNotificationsManager.Instance.SendTags(Solnetra.Tags.Tags.IntTag("Pais", pais));
                                        PushNotificationsManager.Instance.SendTags(
                                            Solnetra.Tags.Tags.StringTag("Name", usuarioSesion?.Datos?.DatosCliente?.Nombre));
                                        PushNotificationsManager.Instance.SendTags(
                                            Solnetra.Tags.Tags.ListTag("Udns", udnsPush));
                                        PushNotificationsManager.Instance.SendTags(
                                            Solnetra.Tags.Tags.StringTag("NumeroAfiliacion", usuarioSesion?.ClaveCliente));

                                        PushNotificationsManager.Instance.SendTags(Solnetra.Tags.Tags.BooleanTag("NotificacionesActivas", true));
                                        Solnetra.InApp.SolnetraInApp.Instance.UserId = usuarioSesion?.ClaveCliente;
                                    }
                                    else
                                    {
                                        System.Console.WriteLine("Token de firebase: -- " + estado);

                                        // Without client data, the tags carry the current numeric
                                        // country and placeholder values, and the in-app user id
                                        // becomes "0".
                                        PushNotificationsManager.Instance.SendTags(
                                         Solnetra.Tags.Tags.IntTag("Pais", NorvaTor.Core.Negocio.AdministradorComun.Instance.PaisActualNumerico));

                                        PushNotificationsManager.Instance.SendTags(Solnetra.Tags.Tags.BooleanTag("NotificacionesActivas", true));

                                        PushNotificationsManager.Instance.SendTags(
                                       Solnetra.Tags.Tags.StringTag("Name", ""));
                                        PushNotificationsManager.Instance.SendTags(
                                            Solnetra.Tags.Tags.ListTag("Udns", null));
                                        PushNotificationsManager.Instance.SendTags(
                                            Solnetra.Tags.Tags.StringTag("NumeroAfiliacion", "0"));
                                        Solnetra.InApp.SolnetraInApp.Instance.UserId = "0";
                                    }

                                    Console.WriteLine($"{result2.Data}");
                                    Android.Util.Log.Info("AM_INFO_PUSH", result2 != null ? result2.Data.ToString() : null);
                                }
                                else
                                {
                                    Console.WriteLine($"{result2.Exception}");
                                    Android.Util.Log.Info("AM_INFO_PUSH", result2 != null ? result2.Exception.ToString() : null);
                                }
                            } });
                    }
                    else
                    {
                        Console.WriteLine($"{result.Exception}");
                        Android.Util.Log.Info("AM_INFO_PUSH", result != null ? result.Exception.ToString() : null);
                    }
                }
            });

            SolnetraBadge.AddBadgeNumber(0);
        }


        // Shows the first stored notification. Either button deletes it and clears the status bar.
        // Accept opens its link if it has one, or otherwise calls this method again for the next
        // stored notification, so accepting walks the stored list until one with a link is found
        // or none remain. Close stops after the current one.
        public void mostrarNotificaciones()
        {
            if (NorvaTor.Core.BL.Notificaciones.AdministradorNotificaciones.Instance.ListaNotificacionesGuardadas.Count() > 0)
            {
                var listaNotificacion = NorvaTor.Core.BL.Notificaciones.AdministradorNotificaciones.Instance.ListaNotificacionesGuardadas.FirstOrDefault();

                String tituloDialogo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.notificacion_titulo);
                String mensajeDialogo = listaNotificacion.ContenidoNotificacion;

                EventHandler<DialogClickEventArgs> eventoAceptar = (object sender, DialogClickEventArgs e) => {
                    // This line dismisses all open DialogFragments
                    AlertDialog dialogActual = sender as AlertDialog;

                    if (dialogActual != null)
                    {
                        dialogActual.Dismiss();
                    }
                    NorvaTor.Core.BL.Notificaciones.AdministradorNotificaciones.Instance.EliminarNotificacion(listaNotificacion.IdNotificacion);
                    var notificationManager = NotificationManagerCompat.From((ZalvazoApp.ActividadActual as CatalogoActivity));

                    notificationManager.CancelAll();

                    // A stored link goes through AbrirFragmentDeNotificacion, which still refuses
                    // while an order or payment is active.
                    if (!string.IsNullOrEmpty(listaNotificacion.AccionNotificacion))
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).AbrirFragmentDeNotificacion(Android.Net.Uri.Parse(listaNotificacion.AccionNotificacion));
                    }
                    else
                    {
                        mostrarNotificaciones();
                    }
                };

                EventHandler<DialogClickEventArgs> eventoCancelar = (object sender, DialogClickEventArgs e) =>
                {
                    AlertDialog dialogActual = sender as AlertDialog;

                    if (dialogActual != null)
                    {
                        dialogActual.Dismiss();
                    }
                    NorvaTor.Core.BL.Notificaciones.AdministradorNotificaciones.Instance.EliminarNotificacion(listaNotificacion.IdNotificacion);
                    var notificationManager = NotificationManagerCompat.From((ZalvazoApp.ActividadActual as CatalogoActivity));

                    notificationManager.CancelAll();
                };

                string aceptar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Aceptar);
                string cancelar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Cerrar);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(tituloDialogo, mensajeDialogo, eventoAceptar, eventoCancelar, null, aceptar, cancelar, null);
            }
        }

        #endregion
    }
}
