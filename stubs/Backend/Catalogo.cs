// Stand-in for the company's catalogue publishing: side menu, category/carousel documents and products in the shapes the app reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Backend.Rutas;

namespace Backend
{
    public static class Catalogo
    {
        static Datos D => Servidor.Datos;

        public static string ZonaPais(int pais) => D.Parametro(pais == 2 ? "MatrizPreciosDefaultUSA" : "MatrizPreciosDefaultMX");

        public static bool EnPais(JObject p, int pais) => p["Precios"][ZonaPais(pais)] != null;

        public static JArray Idiomas(string campo, string es, string en, string idioma = "IdiomaId") =>
            new JArray(O(idioma, 1, campo, es), O(idioma, 2, campo, en ?? es));

        static JArray Titulo(string es, string en) =>
            new JArray(O("Idioma", "1", "Traduccion", es), O("Idioma", "2", "Traduccion", en));

        public static int ClaveTalla(string talla) => int.TryParse(talla, out int n) ? 100 + n : Array.IndexOf(new[] { "UNI", "CH", "M", "G", "EG" }, talla) + 10;

        public static string Subcategoria(string dep, string sub, int pais) => "Cate_" + dep + "_" + sub + "_" + pais;

        static JObject Nodo(string itemId, string seccion, string es, string en, int tipoAut, int nivel, string idMenu = null, JArray items = null) => O(
            "Id", itemId, "Type", "menu", "ItemId", itemId, "idMenu", idMenu ?? itemId,
            "Seccion", seccion, "Titulo", Titulo(es, en), "TipoAutenticacion", tipoAut, "Nivel", nivel,
            "Visible", true, "Collapsed", true, "Selected", false, "Imagen", null, "Items", items);

        public static JObject Menu(int pais)
        {
            var deps = new JArray(D.Catalogo["Departamentos"].Select(d =>
            {
                // A department with "Carrusel" opens as one screen (its subcategories and carousel) instead of unfolding.
                bool pantalla = (bool?)d["Carrusel"] ?? false;
                var subs = new JArray(d["Subcategorias"].Where(s => D.Productos.Any(p => (string)p["Sub"] == (string)s["Id"] && EnPais(p, pais)))
                    .Select(s => Nodo(Subcategoria((string)d["Id"], (string)s["Id"], pais), "productos", (string)s["Es"], (string)s["En"], 0, pantalla ? 3 : 2, "productos" + s["Id"])));
                if (pantalla && subs.Any())
                {
                    var hoja = Nodo(d["Id"] + "_" + pais, "productos", (string)d["Es"], (string)d["En"], 0, 2, "productos" + d["Id"] + "_todo", subs);
                    hoja["DetalleCarrusel"] = O("CarruselId", "Carrusel_" + d["Id"] + "_" + pais);
                    subs = new JArray(hoja);
                }
                var nodo = Nodo(d["Id"] + "_" + pais + ":departamento", "productos", (string)d["Es"], (string)d["En"], 0, 1, "productos" + d["Id"], subs);
                nodo["DetalleCarrusel"] = O("CarruselId", "Carrusel_" + d["Id"] + "_" + pais);
                nodo["Imagen"] = d["Imagen"];
                return nodo;
            }).Where(n => n["Items"].Any()));
            var consultas = new JArray(Nodo("datos_pers", "consultas", "Datos personales", "Personal data", 1, 1, "consultasdatos_pers"),
                Nodo("seg_pedidos", "consultas", "Seguimiento de pedidos", "Order tracking", 1, 1, "consultasseg_pedidos"),
                Nodo("cargo_cancel", "consultas", "Cargos por cancelación", "Cancellation charges", 2, 1, "consultascargo_cancel"),
                Nodo("cpras_mensuales", "consultas", "Compras mensuales", "Monthly purchases", 2, 1, "consultascpras_mensuales"),
                Nodo("saldo_favor", "consultas", "Saldos", "Balances", 2, 1, "consultassaldo_favor"));
            var membresia = new JArray(Nodo("beneficios", "membresia", "Beneficios", "Benefits", 1, 1, "membresiabeneficios"),
                Nodo("descuentos", "membresia", "Descuentos", "Discounts", 1, 1, "membresiadescuentos"),
                Nodo("mimembresia", "membresia", "Mi membresía", "My membership", 1, 1, "membresiamimembresia"));
            return O("Estructura", new JArray(
                Nodo("inicio", "inicio", "Inicio", "Home", 0, 0),
                Nodo("productos", "productos", "Productos", "Products", 0, 0, null, deps),
                Nodo("estilovida", "estilovida", "Catálogos", "Catalogues", 0, 0),
                Nodo("listadeseos", "listadeseos", "Lista de deseos", "Wish list", 0, 0),
                Nodo("bolsacpras", "bolsacpras", "Bolsa de compras", "Shopping bag", 0, 0),
                Nodo("consultas", "consultas", "Consultas", "Enquiries", 1, 0, null, consultas),
                Nodo("mis_clientes", "clientes", "Mis clientes", "My customers", 2, 0),
                Nodo("promos", "promos", "Promociones", "Promotions", 0, 0),
                Nodo("precios", "precios", "Verificador de precios", "Price checker", 1, 0),
                Nodo("premia", "premia", "Premia", "Premia", 2, 0),
                Nodo("membresia", "membresia", "Membresía", "Membership", 1, 0, null, membresia),
                Nodo("sucursales", "sucursales", "Sucursales", "Branches", 0, 0),
                Nodo("ayuda", "ayuda", "Ayuda", "Help", 0, 0),
                Nodo("iniciar_sesion", "sesion", "Iniciar sesión", "Log in", 0, 0),
                Nodo("cerrar_sesion", "sesion", "Cerrar sesión", "Log out", 0, 0),
                Nodo("recordatorios", "recordatorios", "Recordatorios", "Reminders", 1, 0)));
        }

