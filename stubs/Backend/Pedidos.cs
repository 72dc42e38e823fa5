// Stand-in for the company's order and payment services: order sessions, stock reservation, folios, purchase orders, card/OXXO/PayPal/credit charges.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Backend.Rutas;

namespace Backend
{
    public static class Pedidos
    {
        static Datos D => Servidor.Datos;
        static readonly Random azar = new Random();

        public static void Agregar(IDictionary<string, Func<Solicitud, object>> t)
        {
            t["/Pedidos/Registro/InicializacionPedidoMovil"] = Inicializar;
            t["/Pedidos/Registro/ReservadoAlternativaMovil"] = Reservar;
            t["/Pedidos/Registro/ReservadoAlternativaSimilarMovil"] = ReservarSimilar;
            t["/Pedidos/Cancelacion/AlternativaReservadaMovil"] = CancelarReservado;
            t["/Pedidos/Cancelacion/Busqueda"] = CancelarBusqueda;
            t["/Pedidos/Cancelacion/Pedido"] = CancelarPedido;
            t["/Pedidos/Registro/SesionActiva"] = s => Sesion(Num(s)) == null ? Error("La sesión de pedido no existe") : R("Correcto", new { FoliosGenerados = new object[0] });
            t["/Pedidos/Registro/ObtenerPromocionRegalos"] = Regalos;
            t["/Pedidos/Registro/ConfirmacionPedidoMovil"] = Confirmar;
            t["/Pedidos/Consultas/NuevoFolioPago"] = s => R("Correcto", new { FolioPago = D.NuevoFolio().ToString() });
            t["/Pedidos/Registro/OrdenCompra"] = GenerarOrden;
            t["/Pedidos/Registro/ConfirmacionPedidoPagadoNorvaTor"] = ConfirmarPagado;
            t["/Pedidos/Registro/ConfirmacionPedidoPagado"] = ConfirmarPagado;
            t["/Pedidos/Consultas/PaqueteriasMexico"] = Paqueterias;
            t["/Pedidos/Consultas/PaqueteriasUsa"] = Paqueterias;
            t["/Pedidos/Consultas/SucursalesOcurre"] = SucursalesOcurre;
            t["/Pedidos/Consultas/PromocionesFormasPago"] = PromocionesFormasPago;
            t["/Bancos/Pagos/BanortePayworks2"] = s => Cargo(s, "Banorte");
            t["/Bancos/Pagos/PaypalAntifraude"] = s => Cargo(s, "PayPalTarjeta");
            t["/FormasPagoCreditos/Stripe/Pagar"] = s => Cargo(s, "Stripe");
            t["/Bancos/Verificacion/BanortePayworks2"] = Verificar;
            t["/FormasPago/OxxoPay/CrearOrden"] = CrearOxxo;
            t["/FormasPago/OxxoPay/ConsultarOrden"] = ConsultarOxxo;
            t["/Movil/PayPal/ObtenerToken"] = s => R("Correcto", new { access_token = "A21" + Guid.NewGuid().ToString("N"), token_type = "Bearer", scope = "payments", expires_in = 32400 });
            // Any Authorization header, whatever its value, gets a fresh bearer token in this
            // stub, while PayPal's own token endpoint checks the client credentials in that header
            // and refuses wrong ones.
            t["/v1/oauth2/token"] = s => s.E("Authorization") == null ? Error("Falta la autorización") : R("Correcto", new { access_token = "A21" + Guid.NewGuid().ToString("N"), token_type = "Bearer", scope = "payments", expires_in = 32400 });
            t["/Movil/PayPal/InformacionTransacion"] = s => TransaccionPayPal((string)Cuerpo(s)["IdPayment"]);
            // When the id is known, this stub always reports the amount in MXN, the payment as
            // approved and its sale as completed; PayPal's payment lookup gives the currency and
            // states that the payment actually has.
            t["/v1/payments/payment/*"] = s => TransaccionPayPal(s.Q("_1"));
            t["/FormasPago/PayPal/RealizarTransaccion"] = PagoPayPal;
            t["/v1/payment_methods/paypal_accounts"] = AprobarPayPal;
            t["/FormasPago/PayPal/ObtenerToken"] = s => R("Correcto", null, Guid.NewGuid().ToString("N"));
            t["/FormasPago/Credito/OpcionesPago"] = OpcionesCredito;
            t["/FormasPago/Credito/Registrar"] = RegistrarCredito;
            t["/FormasPago/Credito/ConsultarUno"] = s => D.Lista("Creditos").FirstOrDefault(c => (string)c["CodigoAutorizacion"] == s.Q("codigoAutorizacion")) is JObject c ? R("Correcto", c) : Error("Crédito no encontrado");
        }

        // ---- sessions and stock --------------------------------------------------------------------------------

        static JObject Sesion(long clave) => D.Lista("Sesiones").Cast<JObject>().FirstOrDefault(x => (long)x["Clave"] == clave);

        /// <summary>Units of a product size still free: stock minus reservations of open sessions and of live orders (the earlier orders of data/pedidos.json are already out of the stock).</summary>
        public static int Disponible(JObject p, int talla)
        {
            var code = (string)p["Code"];
            Func<JToken, bool> es = a => (string)a["Code"] == code && (int)a["ClaveTalla"] == talla;
            return ((int?)p["ExistenciaTalla"]?[p["Tallas"].Select(x => (string)x).FirstOrDefault(x => Catalogo.ClaveTalla(x) == talla) ?? ""] ?? (int)p["Existencia"])
                - D.Lista("Sesiones").SelectMany(x => x["Alternativas"]).Where(a => es(a) && !(bool)a["Busqueda"]).Sum(a => (int)a["Cantidad"])
                - D.Lista("Pedidos").Where(o => (int)o["Estatus"] != 0 && o["DiasAtras"] == null).SelectMany(o => o["Productos"]).Where(es).Sum(a => (int)a["Cantidad"]);
        }

