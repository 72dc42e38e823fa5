// Stand-in for the company's after-sale, contacts, notifications, returns, sign-up, membership and Premia services.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Backend.Rutas;

namespace Backend
{
    public static class Otros
    {
        static Datos D => Servidor.Datos;
        static readonly string[] Estatus = { "Cancelado", "En búsqueda", "En camino", "Recibido", "", "", "", "", "Reservado", "Pendiente de pago", "Pagado", "Embarcado" };

        public static void Agregar(IDictionary<string, Func<Solicitud, object>> t)
        {
            t["/Pedidos/Consultas/ResumenPedido"] = Resumen;
            t["/Pedidos/Consultas/DetallePedido"] = s => R("Correcto", O("Mensaje", "",
                "DetallePedidos", new JArray(Lineas(s.Q("claveCliente"), s.Q("udn")).Where(x => (int)x.o["Estatus"] == Int(s.Q("estatusPedido"))).Select(Detalle))));
            t["/Pedidos/Prorroga/Solicitud"] = Prorroga;
            t["/Pedidos/Cancelacion/ProductoPedido"] = CancelarProductos;
            t["/Clientes/Estadisticas/Mensual"] = Estadistica;
            t["/Clientes/Consultas/ResumenSaldos"] = s => ResumenSaldos(s.Q("claveCliente"), s.Q("udn"), Int(s.Q("diasAtras"), 365), false);
            t["/Clientes/Consultas/ResumenPromociones"] = s => ResumenSaldos(s.Q("claveCliente"), s.Q("udn"), Int(s.Q("diasAtras"), 365), true);
            t["/Clientes/Consultas/Saldos"] = Saldos;
            t["/Clientes/Consultas/Promociones"] = Saldos;
            t["/Ventas/CargosPorServicio/CargosCancelacion"] = CargosCancelacion;
            t["/Ventas/Consultas/PorPeriodo"] = VentasPorPeriodo;
            t["/Clientes/Contactos/PorEstrella"] = s => R("Exitoso", O("Contactos", new JArray(D.Lista("Contactos").Where(c => (string)c["EstrellaClave"] == s.Q("claveEstrella") && (bool)c["Activo"]))));
            t["/Clientes/Contactos/Registro"] = s => GuardarContacto(s, true);
            t["/Clientes/Contactos/Actualizacion"] = s => GuardarContacto(s, false);
            t["/Clientes/Contactos/Baja"] = BajaContacto;
            t["/Ventas/Consultas/PorContacto"] = VentasPorContacto;
            t["/Ventas/Actualizacion/ProductoEntregado"] = Entregado;
            t["/Ventas/Actualizacion/RegistrarVentaContacto"] = s => GuardarVenta(s, true);
            t["/Ventas/Actualizacion/EditarVentaContacto"] = s => GuardarVenta(s, false);
            t["/Ventas/Consultas/RegistroVentasPorContacto"] = s => R("Exitoso", O("RegistroVentasContacto", new JArray(D.Lista("VentasContacto").Where(v => (string)v["ContactoId"] == s.Q("contactoId")))));
            t["/Ventas/Actualizacion/EliminarRegistoVentaContacto"] = s => Quitar("VentasContacto", "Id", Num(s).ToString(), "Exitoso");
            t["/Notificaciones/ConsultarNotificaciones/*"] = Notificaciones;
            t["/Notificaciones/ActualizarEstatus"] = EstatusNotificacion;
            t["/Notificaciones/ConsultarRecordatorios/*"] = s => R("Correcto", O("Recordatorio", new JArray(D.Lista("Recordatorios").Where(r => (string)r["ClienteId"] == s.Q("_1")))));
            t["/Notificaciones/RegistrarRecordatorio"] = s => GuardarRecordatorio(s, true);
            t["/Notificaciones/ActualizarRecordatorio"] = s => GuardarRecordatorio(s, false);
            t["/Notificaciones/EliminarRecordatorio"] = s => Quitar("Recordatorios", "Id", Txt(Cuerpo(s), "Id"), "PasoSatisfactorio");
            t["/Notificaciones/RegistrarToken"] = s => Txt(Cuerpo(s), "Token") is string tk && tk != "" ? Registrar("TokensPush", Cuerpo(s)) : Error("Falta el token");
            t["/Cambios/Consultas/MotivosCambio"] = s => R(DePedidos(s), new { Motivos = D.General["MotivosCambio"].Select(m => new { Id = (int)m[0], Nombre = (string)m[1] }) });
            t["/Cambios/Devoluciones/Registro"] = Devolucion;
            t["/Cambios/Consultas/Devoluciones"] = Devoluciones;
            t["/Clientes/Afiliacion/Registro"] = s => Afiliar(s, true);
            t["/Clientes/Afiliacion/ValidarPreAfiliacion"] = s => Afiliar(s, false);
            t["/Clientes/Afiliacion/Baja"] = BajaAfiliacion;
            t["/Acceso/GenerarToken"] = CodigoSeguro;
            t["/Acceso/ValidarToken"] = s => { var b = Cuerpo(s); return D.Lista("CodigosSeguros").Any(c => (string)c["ClaveCliente"] == Txt(b, "ClaveCliente") && (string)c["Codigo"] == Txt(b, "TokenAccesoSeguro")) ? R("Correcto") : Error("Código incorrecto"); };
            t["/Premia/ObtenerProgreso/*"] = s => Premia(s.Q("_1"));
        }

