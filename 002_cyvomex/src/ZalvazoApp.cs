/*
 * Application object that reads device data, fonts and language at startup, holds static state
 * that screens share, and decides what happens after the splash screen. ValidarZonaPrecios either
 * asks for a country or settles the price zone. CambiarZonaDePrecios then downloads the side menu
 * in the background and asks the splash to start the app. Those steps can finish before any splash
 * is registered, so EjecutarEnLoader stores the action and the Loader setter runs it once a splash
 * arrives, both under one lock. A timer-driven check also reports connectivity changes to
 * ValidateConexionInternet.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Gms.Analytics;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Xamarin.Essentials;

namespace CyvoMex
{
    /// <summary>
    /// Aplicacion: datos del dispositivo, estado compartido entre pantallas y el arranque despues del splash.
    /// </summary>
    [Application(Label = "@string/app_name", AllowBackup = false)]
    public class ZalvazoApp : Application
    {
        private const string IdSeguimientoAnalytics = "UA-ZALVAZO-1";
        /// <summary>
        /// Milliseconds between connectivity checks.
        /// </summary>
        private const int IntervaloMonitoreo = 5000;

        /// <summary>
        /// Guards loader, accionPendiente and the connectivity timer, which are reached from UI,
        /// timer and task threads.
        /// </summary>
        private static readonly object candado = new object();
        private static bool actividadVisible;
        /// <summary>
        /// Backing field for AnaliticsFirebase; null means the next read starts a new Bundle.
        /// </summary>
        private static Bundle analiticsFirebase;

        private System.Threading.Timer temporizadorConectividad;
        /// <summary>
        /// Last reported network state. Null means nothing has been reported yet, so the next check
        /// always reports.
        /// </summary>
        private bool? conectado;
        private SplashActivity loader;
        /// <summary>
        /// At most one action waits for a splash; a newer one replaces an older one.
        /// </summary>
        private Action<SplashActivity> accionPendiente;

        #region Estado compartido
        public static FragmentActivity ActividadActual { get; set; }
        public static ItemProductoPedido ProductoSeleccionado { get; set; }
        public static Typeface opensanssemibold;
        public static Typeface opensanslight;
        public static AndroidX.AppCompat.App.AlertDialog alert;
        public static Dialog dialogoFecha;
        public static EditText dia;
        public static EditText mes;
        public static EditText anio;
        public static bool CambiarFragmentReservado;
        public static IParcelable EstadoLista;
        public static string TipoLista;
        public static bool RestaurarLista;
        public static bool PaginacionBusquedaPrincipal;
        public static bool PagoPaypalCancelado;
        public static bool errorPaypal;
        public static bool NotificacionActiva;
        public static bool ImagenCargada;
        public static bool mostrarSeguimiento;
        public static Android.Net.Uri Shortcuts_notification;
        public static Action<int, Result, Android.Content.Intent> actionPayPaResult;
        public static string version;
        public static string versionSistema;
        public static string deviceId;
        public static string modelo;
        public static Dictionary<string, int> ImagenesDefaultCategorias = new Dictionary<string, int>();

        public Tracker AppTracker { get; private set; }
        public CancellationTokenSource tokenCancelacionBorrarBusqueda { get; set; }

        /// <summary>
        /// Parametros del evento de Firebase que se va armando al navegar; al limpiarse empieza uno nuevo.
        /// </summary>
        public static Bundle AnaliticsFirebase
        {
            get
            {
                // Created lazily, so assigning null makes the next read return a fresh, empty
                // Bundle.
                return analiticsFirebase ?? (analiticsFirebase = new Bundle());
            }
            set
            {
                analiticsFirebase = value;
            }
        }

        /// <summary>
        /// Promocion a mostrar al abrir la lista de promociones desde una notificacion.
        /// </summary>
        public static int ClavePromocion
        {
            get
            {
                // Nothing is stored here; reads and writes go straight to
                // FragmentPromociones.ClavePromocion.
                return Promociones.Contenedor.FragmentPromociones.ClavePromocion;
            }
            set
            {
                Promociones.Contenedor.FragmentPromociones.ClavePromocion = value;
            }
        }

        /// <summary>
        /// Splash que espera la decision de zona/pais para continuar.
        /// </summary>
        public SplashActivity Loader
        {
            get
            {
                return loader;
            }
            set
            {
                Action<SplashActivity> accion;
                lock (candado)
                {
                    // The pending action is taken under the same lock EjecutarEnLoader uses. An
                    // action is therefore either stored for a later splash or run on this one, and
                    // is not dropped in the gap between the two.
                    loader = value;
                    // Setting null keeps any pending action for the next splash.
                    accion = value != null ? accionPendiente : null;
                    if (accion != null)
                    {
                        accionPendiente = null;
                    }
                }
                if (accion != null)
                {
                    // Runs outside the lock and on the splash's UI thread.
                    value.RunOnUiThread(() => accion(value));
                }
            }
        }
        #endregion

        public ZalvazoApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            try
            {
                // A failure here is only logged; version stays null and startup continues.
                version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ZalvazoApp -> OnCreate (version): " + ex.Message);
            }
            versionSistema = Build.VERSION.Release;
            modelo = Build.Model;
            // The Android ID from secure settings becomes the static deviceId.
            deviceId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

            opensanssemibold = Typeface.CreateFromAsset(Assets, "fonts/OpenSans-Semibold.ttf");
            opensanslight = Typeface.CreateFromAsset(Assets, "fonts/OpenSans-Light.ttf");
            // Key "0" maps to the default drawable for categories.
            ImagenesDefaultCategorias["0"] = Resource.Drawable.img_default;

            AdministradorComun.Instance.Plataforma = new ConfiguracionPlataforma { RegistroError = new RegistroError() };

            try
            {
                // If creating the tracker throws, the error is only logged and AppTracker stays
                // null.
                AppTracker = GoogleAnalytics.GetInstance(this).NewTracker(IdSeguimientoAnalytics);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ZalvazoApp -> OnCreate (analytics): " + ex.Message);
            }

            // Applies the stored language to the resources once at startup.
            ChangeLang(AdministradorComun.Instance.CurrentLanguage);
        }

        #region Visibilidad
        public static bool IsActivityVisible()
        {
            // A single flag shared by all activities: ActivityResumed sets it and ActivityPaused
            // clears it.
            return actividadVisible;
        }

        public static void ActivityResumed()
        {
            actividadVisible = true;
        }

        public static void ActivityPaused()
        {
            actividadVisible = false;
        }
        #endregion

        #region Conectividad
        /// <summary>
        /// Revisa la red cada pocos segundos y avisa a ValidateConexionInternet cuando cambia (como SplashActivity.ValidarConectividad).
        /// </summary>
        public void IniciarMonitoreoConectividad()
        {
            lock (candado)
            {
                // A second call while a timer exists does nothing, so only one check runs per
                // interval.
                if (temporizadorConectividad != null)
                {
                    return;
                }
                // A due time of 0 runs the first check at once, then every 5000 ms on a
                // thread-pool thread.
                temporizadorConectividad = new System.Threading.Timer(RevisarConectividad, null, 0, IntervaloMonitoreo);
            }
        }

        public void DetenerTemporizador()
        {
            lock (candado)
            {
                temporizadorConectividad?.Dispose();
                temporizadorConectividad = null;
                // Resetting to null makes the first check after a restart report the state again.
                conectado = null;
            }
        }

        private void RevisarConectividad(object estado)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    // Reports only on a change: offline checks after the first leave
                    // ValidateConexionInternet.internet alone.
                    if (conectado != false)
                    {
                        conectado = false;
                        ValidateConexionInternet.internet = false;
                    }
                }
                else if (conectado != true)
                {
                    conectado = true;
                    ValidateConexionInternet.internet = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged here rather than escaping the timer callback.
                Console.WriteLine("Error en ZalvazoApp -> RevisarConectividad: " + ex.Message);
            }
        }
        #endregion

        #region Zona de precios
        /// <summary>
        /// Decide que sigue al splash: pedir el pais si no hay uno elegido, si no fijar la zona de precios e iniciar.
        /// </summary>
        public void ValidarZonaPrecios()
        {
            var comun = AdministradorComun.Instance;

            // A missing settings object or country id sends the splash to country selection, and
            // nothing else runs.
            if (string.IsNullOrEmpty(comun.AppSettings?.countryId))
            {
                EjecutarEnLoader(splash => splash.SolicitarPais());
                return;
            }

            var administradorUsuarios = AdministradorUsuarios.Instance;
            // The server lookup runs only for a signed-in user with internet access; otherwise the
            // stored zone is reused.
            if (administradorUsuarios.Autenticado && Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var usuario = administradorUsuarios.UsuarioActual;
                ConsultarZonaDePreciosPorUDN(usuario.UdnCliente, usuario.ClaveCliente, usuario.Datos?.DatosCliente?.Email)
                    .ContinueWith(resultado =>
                    {
                        // A faulted lookup or a null or empty answer falls back to the current
                        // zone. A zone that is found is trimmed, so " Z1 " becomes "Z1".
                        string zona = resultado.IsFaulted ? null : resultado.Result;
                        CambiarZonaDePrecios(string.IsNullOrEmpty(zona) ? comun.ZonaPreciosActual : zona.Trim());
                    });
                return;
            }

            CambiarZonaDePrecios(comun.ZonaPreciosActual);
        }

        /// <summary>
        /// Fija la zona de precios, descarga el menu lateral del pais y abre el catalogo.
        /// </summary>
        public void CambiarZonaDePrecios(string zonaPrecios)
        {
            var comun = AdministradorComun.Instance;
            if (!string.IsNullOrEmpty(zonaPrecios))
            {
                // A null or empty zone keeps the existing one instead of clearing it.
                comun.ZonaPreciosActual = zonaPrecios;
            }

            Task.Run(async () =>
            {
                try
                {
                    // When offline, the download is skipped.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // The document key comes from formatting TiposDocumentos.MenuLateral with
                        // the numeric country.
                        await comun.GuardarDocumentos<DocumentoMenuLateral>(string.Format(TiposDocumentos.MenuLateral, comun.PaisActualNumerico), 1, true);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en ZalvazoApp -> CambiarZonaDePrecios: " + ex.Message);
                }
                // Called after the try/catch, so the app starts even when the download fails or is
                // skipped.
                EjecutarEnLoader(splash => splash.IniciarApp());
            });
        }

        public async Task<string> ConsultarZonaDePreciosPorUDN(string udn, string claveCliente, string correo)
        {
            var respuesta = await AdministradorUsuarios.Instance.ConsultarZonaPreciosPorUdn(udn, claveCliente, correo);
            // A null response gives null, which ValidarZonaPrecios treats as no zone.
            return respuesta?.ZonaPrecios;
        }

        private void EjecutarEnLoader(Action<SplashActivity> accion)
        {
            SplashActivity splash;
            lock (candado)
            {
                // Read and stored under the lock the Loader setter also uses.
                splash = loader;
                if (splash == null)
                {
                    // Replaces any earlier pending action; only the latest one runs when a splash
                    // registers.
                    accionPendiente = accion;
                }
            }
            // Invoked outside the lock, on the splash's UI thread.
            splash?.RunOnUiThread(() => accion(splash));
        }
        #endregion

        /// <summary>
        /// Actualiza la lista de contactos del cliente firmado.
        /// </summary>
        public static Task ActualizarListaContactos()
        {
            return Task.Run(async () =>
            {
                // Does nothing for users who are not signed in; the returned task still completes.
                if (AdministradorUsuarios.Instance.Autenticado)
                {
                    await AdministradorContactos.Instance.ConsultarContactosPorEstrella();
                }
            });
        }

        /// <summary>
        /// Cambia el idioma de los recursos ("es" o "en").
        /// </summary>
        public void ChangeLang(string idioma)
        {
            // Null or empty keeps the current language.
            if (string.IsNullOrEmpty(idioma))
            {
                return;
            }

            // A fresh Configuration with only the locale set is applied to the application's
            // resources, then to the current activity's resources if there is one.
            var configuracion = new Configuration();
            configuracion.Locale = new Java.Util.Locale(idioma);
            Resources.UpdateConfiguration(configuracion, Resources.DisplayMetrics);
            ActividadActual?.Resources.UpdateConfiguration(configuracion, ActividadActual.Resources.DisplayMetrics);
        }

        public string ObtenerMensajePermisos()
        {
            // Returns the mensaje_permisos string resource in the current locale.
            return Resources.GetString(Resource.String.mensaje_permisos);
        }
    }
}
