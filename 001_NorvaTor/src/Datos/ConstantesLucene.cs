/*
 * Holds the names shared by Lucene indexing and search: index directory names, document field
 * names and key prefixes.
 */
namespace NorvaTor.Core.Datos
{
    public static class ConstantesLucene
    {
        /// <summary>
        /// Directory names of the two indexes, one for products and one for contacts.
        /// </summary>
        public const string ArchivosLuceneProductos = @"IndiceNorvaTor";
        public const string ArchivosLuceneContactos = @"IndiceNorvaTorContactos";

        public const string IdProductoLucene = "ProductoId";
        public const string ClaveContantoLucene = "ClaveContacto";
        /// <summary>
        /// Prefixes for prod_, Cate_, Carrusel_ and menu_ keys. Their casing differs and Lucene
        /// term matching is case-sensitive, so lookups must match each prefix exactly.
        /// </summary>
        public const string PrefijoProductoLucene = "prod_";
        public const string PrefijoCategoriaLucene = "Cate_";

        public const string JsonItemLucene = "JsonLucene";
        public const string PrefijoCarruselLucene = "Carrusel_";
        public const string PrefijoLuceneMenu = "menu_";
        public const string SubcategoriaProductoLucene = "Subcategoria";
        public const string DepartamentoProductoLucene = "Departamento";
        public const string CategoriaProductoLucene = "Categoria";

        public const string TextoProductosLucene = "TextoProductos";
        public const string CodeProductosLucene = "CodeProducto";
        public const string ModeloProductoLucene = "ModeloProducto";
        public const string IdiomaProductosLucene = "IdiomaProductos";
        

        public const string NombreCategoriaProductos = "productos";
        /// <summary>
        /// write.lock is the file Lucene creates in an index directory while an IndexWriter holds
        /// that index.
        /// </summary>
        public const string NombreArchivoLockLucene = "write.lock";
    }

}
