using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Clase para exponer la consulta de tallas de un producto 
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "TallasProductoRespuestaDto")]
    public class TallasProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public TallasProductoRespuestaDto() { }

        #endregion

        #region Propiedades

        /// <summary>
        /// Clave de la talla 
        /// </summary>
        [DataMember]
        public short? ClaveTalla { get; set; }

        /// <summary>
        /// Descripcion de la talla 
        /// </summary>
        [DataMember]
        public string DescripcionTalla { get; set; }

        #endregion
    }
}
