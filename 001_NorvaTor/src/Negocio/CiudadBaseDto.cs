using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO de Entidad Ciudad
    /// </summary>
    [DataContract]
    public class CiudadBaseDto
    {
        /// <summary>
        /// The plain [DataContract] takes its namespace from the CLR namespace, so moving this
        /// class changes the wire contract.
        /// </summary>
        public CiudadBaseDto()
        {
        }
        #region Propiedades

        
        /// <summary>
        /// Clave ciudad
        /// </summary>
        [DataMember]
        public long ClaveCiudad { get; set; }
        /// <summary>
        /// Nombre ciudad
        /// </summary>
        [DataMember]
        public string NombreCiudad { get; set; }
        #endregion
    }
}
