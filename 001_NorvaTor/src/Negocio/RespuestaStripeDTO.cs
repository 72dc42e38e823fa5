/*
 * Reply of PagoStripe. It does not derive from DtoRespuesta and keeps its own status as a plain
 * int, along with a message, an authorization code and a payment status.
 */
namespace NorvaTor.Core.Negocio
{
	using System.Runtime.Serialization;

	[DataContract]
	public class RespuestaStripeDto
	{
		[DataMember]
		public int EstatusProceso { get; set; }

		[DataMember]
		public string MensajeProceso { get; set; }

		[DataMember]
		public string CodigoAutorizacion { get; set; }

		[DataMember]
		public string EstatusPago { get; set; }
	}

}
