/*
 * Plain data shapes: a catalogue entry, plus documents that implement IDocBase and each pair an Id
 * and a Type string with one payload, such as contacts and their pictures, cart or wish-list
 * products, an authenticated client's data, or a token. None of these classes holds logic or
 * checks its values.
 */
using System;
using System.Collections.Generic;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.Datos
{
    /// <summary>
    /// Unlike the other classes here, this one does not implement IDocBase, so it has no Type
    /// property.
    /// </summary>
    public class ItemCatalogo
    {
        public ItemCatalogo() { }
        public string Categoria { get; set; }
        public string Titulo { get; set; }
        public string Id { get; set; }
        public string Imagen { get; set; }
        public string RutaCatalogo { get; set; }
        public string IdCatalogo { get; set; }
        public bool EsIPaper { get; set; }
    }

    public class ContactsList : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public List<ContactoDto> Contacts { get; set; }
        public Dictionary<string, string> Imagenes { get; set; }
    }

    public class ContactsPicture : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Unlike Imagenes in ContactsList, these pictures are keyed by a long rather than a
        /// string.
        /// </summary>
        public Dictionary<long, string> pictures { get; set; }
    }

    public class ShoppingCart : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public List<AlternativaPedidoMovilDto> Products { get; set; }
    }

    public class WishList : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// It has the same shape as ShoppingCart, so only the class itself tells the two apart.
        /// </summary>
        public List<AlternativaPedidoMovilDto> Products { get; set; }
    }

    public class LoggedClientData : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string claveCliente { get; set; }
        public string udnCliente { get; set; }
        /// <summary>
        /// The country is stored as an int, while the client key and udn are strings.
        /// </summary>
        public int paisCliente { get; set; }
        public AutenticarClienteRespuestaDto DatosCliente { get; set; }
    }

    public class TokenDoc : IDocBase
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Token { get; set; }
    }

}
