/*
 * Request to register a list of RegistroDireccionDto addresses for one customer, tagged with the
 * UDN that sends it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The contract name is singular while the class name is plural. The wire uses the contract
    /// name, so renaming the class does not change it.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "SolicitudRegistarDireccionDto")]
    public class SolicitudRegistarDireccionesDto
    {
        /// <summary>
        /// Direcciones starts null until the caller assigns a list.
        /// </summary>
        public SolicitudRegistarDireccionesDto()
        {
        }

        #region Propiedades
        /// <summary>
        /// UDN Que origina la solicitud
        /// </summary>
        [DataMember]
        public string Udn { get; set; }
        /// <summary>
        /// Clave del cliente
        /// </summary>
        [DataMember]
        public string ClaveCliente { get; set; }
        /// <summary>
        /// Direccion
        /// </summary>
        [DataMember]
        public List<RegistroDireccionDto> Direcciones { get; set; }
        #endregion
    }
}
