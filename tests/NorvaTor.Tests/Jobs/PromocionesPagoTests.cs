/*
 * Checks a promoted purchase paid by card in the USA against both the device screens and the
 * backend record. A single lazily started device run makes the whole purchase once in a fresh data
 * folder. Its output is split into screen dumps and the backend's estado.json is parsed, and both
 * tests read that shared pair. Screens are picked by dump position, while orders, charges and
 * pedidos are found by querying the JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class PromocionesPagoTests
    {
        // Carla (USA) buys the grey backpack, which the backend's "Back to school" promotion discounts, changes the carrier (the summary is computed again), opens the promotion, then pays by card.
        static readonly Lazy<(string[] Partes, JObject Estado)> Compra = new Lazy<(string[], JObject)>(() =>
        {
            var carpeta = Telefono.Carpeta();
            // The four dump commands fix the indices the tests use: 0 after picking the second
            // carrier, 1 with the promotion dialog open, 2 on the card form after choosing the
            // first payment form, and 3 after confirming the card.
            var salida = Telefono.Ejecutar(
                "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail carla@example.com\ntype editTextcontrasena Carla2024\n" +
                "tap BtnLoginCorreoAceptar\nbutton positive\nbutton positive\nmenu home\nitem list_slidermenu 0\ntype search_src_text 3000102\\n\n" +
                "tap agregarABolsaButton\nitem lv_clientes_bolsa 0\nselect product_seek 1\ntap btn_aceptar_dialog\nwait 1000\nmenu app_bar_cart\n" +
                "tap buttonaccion\nbutton positive\ntap btnOrderFooter\ntap confirmarpedidobtn\n" +
                "button positive\nbutton positive\ntap btnPaqueteria\nitem rvPaqueterias 1 linearPaqueterias\ndump\ntap lblPromocionAplicada\ndump\nback\ntap btnAceptarTarjeta\n" +
                "item rvFormasPago 0 linearPedido\ndump\ntype txtNumeroTarjeta 4111111111111111\ntype txtMesVigenciaTarjeta 12\n" +
                "type txtAnioVigenciaTarjeta 30\ntap ckVisa\ntype txtCodigoTarjeta 123\ntap btnAceptarConfir\ndump", carpeta);
            return (Telefono.Pantallas(salida), Telefono.Estado(carpeta));
        });

        [Fact]
        public void EnEstadosUnidosLaTarjetaNoOfreceBancoNiMensualidadesYSeCobraDeContado()
        {
            var (partes, estado) = Compra.Value;
            // Single throws unless exactly one paid order exists for that customer key, so an
            // unpaid or duplicated purchase fails here.
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "400003" && (string)x["EstatusOrden"] == "Pagada");
            Assert.Contains("fragments: MainBannersFragment, PagoTarjetaFragment, ConfirmacionTarjetaFragment", partes[2]);
            Assert.Contains("lblPagoPor TextView \"" + Telefono.Dolares(orden["TotalPorPagar"]) + "\"", partes[2]);
            // The test fails if any of these ids appears in the card dump; "comision " is matched
            // with its trailing space.
            foreach (var id in new[] { "btnOpcionesBancos", "btnOpcionesMensualidades", "lblopcionBanco", "lblopcionMensualidades", "comision " })
                Assert.DoesNotContain(id, partes[2]);
            var cargo = estado["Cargos"].Single();
            Assert.True((bool)cargo["Aprobado"]);
            // A charge with no Mensualidades and an Importe equal to the order total is what this
            // test takes as a single up-front payment.
            Assert.Null((string)cargo["Mensualidades"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)cargo["Importe"]);
        }

        [Fact]
        public void LaPromocionDelBackendSeDesglosaBajaElTotalYElPedidoPagadoGuardaSusCupones()
        {
            var (partes, estado) = Compra.Value;
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "400003" && (string)x["EstatusOrden"] == "Pagada");
            Assert.Equal(6.00m, (decimal)orden["TotalImporteDescuentoPromocion"]);
            Assert.Equal("DHL", (string)orden["Paqueteria"]["Nombre"]);
            // Worked example: the 6.00 promotion is 20% of the 30 subtotal and comes off before
            // tax and the carrier cost are added, so the total is 24 + Tax + Costo.
            Assert.Equal(30m - 6m + (decimal)orden["Tax"] + (decimal)orden["Paqueteria"]["Costo"], (decimal)orden["TotalPorPagar"]);
            Assert.Contains("lblPromocionAplicada TextView \"$ 6.00  USD\"", partes[0]);
            Assert.Contains("tvTotalPagar TextView \"" + Telefono.Dolares(orden["TotalPorPagar"]) + "\"", partes[0]);
            // Cutting at the dialog header keeps these assertions from matching text on the screen
            // behind the dialog.
            var dialogo = partes[1].Substring(partes[1].IndexOf("dialog: Dialog"));
            Assert.Contains("tv_tituloCrearCategoria TextView \"$ 6.00  USD\"", dialogo);
            Assert.Contains("txtCodigoPromocion TextView \"3000102\"", dialogo);
            Assert.Contains("txtCantidadPromocion TextView \"x1\"", dialogo);
            Assert.Contains("txtPromocion TextView \"Back to school\"", dialogo);
            Assert.Contains("txtPorcentaje TextView \"20%\"", dialogo);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)estado["Cargos"].Single()["Importe"]);
            // The stored pedido is found through the order's folio, and Single on Folios fails if
            // the order holds more than one.
            var pedido = estado["Pedidos"].Single(o => (long)o["Folio"] == (long)orden["Folios"].Single());
            Assert.Equal("$5 off your next order", (string)pedido["Cupones"].Single()["Descripcion"]);
            Assert.Contains("DialogConfirmarPedido", partes[3]);
        }
    }
}
