/*
 * Wraps a generated purchase order for return to the caller, together with the status and message
 * of DtoRespuesta; OrdenCompra stays null when only the status constructor is used.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "GenerarOrdenCompraRespuestaDto")]
    public class GenerarOrdenCompraRespuestaDto : DtoRespuesta
    {
        public GenerarOrdenCompraRespuestaDto()
        {
        }

        public GenerarOrdenCompraRespuestaDto(EstatusProceso estatusMensaje, string mensajeEstatusProceso) :
            base(estatusMensaje, mensajeEstatusProceso)
        {
        }

        [DataMember]
        public OrdenCompraDto OrdenCompra { get; set; }
    }
}
