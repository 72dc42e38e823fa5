using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormasPagoOxxoPay : ServicioBase<IServicioFormasPagoOxxoPay>
    {
        /// <summary>
        /// Crea la orden de pago en OXXO Pay
        /// </summary>
        /// <returns></returns>
        public async Task<CrearOrdenOxxoPayRespuestaDto> CrearOrdenOxxoPay(CrearOrdenOxxoPayDto dto, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.CrearOrdenOxxoPay(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Obtiene la ficha de pago de OXXO Pay
        /// </summary>
        /// <returns></returns>
        public async Task<CrearOrdenOxxoPayRespuestaDto> ObtenerFichaOxxoPay(string referencia, bool fichaEnHtml, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerFichaOxxoPay(referencia, fichaEnHtml);
                    return res;
                });
            return response;
        }
    }
}
