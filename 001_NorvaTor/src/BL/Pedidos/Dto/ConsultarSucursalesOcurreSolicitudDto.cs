/*
 * Request for the Ocurre branch lookup, filtered by an int country id and a string postal code.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Pedidos.Dto
{
	[DataContract]
	public class ConsultarSucursalesOcurreSolicitudDto
	{
		public ConsultarSucursalesOcurreSolicitudDto()
		{
		}

		[DataMember]
		public int PaisId { get; set; }

		[DataMember]
		public string CodigoPostal { get; set; }
	}
}
