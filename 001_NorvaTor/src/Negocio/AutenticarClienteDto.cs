using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO para solicitud de autenticación de cliente
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "AutenticarClienteDto")]
    public class AutenticarClienteDto
    {
        #region Propiedades
        /// <summary>
        /// Clave del cliente
        /// </summary>
        [DataMember]
        public string ClaveCliente { get; set; }
        /// <summary>
        /// Password del cliente
        /// </summary>
        [DataMember]
        public string Password { get; set; }
        /// <summary>
        /// Unidad del Negocio
        /// </summary>
        [DataMember]
        public string UDN { get; set; }
        /// <summary>
        /// Dato extra de la IP del cliente
        /// </summary>
        [DataMember]
        public string IP { get; set; }
        #endregion

        /// <summary>
        /// DataContractSerializer skips this constructor on deserialization, so any field missing
        /// from the request stays null, including ClaveCliente, Password and UDN.
        /// </summary>
        public AutenticarClienteDto()
        {
        }


    }
}
