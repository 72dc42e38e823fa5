/*
 * Refit client for payment-method promotions. Without AliasAs, the udn, claveBanco and monto
 * arguments become query keys named after the parameters themselves.
 */
using NorvaTor.Core.Negocio;
using Refit;
using System.Threading.Tasks;

namespace NorvaTor.Core.AccesoServicios
{
    [Headers("Accept: application/json;charset=utf-8")]
    public interface IServicioPromociones
    {
        
        [Get("/Pedidos/Consultas/PromocionesFormasPago")]
        [Headers("RequiereToken: true")]
        Task<PromocionesFormasPagoRespuestaDto> ConsultarPromocionesFormasPago(string udn, int claveBanco, decimal monto);
        

    }
}
