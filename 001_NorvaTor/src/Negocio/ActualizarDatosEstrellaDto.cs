using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The contract Name and Namespace set the wire identity. Changing them breaks existing
    /// clients; renaming the class does not.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ActualizarDatosEstrellaDto")]
    public class ActualizarDatosEstrellaDto
    {
        /// <summary>
        /// DataContractSerializer does not run this constructor, so Telefonos arrives null when
        /// omitted.
        /// </summary>
        public ActualizarDatosEstrellaDto()
        {
        }
        #region Propiedades
        /// <summary>
        /// Unidad de negocio de la cual proviene la solicitud
        /// </summary>
        [DataMember]
        public string Udn { get; set; }
        /// <summary>
        /// Clave del cliente o estrella
        /// </summary>
        [DataMember]
        public string ClaveEstrella { get; set; }
        /// <summary>
        /// Correo electrónico del cliente de tipo E o CF
        /// </summary>
        [DataMember]
        public string Correo { get; set; }
        /// <summary>
        /// Telefonos
        /// </summary>
        [DataMember]
        public List<TelefonoDto> Telefonos { get; set; }
        #endregion
    }
}
