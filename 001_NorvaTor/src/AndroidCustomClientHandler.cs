/*
 * Handles HTTP on Android devices below API level 21: it limits HTTPS connections to non-SSL
 * protocols and adds authentication and device headers before each send. Marker headers set by the
 * caller decide which headers are added. SendAsync picks at most one credential scheme and copies
 * values from the shared AdministradorComun, AdministradorUsuarios and ConfiguracionLocal
 * singletons. It then sends through AndroidClientHandler, which calls SetupRequest on the
 * underlying connection. When the ImprimirLlamada setting is on, both bodies are logged before the
 * response is returned.
 */
using Android.OS;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using Javax.Net.Ssl;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Android.Net;

namespace NorvaTor.Core
{
    public class AndroidCustomClientHandler : AndroidClientHandler
    {
        private TrustManagerFactory _trustManagerFactory;
        private KeyManagerFactory _keyManagerFactory;
        private Java.Security.KeyStore _keyStore;
        private CustomTlsSSLSocketFactory _customTlsSSLSocketFactory = new CustomTlsSSLSocketFactory();
        /// <summary>
        /// The same timeout in seconds bounds both connecting and reading, so 240 gives four
        /// minutes for each.
        /// </summary>
        public AndroidCustomClientHandler(int timeout)
        {
            this.ConnectTimeout = TimeSpan.FromSeconds(timeout);
            this.ReadTimeout = TimeSpan.FromSeconds(timeout);
        }

        protected override Task SetupRequest(HttpRequestMessage request, Java.Net.HttpURLConnection conn)
        {
            // Only HTTPS connections below API level 21 get the replacement socket factory; every
            // other connection keeps the platform default.
            if ((conn is Javax.Net.Ssl.HttpsURLConnection) && (int)Build.VERSION.SdkInt < 21)
                ((HttpsURLConnection)conn).SSLSocketFactory = _customTlsSSLSocketFactory;

            return base.SetupRequest(request, conn);
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var requiereToken = request.Headers.Contains("RequiereToken");
            var esPaypalToken = request.Headers.Contains("EsPaypalToken");
            var esPaypalTransaccion = request.Headers.Contains("EsPaypalTransaccion");

            if (esPaypalToken)
            {
                var _paypalRestApiConfig = AdministradorFormasPagoAPIPaypal.Instance;

                // The Basic value is base64 of clientID:secretID encoded with Encoding.Default;
                // ids "a" and "b" give "Basic YTpi".
                var credenciales = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(_paypalRestApiConfig.clientID + ":" + _paypalRestApiConfig.secretID));
                request.Headers.Add("authorization", credenciales);
            }
            else if (esPaypalTransaccion)
            {
                request.Headers.Add("authorization", "Bearer " + AdministradorFormasPagoAPIPaypal.Instance.tokenAccess);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
            else if (requiereToken)
                request.Headers.Add("Token", ConsultarToken());
            else if (ConfiguracionLocal.Instance.Configuracion.Debug)
                request.RequestUri = new Uri($"{ConfiguracionLocal.Instance.Configuracion.URLToken}" + request.RequestUri.PathAndQuery);


            // Each Header* marker only asks for the matching real header, whose value is read from
            // the shared platform and language state at send time.
            if (request.Headers.Contains("HeaderPlataforma"))
                request.Headers.Add("Plataforma", ((int)AdministradorComun.Instance.Plataforma.IdPlataforma).ToString());

            if (request.Headers.Contains("HeaderIdioma"))
                request.Headers.Add("Idioma", AdministradorComun.Instance.CodigoLenguajeActual);

            if (request.Headers.Contains("HeaderVersion"))
                request.Headers.Add("Version", AdministradorComun.Instance.Plataforma.Version);

            if (request.Headers.Contains("HeaderModelo"))
                request.Headers.Add("Modelo", AdministradorComun.Instance.Plataforma.Modelo);

            if (request.Headers.Contains("HeaderDeviceId"))
                request.Headers.Add("DeviceId", AdministradorComun.Instance.Plataforma.DeviceId);

            // ClaveUdn is added to every request while a user is authenticated, whatever the
            // markers.
            if (AdministradorUsuarios.Instance.Autenticado)
                request.Headers.Add("ClaveUdn", AdministradorUsuarios.Instance.UsuarioActual.UdnCliente);

            // Logging is awaited before returning, so turning it on delays the response to the
            // caller.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            if (ConfiguracionLocal.Instance.Configuracion.ImprimirLlamada)
                await ImprimirLlamada(request, response);

            return response;
        }

        /// <summary>
        /// Returns the Valor of the stored Token document, or null when none comes back; in debug
        /// mode the configured Token replaces it.
        /// </summary>
        string ConsultarToken()
        {
            var tokenActual = string.Empty;
            var doc = CBRepositorio.Instance.GetDocument<Token>("Token", true);

            tokenActual = doc?.Valor;

            if (ConfiguracionLocal.Instance.Configuracion.Debug)
                tokenActual = ConfiguracionLocal.Instance.Configuracion.Token;

            return tokenActual;
        }

        /// <summary>
        /// Runs on a pool thread so the blocking .Result reads stay off the caller. Bodies that
        /// parse as JSON are re-indented, while empty or null ones print as they are. Any failure,
        /// such as a non-JSON body, is written to the console instead of thrown.
        /// </summary>
        Task ImprimirLlamada(HttpRequestMessage request, HttpResponseMessage response)
        {
            return Task.Run(() =>
            {
                try
                {
                    var requestData = request?.Content?.ReadAsStringAsync()?.Result;
                    var responseData = response?.Content?.ReadAsStringAsync()?.Result;
                    Console.WriteLine($@"CORE-----------------------------------------------------------
                          URL: {request.RequestUri}
                          DATA: 
                          {(string.IsNullOrEmpty(requestData) ? requestData : Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.DeserializeObject(requestData), Newtonsoft.Json.Formatting.Indented))}

                          RESPONSE: 
                          {(string.IsNullOrEmpty(responseData) ? responseData : Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.DeserializeObject(responseData), Newtonsoft.Json.Formatting.Indented))}
                          -----------------------------------------------------------------
                          ");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }
    }
}
