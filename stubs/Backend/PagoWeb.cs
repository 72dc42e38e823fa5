// Stand-in for the bank's card payment page (RutaPagoTarjeta): the form for an order's payment folio, the charge, and the answer to the app's "CSharp" interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Backend.Rutas;

namespace Backend
{
    public static class PagoWeb
    {
        static Datos D => Servidor.Datos;

        public static void Agregar(IDictionary<string, Func<Solicitud, object>> t)
        {
            t["/tarjeta"] = Formulario;
            t["/tarjeta/pagar"] = Pagar;
        }

        static Respuesta Pagina(string cuerpo) => new Respuesta(200, "<html><head><title>Pago con tarjeta</title></head><body>" + cuerpo + "</body></html>", "text/html; charset=utf-8");

        /// <summary>The app posts its DatosDto (JSON): the page keeps the folio's amount and customer and shows the card form.</summary>
        static object Formulario(Solicitud s)
        {
            var b = Cuerpo(s);
            var folio = Txt(b, "FolioPago");
            var importe = Dec(b, "PagoTotal");
            if (string.IsNullOrEmpty(folio) || importe <= 0 || D.Cliente(Txt(b, "NumeroAfiliacion"), Txt(b, "UdnCliente")).cliente == null)
                return Pagina("<h1>Solicitud de pago inválida</h1>");
            D.Agregar("PagosWeb", O("FolioPago", folio, "ClaveCliente", Txt(b, "NumeroAfiliacion"), "Udn", Txt(b, "UdnCliente"), "Importe", importe, "Nombre", Txt(b, "NombreCliente")));
            return Pagina("<h1>Folio " + folio + ": $" + importe.ToString("#,0.00") + " MXN</h1>" + Forma(folio, importe));
        }

        /// <summary>The card form of a payment folio, with the months without interest offered for its amount.</summary>
        static string Forma(string folio, decimal importe)
        {
            var meses = string.Concat(Planes(null, importe).GroupBy(x => (int)x["Mensualidad"]).Select(g => "<option value=\"" + g.Key + "\">" + g.Key + " meses sin intereses ("
                + string.Join(", ", g.Select(x => (string)D.General["Bancos"].First(k => (int)k["ClaveBanco"] == (int)x["ClaveBanco"])["NombreBanco"])) + ")</option>"));
            return "<form method=\"post\" action=\"pagar\"><input type=\"hidden\" name=\"folio\" value=\"" + WebUtility.HtmlEncode(folio) + "\"/>"
                + "<input name=\"numero\"/><input name=\"mes\"/><input name=\"anio\"/><input name=\"cvv\"/><input name=\"titular\"/>"
                + "<select name=\"meses\"><option value=\"1\">De contado</option>" + meses + "</select><button type=\"submit\">Pagar</button></form>";
        }

        /// <summary>The months without interest (BancosMensualidades) a bank, or any (null), offers for an amount.</summary>
        static IEnumerable<JToken> Planes(int? banco, decimal importe) =>
            D.General["Mensualidades"].Where(x => (banco == null || (int)x["ClaveBanco"] == banco) && importe >= (decimal)x["MontoMinimo"]);

        /// <summary>The posted form: charged by the bank (Pedidos.Cargo), in the months chosen if the card's bank offers them, with their commission;
        /// the answer's script hands the result to the app; a refused charge shows the form again.</summary>
        static object Pagar(Solicitud s)
        {
            var f = s.Cuerpo.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            string V(string k) => f.TryGetValue(k, out var v) ? v : "";
            var pago = D.Lista("PagosWeb").LastOrDefault(x => (string)x["FolioPago"] == V("folio"));
            if (pago == null)
                return Pagina("<h1>El folio de pago no existe</h1>");
            var tarjeta = D.Clientes["Tarjetas"].FirstOrDefault(x => (string)x["Numero"] == new string(V("numero").Where(char.IsDigit).ToArray()));
            var banco = D.General["Bancos"].FirstOrDefault(x => tarjeta != null && (int)x["ClaveBanco"] == (int)tarjeta["Banco"]);
            int meses = int.TryParse(V("meses"), out var m) && m > 1 ? m : 1;
            var plan = meses == 1 ? null : Planes((int?)banco?["ClaveBanco"], (decimal)pago["Importe"]).FirstOrDefault(x => (int)x["Mensualidad"] == meses);
            var comision = plan == null ? 0 : (decimal)plan["Comision"];
            var total = Math.Round((decimal)pago["Importe"] * (100 + comision) / 100, 2);
            var r = meses > 1 && plan == null ? O("Clave", 2, "Mensaje", "Tu tarjeta no tiene " + meses + " meses sin intereses para este monto")
                : JObject.FromObject(Pedidos.Cargo(new Solicitud { Cuerpo = O("NumeroTarjeta", V("numero"), "MesExpiracion", V("mes"), "AñoExpiracion", V("anio"),
                "CodigoSeguridad", V("cvv"), "Importe", total, "FolioPago", pago["FolioPago"], "ClaveCliente", pago["ClaveCliente"], "Mensualidades", meses.ToString()).ToString() }, "Banorte"));
            bool aprobado = (int)r["Clave"] == 1;
            var json = O("ClaveAutorizacion", aprobado ? (string)r["CodigoAutorizacion"] : "01", "Mensaje", (string)r["Mensaje"], "NombreCompleto", V("titular"),
                "TipoTarjeta", ((string)r["TipoTarjeta"] ?? "").ToUpper(), "Tarjeta", Cifrado.Cifrar(V("numero")), "Mes", Cifrado.Cifrar(V("mes")), "Year", Cifrado.Cifrar(V("anio")),
                "CodigoSeguridad", Cifrado.Cifrar(V("cvv")), "montoTotal", total, "importeComision", total - (decimal)pago["Importe"], "porcentajeComision", comision,
                "Banco", banco, "Mensualidad", banco == null ? null : O("ClaveBanco", banco["ClaveBanco"], "Mensualidad", meses, "UnidadDeNegocio", pago["Udn"]));
            return Pagina("<h1>" + WebUtility.HtmlEncode((string)r["Mensaje"]) + "</h1>" + (aprobado ? "" : Forma(V("folio"), (decimal)pago["Importe"])) + "<script>CSharp.ConfirmarPago(" + JsonConvert.SerializeObject(json.ToString(Formatting.None)) + ");</script>");
        }
    }
}
