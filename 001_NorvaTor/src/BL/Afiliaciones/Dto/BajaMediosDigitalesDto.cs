/*
 * Request naming the client to remove from digital media, by Udn and client key.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Afiliaciones.Dto
{
	[DataContract]
	public class BajaMediosDigitalesDto
	{
		public BajaMediosDigitalesDto()
		{
		}

		[DataMember]
		public string Udn { get; set; }
		[DataMember]
		public string ClaveCliente { get; set; }
	}
}
