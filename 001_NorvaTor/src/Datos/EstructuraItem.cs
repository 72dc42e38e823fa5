/*
 * Tree node: Items holds the children and Parent points back up. JsonIgnore keeps Parent out of
 * JSON, which would otherwise hold a reference cycle. A deserialized tree therefore has Parent
 * null until code sets it. UI code subscribes to Pressed, and ItemPressed raises it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorvaTor.Core.Datos
{
    /// <summary>
    /// Elemento del menú lateral; también documento de una subcategoría (Cate_*).
    /// </summary>
    public class EstructuraItem : IDocBase, IDocumentosMd5
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public bool TerminoIndexar { get; set; }
        public string idMenu { get; set; }
        public string ItemId { get; set; }
        public string Seccion { get; set; }
        /// <summary>
        /// Translations keyed by an Idioma string; nothing here enforces one entry per language.
        /// </summary>
        public List<TituloDto> Titulo { get; set; }
        public string Imagen { get; set; }
        public int Nivel { get; set; }
        public int TipoAutenticacion { get; set; }
        public bool Visible { get; set; }
        public bool Collapsed { get; set; }
        public bool Selected { get; set; }
        [JsonIgnore]
        public EstructuraItem Parent { get; set; }
        public List<string> Productos { get; set; }
        public DetalleCarruselDto DetalleCarrusel { get; set; }
        public object DetalleSeccion { get; set; }
        public List<EstructuraItem> Items { get; set; }

        public event EventHandler Pressed;

        public void ItemPressed()
        {
            // The null-conditional invoke makes this a no-op when no handler is subscribed.
            Pressed?.Invoke(this, EventArgs.Empty);
        }

        public class TituloDto
        {
            public string Idioma { get; set; }
            public string Traduccion { get; set; }
        }

        public class DetalleCarruselDto
        {
            public string CarruselId { get; set; }
        }
    }
}
