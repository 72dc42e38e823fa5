// Stand-in for the company's databases: the JSON files of data/ plus the state the services change (kept in memory, written to a folder if given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class Datos
    {
        public readonly JObject Parametros, Catalogo, Clientes, General;
        /// <summary>What the services changed: Pedidos, Cargos, Contactos, Recordatorios, Devoluciones, VentasContacto, Oxxo, Afiliaciones, Configuraciones, Comentarios, Tokens, Sesiones.</summary>
        public readonly JObject Estado = new JObject();
        readonly string carpetaEstado;
        long folio = 500000;

        public Datos(string carpeta, string carpetaEstado)
        {
            Parametros = Leer(carpeta, "parametros.json");
            Catalogo = Leer(carpeta, "catalogo.json");
            Clientes = Leer(carpeta, "clientes.json");
            General = Leer(carpeta, "general.json");
            this.carpetaEstado = carpetaEstado;
            var previo = carpetaEstado == null ? null : Path.Combine(carpetaEstado, "estado.json");
            if (previo != null && File.Exists(previo))
            {
                Estado = JObject.Parse(File.ReadAllText(previo));
                folio = (long?)Estado["Folio"] ?? folio;
                foreach (var cambio in Estado["CambiosCliente"]?.Children<JProperty>() ?? Enumerable.Empty<JProperty>())
                    TodosLosClientes.FirstOrDefault(c => (string)c["Id"] == cambio.Name)?.Merge(cambio.Value, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }
            else if (File.Exists(Path.Combine(carpeta, "pedidos.json")))
            {
                // The customers' earlier orders and balance documents, dated back from today.
                var historia = Leer(carpeta, "pedidos.json");
                foreach (JObject o in historia["Pedidos"])
                {
                    o["FechaPedido"] = DateTime.Today.AddDays(-(int)o["DiasAtras"]).AddHours(11);
                    if (o["Cancelado"] != null) o["FechaCancelacion"] = DateTime.Today.AddDays(-(int)o["Cancelado"]).AddHours(18);
                    Lista("Pedidos").Add(o);
                }
                foreach (JObject x in historia["Saldos"])
                {
                    x["Fecha"] = DateTime.Today.AddDays(-(int)x["DiasAtras"]).AddHours(11);
                    Lista("Saldos").Add(x);
                }
                foreach (JObject x in historia["Oxxo"] ?? new JArray())
                {
                    x["Fecha"] = DateTime.Today.AddDays(-(int)x["DiasAtras"]).AddHours(11);
                    x["Expira"] = ((DateTime)x["Fecha"]).AddDays(3);
                    Lista("Oxxo").Add(x);
                }
            }
            if ((previo == null || !File.Exists(previo)) && File.Exists(Path.Combine(carpeta, "contactos.json")))
            {
                // The star customers' books of customers, as the contacts service keeps them.
                foreach (JObject c in Leer(carpeta, "contactos.json")["Contactos"])
                    Lista("Contactos").Add(c);
            }
        }

        static JObject Leer(string carpeta, string archivo) => JObject.Parse(File.ReadAllText(Path.Combine(carpeta, archivo)));

        public string Parametro(string id) => (string)Parametros[id] ?? "";

        public JArray Lista(string nombre)
        {
            lock (Estado)
                return (JArray)(Estado[nombre] ?? (Estado[nombre] = new JArray()));
        }

        /// <summary>Changes a customer of the data files, remembering the change in the state.</summary>
        public void Cambiar(JObject cliente, string campo, JToken valor)
        {
            cliente[campo] = valor;
            var cambios = (JObject)(Estado["CambiosCliente"] ?? (Estado["CambiosCliente"] = new JObject()));
            var propios = (JObject)(cambios[(string)cliente["Id"]] ?? (cambios[(string)cliente["Id"]] = new JObject()));
            propios[campo] = valor.DeepClone();
        }

        public long NuevoFolio()
        {
            lock (Estado)
            {
                Estado["Folio"] = ++folio;
                return folio;
            }
        }

        public void Agregar(string lista, JObject registro)
        {
            Lista(lista).Add(registro);
        }

        public void Guardar()
        {
            if (carpetaEstado == null)
                return;
            lock (Estado)
            {
                Directory.CreateDirectory(carpetaEstado);
                File.WriteAllText(Path.Combine(carpetaEstado, "estado.json"), Estado.ToString(Formatting.Indented));
            }
        }

        public IEnumerable<JObject> Productos => Catalogo["Productos"].Cast<JObject>();
        public IEnumerable<JObject> TodosLosClientes => Clientes["Clientes"].Cast<JObject>();

        public JObject Producto(string claveOCode)
        {
            var c = (claveOCode ?? "").Replace("prod_", "").Trim();
            return Productos.FirstOrDefault(p => (string)p["Code"] == c || (string)p["Modelo"] == c);
        }

        /// <summary>The customer and the UDN row for a customer number (each UDN of a person has its own number), an e-mail or a unique id.</summary>
        public (JObject cliente, JObject udn) Cliente(string claveOCorreo, string udn = null)
        {
            var c = (claveOCorreo ?? "").Trim();
            foreach (var cl in TodosLosClientes.Concat(Lista("Afiliaciones").Cast<JObject>()))
            {
                var udns = cl["Udns"].Cast<JObject>().ToList();
                if (string.Equals((string)cl["Email"], c, StringComparison.OrdinalIgnoreCase) || "U" + (string)cl["Id"] == c)
                    return (cl, udns.FirstOrDefault(u => udn == null || (string)u["UDN"] == udn) ?? udns.FirstOrDefault());
                // Any of the customer's numbers (typed with ten digits, leading zeros) names the customer; the UDN asked for picks its row.
                var fila = udns.FirstOrDefault(u => (string)u["ClaveCliente"] == c || (c.Length > 0 && c.All(char.IsDigit) && (string)u["ClaveCliente"] == c.TrimStart('0')));
                if (fila != null)
                    return (cl, udns.FirstOrDefault(u => udn != null && (string)u["UDN"] == udn) ?? fila);
            }
            return (null, null);
        }

        public string ZonaPrecios(string clave, string udn)
        {
            var (cl, fila) = Cliente(clave, udn);
            return (string)fila?["Zona"] ?? Parametro("MatrizPreciosDefaultMX");
        }
    }
}
