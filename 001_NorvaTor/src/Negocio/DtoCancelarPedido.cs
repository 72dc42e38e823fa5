/*
 * Holds the order-session key for a cancellation; the class carries no data-contract attributes.
 */
namespace NorvaTor.Core.Negocio
{
    public class CancelarPedidoDto
    {
        public CancelarPedidoDto()
        {
        }

        public long ClaveSesionPedido { get; set; }
    }
}
