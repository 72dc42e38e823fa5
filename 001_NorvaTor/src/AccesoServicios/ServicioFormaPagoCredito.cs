using System;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormaPagoCredito : ServicioBase<IServicioFormaPagoCredito>
    {
        /// <summary>
        /// Opciones de pago (número de pagos) del crédito para el monto a solicitar
        /// </summary>
        public async Task<OpcionesPagoCreditoRespuestaDto> OpcionesPago(OpcionesPagoCreditoDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.OpcionesPago(dto));
        }

        /// <summary>
        /// Registra el pago con crédito
        /// </summary>
        public async Task<RegistroCreditoRespuestaDto> RegistrarPago(RegistroCreditoDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.RegistrarPago(dto));
        }

        /// <summary>
        /// Consulta el crédito registrado con el código de autorización
        /// </summary>
        public async Task<RegistroCreditoRespuestaDto> ConsultarOpcionPago(string codigoAutorizacion, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarOpcionPago(codigoAutorizacion));
        }
    }
}
