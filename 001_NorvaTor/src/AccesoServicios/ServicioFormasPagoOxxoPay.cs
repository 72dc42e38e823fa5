using System;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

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
            return await ConReintentos(reintentos, () => servicio.CrearOrdenOxxoPay(dto));
        }

        /// <summary>
        /// Obtiene la ficha de pago de OXXO Pay
        /// </summary>
        /// <returns></returns>
        public async Task<CrearOrdenOxxoPayRespuestaDto> ObtenerFichaOxxoPay(string referencia, bool fichaEnHtml, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ObtenerFichaOxxoPay(referencia, fichaEnHtml));
        }
    }
}
