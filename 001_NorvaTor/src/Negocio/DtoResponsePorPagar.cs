/*
 * Pairs a folio number with an alternative's details; its data contract takes the default name and
 * namespace rather than explicit ones.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract]
    public class AlternativaPorPagarDto
    {
        public AlternativaPorPagarDto()
        {
        }

        [DataMember]
        public int Folio { get; set; }

        #region Propiedades
        [DataMember]
        public AlternativaDetalleDto Alternativa { get; set; }
        #endregion
    }
}
