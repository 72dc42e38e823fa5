/*
 * Address record for registration requests. It extends DireccionDto with locality, address type,
 * RFC, business name and cross streets, and the inherited serialized members form one contract
 * with these.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The contract name and namespace set the wire identity, so changing them breaks existing
    /// clients even if the class name stays the same.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "RegistroDireccionDto")]
    public class RegistroDireccionDto : DireccionDto
    {
        public RegistroDireccionDto()
        {
        }

        #region Propiedades adicionales al DireccionDto
        /// <summary>
        /// Localidad
        /// </summary>
        [DataMember]
        public string Localidad { get; set; }
        /// <summary>
        /// Tipo Direccion
        /// </summary>
        [DataMember]
        public short TipoDireccion { get; set; }
        /// <summary>
        /// RFC
        /// </summary>
        [DataMember]
        public string Rfc { get; set; }
        /// <summary>
        /// Razón Social
        /// </summary>
        [DataMember]
        public string RazonSocial { get; set; }
        /// <summary>
        /// Entre Calles
        /// </summary>
        [DataMember]
        public string EntreCalles { get; set; }
        
        #endregion
    }
}
