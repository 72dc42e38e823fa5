using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormasPagoAPIPaypal : ServicioBase<IServicioFormasPagoAPIPaypal>
    {
        /// <summary>
        /// Obtiene el token de acceso del API REST de PayPal (client_credentials)
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTokenPayPal> ObtenerTokenAPIPayPal(int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTokenAPIPayPal(new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "client_credentials" } }));
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Obtiene una transaccion del API REST de PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTransactionsPaypal> ObtenerTransaccionAPIPaypal(string idPayment, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTransaccionAPIPaypal(idPayment);
                    return res;
                });
            return response;
        }
    }
}
