/*
 * Two request contracts for asking for an alternative. The movil variant adds contact, price,
 * status and two flags to the four fields it shares with AlternativaPedidoDto. Neither class
 * inherits from the other, so a change to the shared fields has to be made in both.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaPedidoMovilDto")]
    public class AlternativaPedidoMovilDto
    {
        [DataMember]
        public string Producto { get; set; }

        [DataMember]
        public short ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        /// <summary>
        /// An int here, whereas AlternativaDetalleDto carries its quantity as a decimal.
        /// </summary>
        [DataMember]
        public int CantidadSolicitada { get; set; }

        /// <summary>
        /// Nullable, so the message can leave the contact out.
        /// </summary>
        [DataMember]
        public long? ClaveContacto { get; set; }

        [DataMember]
        public decimal Precio { get; set; }

        [DataMember]
        public string Estatus { get; set; }

        [DataMember]
        public bool VerificarYaExiste { get; set; }

        [DataMember]
        public bool Checked { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaPedidoDto")]
    public class AlternativaPedidoDto
    {
        [DataMember]
        public string Producto { get; set; }

        [DataMember]
        public short ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public int CantidadSolicitada { get; set; }
    }
}
