/*
 * Response envelope that adds one transfer-code object to the shared response base; the
 * status-and-message constructor hands both values to the base, and the parameterless one leaves
 * every property unset.
 */
using NorvaTor.Core.iOS.BL.Cambios.Dto;
using NorvaTor.Core.Negocio;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Cambios.Dto
{
    [DataContract]
    public class CodigoTransferenciaRespuestaDto : DtoRespuesta
    {
        public CodigoTransferenciaRespuestaDto()
        {
        }

        public CodigoTransferenciaRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public CodigoTransferenciaDto CodigoTransferencia { get; set; }
    }
}
