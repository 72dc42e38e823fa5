using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Base of RegistroDireccionDto, whose added members serialize after these. ClaveColonia is
    /// long while ClavePais, ClaveEstado and ClaveCiudad are int. Keys travel beside names
    /// (ClaveEstado and Estado, ClaveCiudad and Ciudad, ClaveColonia and Colonia), and nothing here
    /// keeps each pair consistent.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "DireccionDto")]
    public class DireccionDto
    {
        /// <summary>
        /// IsDireccionDefault is false when not sent. No rule here limits a client to a single
        /// default address.
        /// </summary>
        public DireccionDto()
        {
        }

        #region Propiedades
        /// <summary>
        /// Clave del pais
        /// </summary>
        [DataMember]
        public int ClavePais { get; set; }
        /// <summary>
        /// Clave del estado
        /// </summary>
        [DataMember]
        public int ClaveEstado { get; set; }
        /// <summary>
        /// Nombre del Estado
        /// </summary>
        [DataMember]
        public string Estado { get; set; }
        /// <summary>
        /// Clave de la ciudad al cual pertenece
        /// </summary>
        [DataMember]
        public int ClaveCiudad { get; set; }
        /// <summary>
        /// Nombre de la ciudad
        /// </summary>
        [DataMember]
        public string Ciudad { get; set; }
        /// <summary>
        /// Clave de la colonia
        /// </summary>
        [DataMember]
        public long ClaveColonia { get; set; }
        /// <summary>
        /// Nombre de la colonia
        /// </summary>
        [DataMember]
        public string Colonia { get; set; }
        /// <summary>
        /// Código postal
        /// </summary>
        [DataMember]
        public string CodigoPostal { get; set; }
        /// <summary>
        /// Calle
        /// </summary>
        [DataMember]
        public string Calle { get; set; }
        /// <summary>
        /// Dirección por default
        /// </summary>
        [DataMember]
        public bool IsDireccionDefault { get; set; }
        /// <summary>
        /// Numero externo
        /// </summary>
        [DataMember]
        public string Numero { get; set; }
        /// <summary>
        /// Numero interior
        /// </summary>
        [DataMember]
        public string NumeroInterior { get; set; }
        /// <summary>
        /// Referencia de la dirección
        /// </summary>
        [DataMember]
        public string Referencia { get; set; }
        /// <summary>
        /// Estado alias, que en M2 se usa para agrupar dentro del estado grande
        /// </summary>
        [DataMember]
        public string EstadoAlias { get; set; }

        #endregion
    }
}
