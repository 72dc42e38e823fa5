/*
 * Loads the discount network web page in a WebView, appending latitude, longitude and the user's
 * client key as query parameters. OnCreateView configures the WebView, then either asks for
 * location permissions or starts GPS updates. The page is loaded on one of several paths: after a
 * GPS fix in OnLocationChanged, immediately when GPS is disabled, or from
 * OnRequestPermissionsResult when fine location is refused. The fallback paths use the coordinates
 * given to the constructor, and the GPS path uses the device position. The constructor also stores
 * its values in Arguments so a re-created instance can restore them in OnCreate.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using NorvaTor.Core.Negocio;
using Android.Graphics;
using Android.Text.Style;
using AndroidX.AppCompat.Widget;


namespace CyvoMex.Membresia.Contenedores
{
    public class DescuentosWeb : AndroidX.Fragment.App.Fragment, ILocationListener
    {
        public const string TAG = "FragmenPremia";
        private string tarjeta;
        private WebView webView;
        private string latitud, longitud, url;
        private LocationManager locationManager;
        private string locationProvider;
        private double latActual;
        private double lngActual;
        /// <summary>
        /// Raised after a fix with the device latitude and longitude, once the page load has been
        /// started.
        /// </summary>
        public event Action<double, double> OnUbicacionObtenida;
        /// <summary>
        /// The system uses this parameterless constructor when it re-creates the fragment; the
        /// fields are then restored from Arguments in OnCreate.
        /// </summary>
        public DescuentosWeb() { }
        public DescuentosWeb(string latitud, string longitud, string url)
        {
            this.latitud = latitud;
            this.longitud = longitud;
            // Surrounding double quotes are stripped, so a configured value stored with quotes
            // still gives a usable URL. A null url throws here.
            this.url = url.Trim('"');
            Arguments = new Bundle();
            Arguments.PutString("latitud", this.latitud);
            Arguments.PutString("longitud", this.longitud);
            Arguments.PutString("url", this.url);
        }   
        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            // url is null only after the parameterless constructor, so in that case the saved
            // Arguments supply all three values.
            if (url == null && Arguments != null)
            {
                latitud = Arguments.GetString("latitud");
                longitud = Arguments.GetString("longitud");
                url = Arguments.GetString("url");
            }
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentHnh = inflater.Inflate(Resource.Layout.layout_web, null);
            ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.CatalogoRedDescuentos));
            ((BaseDrawerActivity)Activity).toolbar.Subtitle = "";
    
            webView = fragmentHnh.FindViewById<WebView>(Resource.Id.webView);
            // JavaScript and DOM storage are enabled for the loaded page, and third-party cookies
            // are accepted for this WebView further down.
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.AllowFileAccessFromFileURLs = true;
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.UseWideViewPort = true;
            webView.SetWebViewClient(new CustomWebViewClient());

            webView.SetWebChromeClient(new WebChromeClient());
            CookieManager cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptThirdPartyCookies(webView, true);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            tarjeta = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
            // If either permission is missing, both are requested with code 1, which
            // OnRequestPermissionsResult checks before acting.
            if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted ||
                ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessCoarseLocation) != Android.Content.PM.Permission.Granted)
            {
                RequestPermissions(new string[] {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.AccessCoarseLocation
                }, 1);
            }
            else
            {
                // Permiso de ubicación concedido, iniciar la obtención de la ubicación
                StartLocationUpdates();
            }            
            return fragmentHnh;
        }
        private void StartLocationUpdates()
        {
            locationManager = (LocationManager)Context.GetSystemService(Context.LocationService);
            // Only the GPS provider is consulted; no other location provider is tried.
            locationProvider = LocationManager.GpsProvider;

            if (locationManager.IsProviderEnabled(locationProvider))
            {
                // A minimum time and distance of 0 ask for updates as often as the provider sends
                // them, and OnLocationChanged stops them after the first fix.
                locationManager.RequestLocationUpdates(locationProvider, 0, 0, this);
            }
            else
            {
                Console.WriteLine("GPS no está habilitado.");
                // Parameters are appended with "&", so url must already contain a query string; a
                // url ending in ?a=1 becomes ?a=1&Latitud=...&Longitud=...&Tarjeta=....
                LoadUrl(url + "&Latitud=" + latitud + "&Longitud=" + longitud + "&Tarjeta=" + tarjeta);
            }
        }

        public void OnLocationChanged(Location location)
        {
            try
            {
                // Updates are removed first so later fixes do not reload the page. Any exception
                // is only logged, so if it occurs before checkUbicacion the page stays unloaded.
                locationManager.RemoveUpdates(this);
                latActual = location.Latitude;
                lngActual = location.Longitude;
                checkUbicacion();

                OnUbicacionObtenida?.Invoke(latActual, lngActual);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al obtener la ubicación: " + ex.Message);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Updates stop on pause. locationManager is still null if updates never started, which is
        /// why the null-conditional call is used.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            // Detener la solicitud de ubicación cuando el fragmento está pausado
            locationManager?.RemoveUpdates(this);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only the result for request code 1 is handled, and only fine location is checked, so
            // a grant of coarse location alone leads to the fallback URL.
            if (requestCode != 1)
                return;
            if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
                StartLocationUpdates();
            else
                LoadUrl(url + "&Latitud=" + latitud + "&Longitud=" + longitud + "&Tarjeta=" + tarjeta);
        }

        /// <summary>
        /// Hides the host's progress indicator before loading. The parameter shadows the url field,
        /// so callers pass the fully built address.
        /// </summary>
        private void LoadUrl(string url)
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            webView.LoadUrl(url);
        }

        /// <summary>
        /// Uses the device fix only when fine or coarse permission is granted and neither reports
        /// Denied; otherwise it uses the coordinates from the constructor.
        /// </summary>
        private void checkUbicacion()
        {
            if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted ||
                ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
            {
                // Permiso de ubicación concedido, obtener la ubicación y cargar la URL
                if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Denied
                    || ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Denied)
                {
                    string urlWithLocationAndTarjeta = url + "&Latitud=" + latitud + "&Longitud=" + longitud + "&Tarjeta=" + tarjeta;
                    LoadUrl(urlWithLocationAndTarjeta);
                }
                else
                {
                    // The doubles are interpolated with the current culture, so the decimal
                    // separator follows the device locale; for example, 19.5 becomes "19,5" under
                    // a comma-decimal culture.
                    string urlWithLocationAndTarjeta = $"{url}&Latitud={latActual}&Longitud={lngActual}&Tarjeta={tarjeta}";
                    LoadUrl(urlWithLocationAndTarjeta);
                }
            }
            else
            {
                string urlWithLocationAndTarjeta = url + "&Latitud=" + latitud + "&Longitud=" + longitud + "&Tarjeta=" + tarjeta;
                LoadUrl(urlWithLocationAndTarjeta);
            }
        } 
    }
    /// <summary>
    /// Logs page start, finish and load errors to the console and otherwise keeps the base
    /// behavior, so navigations stay inside the WebView.
    /// </summary>
    public class CustomWebViewClient : WebViewClient
    {
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            Console.WriteLine("Cargando página: " + url);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            Console.WriteLine("Página cargada: " + url);
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            Console.WriteLine("Error al cargar la página: " + error.Description);
        }
    }
}
