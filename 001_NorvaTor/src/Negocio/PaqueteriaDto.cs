/*
 * Carries a byte key, a decimal cost, delivery days as text and a name as a data contract, so
 * DataContract serializers include only these four marked members, under the contract name and
 * namespace given.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
	[DataContractAttribute(Name = "PaqueteriaDto", Namespace = "Zalvazo.Internet.DataContract.Pedidos")]
	public class PaqueteriaDto
	{
		public PaqueteriaDto()
		{
		}
		[System.Runtime.Serialization.DataMemberAttribute()]
		public byte Clave { get; set; }
		[System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Costo { get; set; }
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DiasEntrega { get; set; }
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Nombre { get; set; }

	}
}