        /// <summary>IServicioPedidos (checked for Correcto) sends the Header* markers; IServicioCambios (checked for Valido) does not.</summary>
        static string DePedidos(Solicitud s) => s.E("HeaderPlataforma") != null ? "Correcto" : "Valido";

        static object Registrar(string lista, JObject registro)
        {
            registro["Fecha"] = DateTime.Now;
            D.Agregar(lista, registro);
            return R("Correcto");
        }

        static object Quitar(string lista, string campo, string valor, string estatus)
        {
            List<JToken> fuera;
            fuera = D.Lista(lista).Where(x => (string)x[campo] == valor).ToList();
            fuera.ForEach(x => x.Remove());
            return fuera.Count == 0 ? Error("No se encontró el registro " + valor) : R(estatus);
        }

        // ---- order tracking and balances -----------------------------------------------------------------------

        static IEnumerable<(JObject o, JObject l)> Lineas(string clave, string udn) =>
            D.Lista("Pedidos").Cast<JObject>().Where(o => (string)o["ClaveCliente"] == clave && (udn == null || (string)o["Udn"] == udn))
                .SelectMany(o => o["Productos"].Cast<JObject>().Select(l => (o, l)));

        /// <summary>Reserved or pending payment: not paid yet, so its deadline can be extended.</summary>
        static bool PorPagar(JObject o) => (int)o["Estatus"] == 8 || (int)o["Estatus"] == 9;

        static JObject Detalle((JObject o, JObject l) x)
        {
            var p = D.Producto((string)x.l["Code"]);
            var fecha = (DateTime)x.o["FechaPedido"];
            var contacto = x.l["ClaveContacto"]?.Type == JTokenType.String ? D.Lista("Contactos").FirstOrDefault(c => (string)c["ClaveContacto"] == (string)x.l["ClaveContacto"]) : null;
            return O("ClaveProducto", x.l["ClaveProducto"], "Code", x.l["Code"], "Modelo", Int((string)p?["Modelo"]),
                "ClaveTalla", x.l["ClaveTalla"], "DescripcionTalla", x.l["DescripcionTalla"], "Precio", (decimal)x.l["PrecioVenta"] * (int)x.l["Cantidad"],
                "PrecioConDescuentoCliente", x.l["Importe"], "DescuentoCliente", x.l["TotalDescuentoCliente"], "FechaPedido", fecha,
                "FechaCancelacion", (int)x.o["Estatus"] == 0 ? (DateTime?)x.o["FechaCancelacion"] ?? fecha : PorPagar(x.o) ? (DateTime?)x.l["Prorroga"] ?? fecha.Date.AddDays(2) : null, "FechaCompromiso", fecha.AddDays(3),
                "Cantidad", x.l["Cantidad"], "NumeroPedido", (int)x.o["Estatus"] == 9 && (string)x.o["Autorizacion"] is string referencia ? referencia : x.o["Folio"].ToString(), "PermiteProrroga", PorPagar(x.o) && x.l["Prorroga"] == null,
                "Prorroga", x.l["Prorroga"] != null, "SeCancela", PorPagar(x.o), "ProximoCancelar", false,
                "SesionPedido", x.o["Sesion"], "ClavePromocion", 0, "ClaveContacto", contacto?["ClaveContacto"],
                "NombreContacto", contacto?["Nombre"], "Imagen", "M" + x.l["Code"] + ".jpg", "Vistas", new JArray(O("Vista", "L" + x.l["Code"] + "_1.jpg")),
                "TieneMP", true, "HoraCancelacion", "23:59", "CantidadTotalUnidades", x.l["Cantidad"],
                "GuiasEmbarque", x.o["Guia"] == null ? null : new JArray(x.o["Guia"]));
        }

