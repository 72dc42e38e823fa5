/*
 * Returns a list of PaqueteriaDto along with the status and message inherited from DtoRespuesta.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultarPaqueteriaRespuestaDto")]
    public class ConsultarPaqueteriaRespuestaDto : DtoRespuesta
    {
        public ConsultarPaqueteriaRespuestaDto()
        {

        }

        public ConsultarPaqueteriaRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        {

        }

        /// <summary>
        /// Stores the list reference as given, so a null argument leaves Paqueterias null; the
        /// other overloads never set it.
        /// </summary>
        public ConsultarPaqueteriaRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso, List<PaqueteriaDto> paqueterias)
            : base(estatusProceso, mensajeEstatusProceso)
        {
            this.Paqueterias = paqueterias;
        }

        [DataMember]
        public List<PaqueteriaDto> Paqueterias { get; set; }
    }
}
