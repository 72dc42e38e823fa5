/*
 * Checks paying an order with a card form, a bank web form with monthly instalments, a PayPal
 * checkout and a cash voucher, including refused codes and retries. Shared script prefixes take a
 * signed-in customer to a payment screen. Each test adds the final steps, runs in a fresh folder,
 * and checks both the dumps split by Telefono.Pantallas and the saved charges, orders and purchase
 * orders. Records are linked by keys: a charge's CodigoAutorizacion or a PayPal payment's Id must
 * be the order's Autorizacion. Here status 10 goes with paid orders and 9 with unpaid ones.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class PagoTests
    {
        // Carla (USA, call-center branch: home delivery, pays now) orders a T-shirt and opens the card form.
        const string HastaLaTarjeta =
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail carla@example.com\ntype editTextcontrasena Carla2024\n" +
            "tap BtnLoginCorreoAceptar\nbutton positive\nbutton positive\n" + Telefono.PlayeraConfirmada + "button positive\n" +
            "button positive\ndump\ntap btnAceptarTarjeta\ndump\nitem rvFormasPago 0 linearPedido\n" +
            "type txtNumeroTarjeta 4111111111111111\ntype txtMesVigenciaTarjeta 12\ntype txtAnioVigenciaTarjeta 30\ntap ckVisa\n";

        // Elena (México, home delivery) orders a T-shirt, picks "Pago con tarjeta" and fills the bank's web form.
        const string FormaDelBanco = "web wvMetodosPago numero=4111111111111111&mes=12&anio=30&titular=Elena Diaz&cvv=";
        /// <summary>
        /// Ends with FormaDelBanco, whose query stops at cvv=, so each test appends the code and
        /// any extra fields, e.g. + "123&amp;meses=3" submits cvv=123&amp;meses=3; its one dump
        /// gives screen 0.
        /// </summary>
        const string HastaLaFormaDelBanco =
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail elena@example.com\ntype editTextcontrasena Elena2024\n" +
            "tap BtnLoginCorreoAceptar\n" + Telefono.PlayeraConfirmada + Telefono.FormasDePago + "item rvFormasPago 1 linearPedido\ndump\n" + FormaDelBanco;

        // Gabriela (México, home delivery) orders a T-shirt and opens PayPal's checkout from the payment forms.
        static readonly string HastaPayPal = Telefono.Sesion("gabriela@example.com", "Gaby2024") +
            Telefono.PlayeraConfirmada + Telefono.FormasDePago + "item rvFormasPago 3 linearPedido\ndump\n";

        [Fact]
        public void ElPedidoSePagaConTarjetaYQuedaPagado()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(HastaLaTarjeta + "type txtCodigoTarjeta 123\ntap btnAceptarConfir\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            var estado = Telefono.Estado(carpeta);
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "400003");
            Assert.Contains("PagoTarjetaFragment", partes[0]);
            Assert.Contains("tvPaqueteriaActual TextView \"Estafeta\"", partes[0]);
            // These amount checks leave off the closing quote, so the text only has to start with
            // what Dolares gives for the saved value.
            Assert.Contains("tvEnvioPago TextView \"" + Telefono.Dolares(orden["CostoFlete"]), partes[0]);
            // A positive Tax keeps the tax-line check from passing on a zero amount.
            Assert.True((decimal)orden["Tax"] > 0);
            Assert.Contains("tvImpuesto TextView \"" + Telefono.Dolares(orden["Tax"]), partes[0]);
            Assert.Contains("tvTotalPagar TextView \"" + Telefono.Dolares(orden["TotalPorPagar"]), partes[0]);
            Assert.Contains("tv_FPagos TextView \"Pago con tarjeta\"", partes[1]);
            Assert.Contains("tv_FPagos TextView \"PayPal\"", partes[1]);
            Assert.Contains("DialogConfirmarPedido", partes[2]);
            var cargo = estado["Cargos"].Single();
            Assert.True((bool)cargo["Aprobado"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)cargo["Importe"]);
            // The charge keeps only the last four digits of the typed card number behind
            // asterisks.
            Assert.Equal("****1111", (string)cargo["Tarjeta"]);
            // The paid order is found through the charge's authorization code, which ties the
            // order to this exact charge.
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "400003" && (string)o["Autorizacion"] == (string)cargo["CodigoAutorizacion"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[2]);
        }

        [Fact]
        public void ElBancoRechazaUnCodigoEquivocadoYReintentarConElCodigoCorrectoPagaElPedido()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaLaTarjeta + "type txtCodigoTarjeta 999\ntap btnAceptarConfir\ndump\ntap reintentar\n" +
                "type txtNumeroTarjeta 4111111111111111\ntype txtMesVigenciaTarjeta 12\ntype txtAnioVigenciaTarjeta 30\ntype txtCodigoTarjeta 123\ntap btnAceptarConfir\ndump", carpeta));
            Assert.Contains("FragmentConfirmarPago", partes[2]);
            Assert.Contains("error_text TextView \"Código de seguridad incorrecto\"", partes[2]);
            Assert.Contains("reintentar Button", partes[2]);
            var estado = Telefono.Estado(carpeta);
            // Single on each side requires exactly one refused and one approved charge, so the
            // retry adds a new charge instead of changing the refused one.
            var rechazo = estado["Cargos"].Single(x => !(bool)x["Aprobado"]);
            Assert.Equal("Código de seguridad incorrecto", (string)rechazo["Motivo"]);
            var cargo = estado["Cargos"].Single(x => (bool)x["Aprobado"]);
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "400003" && (string)o["Autorizacion"] == (string)cargo["CodigoAutorizacion"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[3]);
        }

        [Fact]
        public void EnMexicoLaFormaDelBancoCobraATresMesesYElReciboYElSeguimientoMuestranElPedidoPagado()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaLaFormaDelBanco + "123&meses=3\ndump\ntap aceptar\ndump\n" +
                "menu home\nbutton positive\nmenu home\nitem list_slidermenu 5\nselect listView 1\nwait 500\nitem listaConsulta 4\ndump", carpeta));
            var estado = Telefono.Estado(carpeta);
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "600005");
            var cargo = estado["Cargos"].Single();
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005");
            Assert.Contains("wvMetodosPago WebView url=http://pagos.example/tarjeta/", partes[0]);
            Assert.True((bool)cargo["Aprobado"]);
            // Banorte's 3 months (BancosMensualidades) carry a 4.5 % commission.
            Assert.Equal("3", (string)cargo["Mensualidades"]);
            // Math.Round on decimal rounds halves to even, e.g. a 599.00 total gives 625.955,
            // which becomes 625.96.
            Assert.Equal(Math.Round((decimal)orden["TotalPorPagar"] * 1.045m, 2), (decimal)cargo["Importe"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Equal((string)cargo["CodigoAutorizacion"], (string)pedido["Autorizacion"]);
            Assert.Contains("DialogConfirmarPedido", partes[1]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[1]);
            Assert.Contains("FragmentConfirmarPago", partes[2]);
            Assert.Contains("id_transaccion TextView \"" + cargo["CodigoAutorizacion"] + "\"", partes[2]);
            Assert.Contains("folio TextView \"" + pedido["Folio"] + "\"", partes[2]);
            // Only the date's shape is checked: three word characters, two digits, a comma and
            // four digits.
            Assert.Matches("fecha TextView \"\\w{3} \\d{2}, \\d{4}\"", partes[2]);
            Assert.Contains("total TextView \"" + Telefono.Pesos((decimal)cargo["Importe"]) + "\"", partes[2]);
            // The regex needs the status label and the piece count next to each other, with only
            // whitespace between them.
            Assert.Matches("lbl_nombre_estatus TextView \"Pagado\"\\s+lbl_productos_cantidad TextView \"1 piezas\"", partes[3]);
            Assert.Contains("FragmentConsultasDetallePedidos", partes[3]);
            Assert.Contains(" " + pedido["Folio"] + "\"", partes[3]);
        }

        [Fact]
        public void LaFormaDelBancoRechazaUnCodigoEquivocadoConSuMotivoYReintentarCobraLaTarjeta()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaLaFormaDelBanco + "999\ndump\ntap reintentar\n" + FormaDelBanco + "123\ndump", carpeta));
            Assert.Contains("FragmentConfirmarPago", partes[1]);
            Assert.Contains("error_text TextView \"Código de seguridad incorrecto\"", partes[1]);
            var estado = Telefono.Estado(carpeta);
            Assert.Equal("Código de seguridad incorrecto", (string)estado["Cargos"].Single(x => (bool)x["Aprobado"] == false)["Motivo"]);
            var cargo = estado["Cargos"].Single(x => (bool)x["Aprobado"]);
            // Without instalments the approved charge must equal the order total exactly, with no
            // commission.
            Assert.Equal((decimal)estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "600005")["TotalPorPagar"], (decimal)cargo["Importe"]);
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005");
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Equal((string)cargo["CodigoAutorizacion"], (string)pedido["Autorizacion"]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[2]);
        }

        [Fact]
        public void GabrielaApruebaElPagoConSuCuentaPayPalYElReciboMuestraFolioYTotal()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaPayPal + "type paypal_cuenta gabriela@example.com\ntap paypal_aprobar\ndump", carpeta));
            var estado = Telefono.Estado(carpeta);
            var pago = estado["PagosPayPal"].Single();
            var pedido = estado["Pedidos"].Single(o => (string)o["Autorizacion"] == (string)pago["Id"]);
            // Last picks the final purchase order whose Folios list holds the order's folio, so
            // older orders listing the same folio do not matter.
            var orden = estado["OrdenesCompra"].Last(x => x["Folios"].Any(f => (long)f == (long)pedido["Folio"]));
            Assert.StartsWith("DropInActivity", partes[0]);
            Assert.Equal("gabriela@example.com", (string)pago["Cuenta"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)pago["Importe"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Contains("FragmentConfirmarPago", partes[1]);
            Assert.Contains("folio TextView \"" + pedido["Folio"] + "\"", partes[1]);
            Assert.Contains("total TextView \"" + Telefono.Pesos((decimal)pago["Importe"]) + "\"", partes[1]);
            // The expected date is today in es-MX as abbreviated month, day and year, upper-cased
            // to match the receipt.
            Assert.Contains("fecha TextView \"" + DateTime.Now.ToString("MMM dd, yyyy", new System.Globalization.CultureInfo("es-MX")).ToUpper() + "\"", partes[1]);
        }

        [Fact]
        public void CancelarElPagoPayPalDejaElPedidoSinPagarConElMensajeDeLaApp()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaPayPal + "tap paypal_cancelar\ndump", carpeta));
            Assert.Contains("dialog: AlertDialog \"Procesando pago...\" message=\"La opción de pago fue rechazada\"", partes[1]);
            Assert.DoesNotContain("Cargando...", partes[1]);
            var estado = Telefono.Estado(carpeta);
            // The JObject indexer returns null for a missing key, so cancelling must not create
            // the PagosPayPal collection at all, not even an empty one.
            Assert.Null(estado["PagosPayPal"]);
            // Single requires the customer's latest purchase order to hold exactly one folio,
            // whose order must stay at status 9.
            var folio = (long)estado["OrdenesCompra"].Last(x => (string)x["ClaveCliente"] == "700007")["Folios"].Single();
            Assert.Equal(9, (int)estado["Pedidos"].Single(o => (long)o["Folio"] == folio)["Estatus"]);
        }

        [Fact]
        public void EnMexicoSeGeneraLaFichaOxxoConSuReferenciaYElRegaloRechazadoNoEntra()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(
                "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail elena@example.com\ntype editTextcontrasena Elena2024\n" +
                "tap BtnLoginCorreoAceptar\n" + Telefono.PlayeraConfirmada + Telefono.FormasDePago + "dump\nitem rvFormasPago 0 linearPedido\ndump\nbutton positive\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("tv_FPagos TextView \"OXXO Pay\"", partes[0]);
            // The cash option must show its payment cap of 10000 in the Pesos format.
            Assert.Contains("tv_monto_Formapago TextView \"Pago máximo " + Telefono.Pesos(10000) + "\"", partes[0]);
            Assert.Contains("tv_FPagos TextView \"Pago con tarjeta\"", partes[0]);
            Assert.Contains("en efectivo en una tienda OXXO", partes[1]);
            Assert.Contains("FragmentOxxoPay", partes[2]);
            var estado = Telefono.Estado(carpeta);
            var ficha = estado["Oxxo"].Single(x => (string)x["ClaveCliente"] == "600005");
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "600005");
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)ficha["Importe"]);
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005");
            Assert.Equal(9, (int)pedido["Estatus"]);
            Assert.Equal((string)ficha["Referencia"], (string)pedido["Autorizacion"]);
            // The nullable cast makes lines without a Regalo value count as non-gifts instead of
            // throwing, so only a line marked true fails.
            Assert.DoesNotContain(pedido["Productos"], l => (bool?)l["Regalo"] == true);
        }
    }
}
