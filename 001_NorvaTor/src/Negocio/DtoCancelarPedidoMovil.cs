/*
 * Carries cancellation requests for an order session. CancelarReservadoMovilDto sends lists of
 * reserved mobile alternatives and searched alternatives, while CancelarBusquedaDto sends a single
 * searched alternative. Each list is null unless the sender fills it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "CancelarReservadoMovilDto")]
    public class CancelarReservadoMovilDto
    {
        public CancelarReservadoMovilDto()
        {

        }
        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public List<AlternativaCanceladoMovilDto> Alternativas { get; set; }

        [DataMember]
        public List<AlternativaPedidoDto> AlternativasBusqueda { get; set; }
    }

    /// <summary>
    /// Has no data-contract attributes, unlike CancelarReservadoMovilDto.
    /// </summary>
    public class CancelarBusquedaDto
    {
        public CancelarBusquedaDto()
        {

        }

        public AlternativaPedidoDto Alternativa { get; set; }

        public long ClaveSesionPedido { get; set; }
    }
}
