/*
 * Version-check request contract carrying the application id, the mobile platform and the version
 * string.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The explicit contract namespace and name fix the serialized names apart from the CLR class
    /// name and namespace.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Versiones", Name = "ValidarVersionDto")]
    public class ValidarVersionDto
	{
        public ValidarVersionDto()
		{
		}

        #region Propiedades
        [DataMember]
        public int IdAplicacion { get; set; }

        [DataMember]
        public Enumerados.PlataformaMovil Plataforma { get; set; }
        [DataMember]
        public string Version { get; set; }
        #endregion
    }
}
