using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Consulta de un Nombre de un Producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "NombreProductoRespuestaDto")]
    public class NombreProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public NombreProductoRespuestaDto() { }

        #endregion

        #region Propiedades

        /// <summary>
        /// Identificador del idioma
        /// </summary>
        [DataMember]
        public int Idioma { get; set; }

        /// <summary>
        /// Nombre del Producto
        /// </summary>
        [DataMember]
        public string Nombre { get; set; }       

        #endregion
    }
}
