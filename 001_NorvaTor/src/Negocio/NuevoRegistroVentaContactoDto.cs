/*
 * Body for RegistrarVentaContacto: a new sale entry for a contact, with a date, a decimal amount
 * and notes.
 */
namespace NorvaTor.Core.Negocio
{
	using System;
	using System.Runtime.Serialization;

	[DataContract()]
	public class NuevoRegistroVentaContactoDto
	{
		public NuevoRegistroVentaContactoDto() { }

		[DataMember()]
		public int ContactoId { get; set; }

		[DataMember()]
		public DateTime Fecha { get; set; }

		[DataMember()]
		public decimal Importe { get; set; }

		[DataMember()]
		public string Observaciones { get; set; } 
	}
}
