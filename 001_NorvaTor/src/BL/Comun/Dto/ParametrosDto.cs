/*
 * Name/value string pair that ClienteConfiguracionDto and ConfiguracionDto use for their parameter
 * lists.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Comun.Dto
{
	[DataContract]
	public class ParametrosDto
	{
		public ParametrosDto()
		{
		}

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string Valor { get; set; }
	}
}
