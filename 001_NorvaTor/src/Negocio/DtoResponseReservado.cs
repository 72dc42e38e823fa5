/*
 * Reports one generated folio with its status text, dates and reserved units. The DateTime fields
 * are non-nullable, so an unset date reads DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "FolioRespuestaDto")]
    public class FolioRespuestaDto
    {
        public FolioRespuestaDto()
        {
        }

        [DataMember]
        public string DescripcionEstatus { get; set; }

        [DataMember]
        public DateTime FechaCancelacion { get; set; }

        [DataMember]
        public DateTime FechaCompromiso { get; set; }

        [DataMember]
        public int Folio { get; set; }

        [DataMember]
        public int UnidadesReservadas { get; set; }
    }
}
