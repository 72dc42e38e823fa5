/*
 * Response object carrying per-state county entries, serialized through the data contract
 * serializer.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
	[DataContract]
	public class CiudadesPorEstadoRespuestaDto : DtoRespuesta
	{
		public CiudadesPorEstadoRespuestaDto()
		{
		}

		/// <summary>
		/// Stays null until assigned, since the constructor does not create it.
		/// </summary>
		[DataMember]
		public List<CondadosPorEstadoDto> CondadosPorEstado { get; set; }
	}
}
