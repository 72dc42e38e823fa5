/*
 * Builds a Refit implementation of interface T over an HttpClient whose handler comes from
 * FactoryHttpClient. The base URL depends on the type of T and the debug settings. The client is
 * built in the constructor and again on first access if building was skipped because general
 * parameters were not loaded yet. ConReintentos wraps a call with retries on network errors.
 */
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Polly;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
namespace NorvaTor.Core
{
    public class ServicioBase<T>
    {
        /// <summary>
        /// Stays null while AdministradorComun has no ParametrosGenerales, and the servicio getter
        /// retries initialization on each read until one succeeds.
        /// </summary>
        T servicioInterno;
        /// <summary>
        /// Time out en segundos
        /// </summary>
        int Timeout = int.Parse(string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("TimeOutServicios")) ? "240" : AdministradorComun.Instance.ObtenerValorDeParametros("TimeOutServicios"));

        public ServicioBase()
        {
            InicializarServicio();
        }

        protected T servicio
        {
            get
            {
                if (servicioInterno == null)
                    InicializarServicio();

                return servicioInterno;
            }
            private set
            {
                servicioInterno = value;
            }
        }

        /// <summary>
        /// Llama al servicio y reintenta ante errores de red
        /// </summary>
        protected static Task<TRespuesta> ConReintentos<TRespuesta>(int reintentos, Func<Task<TRespuesta>> llamada)
        {
            // Waits 2^attempt seconds between tries, so reintentos 3 gives waits of 2, 4 and 8 s
            // and up to four calls. Only WebException is retried; any other exception, or the last
            // failure, reaches the caller.
            return Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(llamada);
        }

        void InicializarServicio()
        {
            var parametros = AdministradorComun.Instance.ParametrosGenerales;
            // Each initialization resets the shared PagoSeguro flag, which the API 21+ handler
            // reads to decide whether TokenPago fills the Token header.
            ConfiguracionLocal.Instance.Configuracion.PagoSeguro = false;
            if (parametros != null)
            {
                var urlServiciosZalvazo = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;

                // Only the first matching type branch applies, with the general URL as fallback.
                // In debug mode a configured URL replaces it for every type except PayPal.
                if (typeof(T) == typeof(IServicioFormasPagoTarjeta))
                {
                    if (ConfiguracionLocal.Instance.Configuracion.Debug)
                    {
                        urlServiciosZalvazo = ConfiguracionLocal.Instance.Configuracion.UrlPagoBanco;
                    }
                    else
                    {
                        urlServiciosZalvazo = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("URLServicioPago")) ? urlServiciosZalvazo : AdministradorComun.Instance.ObtenerValorDeParametros("URLServicioPago");
                    }
                }
                else if (typeof(T) == typeof(IServicioFormasPagoAPIPaypal))
                    urlServiciosZalvazo = Rijndael.Decrypt(AdministradorComun.Instance.ObtenerValorDeParametros("UrlServiciosPayPal"));
                else if (typeof(T) == typeof(IServicioFormasPagoOxxoPay))
                {
                    if (ConfiguracionLocal.Instance.Configuracion.Debug)
                    {
                        urlServiciosZalvazo = ConfiguracionLocal.Instance.Configuracion.UrlOxxoPay;
                    }
                }
                else if (typeof(T) == typeof(IServicioFormasPagoStripe))
                {
                    if (ConfiguracionLocal.Instance.Configuracion.Debug)
                        urlServiciosZalvazo = ConfiguracionLocal.Instance.Configuracion.UrlPagoStripe;
                    else
                    {
                        urlServiciosZalvazo = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo");
                        // Removes every occurrence of "Uno/" from the general URL, not just a
                        // trailing one.
                        urlServiciosZalvazo = urlServiciosZalvazo.Replace("Uno/", "");
                    }
                }
                else if (ConfiguracionLocal.Instance.Configuracion.Debug)

                    urlServiciosZalvazo = ConfiguracionLocal.Instance.Configuracion.UrlBase;

                if (urlServiciosZalvazo != null && urlServiciosZalvazo.EndsWith("/"))
                    urlServiciosZalvazo = urlServiciosZalvazo.Remove(urlServiciosZalvazo.Length - 1);

                // Timeout comes from the TimeOutServicios parameter, or 240 seconds when that is
                // empty, and bounds both the handler and HttpClient.Timeout.
                var webApi = new HttpClient(new FactoryHttpClient().GetInstance(Timeout))
                {
                    BaseAddress = new Uri(urlServiciosZalvazo)
                };

                webApi.Timeout = TimeSpan.FromSeconds(Timeout);
                servicio = RestService.For<T>(webApi, new RefitSettings(new NewtonsoftJsonContentSerializer()) { TransportExceptionFactory = (solicitud, error, cancelacion) => error });
            }
        }
    }
}
