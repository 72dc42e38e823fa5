/*
 * Envelope whose single member holds the DtoTokenObject token result.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
	[DataContract]
	public class DtoTokenRespuesta
	{
		public DtoTokenRespuesta()
		{
		}

		[DataMember]
		public DtoTokenObject ObtenerTokenAutenticacionResult { get; set; }
    }
}
