/*
 * Neighborhoods-by-city lookup, in which each ColoniasPorCiudadDto holds an int id, a name and a
 * postal code. ColoniasPorCiudadRespuestaDto returns a list of them with the inherited status and
 * message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class ColoniasPorCiudadDto
	{
		public ColoniasPorCiudadDto()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string CodigoPostal { get; set; }
	}

	[DataContract]
	public class ColoniasPorCiudadRespuestaDto : DtoRespuesta
	{
		public ColoniasPorCiudadRespuestaDto()
		{
		}

		public ColoniasPorCiudadRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base(estatus, mensajeEstatus)
		{
		}

		[DataMember]
		public List<ColoniasPorCiudadDto> Colonias { get; set; }
	}
}
