/*
 * Returns the tax amount on freight along with the process status and message from DtoRespuesta.
 * The overload a caller chooses decides whether the amount is filled.
 */
using NorvaTor.Core.Negocio.Enumerados;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultaImpuestoFleteRespuestaDto ")]
    public class ConsultaImpuestoFleteRespuestaDto : DtoRespuesta
    {
        public ConsultaImpuestoFleteRespuestaDto()
        {

        }

        public ConsultaImpuestoFleteRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        {

        }

        /// <summary>
        /// This is the only overload that sets ImporteTaxFlete; the other two leave it at 0.
        /// </summary>
        public ConsultaImpuestoFleteRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso, decimal importeTaxFlete)
            : base(estatusProceso, mensajeEstatusProceso)
        {
            this.ImporteTaxFlete = importeTaxFlete;
        }

        [DataMember]
        public decimal ImporteTaxFlete { get; set; }
    }
}
