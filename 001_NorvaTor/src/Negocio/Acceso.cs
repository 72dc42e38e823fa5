/*
 * Data contract, serialized under a fixed namespace and name, carrying a secure access token and a
 * client key for validation.
 */
using System.Runtime.Serialization;
namespace NorvaTor.Core.Negocio
{
	[DataContract(Namespace = "Zalvazo.AccesoSeguro.DataContract.Request", Name = "ValidarTokenDto")]
	public class ValidarTokenDto
	{
		[DataMember]
		public string TokenAccesoSeguro { get; set; }

		[DataMember]
		public string ClaveCliente { get; set; }
	}
}
