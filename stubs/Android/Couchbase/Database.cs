// Stand-in for Couchbase.Lite 1.x Database: one folder, one JSON file per document.
using System;
using System.IO;

namespace Couchbase.Lite
{
    public sealed class Database
    {
        private readonly string carpeta;
        private bool cerrada;
        internal readonly object Candado = new object();

        internal Database(string nombre, string carpeta)
        {
            Name = nombre;
            this.carpeta = carpeta;
        }

        public string Name { get; }

        internal void Cerrar()
        {
            cerrada = true;
        }

        internal string RutaDocumento(string id)
        {
            if (cerrada)
            {
                throw new InvalidOperationException("La base de datos " + Name + " está cerrada");
            }
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("El documento no tiene id");
            }
            return Path.Combine(carpeta, Uri.EscapeDataString(id) + ".json");
        }

        public Document GetExistingDocument(string docId)
        {
            var documento = new Document(this, docId);
            return documento.Properties != null ? documento : null;
        }

        /// <summary>
        /// Each call builds a new Document here, while Couchbase Lite caches documents so that one
        /// id gives one instance per database.
        /// </summary>
        public Document GetDocument(string docId)
        {
            return new Document(this, docId);
        }
    }
}
