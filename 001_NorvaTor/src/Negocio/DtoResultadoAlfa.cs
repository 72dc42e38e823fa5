/*
 * Token reply contract: the same status and message fields as DtoRespuesta, declared here rather
 * than inherited, plus an integer result and the authentication token string.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract]
	public class DtoTokenObject
	{
		public DtoTokenObject()
		{
		}

        [DataMember]
        public EstatusProceso EstatusProceso { get; set; }
        [DataMember]
        public string MensajeProceso { get; set; }
        [DataMember]
        public int Resultado { get; set; }
        [DataMember]
        public string TokenAutenticacion { get; set; }
    }
}
