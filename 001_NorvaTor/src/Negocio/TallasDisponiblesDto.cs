/*
 * Per-size availability and price breakdown in the order contracts. Nine members are DataMembers;
 * TallaSeleccionada and Indice lack the attribute, so DataContractSerializer leaves them out and
 * they stay on the client.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "TallasDisponiblesDto")]
    public class TallasDisponiblesDto
    {
        /// <summary>
        /// An int, while other contracts carry the size key as short ClaveTalla.
        /// </summary>
        [DataMember]
        public int TallaId { get; set; }

        [DataMember]
        public string TallaDescripcion { get; set; }

        [DataMember]
        public int UnidadesReservadas { get; set; }

        [DataMember]
        public decimal Importe { get; set; }

        [DataMember]
        public decimal Ahorro { get; set; }

        [DataMember]
        public decimal TotalDescuentoCliente { get; set; }

        [DataMember]
        public decimal PrecioEspecial { get; set; }

        [DataMember]
        public decimal PrecioVenta { get; set; }

        [DataMember]
        public decimal Tax { get; set; }

        public bool TallaSeleccionada { get; set; }

        public int Indice { get; set; }
    }
}