        static object Resumen(Solicitud s)
        {
            var lineas = Lineas(s.Q("claveCliente"), s.Q("udn")).ToList();
            var cliente = D.Cliente(s.Q("claveCliente"), s.Q("udn")).cliente;
            var grupos = lineas.Where(x => (int)x.o["Estatus"] != 0).GroupBy(x => (int)x.o["Estatus"]).OrderBy(g => g.Key);
            return R("Correcto", O("Mensaje", lineas.Count == 0 ? "No tienes pedidos" : "", "TipoEntrega", cliente == null ? null : Pedidos.Entrega(cliente),
                "ResumenPedidos", new JArray(grupos.Select(g => O("ClaveEstatusPedido", g.Key,
                    "CantidadTotalProductos", g.Sum(x => (int)x.l["Cantidad"]), "ImporteTotalProductos", g.Sum(x => (decimal)x.l["Importe"]),
                    "DetallePedidos", new JArray(g.Select(Detalle))))),
                "Guias", new JArray(lineas.Select(x => x.o).Distinct().Where(o => o["Guia"] != null).Select(o => O(
                    "FechaPedido", ((DateTime)o["FechaPedido"]).ToString("dd/MM/yyyy"), "Cantidad", o["Productos"].Sum(l => (int)l["Cantidad"]),
                    "FolioPago", o["FolioPago"], "Guia", o["Guia"], "Paqueteria", (o["Paqueteria"] as JObject)?["Nombre"] ?? "Estafeta")))));
        }

        static object Prorroga(Solicitud s)
        {
            var b = Cuerpo(s);
            int n = 0;
            foreach (var p in Val(b, "Productos") ?? new JArray())
                foreach (var x in Lineas(Txt(b, "ClaveCliente"), Txt(b, "Udn")).Where(x => (string)x.o["Folio"] == Txt(p, "NumeroPedido") && PorPagar(x.o)
                    && x.l["Prorroga"] == null && (string)x.l["Code"] == (D.Producto(Txt(p, "ClaveProducto") ?? Txt(p, "Code"))?["Code"]?.ToString())))
                {
                    x.l["Prorroga"] = DateTime.Today.AddDays(3);
                    n++;
                }
            return n == 0 ? Error("No hay productos a los que aplicar prórroga") : R("Correcto");
        }

        /// <summary>Cancels the chosen lines of unpaid orders; a line of an order with other lines goes to a cancelled part of the same folio.</summary>
        static object CancelarProductos(Solicitud s)
        {
            var b = Cuerpo(s);
            int n = 0;
            foreach (var p in Val(b, "Productos") ?? new JArray())
            {
                var x = Lineas(Txt(b, "ClaveCliente"), Txt(b, "Udn")).FirstOrDefault(y => y.o["Folio"].ToString() == Txt(p, "NumeroPedido") && (int)y.o["Estatus"] != 10 && (int)y.o["Estatus"] != 0
                    && (string)y.l["Code"] == D.Producto(Txt(p, "ClaveProducto") ?? Txt(p, "Code"))?["Code"]?.ToString() && (int)y.l["ClaveTalla"] == Int(Txt(p, "ClaveTalla"), (int)y.l["ClaveTalla"]));
                if (x.o == null)
                    continue;
                var cancelado = x.o;
                if (x.o["Productos"].Count() > 1)
                {
                    x.l.Remove();
                    cancelado = (JObject)x.o.DeepClone();
                    cancelado["Productos"] = new JArray(x.l);
                    D.Lista("Pedidos").Add(cancelado);
                }
                cancelado["Estatus"] = 0;
                cancelado["FechaCancelacion"] = DateTime.Now;
                n++;
            }
            return n == 0 ? Error("No hay productos que se puedan cancelar") : R("Correcto");
        }

        static IEnumerable<JObject> Pagados(string clave, string udn) => D.Lista("Pedidos").Cast<JObject>().Where(o => (string)o["ClaveCliente"] == clave && (udn == null || (string)o["Udn"] == udn) && (int)o["Estatus"] == 10);

        static object Estadistica(Solicitud s)
        {
            var (c, _) = D.Cliente(s.Q("claveCliente"));
            var devoluciones = D.Lista("Devoluciones").Where(d => (string)d["ClienteId"] == s.Q("claveCliente")).ToList();
            return R("Correcto", new
            {
                EstadisticaMensual = Pagados(s.Q("claveCliente"), s.Q("udn")).GroupBy(o => ((DateTime)o["FechaPedido"]).ToString("yyyy-MM")).Select(g =>
                {
                    var compras = g.SelectMany(o => o["Productos"]).Sum(l => (decimal)l["Importe"]);
                    var cambios = devoluciones.Where(d => ((DateTime)d["Fecha"]).ToString("yyyy-MM") == g.Key).Sum(d => (decimal)d["Importe"]);
                    return new { Anio = g.Key.Substring(0, 4), Mes = byte.Parse(g.Key.Substring(5)), Descuento = (byte)Int((string)c?["Descuento"]), Compras = compras, Cambios = cambios, ComprasNetas = compras - cambios };
                })
            });
        }

