/*
 * Startup screen that loads what the app needs before the catalog opens. On create it records push
 * and shortcut data from the intent and purges old notifications. An authenticated user then gets
 * parameters, countries and token refreshed; anyone else goes through a connectivity check and the
 * full initial download. A failed connectivity check or download leaves
 * invocarValidarDescargaDocumentos subscribed to ValidateConexionInternet.conectChanged, so the
 * next change retries, and a cached configuration allows an offline start. Successful paths end in
 * StartNextActivity, which passes control once to ZalvazoApp.ValidarZonaPrecios, while ZalvazoApp
 * holds this activity as Loader only while it is resumed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Notificaciones;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Interfaces;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex.Utilerias;
using AndroidX.Fragment.App;
using CyvoMex.Add_ins.Sharedpreferences;
using Xamarin.Essentials;
using Android.Runtime;
using Plugin.Permissions;

namespace CyvoMex
{
    /// <summary>
    /// NoHistory keeps the splash out of the back stack once another activity starts. MainLauncher
    /// makes it the launcher entry, and the metadata attaches the shortcut definitions from
    /// res/xml/shortcuts.
    /// </summary>
    [Activity(Name = "com.example.appshortcut.SplashActivity",
        Theme = "@style/MyTheme.Splash",
        ScreenOrientation = ScreenOrientation.Portrait,
        MainLauncher = true,
        NoHistory = true,
        Exported = true)]
    [MetaData("android.app.shortcuts", Resource = "@xml/shortcuts")]
    public class SplashActivity : FragmentActivity
    {
        private AppPreferences preferences;
        /// <summary>
        /// Push payload from the intent, passed to CatalogoActivity as the "JSON" extra; empty when
        /// the launch had none.
        /// </summary>
        string Mensaje = "";
        public string linkdescarga = "NO";

        //Views
        private ProgressBar progress;
        private TextView mensajeSinInternet;
        private bool ValidandoInternet;
        /// <summary>
        /// Guard so StartNextActivity acts only once, although several paths can reach it.
        /// </summary>
        private bool launched = false;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.splash_screen);

            // Both branches set fullscreen: below API 16 through SetFlags, on newer versions by
            // editing the window attributes.
            if (int.Parse(Build.VERSION.Sdk) < 16)
            {
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }
            else
            {

                var attrs = Window.Attributes;
                attrs.Flags |= WindowManagerFlags.Fullscreen;
                Window.Attributes = attrs;
            }

            (Android.App.Application.Context as ZalvazoApp).DetenerTemporizador();

            Console.WriteLine("TIEMPO ENTRE ONCREATE A SPLASH");
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            var ParamsIntent = Intent;



            Android.Util.Log.Verbose("Valor de intent: ", ParamsIntent.ToString());

            // Holds the payload of the push notification that launched the app; null on a normal
            // launch.
            string pushZalvazo = ParamsIntent.GetStringExtra("PUSH_RECEIVE_EVENT");
            if (pushZalvazo != null)
            {
                Mensaje = pushZalvazo;
                Android.Util.Log.Verbose("Valor de intent: ", Mensaje);
            }


            //Shortcuts
            var ModalAndroidUri = ParamsIntent.Data;
            var ModalAndroidAction = ParamsIntent.Action;
            if (ModalAndroidUri != null)
            {
                System.Console.Write("Valor del intent: " + ModalAndroidUri?.ToString());

                // Only VIEW intents for /catalogo, /bolsa or /seguimiento are kept; other URIs are
                // ignored.
                if (ModalAndroidAction == "android.intent.action.VIEW")
                {


                    if (ModalAndroidUri.Path.Equals("/catalogo") || ModalAndroidUri.Path.Equals("/bolsa") || ModalAndroidUri.Path.Equals("/seguimiento"))
                        ZalvazoApp.Shortcuts_notification = ModalAndroidUri;
                }

            }
            // Sets es-MX formatting for the UI thread from here on.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
            //Inicializa Recursos
            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            mensajeSinInternet = FindViewById<TextView>(Resource.Id.txt_mensaje_no_internet);

            preferences = new AppPreferences(this);
            // Old notifications are purged on a thread-pool thread without waiting; the empty
            // continuation ignores its result and any exception.
            Task.Run(() => eliminarNotificacionesPorFecha()).ContinueWith(x => { });
            if (AdministradorUsuarios.Instance.Autenticado)
            {
                // The continuation runs on the UI context, so StartNextActivity can touch views,
                // and it runs whether or not the Parametros download succeeded. Because the lambda
                // is async, this await completes once the continuation reaches its first await,
                // not after StartNextActivity.
                await AdministradorComun.Instance.GuardarDocumentos<DocumentoParametrosDto>("Parametros",
                    (int)PlataformaMovil.Android, true).ContinueWith(async x =>
                {
                    // Countries are downloaded only when none are stored yet.
                    if (AdministradorComun.Instance.PaisesZalvazo == null)
                    {
                        await AdministradorComun.Instance.GuardarDocumentos<DocumentoPaisesDto>("Paises", (int)PlataformaMovil.Android, true);
                    }
                    await AdministradorComun.Instance.ObtenerToken(PlataformaMovil.Android, PackageManager.GetPackageInfo(PackageName, 0).VersionName);
                    StartNextActivity();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                // Users who are not signed in go through the connectivity check and the full
                // download.
                ValidarConectividad();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        //Verifica la conectividad a internet.
        private void ValidarConectividad()
        {
            // When Xamarin.Essentials reports internet access, the download starts at once.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                ValidateConexionInternet.internet = true;
                invocarValidarDescargaDocumentos(null,null);
                return;
            }
            // Another validation is running, so this retries every 200 ms on the UI thread until
            // that one ends.
            if (ValidateConexionInternet.Validando)
            {
                Task.Delay(200).ContinueWith(x => ValidarConectividad(), TaskScheduler.FromCurrentSynchronizationContext());
                return;
            }
            // Subscribing before Validar starts means a connectivity change raised during or after
            // the check reaches the handler.
            ValidateConexionInternet.conectChanged += invocarValidarDescargaDocumentos;
            ValidandoInternet = true;
            Task.Run(() => ValidateConexionInternet.Validar())
               .ContinueWith(x =>
               {
                   ValidandoInternet = false;
                   // With no internet found, the app starts monitoring connectivity and the
                   // handler waits on conectChanged.
                   if (!ValidateConexionInternet.internet)
                   {
                       (Android.App.Application.Context as ZalvazoApp ?? Android.App.Application.Context as ZalvazoApp).IniciarMonitoreoConectividad();
                   }
               });
        }
        //Observador de cambio de conectividad
        private void invocarValidarDescargaDocumentos(object sender, EventArgs args)
        {
            try
            {
                // Unsubscribing first means each subscription triggers at most one run. Every
                // failure branch below subscribes again to wait for the next change.
                ValidateConexionInternet.conectChanged -= invocarValidarDescargaDocumentos;
                if (ValidateConexionInternet.internet)
                {
                    RunOnUiThread(() =>
                    {
                        mensajeSinInternet.Visibility = ViewStates.Gone;
                        progress.Visibility = Android.Views.ViewStates.Visible;
                    });
                    ValidarDescargaDocumentos();
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        progress.Visibility = Android.Views.ViewStates.Invisible;
                        // An offline start is allowed only when general parameters, a current
                        // country and the side menu are already cached; otherwise the no-internet
                        // message is shown.
                        var ParametrosGenerales = AdministradorComun.Instance.ParametrosGenerales;
                        string PaisActual = AdministradorComun.Instance.PaisActual;
                        string currentLanguage = AdministradorComun.Instance.CurrentLanguage;
                        if (ParametrosGenerales != null && !string.IsNullOrEmpty(PaisActual))
                        {
                            var MenuLateral = AdministradorComun.Instance.MenuLateralZalvazo;
                            if (MenuLateral != null)
                            {
                                StartNextActivity();
                            }
                            else
                            {
                                ValidateConexionInternet.conectChanged += invocarValidarDescargaDocumentos;
                                Toast.MakeText(Android.App.Application.Context, Resources.GetString(Resource.String.StrMensajeErrorInternet), ToastLength.Long).Show();
                                mensajeSinInternet.Visibility = ViewStates.Visible;
                            }
                        }
                        else
                        {
                            ValidateConexionInternet.conectChanged += invocarValidarDescargaDocumentos;
                            Toast.MakeText(Android.App.Application.Context, Resources.GetString(Resource.String.StrMensajeErrorInternet), ToastLength.Long).Show();
                            mensajeSinInternet.Visibility = ViewStates.Visible;
                            progress.Visibility = Android.Views.ViewStates.Invisible;
                        }
                    });
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en SplashActivity -> invocarValidarDescargaDocumentos: " + e.Message);
            }
        }

        //Tarea que descarga parametros generales, token y paises.
        private async Task<bool> DescargarInformacionInicial()
        {
            try
            {
                var comun = AdministradorComun.Instance;
                // The previous database is backed up before new documents are saved; the backup
                // result is not checked.
                var ResCambioBase = await CBRepositorio.Instance.RespaldarBaseAnterior();

                DocumentoParametrosDto parametros = await comun.GuardarDocumentos<DocumentoParametrosDto>("Parametros", (int)PlataformaMovil.Android, true);
                DtoTokenRespuesta token = await comun.ObtenerToken(PlataformaMovil.Android, PackageManager.GetPackageInfo(PackageName, 0).VersionName);
                DocumentoPaisesDto paisInfo = await comun.GuardarDocumentos<DocumentoPaisesDto>("Paises", (int)PlataformaMovil.Android, true);

                // Success needs both the Parametros and the Paises documents; the token result
                // does not affect it.
                if (parametros == null || paisInfo == null)
                {
                    return false;
                }
                else
                    return true;

            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en ZalvazoApp --> DescargarInformacionInicial: " + e.Message);
                // Any exception, including one from the backup or the package lookup, counts as a
                // failed download.
                return false;
            }
        }

        //Si se descargaron los documentos correctamente, pasa a la siguiente actividad, de no ser asi se espera hasta tener intenet.
        private void ValidarDescargaDocumentos()
        {
            try
            {
                // DescargarInformacionInicial catches its own exceptions, so x.Result yields false
                // instead of throwing. The continuation runs off the UI thread, hence
                // RunOnUiThread.
                DescargarInformacionInicial()
                    .ContinueWith(x =>
                    {
                        RunOnUiThread(() =>
                        {
                            if (x.Result)
                            {
                                StartNextActivity();
                            }
                            else
                            {
                                ValidateConexionInternet.conectChanged += invocarValidarDescargaDocumentos;
                                Toast.MakeText(Android.App.Application.Context, Resources.GetString(Resource.String.StrMensajeErrorInternet), ToastLength.Long).Show();
                                mensajeSinInternet.Visibility = ViewStates.Visible;
                            }
                        });
                    });
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en SplashActivity -> ValidarDescargaDocumentos: " + e.Message);
            }
        }

        /// <summary>
        /// Shows SeleccionarPaisDialog; its accept button calls back into CambiarZonaBasePorPais.
        /// </summary>
        public void SolicitarPais()
        {
            AndroidX.Fragment.App.FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();
            SeleccionarPaisDialog DialogSelecionarPais = new SeleccionarPaisDialog();
            DialogSelecionarPais.Cancelable = false;
            DialogSelecionarPais.Show(transaction, "");
        }

        public void CambiarZonaBasePorPais(int idPais)
        {
            var comun = AdministradorComun.Instance;
            // Stores the numeric id (1 or 2 from the dialog) as the current country, then changes
            // prices to comun.ZonaPreciosActual.
            comun.PaisActual = idPais.ToString();
            (Android.App.Application.Context as ZalvazoApp).CambiarZonaDePrecios(comun.ZonaPreciosActual);

        }
        public double ConvertBytesToMegabytes(long bytes)
        {
            // Divides by 1024 twice in float, so 5,242,880 bytes gives 5.0. Precision is float's,
            // about seven digits, before widening to double.
            return (bytes / 1024f) / 1024f;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        protected override void OnResume()
        {
            base.OnResume();
            (Android.App.Application.Context as ZalvazoApp).Loader = this;
        }
        protected override void OnStop()
        {
            base.OnStop();
        }
        protected override void OnPause()
        {
            base.OnPause();
            (Android.App.Application.Context as ZalvazoApp).Loader = null;
        }
        protected void StartNextActivity()
        {
            // The progress bar is hidden on every call, even after the launch already happened.
            progress.Visibility = ViewStates.Invisible;
            if (launched)
                return;
            launched = true;
            (Android.App.Application.Context as ZalvazoApp).ValidarZonaPrecios();
        }

        public void IniciarApp()
        {
            bool mostrarIntro = preferences.MostrarIntroZalvazo;
            // Posts to the UI thread so it can be called from background work.
            RunOnUiThread(() =>
            {
                Intent i = null;
                i = new Intent(this, typeof(CatalogoActivity));

                if (!string.IsNullOrEmpty(Mensaje))
                {
                    i.PutExtra("JSON", Mensaje);
                }
                else
                {
                    i.PutExtra("JSON", "");
                }
                // Drops the connectivity handler so a later change does not restart the download
                // after leaving.
                ValidateConexionInternet.conectChanged -= invocarValidarDescargaDocumentos;
                StartActivity(i);

                // Must follow StartActivity to apply the reveal transition to that launch.
                OverridePendingTransition(Resource.Animation.reveal_in, Resource.Animation.animacion_no_move);
            });
        }

        private void eliminarNotificacionesPorFecha()
        {
            List<NotificacionModel> list = AdministradorNotificaciones.Instance.ListaNotificacionesGuardadas;
            foreach (var item in list)
            {
                // Removes saved notifications older than 7 days. A notification dated 10 days ago
                // plus 7 days falls 3 days in the past, so it is deleted. FechaNotificacion is
                // parsed with Convert.ToDateTime under the thread's culture.
                if (Convert.ToDateTime(item.FechaNotificacion).AddDays(7) < DateTime.Now)
                {
                    AdministradorNotificaciones.Instance.EliminarNotificacion(item.IdNotificacion);
                }
            }
        }
    }
}
