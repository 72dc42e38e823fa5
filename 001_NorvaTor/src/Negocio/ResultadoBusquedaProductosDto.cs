using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Busqueda de Productos
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ConsultaProductoDto")]
    public class ResultadoBusquedaProductosDto : DtoRespuesta
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultadoBusquedaProductosDto() { }

        #endregion

        #region Propiedades

        /// <summary>
        /// The results arrive packed into one string rather than a typed list. Callers must unpack
        /// it.
        /// </summary>
        [DataMember]
        public string EmpaquetadoProductos { get; set; }
        #endregion

    }
}
