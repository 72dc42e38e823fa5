// Stand-in for Couchbase.Lite 1.x Document: properties (with _id/_rev) stored as a JSON file; PutProperties checks the revision.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Couchbase.Lite
{
    public sealed class Document
    {
        private readonly Database database;

        internal Document(Database database, string id)
        {
            this.database = database;
            Id = id;
        }

        public string Id { get; }

        private string RevisionActual
        {
            get
            {
                var propiedades = Properties;
                return propiedades != null && propiedades.TryGetValue("_rev", out var rev) ? rev as string : null;
            }
        }

        public IDictionary<string, object> Properties
        {
            get
            {
                lock (database.Candado)
                {
                    var ruta = database.RutaDocumento(Id);
                    if (!File.Exists(ruta))
                    {
                        return null;
                    }
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(ruta));
                }
            }
        }

        /// <summary>
        /// Returns nothing in this stub and reports a revision conflict with
        /// InvalidOperationException, whereas Couchbase Lite 1.x returns the saved revision and
        /// throws CouchbaseLiteException with a conflict status.
        /// </summary>
        public void PutProperties(IDictionary<string, object> properties)
        {
            lock (database.Candado)
            {
                var actual = RevisionActual;
                properties.TryGetValue("_rev", out var revPedida);
                if (actual != null && !Equals(actual, revPedida as string))
                {
                    throw new InvalidOperationException("409 conflict: el documento " + Id + " ya tiene la revisión " + actual);
                }
                var generacion = actual == null ? 0 : int.Parse(actual.Substring(0, actual.IndexOf('-')));
                var nuevas = new Dictionary<string, object>(properties);
                nuevas["_id"] = Id;
                nuevas["_rev"] = (generacion + 1) + "-" + Guid.NewGuid().ToString("N");
                var ruta = database.RutaDocumento(Id);
                var temporal = ruta + ".tmp";
                File.WriteAllText(temporal, JsonConvert.SerializeObject(nuevas));
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
                File.Move(temporal, ruta);
            }
        }

        public void Purge()
        {
            lock (database.Candado)
            {
                var ruta = database.RutaDocumento(Id);
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
            }
        }
    }
}