        static object Inicializar(Solicitud s)
        {
            var b = Cuerpo(s);
            var clave = Txt(b, "ClaveCliente");
            var (c, udn) = D.Cliente(clave, Txt(b, "UdnCliente") ?? Txt(b, "Udn"));
            if (c == null)
                return Error("El cliente no existe");
            var sesion = O("Clave", D.NuevoFolio(), "ClaveCliente", clave, "Udn", udn["UDN"],
                "Zona", udn["Zona"], "Descuento", I((string)c["Descuento"]), "Pais", c["Domicilio"]["ClavePais"],
                "Alternativas", new JArray());
            D.Agregar("Sesiones", sesion);
            return R("Correcto", new { ClaveSesionPedido = (long)sesion["Clave"], TipoEntrega = Entrega(c) });
        }

        /// <summary>The customer's delivery method: home when a delivery address is kept or the customer is a star, else the branch.</summary>
        public static string Entrega(JObject c) => c["DireccionEnvio"] != null || (bool)c["Estrella"] ? "Domicilio" : "Sucursal";

        static int I(string t) => int.TryParse(t, out int n) ? n : 0;

        static JObject Precio(JObject sesion, JObject p, int cantidad, int reservada)
        {
            var pr = Catalogo.Precios(p, (string)sesion["Zona"]);
            decimal venta = pr[0], especial = Math.Round(venta * (100 - (int)sesion["Descuento"]) / 100m, 2);
            var tax = (int)sesion["Pais"] == 2 ? Math.Round(especial * reservada * 0.0825m, 2) : 0;
            return O("PrecioVenta", venta, "PrecioEspecial", especial, "Importe", especial * reservada,
                "Ahorro", 0m, "TotalDescuentoCliente", (venta - especial) * reservada, "Tax", tax);
        }

        static object Reservar(Solicitud s)
        {
            var b = Cuerpo(s);
            var sesion = Sesion(Lng(b, "ClaveSesionPedido"));
            if (sesion == null)
                return Error("La sesión de pedido no existe o expiró");
            var limite = I(D.Parametro("UnidadesXAlternativa"));
            var resultado = new JArray();
            foreach (var a in Val(b, "Alternativas") ?? new JArray())
            {
                var p = D.Producto(Txt(a, "Producto") ?? Txt(a, "ClaveProducto"));
                int talla = I(Txt(a, "ClaveTalla")), pedida = I(Txt(a, "CantidadSolicitada"));
                var contacto = Txt(a, "ClaveContacto");
                if (p == null || pedida <= 0)
                {
                    resultado.Add(R("Invalido", new { ClaveProducto = Txt(a, "Producto"), Resultado = "Error" }, "Producto no válido"));
                    continue;
                }
                string estado;
                int reservada = 0;
                var previa = sesion["Alternativas"].FirstOrDefault(x => (string)x["Code"] == (string)p["Code"] && (int)x["ClaveTalla"] == talla && (string)x["ClaveContacto"] == contacto && x["Alternativa"] == null);
                if (previa != null && (bool?)Val(a, "VerificarYaExiste") != false)
                    estado = "YaExiste";
                else if (pedida > limite)
                    estado = "NegadoNoBusqueda";
                else
                {
                    reservada = Math.Min(pedida, Math.Max(0, Disponible(p, talla)));
                    estado = reservada == pedida ? "OK" : "NegadoBusqueda";
                    if (reservada > 0)
                        ((JArray)sesion["Alternativas"]).Add(Linea(p, talla, reservada, contacto, false));
                    if (reservada < pedida)
                        ((JArray)sesion["Alternativas"]).Add(Linea(p, talla, pedida - reservada, contacto, true));
                }
                var r = R(estado == "NegadoNoBusqueda" ? "Invalido" : "Correcto", Precio(sesion, p, pedida, reservada),
                    estado == "NegadoNoBusqueda" ? "Máximo " + limite + " unidades por alternativa" : "");
                r["ClaveProducto"] = "prod_" + p["Code"]; r["Code"] = p["Code"]; r["ClaveTalla"] = talla;
                r["DescripcionTalla"] = Txt(a, "DescripcionTalla") ?? p["Tallas"].Select(x => (string)x).FirstOrDefault(x => Catalogo.ClaveTalla(x) == talla);
                r["CantidadSolicitada"] = pedida; r["CantidadReservada"] = reservada; r["CantidadCancelada"] = 0;
                r["ClaveContacto"] = long.TryParse(contacto, out long cc) ? (JToken)cc : null; r["Resultado"] = estado;
                r["FechaEntrega"] = DateTime.Today.AddDays(reservada > 0 ? 3 : 10); r["ReservadoForaneo"] = DateTime.Now;
                var faltan = estado == "NegadoBusqueda" ? pedida - reservada : 0;
                r["TallasSugeridas"] = new JArray(p["Tallas"].Select(x => (string)x).Where(x => Catalogo.ClaveTalla(x) != talla && Disponible(p, Catalogo.ClaveTalla(x)) > 0).Select(x =>
                {
                    int t = Catalogo.ClaveTalla(x), n = Math.Min(faltan, Disponible(p, t));
                    if (n > 0)
                        ((JArray)sesion["Alternativas"]).Add(Pendiente(Linea(p, t, n, contacto, false), p, talla));
                    var o = Precio(sesion, p, n, n);
                    o.Merge(O("TallaId", t, "TallaDescripcion", x, "UnidadesReservadas", n));
                    return o;
                }));
                r["Similares"] = faltan > 0 ? string.Join(",", Similares(p, (int)sesion["Pais"], null).Keys.Select(x => x["Code"])) : null;
                resultado.Add(r);
            }
            return R("Correcto", O("PorcentajeDescuentoCliente", sesion["Descuento"], "Alternativas", resultado));
        }

        /// <summary>A unit of another size or a similar model held for a line in search until the customer keeps it or lets it go (CancelarReservado).</summary>
        static JObject Pendiente(JObject linea, JObject baseP, int baseTalla)
        {
            linea["Alternativa"] = baseP["Code"] + "/" + baseTalla;
            return linea;
        }