        /// <summary>The customer's balance documents of the last days (Estatus D available, A applied, N cancelled; SoloOferta ones are promotion balances).</summary>
        static IEnumerable<JObject> SaldosDe(string clave, int dias) => D.Lista("Saldos").Cast<JObject>()
            .Where(x => (string)x["ClaveCliente"] == clave && (DateTime)x["Fecha"] >= DateTime.Now.AddDays(-dias));

        static bool Promo(JObject x) => (bool?)x["SoloOferta"] ?? false;

        static readonly Dictionary<string, string> EstatusSaldo = new Dictionary<string, string> { ["D"] = "Disponible", ["A"] = "Aplicado", ["N"] = "Cancelado", ["PROMO"] = "Promoción" };

        /// <summary>The summary groups by status, promotion balances apart as PROMO; the promotions summary only those, by status.</summary>
        static object ResumenSaldos(string clave, string udn, int dias, bool promociones) => R("Correcto", new
        {
            ResumenSaldos = SaldosDe(clave, dias).Where(x => !promociones || Promo(x)).GroupBy(x => Promo(x) && !promociones ? "PROMO" : (string)x["Estatus"])
                .Select(g => new { EstatusClave = g.Key, EstatusDescripcion = EstatusSaldo[g.Key], CantidadDocumentos = g.Count(), ImporteDocumentos = g.Sum(x => (decimal)x["Importe"]) })
        });

        static object Saldos(Solicitud s)
        {
            var b = Cuerpo(s);
            var estatus = Txt(b, "Estatus");
            return R("Correcto", new { Saldos = SaldosDe(Txt(b, "ClaveCliente"), Int(Txt(b, "DiasAtras"), 365)).Where(x => estatus == null || (estatus == "PROMO" ? Promo(x) : !Promo(x) && (string)x["Estatus"] == estatus))
                .Select(x => new { Folio = (string)x["Folio"], Documento = (string)x["Documento"], Fecha = (DateTime)x["Fecha"], Importe = (decimal)x["Importe"], SoloOferta = Promo(x), Estatus = (string)x["Estatus"] }) });
        }

        static object CargosCancelacion(Solicitud s) => R("Correcto", new
        {
            CargosCancelacion = Lineas(s.Q("claveCliente"), s.Q("udn")).Where(x => (int)x.o["Estatus"] == 0 && x.o["FechaCancelacion"] != null).Select(x => new
            {
                NumeroOrden = (int)x.o["Folio"], FechaSolicitud = (DateTime)x.o["FechaPedido"], FechaCancelacion = (DateTime)x.o["FechaCancelacion"], Code = (string)x.l["Code"],
                Producto = Catalogo.Nombre(D.Producto((string)x.l["Code"])), Talla = (string)x.l["DescripcionTalla"], Unidades = (short)x.l["Cantidad"], Importe = Math.Round((decimal)x.l["Importe"] * 0.1m, 2)
            })
        });

        static object VentasPorPeriodo(Solicitud s)
        {
            var b = Cuerpo(s);
            DateTime.TryParse(Txt(b, "FechaInicio"), out var ini);
            if (!DateTime.TryParse(Txt(b, "FechaFin"), out var fin)) fin = DateTime.MaxValue; else fin = fin.AddDays(1);
            return R("Correcto", new
            {
                Ventas = Lineas(Txt(b, "ClienteId"), Txt(b, "UDN")).Where(x => (int)x.o["Estatus"] == 10 && (DateTime)x.o["FechaPedido"] >= ini && (DateTime)x.o["FechaPedido"] < fin).Select(x =>
                {
                    var p = D.Producto((string)x.l["Code"]);
                    var dev = Devueltos(x.o["Folio"].ToString(), (string)x.l["Code"]);
                    return new
                    {
                        FolioVenta = (int)x.o["Folio"], FolioPago = (int?)x.o["FolioPago"], FechaVenta = (DateTime)x.o["FechaPedido"], FechaPago = (DateTime?)x.o["FechaPedido"], IdContacto = Int((string)x.l["ClaveContacto"]),
                        ProductoId = (string)x.l["ClaveProducto"], ProductoDescripcion = Catalogo.Nombre(p), ProductoColorMaterial = p["Color"][0] + " / " + p["Material"][0],
                        TallaId = (int)x.l["ClaveTalla"], TallaDescripcion = (string)x.l["DescripcionTalla"], PromocionId = 0, CodeId = (string)x.l["Code"], Cantidad = (int)x.l["Cantidad"],
                        PrecioVenta = (decimal)x.l["PrecioEspecial"], Importe = (decimal)x.l["Importe"], CantidadDevueltos = dev, PermiteDevolucion = dev < (int)x.l["Cantidad"], Imagen = "M" + x.l["Code"] + ".jpg"
                    };
                })
            });
        }

