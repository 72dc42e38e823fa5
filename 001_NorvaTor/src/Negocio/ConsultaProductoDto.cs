using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Consulta de un Producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ConsultaProductoDto")]
    public class ConsultaProductoDto : DtoRespuesta
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public ConsultaProductoDto() { }

        #endregion
    }
}
