/*
 * Serializable reply with a process status and a message; the two-argument constructor sets both,
 * and the empty one leaves them at their defaults.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
	[DataContract]
	public class DtoRespuesta
	{
		public DtoRespuesta()
		{
		}

		public DtoRespuesta(EstatusProceso estatusProceso, string mensajeProceso)
		{
			EstatusProceso = estatusProceso;
			MensajeProceso = mensajeProceso;
		}

		[DataMember]
		public EstatusProceso EstatusProceso { get; set; }

        [DataMember]
		public string MensajeProceso { get; set; }
	}
}
