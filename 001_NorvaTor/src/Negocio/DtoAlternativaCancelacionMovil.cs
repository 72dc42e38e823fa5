/*
 * Adds a contact key and a cancel flag to the cancelled-alternative contract for mobile requests.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaCanceladoMovilDto")]
    public class AlternativaCanceladoMovilDto : AlternativaCanceladoDto
    {
        public AlternativaCanceladoMovilDto()
        {
        }

        /// <summary>
        /// Hides the inherited CantidadReservada; through an AlternativaCanceladoDto reference, the
        /// base property is read instead.
        /// </summary>
        [DataMember]
        public int CantidadReservada { get; set; }

        [DataMember]
        public long? ClaveContacto { get; set; }

        [DataMember]
        public bool Cancelar { get; set; }
    }
}
