/*
 * Request body for ConsultarVentasPorContacto that identifies the business unit, customer and
 * contact, all three as strings.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Runtime.Serialization;

	[DataContract()]
	public class ConsultaVentasPorContactoSolicitudDto
	{
		public ConsultaVentasPorContactoSolicitudDto() { }

		[DataMember()]
		public string UDN { get; set; }

		[DataMember()]
		public string ClienteId { get; set; }

		[DataMember()]
		public string ContactoId { get; set; }
	}
}
