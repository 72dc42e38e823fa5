using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormasPagoPaypal : ServicioBase<IServicioFormasPagoPaypal>
    {
        /// <summary>
        /// Obtiene la informacion de una transaccion PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTransactionsPaypal> ObtenerTransaccionServicioPaypal(string idPayment, string accesToken, string urlEntornoPaypal, int reintentos = 1)
        {
            DtoDatosPayPal dto = new DtoDatosPayPal();
            dto.IdPayment = idPayment;
            dto.AccesToken = accesToken;
            dto.UrlEntornoPaypal = urlEntornoPaypal;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTransaccionServicioPaypal(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Obtiene el token de acceso de PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTokenPayPal> ObtenerTokenPayPal(string urlEntornoPaypal, string clientID, string secretID, int reintentos = 1)
        {
            DtoDatosPayPal dto = new DtoDatosPayPal();
            dto.UrlEntornoPaypal = urlEntornoPaypal;
            dto.ClientID = clientID;
            dto.SecretID = secretID;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTokenPayPal(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Registra el pago hecho con PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarPagoPayPal(RegistroPagoPaypalDto dto, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.RegistroPagoPayPal(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Obtiene el token de Braintree para pagar con PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ObtenerTokenPayPalBrainTree(RegistroPagoPaypalDto dto, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTokenPayPalBrainTree(dto);
                    return res;
                });
            return response;
        }
    }
}
