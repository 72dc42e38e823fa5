/*
 * Tests paying a confirmed order with the in-app credit option. HastaElCredito runs the given
 * login commands and the shared T-shirt reservation and payment-method steps, dumps the payment
 * methods as p[0], and opens row 2 of that list. Each test then enters a credit code, and its
 * assertions compare later screens with the backend state read from the run's folder.
 */
using System;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class CreditoTests
    {
        // From the log-in to the credit (Volana) code dialog: a T-shirt is reserved, the order confirmed and paid now.
        static string HastaElCredito(string sesion) =>
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\n" + sesion + Telefono.PlayeraConfirmada + Telefono.FormasDePago +
            "dump\nitem rvFormasPago 2 linearPedido\n";

        [Fact]
        public void GabrielaPagaSuPedidoConCreditoEnCuatroPagosYVeSuRecibo()
        {
            var carpeta = Telefono.Carpeta();
            // Code 123456 is accepted. Period row 1 (four payments) is selected before p[1], and
            // the credit is confirmed and accepted before the receipt in p[2].
            var p = Telefono.Pantallas(Telefono.Ejecutar(HastaElCredito(
                "type editTextMail gabriela@example.com\ntype editTextcontrasena Gaby2024\ntap BtnLoginCorreoAceptar\n") +
                "type tiCodigoVolana 123456\ntap btDialogoVolana\nitem lstPeriodoCredito 1 cbDiasSeleccionados\ndump\ntap btnConfirmarCredito\n" +
                "button positive\ndump", carpeta));
            var estado = Telefono.Estado(carpeta);
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "700007");
            // Single asserts that exactly one credit was recorded, and exactly one order for
            // customer 700007.
            var credito = estado["Creditos"].Single();
            Assert.Contains("tv_FPagos TextView \"Volana\"", p[0]);
            Assert.Contains("tvCreditoDisponible TextView \"$ 5,000.00  MXN\"", p[1]);
            Assert.Contains("lstPeriodoCredito RecyclerView items=3", p[1]);
            Assert.Contains("tv_periodo_credito TextView \"4\"", p[1]);
            Assert.Equal("700007", (string)credito["NumeroAfiliacion"]);
            Assert.Equal(4, (int)credito["NumeroPagos"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)credito["CreditoSolicitado"]);
            // The credit requested equals the order total, and availability drops from 5000 by
            // that amount; a 1,000 total would leave 4,000.
            Assert.Equal(5000m - (decimal)orden["TotalPorPagar"], (decimal)credito["CreditoDisponible"]);
            // The paid order is found through its authorization, which equals the typed code, and
            // its status becomes 10.
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "700007" && (string)o["Autorizacion"] == "123456");
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Contains("FragmentConfirmarPago", p[2]);
            Assert.Contains("id_transaccion TextView \"123456\"", p[2]);
            Assert.Contains("folio TextView \"" + credito["IdCredito"] + "\"", p[2]);
            Assert.Contains("lblPeriodo TextView \"4\"", p[2]);
            var cupon = orden["ListaPromocionesCupones"].Single();
            Assert.Contains("txtDescCupon TextView \"" + cupon["Descripcion"] + "\"", p[2]);
            Assert.Equal((string)cupon["Descripcion"], (string)pedido["Cupones"].Single()["Descripcion"]);
            // The per-payment amount is formatted with two decimals in the invariant culture, so
            // the expected text does not depend on the machine's locale.
            Assert.Contains("lblMontoPeriodo TextView \"" + ((decimal)credito["ImportePorPago"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "\"", p[2]);
        }

        [Fact]
        public void UnCodigoVacioPideOtroYUnMontoMayorQueElCreditoDisponibleSeRechazaConElMensajeDelServicio()
        {
            var carpeta = Telefono.Carpeta();
            // Tapping with an empty code dumps p[1] with a field error; code 777 then brings the
            // service's insufficient-credit message in p[2].
            var p = Telefono.Pantallas(Telefono.Ejecutar(HastaElCredito(
                "type editTextMail elena@example.com\ntype editTextcontrasena Elena2024\ntap BtnLoginCorreoAceptar\n") +
                "tap btDialogoVolana\ndump\ntype tiCodigoVolana 777\ntap btDialogoVolana\ndump", carpeta));
            Assert.Contains("tiCodigoVolana EditText error=\"Valor incorrecto\"", p[1]);
            Assert.Contains("dialog: AlertDialog \"Volana\" message=\"Crédito disponible insuficiente: 100\"", p[2]);
            Assert.DoesNotContain("FragmentPagoCredito", p[2]);
            var estado = Telefono.Estado(carpeta);
            Assert.Empty(estado["Creditos"]);
            // Since the service refused, no credit exists and the order of customer 600005 keeps
            // status 9.
            Assert.Equal(9, (int)estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005")["Estatus"]);
        }
    }
}
