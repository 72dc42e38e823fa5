/*
 * Version-check reply that inherits status and message from DtoRespuesta and adds an
 * update-required flag and a download link, in the request's contract namespace.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Versiones", Name = "ValidarVersionRespuestaDto")]
    public class ValidarVersionRespuestaDto : DtoRespuesta
	{
        public ValidarVersionRespuestaDto()
		{
		}

        [DataMember]
        public bool RequiereActualizar { get; set; }

        [DataMember]
        public string LinkDescarga { get; set; }
	}
}