        static JObject Linea(JObject p, int talla, int cantidad, string contacto, bool busqueda) => O(
            "Code", p["Code"], "ClaveProducto", "prod_" + p["Code"], "ClaveTalla", talla,
            "DescripcionTalla", p["Tallas"].Select(x => (string)x).FirstOrDefault(x => Catalogo.ClaveTalla(x) == talla),
            "Cantidad", cantidad, "ClaveContacto", contacto, "Busqueda", busqueda);

        /// <summary>The other products of the subcategory sold in the country that have a size in stock, each with its size (the one asked for when free).</summary>
        static Dictionary<JObject, string> Similares(JObject p, int pais, string talla)
        {
            var tallas = new Dictionary<JObject, string>();
            foreach (var x in D.Productos.Where(x => (string)x["Sub"] == (string)p["Sub"] && x != p && Catalogo.EnPais(x, pais)))
            {
                var libres = x["Tallas"].Select(t => (string)t).Where(t => Disponible(x, Catalogo.ClaveTalla(t)) > 0).ToList();
                var libre = libres.Contains(talla) ? talla : libres.FirstOrDefault();
                if (libre != null)
                    tallas[x] = libre;
            }
            return tallas;
        }

        static object ReservarSimilar(Solicitud s)
        {
            var b = Cuerpo(s);
            var sesion = Sesion(Lng(b, "ClaveSesionPedido"));
            var p = D.Producto(Txt(b, "ClaveAlternativa"));
            if (sesion == null || p == null)
                return Error("Sesión o producto no válido");
            int baseTalla = I(Txt(b, "ClaveTalla")), pedida = Math.Max(1, I(Txt(b, "UnidadesASolicitar")));
            var clave = p["Code"] + "/" + baseTalla;
            sesion["Alternativas"].Where(x => (string)x["Alternativa"] == clave && (string)x["Code"] != (string)p["Code"]).ToList().ForEach(x => x.Remove());
            var tallas = Similares(p, (int)sesion["Pais"], Txt(b, "DescripcionTalla"));
            var similares = tallas.Keys.ToList();
            var lucene = new JArray(O("EmpaquetadoProductos", Convert.ToBase64String(Documentos.Comprimir(
                new JArray(similares.Select(x => Catalogo.ProductoBusqueda(x, (int)sesion["Pais"], (string)sesion["Zona"]))).ToString()))));
            return R("Correcto", O("AlternativasLucene", lucene, "AlternativasSimilares", new JArray(similares.Select(x =>
            {
                int t = Catalogo.ClaveTalla(tallas[x]), n = Math.Min(pedida, Disponible(x, t));
                ((JArray)sesion["Alternativas"]).Add(Pendiente(Linea(x, t, n, Txt(b, "ClaveContacto") ?? "0", false), p, baseTalla));
                var r = R("Correcto", Precio(sesion, x, n, n));
                r["ClaveProducto"] = "prod_" + x["Code"]; r["Code"] = x["Code"]; r["Resultado"] = "MensajeSimilar";
                r["ClaveTalla"] = t; r["DescripcionTalla"] = tallas[x]; r["CantidadSolicitada"] = n; r["CantidadReservada"] = n;
                return r;
            }))));
        }

        static int Quitar(JObject sesion, JToken a, bool busqueda, bool? pendiente = null, bool soloConservar = false)
        {
            var code = ((string)D.Producto(Txt(a, "ClaveProducto") ?? Txt(a, "Producto"))?["Code"]);
            var talla = I(Txt(a, "ClaveTalla"));
            var lineas = sesion["Alternativas"].Where(x => (string)x["Code"] == code && (int)x["ClaveTalla"] == talla && (bool)x["Busqueda"] == busqueda
                && (pendiente == null || (x["Alternativa"] != null) == pendiente)).ToList();
            lineas.ForEach(x => { if (soloConservar) ((JObject)x).Remove("Alternativa"); else x.Remove(); });
            return lineas.Count;
        }

        static object CancelarReservado(Solicitud s)
        {
            var b = Cuerpo(s);
            var sesion = Sesion(Lng(b, "ClaveSesionPedido"));
            if (sesion == null)
                return Error("La sesión de pedido no existe");
            // Each line says whether it is let go (Cancelar); other sizes and similar models (TipoReservado 2/3) are the held units.
            foreach (var a in Val(b, "Alternativas") ?? new JArray())
                Quitar(sesion, a, false, !new[] { null, "1", "ProductoReservado" }.Contains(Txt(a, "TipoReservado")), (bool?)Val(a, "Cancelar") == false);
            foreach (var a in Val(b, "AlternativasBusqueda") ?? new JArray())
                Quitar(sesion, a, true);
            return R("Correcto", O("PorcentajeDescuentoCliente", sesion["Descuento"], "Alternativas", new JArray(sesion["Alternativas"]
                .Where(x => x["Alternativa"] == null && (bool?)x["Regalo"] != true).Select(x =>
            {
                var r = R("Correcto", Precio(sesion, D.Producto((string)x["Code"]), (int)x["Cantidad"], (bool)x["Busqueda"] ? 0 : (int)x["Cantidad"]));
                r.Merge(x); r["Resultado"] = (bool)x["Busqueda"] ? "NegadoBusqueda" : "OK";
                r["CantidadSolicitada"] = x["Cantidad"]; r["CantidadReservada"] = (bool)x["Busqueda"] ? 0 : (int)x["Cantidad"];
                r["ClaveContacto"] = long.TryParse((string)x["ClaveContacto"], out long cc) ? (JToken)cc : null;
                return r;
            }))));
        }

