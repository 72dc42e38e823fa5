// Stand-in for the company's documents CDN: each document as NAME.md5 (md5 of the gzip) and NAME(.gz) (gzip of JSON sections joined by "------------->").
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using static Backend.Rutas;

namespace Backend
{
    public static class Documentos
    {
        public const string Separador = "------------->";
        static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        /// <summary>A served path of the CDN: ".../NAME.md5" gives the md5 text, ".../NAME", ".../NAME.gz" or ".../NAME.json.gz" the gzip; null when there is no such document.</summary>
        public static Respuesta Servir(string ruta)
        {
            var nombre = ruta.Split('/').Last();
            bool md5 = nombre.EndsWith(".md5", StringComparison.OrdinalIgnoreCase) || ruta.IndexOf("/md5/", StringComparison.OrdinalIgnoreCase) >= 0;
            foreach (var ext in new[] { ".md5", ".gz", ".json", ".txt", ".zip" })
                if (nombre.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    nombre = nombre.Substring(0, nombre.Length - ext.Length);
            var gz = Gzip(nombre);
            if (gz == null)
                return null;
            if (md5)
                return new Respuesta(200, Md5(gz), "text/plain");
            return new Respuesta { Datos = gz, Tipo = "application/x-gzip" };
        }

        public static void Limpiar()
        {
            lock (cache)
                cache.Clear();
        }

        public static string Md5(byte[] datos)
        {
            using (var m = MD5.Create())
                return BitConverter.ToString(m.ComputeHash(datos)).Replace("-", "").ToLower();
        }

        public static byte[] Gzip(string nombre)
        {
            lock (cache)
            {
                if (cache.TryGetValue(nombre, out var b))
                    return b;
                var secciones = Secciones(nombre);
                if (secciones == null)
                    return null;
                return cache[nombre] = Comprimir(string.Join(Separador, secciones.Select(s => s.ToString(Newtonsoft.Json.Formatting.None))));
            }
        }

        public static byte[] Comprimir(string texto)
        {
            var m = new MemoryStream();
            using (var g = new GZipStream(m, CompressionMode.Compress))
            {
                var b = Encoding.UTF8.GetBytes(texto);
                g.Write(b, 0, b.Length);
            }
            return m.ToArray();
        }

        static Datos D => Servidor.Datos;

        static JToken[] Secciones(string nombre)
        {
            JObject doc;
            int pais = nombre.EndsWith("_2") ? 2 : 1;
            switch (nombre)
            {
                case "Parametros":
                    doc = O("Parametros", new JArray(D.Parametros.Properties().Select(p => O(
                        "IdParametro", p.Name,
                        "Valor", ((string)p.Value).StartsWith("ENC:") ? Cifrado.Cifrar(((string)p.Value).Substring(4)) : (string)p.Value)))); break;
                case "Paises":
                    doc = O("Paises", D.General["Paises"], "ListaPaises", D.General["Paises"], "CatalogoProductos", true); break;
                case "Idiomas":
                    doc = O("Idiomas", D.General["Idiomas"]); break;
                case "Sucursales":
                    doc = O("ListaSucursales", new JArray(D.General["Sucursales"].Select(Catalogo.SucursalDocumento))); break;
                case "Bancos":
                    doc = O("Bancos", D.General["Bancos"]); break;
                case "BancosMensualidades":
                    doc = O("Mensualidades", new JArray(D.General["Mensualidades"].Select(m => O(
                        "ClaveBanco", m["ClaveBanco"], "Mensualidad", m["Mensualidad"], "UnidadDeNegocio", "",
                        "Comision", m["Comision"], "MontoMinimo", m["MontoMinimo"])))); break;
                default:
                    if (nombre.StartsWith("Promociones_"))
                        doc = O("Promociones", new JArray(D.General["Promociones"].Where(p => (int)p["Pais"] == pais).Select(p => O(
                            "IdPromocion", p["IdPromocion"], "Pais", p["Pais"], "Codes", p["Codes"], "EsGeneral", p["EsGeneral"],
                            "ClavesUDN", p["Udns"], "ClaveCatalogo", null,
                            "Titulo", Catalogo.Idiomas("Titulo", (string)p["Es"], (string)p["En"], "IdiomaId"),
                            "Descripcion", Catalogo.Idiomas("Descripcion", (string)p["DescEs"], (string)p["DescEn"], "IdiomaId"),
                            "NombreImagen", Catalogo.Idiomas("Imagen", (string)p["ImagenEs"], (string)p["ImagenEn"], "IdiomaId"))))); 
                    else if (nombre.StartsWith("menu_lateral_"))
                        doc = Catalogo.Menu(pais);
                    else if (nombre.StartsWith("Carrusel_") || nombre.StartsWith("Cate_"))
                        return Catalogo.DocumentoProductos(nombre, pais);
                    else
                        return null;
                    break;
            }
            doc["Id"] = nombre;
            doc["Type"] = nombre;
            return new JToken[] { doc, doc };
        }
    }
}
