/*
 * Client configuration response with the same ClienteId and ParametrosDto list as
 * ClienteConfiguracionDto. It derives from DtoRespuesta, so it also reports a process status and
 * message.
 */
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Usuarios.Dto
{
	[DataContract]
	public class ConfiguracionDto : DtoRespuesta
	{
		public ConfiguracionDto()
		{
		}

		public ConfiguracionDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
		{
		}

		[DataMember]
		public string ClienteId { get; set; }

		[DataMember]
		public List<ParametrosDto> Parametros { get; set; }
	}
}