        /// <summary>Gift promotions of the session's country whose minimum the reserved amount reaches: each gift in stock is reserved at its gift price.</summary>
        static object Regalos(Solicitud s)
        {
            var sesion = Sesion(Num(s));
            if (sesion == null)
                return Error("La sesión de pedido no existe o expiró");
            sesion["Alternativas"].Where(x => (bool?)x["Regalo"] == true).ToList().ForEach(x => x.Remove());
            // A promotion with Codes counts only those products; it gives one unit per MontoMinimo reached, up to Maximo (1 when absent).
            Func<JToken, decimal> monto = pr => sesion["Alternativas"].Where(x => !(bool)x["Busqueda"] && (bool?)x["Regalo"] != true && (pr["Codes"] == null || ((string)pr["Codes"]).Split(',').Contains((string)x["Code"])))
                .Sum(x => (decimal)Precio(sesion, D.Producto((string)x["Code"]), 0, (int)x["Cantidad"])["Importe"]);
            var promociones = new JArray();
            foreach (var pr in (D.General["PromocionesRegalo"] ?? new JArray()).Where(x => (int)x["Pais"] == (int)sesion["Pais"] && monto(x) >= (decimal)x["MontoMinimo"]).ToList())
            {
                var unidades = Math.Min((int?)pr["Maximo"] ?? 1, (int)(monto(pr) / (decimal)pr["MontoMinimo"]));
                var regalos = new JArray();
                foreach (var g in pr["Regalos"])
                {
                    var p = D.Producto((string)g["Code"]);
                    var talla = Catalogo.ClaveTalla((string)p["Tallas"][0]);
                    var n = Math.Min(unidades, Disponible(p, talla));
                    if (n <= 0)
                        continue;
                    var linea = Linea(p, talla, n, "0", false);
                    linea["Regalo"] = true; linea["PrecioRegalo"] = g["Precio"];
                    ((JArray)sesion["Alternativas"]).Add(linea);
                    regalos.Add(O("ClaveProducto", p["Code"], "Code", p["Code"], "ClaveTalla", talla, "DescripcionTalla", p["Tallas"][0],
                        "CantidadSolicitada", n, "RrePCantidad", n, "Precio", g["Precio"], "UnicoPrecio", true));
                }
                if (regalos.Count > 0)
                    promociones.Add(O("ClavePromocion", pr["Clave"], "Regalos", regalos));
            }
            return R("Correcto", O("AplicaPromocionRegalo", promociones.Count > 0, "Promociones", promociones));
        }

        static object CancelarBusqueda(Solicitud s)
        {
            var b = Cuerpo(s);
            var sesion = Sesion(Lng(b, "ClaveSesionPedido"));
            if (sesion == null || Val(b, "Alternativa") == null)
                return Error("La sesión de pedido no existe");
            if (Quitar(sesion, b["Alternativa"], true) == 0)
                return Error("El producto no estaba en búsqueda");
            return R("Correcto");
        }

        static object CancelarPedido(Solicitud s)
        {
            var clave = Num(s);
            var sesion = Sesion(clave);
            if (sesion == null)
                return Error("La sesión de pedido no existe");
            sesion.Remove();
            foreach (var o in D.Lista("Pedidos").Where(o => (long)o["Sesion"] == clave && (int)o["Estatus"] == 9))
                o["Estatus"] = 0;
            return R("Correcto");
        }

        /// <summary>Turns the session's reserved lines into an order (folio) waiting for payment; lines in search stay as a search order.</summary>
        static object Confirmar(Solicitud s)
        {
            var b = Cuerpo(s);
            var sesion = Sesion(Lng(b, "ClaveSesionPedido"));
            if (sesion == null)
                return Error("La sesión de pedido no existe o expiró");
            var pedidas = (Val(b, "Alternativas") ?? new JArray()).ToList();
            // A declined gift gives back the units it names (CantidadReservada; all when absent).
            foreach (var g in (Val(b, "AlternativasRegaloCancelar") ?? new JArray()).Where(g => (bool?)Val(g, "Cancelar") != false))
                sesion["Alternativas"].Where(x => (bool?)x["Regalo"] == true && (string)x["Code"] == (string)D.Producto(Txt(g, "Producto"))?["Code"]).ToList().ForEach(x =>
                {
                    x["Cantidad"] = (int)x["Cantidad"] - (I(Txt(g, "CantidadReservada")) > 0 ? I(Txt(g, "CantidadReservada")) : (int)x["Cantidad"]);
                    if ((int)x["Cantidad"] <= 0)
                        x.Remove();
                });
            var folios = new JArray();
            foreach (var busqueda in new[] { false, true })
            {
                var lineas = sesion["Alternativas"].Where(x => (bool)x["Busqueda"] == busqueda
                    && (pedidas.Count == 0 || (bool?)x["Regalo"] == true || pedidas.Any(a => D.Producto(Txt(a, "ClaveProducto"))?["Code"]?.ToString() == (string)x["Code"] && I(Txt(a, "ClaveTalla")) == (int)x["ClaveTalla"]))).ToList();
                if (lineas.Count == 0)
                    continue;
                var folio = D.NuevoFolio();
                var productos = new JArray(lineas.Select(x =>
                {
                    var p = D.Producto((string)x["Code"]);
                    var l = (JObject)x.DeepClone();
                    l.Merge(Precio(sesion, p, (int)x["Cantidad"], (int)x["Cantidad"]));
                    if ((bool?)x["Regalo"] == true)
                        l.Merge(O("PrecioVenta", x["PrecioRegalo"], "PrecioEspecial", x["PrecioRegalo"], "Importe", (decimal)x["PrecioRegalo"] * (int)x["Cantidad"], "TotalDescuentoCliente", 0m, "Tax", 0m));
                    return l;
                }));
                D.Lista("Pedidos").Add(O("Folio", folio, "Sesion", sesion["Clave"], "ClaveCliente", sesion["ClaveCliente"],
                    "Udn", sesion["Udn"], "Estatus", busqueda ? 1 : 9, "FechaPedido", DateTime.Now, "Productos", productos));
                lineas.ForEach(x => x.Remove());
                folios.Add(O("Folio", folio, "DescripcionEstatus", busqueda ? "EN BUSQUEDA" : "RESERVADA",
                    "FechaCompromiso", DateTime.Today.AddDays(3), "FechaCancelacion", DateTime.Today.AddDays(2),
                    "UnidadesReservadas", productos.Sum(x => (int)x["Cantidad"])));
            }
            return folios.Count == 0 ? Error("No hay productos reservados que confirmar") : R("Correcto", O("FoliosGenerados", folios));
        }