        /// <summary>Cate_DEP_SUB_PAIS (the subcategory node + its products) and Carrusel_DEP_PAIS (product ids + products).</summary>
        public static JToken[] DocumentoProductos(string nombre, int pais)
        {
            var partes = nombre.Split('_');
            List<JObject> productos;
            JObject doc;
            if (partes[0] == "Cate" && partes.Length == 4)
            {
                productos = D.Productos.Where(p => (string)p["Dep"] == partes[1] && (string)p["Sub"] == partes[2] && EnPais(p, pais)).ToList();
                var sub = D.Catalogo["Departamentos"].SelectMany(d => d["Subcategorias"]).FirstOrDefault(s => (string)s["Id"] == partes[2]);
                if (sub == null)
                    return null;
                doc = Nodo(nombre, "productos", (string)sub["Es"], (string)sub["En"], 0, 2, "productos" + partes[2]);
                doc["Productos"] = new JArray(productos.Select(p => "prod_" + p["Code"]));
            }
            else if (partes[0] == "Carrusel" && partes.Length == 3)
            {
                productos = D.Productos.Where(p => (string)p["Dep"] == partes[1] && EnPais(p, pais)).ToList();
                if (productos.Count == 0)
                    return null;
                doc = O("ListaProductos", new JArray(productos.Select(p => "prod_" + p["Code"])));
            }
            else
                return null;
            doc["Id"] = nombre;
            doc["Type"] = nombre;
            return new JToken[] { doc, new JArray(productos.Select(p => ProductoDocumento(p, pais))) };
        }

        static IEnumerable<string> Zonas(JObject p) => ((JObject)p["Precios"]).Properties().Select(x => x.Name);

        /// <summary>A product as the app stores it in Lucene (class Producto).</summary>
        public static JObject ProductoDocumento(JObject p, int pais)
        {
            var c = (string)p["Code"];
            return O(
                "Id", "prod_" + c, "Type", "producto", "Code", c, "Modelo", p["Modelo"],
                "Imagen", "M" + c + ".jpg", "Pais", pais, "AlturaTacon", p["AlturaTacon"] ?? "",
                "Categoria", "Cate", "Departamento", p["Dep"], "Subcategoria", p["Sub"],
                "idSubcategoria", Subcategoria((string)p["Dep"], (string)p["Sub"], pais),
                "Nombre", Idiomas("NombreProducto", (string)p["Es"], (string)p["En"]),
                "Color", Idiomas("Color", (string)p["Color"][0], (string)p["Color"][1]),
                "Material", Idiomas("Material", (string)p["Material"][0], (string)p["Material"][1]),
                "Filtros", Idiomas("Filtro", (string)p["Genero"], (string)p["Genero"]),
                "Vistas", new JArray(O("Vista", "L" + c + "_1.jpg"), O("Vista", "L" + c + "_2.jpg")),
                "Tallas", new JArray(p["Tallas"].Select(t => O("claveTalla", ClaveTalla((string)t), "descTalla", t))),
                "Zonas", new JArray(Zonas(p).Select(z => O("ZonaId", z,
                    "PrecioBase", p["Precios"][z][0], "PrecioEsctrella", p["Precios"][z][1], "PrecioConsumidor", p["Precios"][z][2]))),
                "esSMP", (bool?)p["SMP"] ?? false, "esPaquete", false,
                "MatrizesSMP", new JArray(Zonas(p).Select(z => O("Matriz", z, "EsSMP", (bool?)p["SMP"] ?? false))),
                "MatrizesMedioPromocion", new JArray(Zonas(p).Select(z => O("Matriz", z, "MedioPromocion", "1"))),
                "descargado", false, "indexado", false, "Md5", "");
        }

