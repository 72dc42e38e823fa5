/*
 * Fetches a client's Premia progress through the inherited servicio client, with a Polly retry on
 * WebException. The default reintentos is 1, so there are at most two calls with a single 2-second
 * wait between them, and other exceptions are not retried.
 */
using System;
using NorvaTor.Core.BL.Premia.Dto;
using System.Net;
using System.Threading.Tasks;
using Polly;

namespace NorvaTor.Core.SL.Premia
{
    public class ServicioPremia : ServicioBase<IServicioPremia>
    {
        public async Task<DtoRespuestaPremia> ObtenerProgreso(string cvecliente, int reintentos = 1)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.ObtenerProgreso(cvecliente);
                    return respuesta;
                });
            return respuesta;
        }
    }
}
