/*
 * Response DTO for data-contract serialization that carries a list of CondadosPorEstadoDto on top
 * of DtoRespuesta's fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract]
    public class CondadosPorEstadoRespuestaDto : DtoRespuesta
    {
        public CondadosPorEstadoRespuestaDto()
        {
        }

        [DataMember]
        public List<CondadosPorEstadoDto> CondadosPorEstado { get; set; }
    }
}
