/*
 * Returns the folios generated when an order is confirmed, with the status and message inherited
 * from DtoRespuesta; FoliosGenerados is null if no caller assigns it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConfirmarPedidoRespuestaDto")]
    public class ConfirmarPedidoRespuestaDto : DtoRespuesta
    {

        public ConfirmarPedidoRespuestaDto()
        {

        }

        public ConfirmarPedidoRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        {

        }

        [DataMember]
        public List<FolioRespuestaDto> FoliosGenerados { get; set; }
    }
}