        static List<JObject> PedidosDe(JToken folios) => (folios ?? new JArray()).Select(f => D.Lista("Pedidos").Cast<JObject>().FirstOrDefault(o => (string)o["Folio"] == (string)f)).Where(o => o != null).ToList();

        static object GenerarOrden(Solicitud s)
        {
            var b = Cuerpo(s);
            var pedidos = PedidosDe(Val(b, "Folios")).Where(o => (int)o["Estatus"] == 9).ToList();
            if (pedidos.Count == 0)
                return Error("No hay pedidos pendientes de pago con esos folios");
            var lineas = pedidos.SelectMany(o => o["Productos"]).ToList();
            decimal subtotal = lineas.Sum(x => (decimal)x["PrecioVenta"] * (int)x["Cantidad"]), descuento = lineas.Sum(x => (decimal)x["Ahorro"] + (decimal)x["TotalDescuentoCliente"]);
            decimal tax = lineas.Sum(x => (decimal)x["Tax"]), flete = Dec(Val(b, "Paqueteria"), "Costo");
            int pais = (int?)Sesion((long?)pedidos[0]["Sesion"] ?? 0)?["Pais"] ?? 1;
            var promos = new JArray();
            foreach (var l in lineas)
                foreach (var pr in D.General["Promociones"].Where(x => (int)x["Pais"] == pais && x["Porcentaje"] != null && ((string)x["Codes"]).Split(',').Contains((string)l["Code"])
                    && ((bool)x["EsGeneral"] || x["Udns"].Any(u => (string)u == (string)pedidos[0]["Udn"]))))
                {
                    decimal pct = (decimal)pr["Porcentaje"], menos = Math.Round((decimal)l["Importe"] * pct / 100, 2);
                    tax -= Math.Round((decimal)l["Tax"] * pct / 100, 2);
                    promos.Add(O("Code", l["Code"], "Unidades", l["Cantidad"], "ListaDetallePromociones", new JArray(O("NombrePromocion", pais == 2 ? pr["En"] : pr["Es"],
                        "PorcentajeDescuento", pct + "%", "ImporteDescuento", menos, "OrdenAplicacion", 1))));
                }
            var promocion = promos.Sum(x => (decimal)x["ListaDetallePromociones"][0]["ImporteDescuento"]);
            var total = subtotal - descuento - promocion + tax + flete;
            var cupones = new JArray(D.General["Cupones"].Where(x => (int)x["Pais"] == pais && total - flete >= (decimal)x["MontoMinimo"]).Select(x => O("TipoCupon", x["TipoCupon"],
                "CantidadOtorgar", x["CantidadOtorgar"], "DiasVigencia", x["DiasVigencia"], "Descripcion", pais == 2 ? x["En"] : x["Es"])));
            // One purchase order per set of folios: a new call replaces the pending one.
            D.Lista("OrdenesCompra").Where(x => (string)x["EstatusOrden"] == "PagoPendiente" && x["Folios"].Any(f => pedidos.Any(o => (string)o["Folio"] == (string)f))).ToList().ForEach(x => x.Remove());
            var folioPago = D.NuevoFolio();
            var orden = O("FolioPago", folioPago, "Folios", new JArray(pedidos.Select(o => o["Folio"])),
                "ClaveCliente", pedidos[0]["ClaveCliente"], "Udn", pedidos[0]["Udn"], "TotalPorPagar", total,
                "FormaPago", Txt(b, "FormaPago") ?? "TarjetaBancaria", "EstatusOrden", "PagoPendiente",
                "Referencia", D.NuevoFolio().ToString("D12"), "FechaCancelacion", DateTime.Today.AddDays(2), "FechaPago", DateTime.Now,
                "Importe", subtotal, "Subtotal", subtotal, "Descuento", descuento, "TotalDescuentoProducto", descuento,
                "CostoFlete", flete, "Tax", tax, "TotalOrden", total, "TotalBase", subtotal,
                "Unidades", lineas.Sum(x => (int)x["Cantidad"]), "Paqueteria", Val(b, "Paqueteria"),
                "NombreCliente", Txt(b, "NombreCompletoCliente") ?? Txt(b, "NombreCliente"),
                "AplicoCargoTarjeta", "None", "ListaPromocionesCupones", cupones, "DesglosePromociones", promos, "TotalImporteDescuentoPromocion", promocion,
                "SaldosReservados", new JArray(), "PromocionesActivas", D.Parametro("PromocionesActivas") == "true");
            D.Agregar("OrdenesCompra", orden);
            return R("Correcto", O("OrdenCompra", orden));
        }

