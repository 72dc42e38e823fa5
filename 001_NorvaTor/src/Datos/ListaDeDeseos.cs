/*
 * Stored wish-list document: product ids, each with a seleccionado flag. It has no Md5 or
 * TerminoIndexar, unlike the other documents.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    public class ListaDeDeseos : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public List<ItemListaDeseos> Products { get; set; }

        public class ItemListaDeseos
        {
            public string idProducto { get; set; }
            public bool seleccionado { get; set; }
        }
    }
}