        // ---- contacts ------------------------------------------------------------------------------------------

        static object GuardarContacto(Solicitud s, bool nuevo)
        {
            var b = Cuerpo(s);
            if (string.IsNullOrWhiteSpace(Txt(b, "Nombre")) || string.IsNullOrEmpty(Txt(b, "EstrellaClave")))
                return Error("El contacto necesita nombre y estrella");
            long clave;
            var previo = D.Lista("Contactos").FirstOrDefault(c => (string)c["ClaveContacto"] == Txt(b, "ClaveContacto"));
            if (!nuevo && previo == null)
                return Error("El contacto no existe");
            clave = nuevo ? D.NuevoFolio() : (long)previo["ClaveContacto"];
            b["ClaveContacto"] = clave;
            b["Activo"] = true;
            if (b["Direccion"] == null || b["Direccion"].Type == JTokenType.Null)
                b["Direccion"] = new JObject();
            if (nuevo) D.Lista("Contactos").Add(b); else previo.Replace(b);
            return nuevo ? R("Exitoso", new { ContactoClave = clave }) : R("Exitoso");
        }

        static object BajaContacto(Solicitud s)
        {
            var clave = Num(s).ToString();
            return Quitar("Contactos", "ClaveContacto", clave, "Exitoso");
        }

        static object VentasPorContacto(Solicitud s)
        {
            var b = Cuerpo(s);
            var contacto = D.Lista("Contactos").FirstOrDefault(c => (string)c["ClaveContacto"] == Txt(b, "ContactoId"));
            return R("Exitoso", new
            {
                VentasContacto = Lineas(Txt(b, "ClienteId"), Txt(b, "UDN")).Where(x => (string)x.l["ClaveContacto"] == Txt(b, "ContactoId") && (int)x.o["Estatus"] != 0).Select(x =>
                {
                    var p = D.Producto((string)x.l["Code"]);
                    return new
                    {
                        FolioVenta = (int)x.o["Folio"], FechaVenta = (DateTime)x.o["FechaPedido"], IdContacto = Int(Txt(b, "ContactoId")), ProductoId = (string)x.l["ClaveProducto"], Imagen = "M" + x.l["Code"] + ".jpg",
                        ProductoDescripcion = Catalogo.Nombre(p), ProductoColorMaterial = p["Color"][0] + " / " + p["Material"][0], NombreContacto = (string)contacto?["Nombre"], CodeId = (string)x.l["Code"],
                        TallaId = (int)x.l["ClaveTalla"], TallaDescripcion = (string)x.l["DescripcionTalla"], PromocionId = 0, Cantidad = (int)x.l["Cantidad"], Entregado = (bool?)x.l["Entregado"] ?? false
                    };
                })
            });
        }

        static object Entregado(Solicitud s)
        {
            var b = Cuerpo(s);
            int n = 0;
            foreach (var p in Val(b, "ProductoContacto") ?? new JArray())
                foreach (var x in Lineas(Txt(b, "ClienteId"), Txt(b, "UDN")).Where(x => x.o["Folio"].ToString() == Txt(p, "FolioVenta") && (string)x.l["ClaveProducto"] == Txt(p, "ProductoId")))
                {
                    x.l["Entregado"] = (bool?)Val(p, "Entregado") ?? true;
                    n++;
                }
            return n == 0 ? Error("No se encontraron las ventas") : R("Exitoso");
        }

        static object GuardarVenta(Solicitud s, bool nueva)
        {
            var b = Cuerpo(s);
            if (nueva)
            {
                if (!D.Lista("Contactos").Any(c => (string)c["ClaveContacto"] == Txt(b, "ContactoId")))
                    return Error("El contacto no existe");
                b["Id"] = (int)(D.NuevoFolio() % 1000000);
                D.Lista("VentasContacto").Add(b);
            }
            else
            {
                var previa = D.Lista("VentasContacto").FirstOrDefault(v => (string)v["Id"] == Txt(b, "Id"));
                if (previa == null)
                    return Error("El registro no existe");
                foreach (var k in new[] { "Fecha", "Importe", "Observaciones" })
                    previa[k] = Val(b, k);
            }
            return R("Exitoso");
        }

        // ---- notifications and reminders -----------------------------------------------------------------------

