using System;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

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

            return await ConReintentos(reintentos, () => servicio.ObtenerTransaccionServicioPaypal(dto));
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

            return await ConReintentos(reintentos, () => servicio.ObtenerTokenPayPal(dto));
        }

        /// <summary>
        /// Registra el pago hecho con PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarPagoPayPal(RegistroPagoPaypalDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.RegistroPagoPayPal(dto));
        }

        /// <summary>
        /// Obtiene el token de Braintree para pagar con PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ObtenerTokenPayPalBrainTree(RegistroPagoPaypalDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ObtenerTokenPayPalBrainTree(dto));
        }
    }
}
