/*
 * Response of ConsultarRegistroVentasPorContacto: the contact's sale entries plus the status
 * fields inherited from DtoRespuesta.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract()]
	public class RegistroVentasPorContactoRespuestaDto : DtoRespuesta
	{
		public RegistroVentasPorContactoRespuestaDto() { }

		public RegistroVentasPorContactoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
		: base(estatusProceso, mensajeProceso){ }

		[DataMember()]
		public List<RegistroVentasContactoDto> RegistroVentasContacto { get; set; }
	}
}
