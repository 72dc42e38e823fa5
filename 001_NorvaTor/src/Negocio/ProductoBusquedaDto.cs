/*
 * Search-result data contract for one product. Scalar fields identify the product and place it by
 * department, category and subcategory. Language-keyed lists carry names, materials, filters and
 * colors, while nested contracts carry sizes per country, zone prices, views and the two matrix
 * records. The nullable flags keep "not set" apart from false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de resultado de la consulta de detalle sobre un producto específico
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ProductoBusquedaDto")]
    public class ProductoBusquedaDto
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProductoBusquedaDto()
        {
        }

        [DataMember]
        public string ProductoId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Modelo { get; set; }

        [DataMember]
        public string Imagen { get; set; }

        /// <summary>
        /// This is the product's country; each entry in Tallas carries its own Pais as well.
        /// </summary>
        [DataMember]
        public int Pais { get; set; }

        [DataMember]
        public string AlturaTacon { get; set; }

        [DataMember]
        public string Categoria { get; set; }

        [DataMember]
        public string Departamento { get; set; }

        [DataMember]
        public string Subcategoria { get; set; }

        [DataMember]
        public List<NombreProductoRespuestaDto> Nombre { get; set; }

        [DataMember]
        public List<MaterialProductoRespuestaDto> Material { get; set; }

        [DataMember]
        public List<FiltroProductoRespuestaDto> Filtro { get; set; }

        [DataMember]
        public List<ColorProductoRespuestaDto> Color { get; set; }

        

        /// <summary>
        /// Sizes are grouped by country; each group holds its own list of sizes.
        /// </summary>
        [DataMember]
        public List<TallasProductosBusquedaDto> Tallas { get; set; }

        /// <summary>
        /// A single zone record rather than a list, holding the star, regular and base prices as
        /// nullable decimals.
        /// </summary>
        [DataMember]
        public ZonasProductosRespuestaDto Zonas { get; set; }

        /// <summary>
        /// Uses Datos.Producto.VistaDto, not ViewsProductoRespuestaDto from this namespace.
        /// </summary>
        [DataMember]
        public List<Datos.Producto.VistaDto> Vistas { get; set; }

        /// <summary>
        /// Establece si el producto es un paquete
        /// </summary>
        [DataMember]
        public bool? EsPaquete { get; set; }

        /// <summary>
        /// establece si el producto tiene medio promocion
        /// </summary>
        [DataMember]
        public bool? TieneMP { get; set; }

        /// <summary>
        /// A separate string from Subcategoria, which holds the subcategory text.
        /// </summary>
        [DataMember]
        public string IdSubcategoria { get; set; }

        [DataMember]
        public MatrizSMPBusquedaDto MatrizesSMP { get; set; }

        [DataMember]
        public MatrizMedPromoBusquedaDto MatrizesMedioPromocion { get; set; }
    }
}