        static object ConfirmarPagado(Solicitud s)
        {
            var b = Cuerpo(s);
            var pedidos = PedidosDe(Val(b, "Folios"));
            if (pedidos.Count == 0 && !(Val(b, "Folios") ?? new JArray()).Any() && D.Lista("Cargos").Any(x => (string)x["CodigoAutorizacion"] == Txt(b, "CodigoAutorizacion") && (string)x["FolioPago"] == Txt(b, "FolioPago") && (bool?)x["Aprobado"] == true))
                return R("Correcto", new { EstatusCargoTarjeta = 1, FolioOrden = 0L, Fecha = DateTime.Now.ToString("dd/MM/yyyy HH:mm"), ReferenciaPago = Txt(b, "CodigoAutorizacion") });
            if (pedidos.Count == 0 || pedidos.Any(o => (int)o["Estatus"] != 9))
                return Error("Los folios no están pendientes de pago");
            var forma = Txt(b, "FormaPago") ?? "TarjetaBancaria";
            var autorizacion = Txt(b, "CodigoAutorizacion") ?? Txt(b, "AutorizacionPaypal");
            var folioPago = Txt(b, "FolioPago");
            var oxxo = forma == "PagoOxxo" || forma == "4";
            if (oxxo)
                autorizacion = autorizacion ?? Txt(Val(b, "OrdenCompra"), "Referencia");
            bool pagado;
            pagado = oxxo
                ? D.Lista("Oxxo").Any(x => (string)x["Referencia"] == autorizacion || (!string.IsNullOrEmpty(folioPago) && (string)x["FolioPago"] == folioPago))
                : D.Lista("Cargos").Concat(D.Lista("PagosPayPal")).Concat(D.Lista("Creditos")).Any(x => !string.IsNullOrEmpty(autorizacion) && (string)x["CodigoAutorizacion"] == autorizacion && (bool?)x["Aprobado"] != false);
            if (!pagado)
                return R("Correcto", new { EstatusCargoTarjeta = 2, FolioOrden = 0L }, "No existe un cargo aprobado con esa autorización");
            foreach (var o in pedidos)
            {
                o["Estatus"] = oxxo ? 9 : 10;
                o["FolioPago"] = folioPago;
                o["FormaPago"] = forma;
                o["Autorizacion"] = autorizacion;
                o["Paqueteria"] = Val(b, "Paqueteria");
                o["Guia"] = "GU" + o["Folio"];
                o["Envio"] = Val(b, "OrdenCompra") is JObject oc ? O("TipoEnvioId", oc["TipoEnvioId"], "SucursalEnvio", oc["SucursalEnvio"], "SucursalEnvioId", oc["SucursalEnvioId"], "Direccion", oc["DireccionEnvioDetalle"]) : null;
                o["Cupones"] = Val(Val(b, "OrdenCompra"), "ListaPromocionesCupones");
            }
            var orden = D.Lista("OrdenesCompra").FirstOrDefault(x => x["Folios"].Any(f => (string)f == (string)pedidos[0]["Folio"]));
            if (orden != null && !oxxo) orden["EstatusOrden"] = "Pagada";
            return R("Correcto", new { EstatusCargoTarjeta = 1, FolioOrden = (long)pedidos[0]["Folio"], Fecha = DateTime.Now.ToString("dd/MM/yyyy HH:mm"), FechaLimitePago = DateTime.Today.AddDays(2).ToString("dd/MM/yyyy"), ReferenciaPago = autorizacion });
        }

        static object Paqueterias(Solicitud s)
        {
            var b = Cuerpo(s);
            var (c, _) = D.Cliente(Txt(b, "ClaveCliente"), Txt(b, "Udn"));
            if (c == null)
                return Error("El cliente no existe");
            var importe = Dec(b, "ImporteOrden") + Dec(b, "ImporteOrdenNeto");
            return R("Correcto", new { Paqueterias = D.General["Paqueterias"].Select(p => new { Clave = (byte)p[0], Nombre = (string)p[1], Costo = importe >= 1500 ? 0m : (decimal)p[2], DiasEntrega = (string)p[3] }) });
        }

        /// <summary>The carriers' offices in the state of the postcode, nearest postcode first.</summary>
        static object SucursalesOcurre(Solicitud s)
        {
            var b = Cuerpo(s);
            var cp = Txt(b, "CodigoPostal");
            var estado = D.General["Estados"].FirstOrDefault(e => (int)e["Pais"] == I(Txt(b, "PaisId")) && e["Ciudades"].Any(c => c["Colonias"].Any(k => (string)k[2] == cp)));
            if (estado == null)
                return Error("Código postal no encontrado");
            var lista = D.General["OficinasOcurre"].Where(x => (int)x[3] == (int)estado["Id"]).OrderBy(x => Math.Abs(I((string)x[5]) - I(cp))).ToList();
            if (lista.Count == 0)
                return Error("No hay sucursales ocurre para ese código postal");
            return R("Correcto", new { Sucursales = lista.Select(x => new { Nombre = (string)x[1], Calle = (string)x[2], Ciudad = (string)estado["Ciudades"].First(c => (int)c["Id"] == (int)x[4])["Nombre"], Estado = (string)estado["Nombre"], Pais = (int)estado["Pais"] == 2 ? "USA" : "México", CodigoPostal = (string)x[5] }) });
        }

        static object PromocionesFormasPago(Solicitud s)
        {
            var banco = I(s.Q("claveBanco"));
            var monto = decimal.TryParse(s.Q("monto"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var m) ? m : 0;
            var planes = D.General["Mensualidades"].Where(x => (int)x["ClaveBanco"] == banco && monto >= (decimal)x["MontoMinimo"]).ToList();
            if (planes.Count == 0)
                return R("Invalido", null, "El banco no tiene meses sin intereses para ese monto");
            return R("Valido", new
            {
                ListaPromocionesPlanPagos = planes.Select(x => x["Mensualidad"] + " meses"),
                ListaPromocionesCupones = new object[0],
                ListaComisionesPromocion = planes.Select(x => new { Mensualidad = (int)x["Mensualidad"], Comision = (decimal)x["Comision"], ImporteComision = Math.Round(monto * (decimal)x["Comision"] / 100, 2), MontoTotal = Math.Round(monto * (100 + (decimal)x["Comision"]) / 100, 2) }),
                MensajeConfirmacion = "Pago a " + string.Join(", ", planes.Select(x => x["Mensualidad"])) + " meses"
            });
        }

        // ---- payments ------------------------------------------------------------------------------------------

        static string Digitos(string t) => new string((t ?? "").Where(char.IsDigit).ToArray());

