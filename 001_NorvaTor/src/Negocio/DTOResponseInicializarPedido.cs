/*
 * Answers a mobile order-initialization request with the order-session key and the delivery type,
 * plus the inherited status and message. When left unset, ClaveSesionPedido is 0 and TipoEntrega
 * takes its enum's zero value.
 */
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilidades;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "InicializarPedidoMovilRespuestaDto")]
    public class InicializarPedidoMovilRespuestaDto : DtoRespuesta
    {
        public InicializarPedidoMovilRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso) :
            base(estatusProceso, mensajeEstatusProceso)
        {
        }

        public InicializarPedidoMovilRespuestaDto()
        {

        }

        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public TipoEntrega TipoEntrega { get; set; }
    }
}
