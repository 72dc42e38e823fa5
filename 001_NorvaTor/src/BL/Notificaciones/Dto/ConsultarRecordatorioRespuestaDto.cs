/*
 * Reminder query response, in which DtoRespuesta supplies the status and message and Recordatorio
 * holds the matching reminders.
 */
using NorvaTor.Core.Negocio;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.BL.Notificaciones.Dto
{
	[DataContract]
	public class ConsultarRecordatorioRespuestaDto : DtoRespuesta
	{
		public ConsultarRecordatorioRespuestaDto()
		{
		}

		public ConsultarRecordatorioRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
		{
		}

		/// <summary>
		/// Neither constructor initializes this list, so it stays null until assigned.
		/// </summary>
		[DataMember]
		public List<RecordatorioDto> Recordatorio { get; set; }
	}
}