        /// <summary>A product as the search service sends it (ProductoBusquedaDto), priced for one zone.</summary>
        public static JObject ProductoBusqueda(JObject p, int pais, string zona)
        {
            var c = (string)p["Code"];
            var pr = p["Precios"][zona] ?? p["Precios"][ZonaPais(pais)];
            return O(
                "ProductoId", "prod_" + c, "Code", c, "Modelo", p["Modelo"], "Imagen", "M" + c + ".jpg",
                "Pais", pais, "AlturaTacon", p["AlturaTacon"] ?? "", "Categoria", "Cate",
                "Departamento", p["Dep"], "Subcategoria", p["Sub"], "IdSubcategoria", Subcategoria((string)p["Dep"], (string)p["Sub"], pais),
                "Nombre", Idiomas("Nombre", (string)p["Es"], (string)p["En"], "Idioma"),
                "Material", Idiomas("Material", (string)p["Material"][0], (string)p["Material"][1], "Idioma"),
                "Filtro", Idiomas("Filtro", (string)p["Genero"], (string)p["Genero"], "Idioma"),
                "Color", Idiomas("Color", (string)p["Color"][0], (string)p["Color"][1], "Idioma"),
                "Tallas", new JArray(O("Pais", pais, "TallasProducto",
                    new JArray(p["Tallas"].Select(t => O("ClaveTalla", ClaveTalla((string)t), "DescripcionTalla", t))))),
                "Zonas", pr == null ? null : O("ZonaId", p["Precios"][zona] != null ? zona : ZonaPais(pais),
                    "PrecioBase", pr[0], "StarPrice", pr[1], "Price", pr[2]),
                "Vistas", new JArray(O("Vista", "L" + c + "_1.jpg")),
                "EsPaquete", false, "TieneMP", !((bool?)p["SMP"] ?? false),
                "MatrizesSMP", O("Matriz", zona, "EsSMP", (bool?)p["SMP"] ?? false),
                "MatrizesMedioPromocion", O("Matriz", zona, "MedioPromocion", 1));
        }

        public static string Nombre(JObject p, int idioma = 1) => (string)p[idioma == 2 ? "En" : "Es"];

        /// <summary>Prices of a product for a zone: [base, star, consumer].</summary>
        public static decimal[] Precios(JObject p, string zona)
        {
            var pr = p["Precios"][zona] ?? p["Precios"][ZonaPais(1)] ?? p["Precios"].First.First;
            return pr.Select(x => (decimal)x).ToArray();
        }

        public static JObject SucursalDocumento(JToken s)
        {
            var estado = D.General["Estados"].First(e => (int)e["Id"] == (int)s["Estado"]);
            var ciudad = estado["Ciudades"].First(c => (int)c["Id"] == (int)s["Ciudad"]);
            return O("Id", s["IdSucursal"], "Type", "sucursal", "IdSucursal", s["IdSucursal"],
                "NombreSucursal", s["NombreSucursal"], "Estado", estado["Nombre"], "Ciudad", ciudad["Nombre"],
                "Colonia", s["Colonia"], "Direccion", s["Direccion"], "CodigoPostal", s["CodigoPostal"],
                "Latitude", s["Lat"], "Longitude", s["Lng"], "ModeloOperativo", "Tienda",
                "Horarios", new JArray(s["Horario"]), "NumerosTelefono", new JArray(s["Tel"]), "TelefonosSat", new JArray(),
                "Pais", estado["Pais"], "Encabezado", false);
        }
    }
}