        /// <summary>Charges a known card with the right expiry, security code and funds; records every attempt; answers in each gateway's shape.</summary>
        internal static object Cargo(Solicitud s, string pasarela)
        {
            var b = Cuerpo(s);
            Func<string, string> C = k => Cifrado.Claro(Txt(b, k));
            string numero = Digitos(C("NumeroTarjeta")), cvv = C("CodigoSeguridad") ?? C("CodigoDeSeguridad");
            var exp = C("FechaExpiracion") != null ? Digitos(C("FechaExpiracion")) : Digitos(C("MesExpiracion")).PadLeft(2, '0') + Digitos(C("AñoExpiracion"));
            var importe = Dec(b, "Importe") + Dec(b, "TotalCargo");
            var folio = C("FolioPago") ?? C("NumeroOrden");
            var tarjeta = D.Clientes["Tarjetas"].FirstOrDefault(t => (string)t["Numero"] == numero);
            string motivo = null;
            if (tarjeta == null) motivo = "Tarjeta no reconocida por el banco";
            else if (exp.Length < 4 || exp.Substring(0, 2) != (string)tarjeta["Mes"] || exp.Substring(exp.Length - 2) != (string)tarjeta["Anio"]) motivo = "Fecha de expiración incorrecta";
            else if (cvv != (string)tarjeta["Cvv"]) motivo = "Código de seguridad incorrecto";
            else if (new DateTime(2000 + I((string)tarjeta["Anio"]), I((string)tarjeta["Mes"]), 1).AddMonths(1) <= DateTime.Today) motivo = "Tarjeta vencida";
            else if (importe <= 0) motivo = "Importe inválido";
            var mascara = "****" + (numero.Length >= 4 ? numero.Substring(numero.Length - 4) : numero);
            if (motivo == null && (decimal)tarjeta["Fondos"] - D.Lista("Cargos").Where(x => (string)x["Tarjeta"] == mascara && (bool)x["Aprobado"]).Sum(x => (decimal)x["Importe"]) < importe)
                motivo = "Fondos insuficientes";
            var autorizacion = motivo == null ? azar.Next(100000, 999999).ToString() : null;
            D.Lista("Cargos").Add(O("Pasarela", pasarela, "Tarjeta", mascara,
                "Importe", importe, "FolioPago", folio, "ClaveCliente", C("ClaveCliente"),
                "Mensualidades", C("Mensualidades"), "Aprobado", motivo == null, "CodigoAutorizacion", autorizacion,
                "Motivo", motivo, "Fecha", DateTime.Now));
            var tipo = (string)tarjeta?["Tipo"] ?? "";
            if (pasarela == "Stripe")
                return new { EstatusProceso = motivo == null ? 0 : 1, MensajeProceso = motivo ?? "Pago aprobado", CodigoAutorizacion = autorizacion, EstatusPago = motivo == null ? "succeeded" : "failed" };
            int clave = pasarela == "Banorte" ? (motivo == null ? 1 : 2) : (motivo == null ? 0 : 2);
            return new { Clave = clave, Mensaje = motivo ?? "Aprobado", CodigoAutorizacion = autorizacion, TipoTarjeta = tipo, RequiereRevisionManual = false };
        }

        static object Verificar(Solicitud s)
        {
            var folio = Cifrado.Claro(Txt(Cuerpo(s), "FolioPago"));
            var cargo = D.Lista("Cargos").LastOrDefault(x => (string)x["FolioPago"] == folio);
            if (cargo == null)
                return new { Clave = 3, Mensaje = "No hay cargo para el folio " + folio, CodigoAutorizacion = (string)null, TipoTarjeta = "", RequiereRevisionManual = false };
            return new { Clave = (bool)cargo["Aprobado"] ? 1 : 2, Mensaje = (string)cargo["Motivo"] ?? "Aprobado", CodigoAutorizacion = (string)cargo["CodigoAutorizacion"], TipoTarjeta = "", RequiereRevisionManual = false };
        }

        static JObject FichaOxxo(JObject o, bool html) => R("Valido", O(
            "IdOrden", o["IdOrden"], "Referencia", o["Referencia"], "ImporteConFormato", ((decimal)o["Importe"]).ToString("$#,0.00"),
            "Concepto", o["Concepto"], "Estatus", o["Estatus"], "FechaCreacion", o["Fecha"], "FechaExpiracion", o["Expira"],
            "FechaUnixExpiracion", (uint)((DateTime)o["Expira"] - new DateTime(1970, 1, 1)).TotalSeconds, "TituloFicha", "Ficha de pago OXXO",
            "InstruccionesPago", "Presenta la referencia en cualquier tienda OXXO y paga en efectivo.", "LeyendaComisionOxxo", "OXXO cobra una comisión al momento de pagar.",
            "UrlLogoOxxoPay", "http://imagenes.example/oxxopay.png",
            "HtmlFicha", html ? "<html><body><h1>OXXO</h1><p>Referencia: " + o["Referencia"] + "</p><p>Importe: " + o["Importe"] + "</p></body></html>" : null));

        static object CrearOxxo(Solicitud s)
        {
            var b = Cuerpo(s);
            var centavos = I(Txt(b, "ImporteEnCentavos"));
            var limite = I(D.Parametro("LimitePagoOxxoPay"));
            if (D.Cliente(Txt(b, "NumeroAfiliacion")).cliente == null)
                return Error("El cliente no existe");
            if (centavos <= 0 || centavos > limite * 100)
                return Error("El importe debe ser mayor a 0 y hasta $" + limite);
            var orden = O("IdOrden", "ord_" + Guid.NewGuid().ToString("N").Substring(0, 14), "Referencia", "9300" + D.NuevoFolio().ToString("D10"),
                "Importe", centavos / 100m, "Concepto", Txt(b, "ConceptoImporte"), "Estatus", "pending_payment",
                "ClaveCliente", Txt(b, "NumeroAfiliacion"), "Udn", Txt(b, "UDNClave"), "FolioPago", Txt(b, "ConceptoImporte"),
                "Fecha", DateTime.Now, "Expira", DateTime.Now.AddDays(3));
            D.Agregar("Oxxo", orden);
            return FichaOxxo(orden, (bool?)Val(b, "FichaEnHtml") ?? false);
        }

        static object ConsultarOxxo(Solicitud s)
        {
            var o = D.Lista("Oxxo").Cast<JObject>().FirstOrDefault(x => (string)x["Referencia"] == s.Q("referencia"));
            return o == null ? Error("Referencia no encontrada") : FichaOxxo(o, s.Q("fichaEnHtml") == "true" || s.Q("fichaEnHtml") == "True");
        }

        static object TransaccionPayPal(string id)
        {
            var p = D.Lista("PagosPayPal").FirstOrDefault(x => (string)x["Id"] == id);
            if (p == null)
                return R("Invalido", new { id, state = "failed" }, "Pago PayPal no encontrado");
            var monto = new { total = ((decimal)p["Importe"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), currency = "MXN" };
            return R("Correcto", new
            {
                id, state = "approved",
                transactions = new[] { new { amount = monto, related_resources = new[] { new { sale = new { id = (string)p["CodigoAutorizacion"], state = "completed", amount = monto, payment_mode = "INSTANT_TRANSFER", parent_payment = id, create_time = (string)p["Fecha"], update_time = (string)p["Fecha"] } } } } }
            });
        }