        static object Notificaciones(Solicitud s)
        {
            var cliente = s.Q("_1");
            var idioma = Int(s.Q("_2"), 1);
            var estados = D.Lista("EstatusNotificaciones");
            return R("Correcto", new
            {
                // Each customer has his own copy of a notification: its id is the customer's number and the notification's.
                MNotificaciones = D.General["Notificaciones"].Select(n => new
                {
                    Id = (long.TryParse(cliente, out var numero) ? numero : 0) * 1000 + (long)n["Id"], AplicationId = Int(D.Parametro("CentinelaAplicacionNorvaTor")), ClienteId = cliente, IdiomaId = idioma, NotificacionCatalogoId = (int)n["Id"],
                    FechaRegistro = DateTime.Today.ToString("yyyy-MM-dd"), FechaInicio = DateTime.Today.ToString("yyyy-MM-dd"), FechaFin = DateTime.Today.AddMonths(1).ToString("yyyy-MM-dd"),
                    Titulo = (string)n[idioma == 2 ? "En" : "Es"], Subtitulo = "", Contenido = (string)n[idioma == 2 ? "MsgEn" : "MsgEs"],
                    EstatusNotificacionId = Int((string)estados.LastOrDefault(e => (string)e["IdmNotificacion"] == ((long.TryParse(cliente, out var numero) ? numero : 0) * 1000 + (long)n["Id"]).ToString())?["EstatusId"], 1),
                    IsExpanded = false
                }).Where(n => n.EstatusNotificacionId != 3)
            });
        }

        static object EstatusNotificacion(Solicitud s)
        {
            var b = Cuerpo(s);
            if (!long.TryParse(Txt(b, "IdmNotificacion"), out var idm) || !D.General["Notificaciones"].Any(n => (long)n["Id"] == idm % 1000))
                return Error("La notificación no existe");
            b["ClienteId"] = b["ClienteId"] ?? (idm / 1000).ToString();
            return Registrar("EstatusNotificaciones", b);
        }

        static object GuardarRecordatorio(Solicitud s, bool nuevo)
        {
            var b = Cuerpo(s);
            if (string.IsNullOrEmpty(Txt(b, "ClienteId")) || string.IsNullOrWhiteSpace(Txt(b, "Titulo")))
                return Error("El recordatorio necesita cliente y título");
            var previo = D.Lista("Recordatorios").FirstOrDefault(r => (string)r["Id"] == Txt(b, "Id"));
            if (!nuevo && previo == null)
                return Error("El recordatorio no existe");
            b["Id"] = nuevo ? (int)(D.NuevoFolio() % 1000000) : (int)previo["Id"];
            if (nuevo) D.Lista("Recordatorios").Add(b); else previo.Replace(b);
            return R("Correcto", null, "OK");
        }

        // ---- returns -------------------------------------------------------------------------------------------

        /// <summary>Units of a product of a sale already returned.</summary>
        static int Devueltos(string folio, string code) => D.Lista("Devoluciones").SelectMany(d => d["Productos"])
            .Where(d => Txt(d, "FolioVenta") == folio && D.Producto(Txt(d, "ProductoId") ?? Txt(d, "CodeId"))?["Code"]?.ToString() == code).Sum(d => Math.Max(1, Int(Txt(d, "Cantidad"), 1)));

        static object Devolucion(Solicitud s)
        {
            var b = Cuerpo(s);
            var productos = (Val(b, "Productos") ?? new JArray()).ToList();
            if (productos.Count == 0)
                return Error("No hay productos a devolver");
            var vendidos = Lineas(Txt(b, "ClienteId"), Txt(b, "UDN")).Where(x => (int)x.o["Estatus"] == 10).ToList();
            decimal importe = 0;
            foreach (var p in productos)
            {
                var venta = vendidos.FirstOrDefault(x => x.o["Folio"].ToString() == Txt(p, "FolioVenta") && (string)x.l["Code"] == (D.Producto(Txt(p, "ProductoId") ?? Txt(p, "CodeId"))?["Code"]?.ToString()));
                if (venta.l == null)
                    return Error("El producto " + Txt(p, "ProductoId") + " no pertenece a una venta pagada del folio " + Txt(p, "FolioVenta"));
                var cantidad = Math.Max(1, Int(Txt(p, "Cantidad"), 1));
                if (Devueltos(Txt(p, "FolioVenta"), (string)venta.l["Code"]) + cantidad > (int)venta.l["Cantidad"])
                    return Error("El producto " + Txt(p, "ProductoId") + " del folio " + Txt(p, "FolioVenta") + " ya fue devuelto");
                p["ImporteUnitario"] = venta.l["PrecioEspecial"];
                p["EstatusDevolucion"] = "EnProceso";
                importe += (decimal)venta.l["PrecioEspecial"] * cantidad;
            }
            var id = (int)(D.NuevoFolio() % 1000000);
            var guia = (bool?)Val(b, "ProcesarConGuia") == true ? "DV" + id : null;
            b["DevolucionId"] = id; b["Guia"] = guia; b["Importe"] = importe; b["Fecha"] = DateTime.Now;
            D.Agregar("Devoluciones", b);
            return R(DePedidos(s), new { VentasPorPeriodo = new[] { new { DevolucionId = id, Guia = guia } } }, null);
        }

