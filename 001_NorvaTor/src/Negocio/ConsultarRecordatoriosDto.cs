/*
 * Response that holds a list of RecordatorioDto reminders together with the status fields
 * inherited from DtoRespuesta.
 */
namespace NorvaTor.Core.Negocio
{
	using NorvaTor.Core.BL.Notificaciones.Dto;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	public class ConsultarRecordatoriosDto : DtoRespuesta
	{
		public ConsultarRecordatoriosDto() { }
		/// <summary>
		/// Passes the status and message to the DtoRespuesta constructor.
		/// </summary>
		public ConsultarRecordatoriosDto(EstatusProceso estatus, string mensajeEstatus)
			: base(estatus, mensajeEstatus) { }
		[DataMember()]
		public List<RecordatorioDto> Recordatorio { get; set; }
	}
}
