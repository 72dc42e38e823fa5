using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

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
            return await ConReintentos(reintentos, () => servicio.ObtenerTokenAPIPayPal(new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "client_credentials" } })));
        }

        /// <summary>
        /// Obtiene una transaccion del API REST de PayPal
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTransactionsPaypal> ObtenerTransaccionAPIPaypal(string idPayment, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ObtenerTransaccionAPIPaypal(idPayment));
        }
    }
}
