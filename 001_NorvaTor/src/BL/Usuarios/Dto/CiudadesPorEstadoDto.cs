/*
 * Cities-by-state lookup, in which CiudadesPorEstadoDto is one city as an int id and name.
 * CiudadesPorEstadoRespuestaDto wraps a list of them with the inherited status and message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class CiudadesPorEstadoDto
	{
		public CiudadesPorEstadoDto()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Nombre { get; set; }
	}

	[DataContract]
	public class CiudadesPorEstadoRespuestaDto : DtoRespuesta
	{
		public CiudadesPorEstadoRespuestaDto()
		{
		}

		public CiudadesPorEstadoRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base(estatus, mensajeEstatus)
		{
		}

		[DataMember]
		public List<CiudadesPorEstadoDto> Ciudades { get; set; }
	}
}
