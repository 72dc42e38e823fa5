using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto con la consulta de  las tallas de los productos 
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "TallasProductosBusquedaDto")]
    public class TallasProductosBusquedaDto
    {

        #region Metodos
        /// <summary>
        /// Constructor
        /// </summary>
        public TallasProductosBusquedaDto()
        {
        }
        #endregion
        #region Propiedades

        /// <summary>
        /// Sizes are grouped by country. Each entry pairs a Pais with that country's size list,
        /// whose ClaveTalla values may be null.
        /// </summary>
        [DataMember]
        public int Pais { get; set; }

        /// <summary>
        /// Lista de las tallas 
        /// </summary>
        [DataMember]
        public List<TallasProductoRespuestaDto> TallasProducto { get; set; }

        #endregion
    }
}
