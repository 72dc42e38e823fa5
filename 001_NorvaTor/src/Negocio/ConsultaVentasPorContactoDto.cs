/*
 * One sold product line for a contact: sale folio and date, product, image, color and material,
 * size, promotion, quantity and a delivered flag. The class is a [DataContract] and every property
 * has [DataMember], so all of them belong to the contract.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Runtime.Serialization;
	using System;

	[DataContract()]
	public class ConsultaVentasPorContactoDto
	{
		/// <summary>
		/// The parameterless constructor lets serializers create instances before they fill the
		/// properties.
		/// </summary>
		public ConsultaVentasPorContactoDto() { }
		
		[DataMember()]
		public int FolioVenta { get; set; }

		[DataMember()]
		public DateTime FechaVenta { get; set; }
		
		[DataMember()]
        public int IdContacto { get; set; }
		
		[DataMember()]
		public string ProductoId { get; set; }
		
		[DataMember()]
        public string Imagen { get; set; }

		[DataMember()]
		public string ProductoDescripcion { get; set; }

		[DataMember()]
		public string ProductoColorMaterial { get; set; }

		[DataMember()]
		public string NombreContacto { get; set; }

		[DataMember()]
		public string CodeId { get; set; }

		[DataMember()]
		public int TallaId { get; set; }

		[DataMember()]
		public string TallaDescripcion { get; set; }

		[DataMember()]
		public int PromocionId { get; set; }

		[DataMember()]
		public int Cantidad { get; set; }

		[DataMember()]
		public bool Entregado { get; set; }
	}
}
