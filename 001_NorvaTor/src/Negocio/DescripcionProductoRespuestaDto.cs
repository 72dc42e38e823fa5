using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto con la respuesta del proceso de obtener la descripcion de un producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "DescripcionProductoDto")]
    public class DescripcionProductoRespuestaDto : DtoRespuesta
    {
        #region Metodos
        /// <summary>
        /// Constructor
        /// </summary>
        public DescripcionProductoRespuestaDto()
        {

        }
        /// <summary>
        /// Status-only constructor: DescripcionProducto and Genero stay null. The wire name
        /// DescripcionProductoDto is fixed on the contract, so renaming the class leaves
        /// serialization unchanged.
        /// </summary>
        public DescripcionProductoRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            :base(estatusProceso, mensajeEstatusProceso)
        {
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Descripcion del producto
        /// </summary>
        [DataMember]
        public string DescripcionProducto { get; set; }
        /// <summary>
        /// Género del producto
        /// </summary>
        [DataMember]
        public string Genero { get; set; }
        #endregion
    }
}
