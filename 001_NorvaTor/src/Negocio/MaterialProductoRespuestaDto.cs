using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Consulta de Materiales de un Producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "MaterialProductoRespuestaDto")]
    public class MaterialProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public MaterialProductoRespuestaDto() { }

        #endregion

        #region Propiedades

        /// <summary>
        /// Clave del idioma
        /// </summary>
        [DataMember]
        public int Idioma { get; set; }

        /// <summary>
        /// Descripcion del material 
        /// </summary>
        [DataMember]
        public string Material { get; set; }

        #endregion


    }

}
