using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Latitud and Longitud are decimal here. ItemUDNCliente holds same-named fields as strings, so
    /// mapping between the two needs parsing and formatting.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ClaveClientePorUDNDto")]
    public class ClaveClientePorUDNDto
    {
        /// <summary>
        /// Seleccionado is false when absent.
        /// </summary>
        public ClaveClientePorUDNDto()
        {
        }

        #region Propiedades
        /// <summary>
        /// Clave interna del cliente
        /// </summary>
        [DataMember]
        public string ClaveCliente { get; set; }
        /// <summary>
        /// Clave de UDN
        /// </summary>
        [DataMember]
        public string UDN { get; set; }
        /// <summary>
        /// Nomrbe de la UDN
        /// </summary>
        [DataMember]
        public string NombreUDN { get; set; }
        /// <summary>
        /// Latitud
        /// </summary>
        [DataMember]
        public decimal Latitud { get; set; }
        /// <summary>
        /// Longitud
        /// </summary>
        [DataMember]
        public decimal Longitud { get; set; }
        /// <summary>
        /// Seleccionar
        /// </summary>
        [DataMember]
        public bool Seleccionado { get; set; }
        #endregion
    }
}