        /// <summary>The checkout's approval (Braintree's client API): a PayPal account of the data gets a one-use nonce for the charge.</summary>
        static object AprobarPayPal(Solicitud s)
        {
            var cuenta = D.Clientes["PayPal"].FirstOrDefault(x => string.Equals((string)x["Cuenta"], Txt(Cuerpo(s), "Cuenta"), StringComparison.OrdinalIgnoreCase));
            // This stub accepts any non-empty Authorization header, whereas Braintree's client API
            // rejects a client authorization it cannot validate.
            if (string.IsNullOrEmpty(s.E("Authorization")) || cuenta == null)
                return Error("Cuenta PayPal no reconocida");
            var nonce = Guid.NewGuid().ToString();
            D.Agregar("NoncesPayPal", O("Nonce", nonce, "Cuenta", cuenta["Cuenta"]));
            return R("Correcto", O("Nonce", nonce));
        }

        /// <summary>Charges the account that approved the nonce (used once) with its funds.</summary>
        static object PagoPayPal(Solicitud s)
        {
            var b = Cuerpo(s);
            var nonce = Txt(b, "PaymentMethodNonce") ?? "";
            var importe = Dec(b, "Amount");
            var aprobado = D.Lista("NoncesPayPal").FirstOrDefault(x => (string)x["Nonce"] == nonce);
            var cuenta = D.Clientes["PayPal"].FirstOrDefault(x => (string)x["Cuenta"] == (string)aprobado?["Cuenta"]);
            string motivo = nonce == "" ? "Falta el nonce de PayPal" : cuenta == null ? "Nonce de PayPal no aprobado" : importe <= 0 ? "Importe inválido" : (decimal)cuenta["Fondos"] - D.Lista("PagosPayPal").Where(x => (string)x["Cuenta"] == (string)cuenta["Cuenta"]).Sum(x => (decimal)x["Importe"]) < importe ? "Fondos insuficientes en PayPal" : null;
            if (motivo != null)
                return Error(motivo);
            aprobado.Remove();
            var id = "PAY-" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpper();
            var pago = O("Id", id, "CodigoAutorizacion", id,
                "Importe", importe, "Cuenta", cuenta["Cuenta"], "Aprobado", true, "Fecha", DateTime.Now.ToString("s"));
            D.Agregar("PagosPayPal", pago);
            return R("Correcto", null, id);
        }

        static decimal CreditoDisponible(string cliente)
        {
            var linea = D.Clientes["Creditos"].FirstOrDefault(x => (string)x["ClaveCliente"] == cliente);
            return linea == null ? 0 : (decimal)linea["Limite"] - D.Lista("Creditos").Where(x => (string)x["NumeroAfiliacion"] == cliente).Sum(x => (decimal)x["CreditoSolicitado"]);
        }

        static IEnumerable<JObject> Plan(decimal monto, int pagos) => Enumerable.Range(1, pagos).Select(i => O(
            "NumeroDePago", i, "ImportePago", Math.Round(monto * 1.1m / pagos, 2), "FechaDePago", DateTime.Today.AddDays(15 * i)));

        static object OpcionesCredito(Solicitud s)
        {
            var b = Cuerpo(s);
            var cliente = Txt(b, "NumeroAfiliacion");
            var monto = Dec(b, "CreditoASolicitar");
            var disponible = CreditoDisponible(cliente);
            if (monto <= 0 || monto > disponible)
                return Error("Crédito disponible insuficiente: " + disponible);
            return R("Correcto", new
            {
                FechaSolicitud = DateTime.Now, CreditoDisponible = disponible, CreditoUsado = D.Clientes["Creditos"].Where(x => (string)x["ClaveCliente"] == cliente).Sum(x => (decimal)x["Limite"]) - disponible, Periodicidad = "Quincenal",
                OpcionesPagoCredito = new[] { 2, 4, 6 }.Select(n => new { CreditoSolicitado = monto, NumeroPagos = n, ImportePorPago = Math.Round(monto * 1.1m / n, 2), FechaPrimerPago = DateTime.Today.AddDays(15), FechaUltimoPago = DateTime.Today.AddDays(15 * n), Seleccionado = false })
            });
        }

        static object RegistrarCredito(Solicitud s)
        {
            var b = Cuerpo(s);
            var cliente = Txt(b, "NumeroAfiliacion");
            var monto = Dec(b, "CreditoASolicitar");
            int pagos = Math.Max(1, I(Txt(b, "NumeroPagos")));
            JObject registro;
            var disponible = CreditoDisponible(cliente);
            if (monto <= 0 || monto > disponible)
                return Error("Crédito disponible insuficiente: " + disponible);
            var codigo = I(Txt(b, "CodigoAutorizacion"));
            // The code the credit service gave the customer, kept with the credit line.
            if (codigo != I((string)D.Clientes["Creditos"].First(x => (string)x["ClaveCliente"] == cliente)["Codigo"]))
                return Error("El código de autorización no es el que se te dio");
            if (D.Lista("Creditos").Any(x => (int)x["CodigoAutorizacion"] == codigo))
                return Error("El código de autorización ya fue usado");
            var detalle = new JArray(Plan(monto, pagos));
            registro = O("NumeroAfiliacion", cliente, "CreditoSolicitado", monto, "NumeroPagos", pagos,
                "ImportePorPago", detalle[0]["ImportePago"], "FechaPrimerPago", detalle.First["FechaDePago"], "FechaUltimoPago", detalle.Last["FechaDePago"],
                "CodigoAutorizacion", codigo, "IdCredito", D.NuevoFolio(), "FechaSolicitud", DateTime.Now,
                "CreditoDisponible", disponible - monto, "Periodicidad", "Quincenal", "DetallePagos", detalle, "Aprobado", true);
            D.Lista("Creditos").Add(registro);
            return R("Correcto", registro);
        }
    }
}