        static object Devoluciones(Solicitud s)
        {
            var desde = DateTime.Now.AddDays(-Int(s.Q("diasAtras"), 365));
            return R("Valido", new
            {
                Devolucion = D.Lista("Devoluciones").Where(d => (string)d["ClienteId"] == s.Q("claveCliente") && (DateTime)d["Fecha"] >= desde).Select(d => new
                {
                    ClaveCliente = (string)d["ClienteId"], FechaRegistro = (DateTime)d["Fecha"], Folio = (int)d["DevolucionId"], Guia = (string)d["Guia"], Referencia = "DV" + d["DevolucionId"], Clabe = "", Monedero = "",
                    DetalleDevolucion = d["Productos"].Select(p => new
                    {
                        ClaveProducto = Txt(p, "ProductoId"), ClaveTalla = Int(Txt(p, "TallaId")), Code = Txt(p, "CodeId"), Comentario = Txt(p["Defecto"], "Descripcion"),
                        Defecto = 0, EstatusDevolucion = Txt(p, "EstatusDevolucion"), FormaPago = d["DatosTarjeta"] is JObject ? 1 : 0, DescripcionFormaPago = Txt(Val(d["DatosTarjeta"], "DatosTarjetaBancaria"), "TipoTarjeta"),
                        ImporteUnitario = (decimal)p["ImporteUnitario"], MotivoDevolucion = Int(Txt(p, "MotivoCambioId")),
                        Unidades = Int(Txt(p, "Cantidad"), 1), FolioPedido = Int(Txt(p, "FolioVenta")), MetodoReembolso = "Monedero"
                    })
                })
            });
        }

        // ---- sign-up, secure code, membership, Premia ----------------------------------------------------------

        static object Afiliar(Solicitud s, bool registrar)
        {
            var b = Cuerpo(s);
            var correo = Txt(b, "Correo");
            if (string.IsNullOrWhiteSpace(correo) || !correo.Contains("@"))
                return Error("El correo no es válido");
            if (D.Cliente(correo).cliente != null)
                return Error("El correo " + correo + " ya está registrado");
            if (string.IsNullOrWhiteSpace(Txt(b, "Nombre")) || registrar && (Txt(b, "Contrasena") ?? "").Length < 6)
                return Error("Nombre y contraseña (mínimo 6 caracteres) son obligatorios");
            if (!registrar)
                return R("Exitoso");
            var colonia = D.General["Estados"].SelectMany(e => e["Ciudades"].SelectMany(c => c["Colonias"].Select(k => new { e, c, k }))).FirstOrDefault(x => (long)x.k[0] == (long?)Val(b, "ColoniaId"));
            var sucursal = D.General["Sucursales"].FirstOrDefault(x => Int(((string)x["IdSucursal"]).Substring(1)) == Int(Txt(b, "SucursalId"))) ?? D.General["Sucursales"].First();
            var id = D.NuevoFolio();
            var pais = Int(Txt(b, "PaisId"), 1);
            var cliente = O("Id", id, "Email", correo, "Password", Cifrado.Claro(Txt(b, "Contrasena")),
                "Nombre", Txt(b, "Nombre"), "ApellidoPaterno", Txt(b, "ApellidoPaterno"), "ApellidoMaterno", Txt(b, "ApellidoMaterno"),
                "FechaNacimiento", DateTime.TryParse(Txt(b, "FechaNacimiento"), out var f) ? f.ToString("yyyy-MM-dd") : "2000-01-01",
                "Telefono", Txt(b, "Telefono"), "TipoCliente", "Prospecto", "Estrella", false, "Escalera", false, "Descuento", "0",
                "Domicilio", O("ClavePais", pais, "ClaveEstado", colonia?.e["Id"], "Estado", colonia?.e["Nombre"],
                    "ClaveCiudad", colonia?.c["Id"], "Ciudad", colonia?.c["Nombre"], "ClaveColonia", colonia?.k[0], "Colonia", colonia?.k[1],
                    "CodigoPostal", colonia?.k[2], "Calle", Txt(b, "Calle"), "Numero", Txt(b, "Numero")),
                "Udns", new JArray(O("UDN", Txt(b, "SucursalId"), "NombreUDN", sucursal["NombreSucursal"], "ClaveCliente", id.ToString(),
                    "Zona", Catalogo.ZonaPais(pais), "Lat", decimal.Parse((string)sucursal["Lat"], System.Globalization.CultureInfo.InvariantCulture),
                    "Lng", decimal.Parse((string)sucursal["Lng"], System.Globalization.CultureInfo.InvariantCulture))));
            D.Agregar("Afiliaciones", cliente);
            return R("Exitoso", new { ClienteId = id.ToString() });
        }

