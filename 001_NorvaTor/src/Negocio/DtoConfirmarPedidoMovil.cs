/*
 * Submits the confirmation of a mobile order session: the alternatives to confirm, plus any gift
 * alternatives to cancel. Both lists are null unless set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConfirmarPedidoMovilDto")]
    public class ConfirmarPedidoMovilDto
    {
        public ConfirmarPedidoMovilDto()
        {

        }

        [DataMember]
        public List<AlternativaConfirmarPedidoMovilDto> Alternativas { get; set; }

        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public List<AlternativaCanceladoMovilDto> AlternativasRegaloCancelar { get; set; }

    }
}
