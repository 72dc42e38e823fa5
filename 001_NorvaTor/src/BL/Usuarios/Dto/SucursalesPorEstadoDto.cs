/*
 * Branches-by-state lookup, in which each SucursalesPorEstadoDto gives an id, a name, address text
 * and a structured DireccionDto, without the country and coordinates of the by-city variant.
 * SucursalesPorEstadoRespuestaDto returns a list of them with status and message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class SucursalesPorEstadoDto
	{
		public SucursalesPorEstadoDto()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string DireccionDescripcion { get; set; }

		[DataMember]
		public DireccionDto Direccion { get; set; }
	}

	public class SucursalesPorEstadoRespuestaDto : DtoRespuesta
	{
		public SucursalesPorEstadoRespuestaDto()
		{
		}

		public SucursalesPorEstadoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
		{
		}

		[DataMember]
		public List<SucursalesPorEstadoDto> Sucursales { get; set; }
	}
}
