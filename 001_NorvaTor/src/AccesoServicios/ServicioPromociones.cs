/*
 * Queries payment-method promotions for a bank and an amount on the remote service inherited from
 * ServicioBase, retrying on WebException with 2^n-second waits.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioPromociones : ServicioBase<IServicioPromociones>
    {
        /// <summary>
        /// Consulta las promociones de un banco al carrito de compras
        /// incluyendo el total con grafo
        /// </summary>
        /// <returns></returns>
        public async Task<PromocionesFormasPagoRespuestaDto> ConsultarPromocionesFormasPago(string udn, int claveBanco,decimal monto, int reintentos = 1)
        {
            // The decimal amount and the bank key are passed through unconverted. With the default
            // single retry the call runs at most twice, with a 2-second pause between attempts.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarPromocionesFormasPago(udn, claveBanco, monto);
                    return res;
                });
            return response;
        }

    }
}
