/*
 * Client id with its list of ParametrosDto name/value settings. Unlike ConfiguracionDto, it
 * carries no status from DtoRespuesta.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.BL.Comun.Dto;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class ClienteConfiguracionDto
	{
		public ClienteConfiguracionDto()
		{
		}

		[DataMember]
		public string ClienteId { get; set; }

		[DataMember]
		public List<ParametrosDto> Parametros { get; set; }
	}
}
