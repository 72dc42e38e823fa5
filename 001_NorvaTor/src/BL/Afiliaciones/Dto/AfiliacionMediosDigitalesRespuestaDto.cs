/*
 * Response returned after a digital-media affiliation, carrying the inherited status and message
 * plus the resulting client identifier.
 */
using NorvaTor.Core.Negocio;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Afiliaciones.Dto
{
	[DataContract]
	public class AfiliacionMediosDigitalesRespuestaDto : DtoRespuesta
	{
		public AfiliacionMediosDigitalesRespuestaDto()
		{
		}

		public AfiliacionMediosDigitalesRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base(estatus, mensajeEstatus)
		{
		}

		[DataMember]
		public string ClienteId { get; set; }
	}
}
