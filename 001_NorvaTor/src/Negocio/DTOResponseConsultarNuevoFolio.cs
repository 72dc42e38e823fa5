/*
 * Returns a payment folio as text along with the process status and message inherited from
 * DtoRespuesta; FolioPago is null unless a caller sets it.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultarNuevoFolioPagoRespuestaDto")]
    public class ConsultarNuevoFolioPagoRespuestaDto : DtoRespuesta
    {
        public ConsultarNuevoFolioPagoRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso) :
            base(estatusProceso, mensajeEstatusProceso)
        {
        }

        public ConsultarNuevoFolioPagoRespuestaDto()
        {

        }

        [DataMember]
        public string FolioPago { get; set; }
    }
}
