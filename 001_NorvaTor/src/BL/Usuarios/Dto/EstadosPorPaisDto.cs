/*
 * States-by-country lookup, in which EstadosPorPaisDto is one state as an int id and name.
 * EstadosPorPaisRespuestaDto returns a list of them with the inherited status and message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class EstadosPorPaisDto
	{
		public EstadosPorPaisDto()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Nombre { get; set; }
	}

	[DataContract]
	public class EstadosPorPaisRespuestaDto : DtoRespuesta
	{
		public EstadosPorPaisRespuestaDto()
		{
		}

		public EstadosPorPaisRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base(estatus, mensajeEstatus)
		{
		}

		[DataMember]
		public List<EstadosPorPaisDto> Estados { get; set; }
	}
}
