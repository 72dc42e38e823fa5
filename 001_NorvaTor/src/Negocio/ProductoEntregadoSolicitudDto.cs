/*
 * Body for ActualizarProductoEntregado: business unit, customer and contact as strings, plus the
 * list of ProductoContactoDto items it sends.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	public class ProductoEntregadoSolicitudDto
	{
		public ProductoEntregadoSolicitudDto() { }

		[DataMember()]
		public string UDN { get; set; }

		[DataMember()]
		public string ClienteId { get; set; }

		[DataMember()]
		public string IdContacto { get; set; }

		[DataMember()]
		public List<ProductoContactoDto> ProductoContacto { get; set; }
	}
}
