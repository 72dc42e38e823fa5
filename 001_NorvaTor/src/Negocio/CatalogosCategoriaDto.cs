using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de Categorias
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "CatalogoDto")]
    public class CatalogosCategoriaRespuestaDto : DtoRespuesta
    {
        #region Propiedades
        /// <summary>
        /// Each category carries its own catalogs in CatalogosCategoria, so this reply is two
        /// levels deep.
        /// </summary>
        [DataMember]
        public List<CategoriaDto> Categorias { get; set; }
        #endregion
    }
}
