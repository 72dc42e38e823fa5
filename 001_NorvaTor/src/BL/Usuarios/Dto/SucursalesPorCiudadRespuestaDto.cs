/*
 * Branches-by-city lookup, in which each SucursalesPorCiudadDto carries an id, a name, a country,
 * a structured DireccionDto address, a text address description and coordinates.
 * SucursalesPorCiudadRespuestaDto returns a list of them with status and message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class SucursalesPorCiudadDto
	{
		public SucursalesPorCiudadDto()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string Pais { get; set; }

		[DataMember]
		public DireccionDto Direccion { get; set; }

		[DataMember]
		public string DireccionDescripcion { get; set; }

		/// <summary>
		/// Latitude and longitude are strings, so callers must parse them if they need numbers.
		/// </summary>
		[DataMember]
		public string Latitud { get; set; }

		[DataMember]
		public string Longitud { get; set; }
	}

	[DataContract]
	public class SucursalesPorCiudadRespuestaDto : DtoRespuesta
	{
		public SucursalesPorCiudadRespuestaDto()
		{
		}

		public SucursalesPorCiudadRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
		{
		}

		[DataMember]
		public List<SucursalesPorCiudadDto> Sucursales { get; set; }
	}
}
