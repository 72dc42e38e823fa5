/*
 * Request body naming the customer and order session, with shipping zip code, net order amount,
 * folio strings and pending-payment alternatives; the explicit contract Name and Namespace fix the
 * serialized type name.
 */
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultarPaqueteriaUsaDto")]
    public class ConsultarPaqueteriaUsaDto
    {
        public ConsultarPaqueteriaUsaDto() { }

        [DataMember]
        public string Udn { get; set; }
        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public string ZipCodeEnvio { get; set; }

        [DataMember]
        public decimal ImporteOrdenNeto { get; set; }

        /// <summary>
        /// Both lists start null, because the parameterless constructor does not create them.
        /// </summary>
        [DataMember]
        public List<string> Folios { get; set; }

        [DataMember]
        public List<AlternativaPorPagarDto> AlternativasPorPagar { get; set; }
    }
}
