/*
 * Response to a sales-per-contact query: DtoRespuesta supplies process status and message, the
 * second constructor forwards both to the base, and VentasContacto holds the result rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace NorvaTor.Core.Negocio
{
    [DataContract]
    public class ConsultaVentasPorContactoRespuestaDto : DtoRespuesta
    {
        #region Constructores
        public ConsultaVentasPorContactoRespuestaDto()
        {

        }

        public ConsultaVentasPorContactoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {

        }
        #endregion

        #region Propiedades
        [DataMember]
        public List<ConsultaVentasPorContactoDto> VentasContacto { get; set; }
        #endregion

    }
}
