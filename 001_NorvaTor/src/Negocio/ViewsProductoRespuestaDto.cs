using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Consulta de las Vistas de un Producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ViewsProductoRespuestaDto")]
    public class ViewsProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewsProductoRespuestaDto() { }

        #endregion

        #region Propiedades
        /// <summary>
        /// Posicion de la imagen
        /// </summary>
        [DataMember]
        public string Image { get; set; }

        #endregion
    }
}
