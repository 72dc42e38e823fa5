/*
 * Shipping guide entry for an order, with the order date as text, quantity, payment folio, guide
 * number and carrier name.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Pedidos.Dto
{
	[DataContract]
	public class GuiaPorPedidoDto
	{
		public GuiaPorPedidoDto()
		{
		}

		[DataMember]
		public string FechaPedido { get; set; }
		[DataMember]
		public int Cantidad { get; set; }
		[DataMember]
		public string FolioPago { get; set; }
		[DataMember]
		public string Guia { get; set; }
		[DataMember]
		public string Paqueteria { get; set; }
	}
}
