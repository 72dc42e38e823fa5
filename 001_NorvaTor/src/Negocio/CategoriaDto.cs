using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto que representa a una categoria
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "CategoriaDto")]
    public class CategoriaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public CategoriaDto() { }

        #endregion

        #region Propiedades

        /// <summary>
        /// Identificador de una categoria
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Listado de titulos de una categoria
        /// </summary>
        [DataMember]
        public List<TituloDto> Nombre { get; set; }

        /// <summary>
        /// Listado de catalogos
        /// </summary>
        [DataMember]
        public List<CatalogoDto> CatalogosCategoria { get; set; }

        #endregion
    }
}
