/*
 * Fetches a customer's progress toward a goal from a remote HTTP service through a lazily created
 * singleton. ObtenerProgreso takes the endpoint from the local configuration in Debug mode or uses
 * a fixed address otherwise, then appends the customer key as a query parameter. It sends the
 * request through one shared static HttpClient and copies the JSON reply into a new
 * DtoRespuestaPremia. HTTP failures are logged and give null, while other failures set
 * UltimoMensajeError and throw.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Premia.Dto;
using NorvaTor.Core.BL.Productos.Dto;
using NorvaTor.Core.BL.Verificador.Dto;
using NorvaTor.Core.SL.Premia;
using NorvaTor.Core.SL.Premia.Dto.Request;
using NorvaTor.Core.SL.Premia.Dto.Response;
using NorvaTor.Core.SL.Productos;
using NorvaTor.Core.SL.Productos.Dto.Response;
using NorvaTor.Core.SL.Verificador;
using NorvaTor.Core.SL.Verificador.Dto;
using NorvaTor.Core;
using NorvaTor.Core.Modelos;
using Newtonsoft.Json;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Premia
{
    public sealed class AdministradorPremia
    {
        private static readonly object padlock = new object();
        private static AdministradorPremia instance = null;
        public string rutaPremia { get; set; }

        private ServicioPremia servicioPremia;

        /// <summary>
        /// Each read clears UltimoMensajeError under the lock, so the text left by a failed
        /// ObtenerProgreso must be read before Instance is used again.
        /// </summary>
        public static AdministradorPremia Instance
        {
            get
            {
                lock (padlock)
                {
                    // Al momento que es llamado reinicia el campo de error
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorPremia();
                    }
                    return instance;
                }
            }
        }

        public static String UltimoMensajeError { get; set; }

        /// <summary>
        /// Shared by every call, so connections are reused.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Returns the progress for cvecliente, or null when the request fails at the HTTP level.
        /// That includes non-success status codes, which EnsureSuccessStatusCode turns into
        /// HttpRequestException.
        /// </summary>
        public async Task<DtoRespuestaPremia> ObtenerProgreso(string cvecliente)
        {
            try
            {
                string servicio = AdministradorComun.Instance.ObtenerValorDeParametros("URLServiciosZalvazo") ?? string.Empty;

                if (ConfiguracionLocal.Instance.Configuracion.Debug)
                {
                    servicio = ConfiguracionLocal.Instance.Configuracion.UrlPremia;
                }
                else
                {
                    servicio = $"https://premia.example/ServicioInterfaceAdVenta.svc/api/ObtenerProgreso?";
                }

                // The fixed endpoint ends in '?', so a key of 4512 yields the query
                // cvecliente=4512; a URL in UrlPremia used in Debug has to end the same way.
                cvecliente = $"cvecliente={cvecliente}";
                var urlCompleta = servicio + cvecliente;

                HttpResponseMessage sResp = await client.GetAsync($"{urlCompleta}");
                sResp.EnsureSuccessStatusCode();
                if (sResp.StatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    var responseBody = await sResp.Content.ReadAsStringAsync();
                    var respuesta = JsonConvert.DeserializeObject<DtoRespuestaPremia>(responseBody);

                    return new DtoRespuestaPremia
                    {
                        earned = respuesta.earned,
                        goal = respuesta.goal,
                        missing = respuesta.missing,
                        month = respuesta.month,
                        percent = respuesta.percent,
                        progress = respuesta.progress,
                        update_date = respuesta.update_date
                    };

                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Error en la solicitud: " + e.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPremia -> ObtenerProgreso: " + ex.Message);
                UltimoMensajeError = "Error al obtener el progreso";
                // Parsing or mapping errors end here with an empty-message exception, and the
                // readable text stays in UltimoMensajeError.
                throw new Exception("");
            }

            return null;
        }
    }
}
