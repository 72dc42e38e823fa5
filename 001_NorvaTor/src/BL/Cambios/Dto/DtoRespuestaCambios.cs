/*
 * Response shapes for registering returns: a status-carrying wrapper built on DtoRespuesta holds a
 * list of RegistrarDevolucionDto entries, and each entry pairs a return id with its Guia text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.SL.Venta.Dto.Response;

namespace NorvaTor.Core.BL.Cambios.Dto
{
    [DataContract]
    public class RegistrarDevolucionRespuestaDto : DtoRespuesta
    {
        [DataMember]
        public List<RegistrarDevolucionDto> VentasPorPeriodo { get; set; }

        public RegistrarDevolucionRespuestaDto() { }
        /// <summary>
        /// Forwards status and message to DtoRespuesta and leaves VentasPorPeriodo null until a
        /// caller fills it.
        /// </summary>
        public RegistrarDevolucionRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
            : base(estatusProceso, mensajeProceso)
        {
        }
    }

    [DataContract]
    public class RegistrarDevolucionDto
    {
        [DataMember]
        public int DevolucionId { get; set; }
        [DataMember]
        public string Guia { get; set; }

    }
}
