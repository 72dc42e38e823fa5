/*
 * Checks delivery choices by driving the app with newline-separated command scripts: picking a
 * pickup branch by postal code, switching carrier, and store pickup. Each test takes a fresh
 * folder from Telefono.Carpeta and runs one script in it with Telefono.Ejecutar. It splits the
 * output into dumps with Telefono.Pantallas, then reads the JSON state left in that folder with
 * Telefono.Estado. Screen and state are tied together, e.g. the folio on the last screen must be
 * the saved order's folio.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class EntregaTests
    {
        // Carla (USA, home delivery, pays now) reserves a T-shirt and reaches the order summary; the app's country is given first.
        static string AlResumen(string pais) =>
            pais + "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail carla@example.com\ntype editTextcontrasena Carla2024\n" +
            "tap BtnLoginCorreoAceptar\nbutton positive\nbutton positive\n" + Telefono.PlayeraConfirmada + "button positive\nbutton positive\n";

        [Fact]
        public void LaEntregaEnOficinaDeLaPaqueteriaSeEligePorCodigoPostalYQuedaEnElPedidoPagado()
        {
            var carpeta = Telefono.Carpeta();
            var p = Telefono.Pantallas(Telefono.Ejecutar(AlResumen("select select_pais_spinner 1\n") +
                "select spnUdns 1\ndump\ntype popup_ocurreCP 06000\ntap popup_buscarDir\ndump\nbutton positive\n" +
                "type popup_ocurreCP 90057\ntap popup_buscarDir\ndump\nitem popup_recycler_ocurre 0 item_sucursal_recicler\ndump\n" +
                "tap btnAceptarTarjeta\nitem rvFormasPago 0 linearPedido\ntype txtNumeroTarjeta 4111111111111111\n" +
                "type txtMesVigenciaTarjeta 12\ntype txtAnioVigenciaTarjeta 30\ntap ckVisa\ntype txtCodigoTarjeta 123\ntap btnAceptarConfir\ndump", carpeta));
            Assert.Contains("DialogoSeleccionSucursalOcurre", p[1]);
            // Compares positions rather than presence: after the first lookup one branch must come
            // ahead of the other, and after the 90057 lookup the reverse is expected, so the list
            // order must follow the postal code.
            Assert.True(p[1].IndexOf("\"DHL Service Point Downtown\"") < p[1].IndexOf("\"Estafeta Ocurre Westlake\""));
            Assert.Contains("message=\"Código postal no encontrado\"", p[2]);
            Assert.True(p[3].IndexOf("\"Estafeta Ocurre Westlake\"") < p[3].IndexOf("\"DHL Service Point Downtown\""));
            Assert.DoesNotContain("DialogoSeleccionSucursalOcurre", p[4]);
            Assert.Contains("tvNombreSucursal TextView \"Estafeta Ocurre Westlake\"", p[4]);
            Assert.Contains("tvDireccion TextView \"Wilshire Blvd 1800   90057 Los Angeles California\"", p[4]);
            // Single needs exactly one paid (status 10) order of this customer whose Envio is a
            // JSON object; the ?. turns a missing Envio into null, so such orders are skipped
            // instead of throwing.
            var pedido = Telefono.Estado(carpeta)["Pedidos"].Single(o => (string)o["ClaveCliente"] == "400003" && (int)o["Estatus"] == 10 && o["Envio"]?.Type == JTokenType.Object);
            Assert.Equal(3, (int)pedido["Envio"]["TipoEnvioId"]);
            Assert.Equal("Estafeta Ocurre Westlake", (string)pedido["Envio"]["SucursalEnvio"]);
            Assert.Equal("90057", (string)pedido["Envio"]["Direccion"]["CodigoPostal"]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", p[5]);
        }

        [Fact]
        public void CambiarDePaqueteriaCambiaElFleteYElTotalDeLaOrden()
        {
            var carpeta = Telefono.Carpeta();
            var p = Telefono.Pantallas(Telefono.Ejecutar(AlResumen("") + "tap btnPaqueteria\ndump\nitem rvPaqueterias 1 linearPaqueterias\ndump", carpeta));
            Assert.Contains("tvPaqueterias TextView \"DHL\"", p[0]);
            // Last takes the final matching entry in the saved list, so earlier orders of the same
            // customer do not affect the freight and total checks.
            var orden = Telefono.Estado(carpeta)["OrdenesCompra"].Last(x => (string)x["ClaveCliente"] == "400003");
            Assert.Equal("DHL", (string)orden["Paqueteria"]["Nombre"]);
            Assert.Equal(149m, (decimal)orden["CostoFlete"]);
            Assert.Contains("tvPaqueteriaActual TextView \"DHL\"", p[1]);
            // The freight must be shown in the same text format Dolares gives, here 149 becoming
            // "$ 149.00  USD" with two spaces before the currency.
            Assert.Contains("tvEnvioPago TextView \"$ 149.00  USD\"", p[1]);
            Assert.Contains("tvTotalPagar TextView \"" + Telefono.Dolares(orden["TotalPorPagar"]) + "\"", p[1]);
        }

        [Fact]
        public void ClickAndCollectEnviaElPedidoReservadoALaTiendaEnLinea()
        {
            var carpeta = Telefono.Carpeta();
            var p = Telefono.Pantallas(Telefono.Ejecutar(
                "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\ntype editTextcontrasena Ana12345\n" +
                "tap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\n" + Telefono.PlayeraConfirmada +
                "tap btn_aplicar_stell\nbutton positive\ndump\ntap imgPasoChekInSelf\ndump", carpeta));
            Assert.Contains("imgPasoChekInSelf Button \"Recoge en tienda\"", p[0]);
            Assert.Contains("FragmentClickCollect", p[1]);
            Assert.Contains("webView WebView url=http://tienda.example/clickcollect", p[1]);
            var estado = Telefono.Estado(carpeta);
            // Status 9 marks the reserved, not yet paid order here; the single ClickCollect record
            // must point to its folio and repeat its totals.
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
            var envio = estado["ClickCollect"].Single();
            Assert.Equal("100001", (string)envio["NumeroCliente"]);
            Assert.Equal("0101", (string)envio["ClaveSucursal"]);
            Assert.Equal((string)pedido["Folio"], (string)envio["PedidoConfirmado"].Single()["FolioPedido"]);
            // Totals are summed over the order's product lines, e.g. lines with Cantidad 1 and 2
            // and Importe 10 and 20 must give 3 pieces and a payment of 30.
            Assert.Equal(pedido["Productos"].Sum(l => (int)l["Cantidad"]), (int)envio["CantidadTotalProductos"]);
            Assert.Equal(pedido["Productos"].Sum(l => (decimal)l["Importe"]), (decimal)envio["PagoTotal"]);
        }
    }
}
