/*
 * Shopping bag document: Id and Type identify it, and productos holds its ItemProductoPedido
 * entries.
 */
using System.Collections.Generic;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.Datos
{
    public class BolsaDeCompras : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public List<ItemProductoPedido> productos { get; set; }
    }
}