        static object BajaAfiliacion(Solicitud s)
        {
            var b = Cuerpo(s);
            var (c, _) = D.Cliente(Txt(b, "ClaveCliente"), Txt(b, "Udn"));
            if (c == null || !D.Lista("Afiliaciones").Contains(c))
                return Error("El cliente no tiene afiliación digital que dar de baja");
            c.Remove();
            return R("Exitoso", null, "La cuenta " + Txt(b, "ClaveCliente") + " fue eliminada");
        }

        static object CodigoSeguro(Solicitud s)
        {
            var b = Cuerpo(s);
            if (D.Cliente(Txt(b, "ClaveCliente"), Txt(b, "UDN")).cliente == null)
                return Error("El cliente no existe");
            var codigo = new Random().Next(100000, 999999).ToString();
            D.Agregar("CodigosSeguros", O("ClaveCliente", Txt(b, "ClaveCliente"), "Codigo", codigo, "Fecha", DateTime.Now));
            return R("Correcto", null, "Código enviado a " + (Txt(b, "CorreoElectronico") ?? Txt(b, "NumTelefono")));
        }

        static object Premia(string clave)
        {
            var ganado = (double)Pagados(clave, null).Where(o => ((DateTime)o["FechaPedido"]).ToString("yyyy-MM") == DateTime.Today.ToString("yyyy-MM")).SelectMany(o => o["Productos"]).Sum(l => (decimal)l["Importe"]);
            var meta = (double)D.General["MetaPremia"];
            // The request names no language: the month goes in the app's first language (the only one it allows in México, and its language until the customer picks another).
            return new
            {
                earned = ganado, goal = meta, missing = Math.Max(0, meta - ganado), month = DateTime.Today.ToString("MMMM", new System.Globalization.CultureInfo((string)D.General["Idiomas"][0]["Culture"])),
                percent = Math.Min(100, Math.Round(ganado * 100 / meta, 2)), progress = Math.Min(1, ganado / meta), update_date = DateTime.Now.ToString("dd/MM/yyyy HH:mm")
            };
        }

        /// <summary>The membership host (https://membresia.example/ServicioInterfaceMembresia.svc/api/X) and Premia's (…/ServicioInterfaceAdVenta.svc/api/ObtenerProgreso).</summary>
        public static object Membresia(Solicitud s, string api)
        {
            var clave = s.Q("cCliclave") ?? s.Q("cvecliente");
            switch (api)
            {
                case "ObtenerProgreso":
                    return Premia(clave);
                case "ConsultarBeneficios":
                    return D.General["Membresia"]["Beneficios"];
                case "mostrarTerminodCondiciones":
                    return (string)D.General["Membresia"]["Terminos"];
                case "cargarConfig":
                    return D.General["Membresia"]["Configuracion"];
                case "showRegistro":
                    {
                        var b = Cuerpo(s);
                        var (c, _) = D.Cliente(Txt(b, "afiliacion"));
                        var club = c != null && (bool)c["Estrella"];
                        return new { clubDescuentos = c == null ? (bool?)null : club, data = new { clubDescuentos = c == null ? (bool?)null : club } };
                    }
                default:
                    {
                        // The customer's membership (bought DiasAtras days ago) is in force VigenciaMeses from the purchase.
                        var (c, _) = D.Cliente(clave);
                        var m = c?["Membresia"];
                        var compra = DateTime.Today.AddDays(-((int?)m?["DiasAtras"] ?? 0));
                        var vigencia = compra.AddMonths((int)D.General["Membresia"]["VigenciaMeses"]);
                        var activo = m != null && vigencia > DateTime.Today;
                        return new
                        {
                            Activo = activo, Nombre = c == null ? null : c["Nombre"] + " " + c["ApellidoPaterno"], ccliclave = activo ? clave : null, campania = (int?)m?["Campania"] ?? 0, centroCosto = (string)m?["Udn"],
                            UdnAdquirioMembresia = (string)c?["Udns"].FirstOrDefault(u => (string)u["UDN"] == (string)m?["Udn"])?["NombreUDN"], clubDescuentos = activo, MontoTotal = (string)m?["Monto"], mvtaFolio = (string)m?["Folio"],
                            fechaCompra = m == null ? null : compra.ToString("dd/MM/yyyy"), HoraCompra = (string)m?["Hora"], fechaVigencia = m == null ? null : vigencia.ToString("dd/MM/yyyy hh:mm:ss tt", new System.Globalization.CultureInfo("es-ES"))
                        };
                    }
            }
        }
    }
}
