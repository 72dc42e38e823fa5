/*
 * An existing contact sale entry identified by Id. EditarVentaContacto posts it, and
 * RegistroVentasPorContactoRespuestaDto returns lists of it.
 */
namespace NorvaTor.Core.Negocio
{
	using System;
	using System.Runtime.Serialization;

	[DataContract()]
	public class RegistroVentasContactoDto
	{
		public RegistroVentasContactoDto() { }
		
		[DataMember()]
		public int Id { get; set; }

		[DataMember()]
		public DateTime Fecha { get; set; }
		
		[DataMember()]
		public decimal Importe { get; set; }
		
		[DataMember()]
		public string Observaciones { get; set; } 
	}
}
