/*
 * Flat product record. Its text fields are lists of per-language entries keyed by an integer
 * IdiomaId, and its prices sit per ZonaDto keyed by ZonaId. The nested classes only shape that
 * data and hold no logic.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    /// <summary>
    /// Producto del catálogo, tal como se descarga en los documentos y se guarda (JSON) en el índice Lucene.
    /// </summary>
    public class Producto
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public string Code { get; set; }
        public string Modelo { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// A plain int rather than the Pais enum; casting to Pais gives a named value only for 1 or
        /// 2.
        /// </summary>
        public int Pais { get; set; }
        public string AlturaTacon { get; set; }
        public string Categoria { get; set; }
        public string Departamento { get; set; }
        public string Subcategoria { get; set; }
        public string idSubcategoria { get; set; }
        /// <summary>
        /// Nothing here prevents two names for the same IdiomaId, so lookup code has to choose one.
        /// </summary>
        public List<NombreProductoDto> Nombre { get; set; }
        public List<ColorDto> Color { get; set; }
        public List<MaterialDto> Material { get; set; }
        public List<FiltroDto> Filtros { get; set; }
        public List<DescripcionProductoDto> descripcionProducto { get; set; }
        public List<VistaDto> Vistas { get; set; }
        public List<TallaDto> Tallas { get; set; }
        public List<ZonaDto> Zonas { get; set; }
        public List<MatrizSMP> MatrizesSMP { get; set; }
        public List<MatrizMedPromo> MatrizesMedioPromocion { get; set; }
        public List<string> CatalogoProductos { get; set; }
        public List<string> channels { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays distinct from false after deserialization.
        /// </summary>
        public bool? esSMP { get; set; }
        public bool? esPaquete { get; set; }
        public bool descargado { get; set; }
        public bool indexado { get; set; }
        public bool seleccionado { get; set; }
        /// <summary>
        /// AdministradorListaDeseos sets this to true on every wish-list product before it rewrites
        /// that product to Lucene.
        /// </summary>
        public bool EnUso { get; set; }

        public class NombreProductoDto
        {
            public int IdiomaId { get; set; }
            public string NombreProducto { get; set; }
        }

        public class ColorDto
        {
            public int IdiomaId { get; set; }
            public string Color { get; set; }
        }

        public class MaterialDto
        {
            public int IdiomaId { get; set; }
            public string Material { get; set; }
        }

        public class FiltroDto
        {
            public int IdiomaId { get; set; }
            public string Filtro { get; set; }
        }

        public class DescripcionProductoDto
        {
            public int IdiomaId { get; set; }
            public string Descripcion { get; set; }
            public string Genero { get; set; }
        }

        public class VistaDto
        {
            public string Vista { get; set; }
        }

        public class TallaDto
        {
            /// <summary>
            /// Held as long, while the order contracts carry the size key as short (ClaveTalla) or
            /// int (TallaId), so copying into them needs an explicit narrowing cast.
            /// </summary>
            public long claveTalla { get; set; }
            public string descTalla { get; set; }
        }

        public class ZonaDto
        {
            public string ZonaId { get; set; }
            /// <summary>
            /// All three prices are nullable doubles, so a zone may lack any of them; the order
            /// contracts use decimal instead, which needs a conversion and a null check.
            /// </summary>
            public double? PrecioBase { get; set; }
            public double? PrecioEsctrella { get; set; }
            public double? PrecioConsumidor { get; set; }
        }

        public class MatrizSMP
        {
            /// <summary>
            /// Nullable like the product-level esSMP, so an entry can leave the flag unset.
            /// </summary>
            public string Matriz { get; set; }
            public bool? EsSMP { get; set; }
        }

        public class MatrizMedPromo
        {
            public string Matriz { get; set; }
            public string MedioPromocion { get; set; }
        }
    }
}
