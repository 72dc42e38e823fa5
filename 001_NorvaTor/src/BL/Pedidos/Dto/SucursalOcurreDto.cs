/*
 * One Ocurre branch as listed in ConsultarSucursalesOcurreRespuestaDto. Its address parts,
 * including country and postal code, are all plain strings rather than ids.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Pedidos.Dto
{
	[DataContract]
	public class SucursalOcurreDto
	{
		public SucursalOcurreDto()
		{
		}

		[DataMember]
		public string Nombre { get; set; }
		[DataMember]
		public string Calle { get; set; }
		[DataMember]
		public string Ciudad { get; set; }
		[DataMember]
		public string Estado { get; set; }
		[DataMember]
		public string Pais { get; set; }
		[DataMember]
		public string CodigoPostal { get; set; }
	}
}
