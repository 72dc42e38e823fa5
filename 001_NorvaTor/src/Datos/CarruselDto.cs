/*
 * Document holding Id, Type, an Md5 value, an indexing-finished flag and a list of product
 * strings.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    public class CarruselDto : IDocBase, IDocumentosMd5
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public bool TerminoIndexar { get; set; }
        public List<string> ListaProductos { get; set; }
    }
}
