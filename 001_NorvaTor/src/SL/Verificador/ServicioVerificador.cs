/*
 * Looks up a product price for a given udn. It packs producto and udn into one
 * VerificadorPreciosDto, then posts it through the inherited servicio client under a Polly policy
 * that retries WebException.
 */
using NorvaTor.Core.BL.Verificador.Dto;
using System;
using System.Net;
using System.Threading.Tasks;
using Polly;

namespace NorvaTor.Core.SL.Verificador
{
    public class ServicioVerificador : ServicioBase<IServicioVerificador>
    {
        public async Task<DtoRespuestaVerificador> VerificadorPrecios(string producto, string udn, int reintentos = 3)
        {
            VerificadorPreciosDto dto = new VerificadorPreciosDto();
            dto.Producto = producto;
            dto.Udn = udn;
            // The dto is built before the policy, so every retry resends the same values. By
            // default there are up to three retries, waiting 2, 4 and 8 seconds.
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.VerificadorPrecios(dto);
                    return respuesta;
                });
            return respuesta;
        }
    }
}
