/*
 * Exercises the customer's enquiry screens and checks their figures, and for tracking changes it
 * also checks the backend state. Every run replays a log-in, and each read-only enquiry runs once
 * through shared lazy fields. The output is split into dumps that the tests pick by fragment name
 * or by position. Tests that change data use their own folder and read estado.json after the run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    /// <summary>The customer's enquiries: order tracking, cancellation charges, balances, monthly purchases, returns and the price checker.</summary>
    public class SeguimientoTests
    {
        /// <summary>
        /// The tap on btnCancelarOpcion follows the log-in in every run here except the return
        /// test, which starts from Telefono.Carla.
        /// </summary>
        static readonly string Ana = Telefono.Sesion("ana@example.com", "Ana12345") + "tap btnCancelarOpcion\n";

        // One run through the three enquiries of the drawer's "Consultas" that only read: charges, balances (with the available ones), purchases by month.
        static readonly Lazy<string[]> consultas = new Lazy<string[]>(() =>
            Telefono.Ejecutar(Ana + "menu home\nitem list_slidermenu 5\nselect listView 2\ndump\nmenu home\nselect listView 4\ntap linearDisponibles\ndump\nmenu home\nmenu home\nselect listView 3\ntap btnDetalles\ndump")
                .Split(new[] { "activity: " }, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// Two lookups run in one session: dump 0 follows a known code and dump 1 an unknown one.
        /// Splitting on "activity: " without empty entries makes each dump one array element.
        /// </summary>
        static readonly Lazy<string[]> verificador = new Lazy<string[]>(() =>
            Telefono.Ejecutar(Ana + "menu home\nitem list_slidermenu 8\ntype Codigo 1000101\\n\ndump\ntype Codigo 9999\\n\ndump")
                .Split(new[] { "activity: " }, StringSplitOptions.RemoveEmptyEntries));

        [Fact]
        public void ElSeguimientoMuestraLosReservadosYPermiteProrrogarUnoYCancelarOtro()
        {
            // A folder of its own keeps this run's backend changes apart from other runs; Ejecutar
            // creates it before starting the device.
            var carpeta = Path.Combine(Path.GetTempPath(), "norvator-trk-" + Guid.NewGuid().ToString("N"));
            // The first dump lists the tracking cards. Then the first order is opened, the second
            // product row is extended and the fourth is cancelled, each confirmed with the
            // positive button, and the second dump shows the detail.
            var pantalla = Telefono.Ejecutar(Ana + "menu home\nitem list_slidermenu 5\nselect listView 1\nwait 500\ndump\nitem listaConsulta 0\n"
                + "item lvProductosPedidos 1 itemProducto_Check\ntap btnProrrogaPedidos\nbutton positive\n"
                + "item lvProductosPedidos 3 itemProducto_Check\ntap btnCancelarPedidos\nbutton positive\ndump", carpeta);
            // Searching from index 1 skips the header of the first dump at position 0, so this
            // cuts the output where the second dump begins.
            var tarjetas = pantalla.Substring(0, pantalla.IndexOf("activity:", 1));
            Assert.Contains("fragments: FragmentConsultasPedidos", tarjetas);
            // Carriage returns are stripped so that the two-line expectation, a status label
            // directly followed by its piece count, still matches.
            Assert.Contains("lbl_nombre_estatus TextView \"Reservados para ti\"\n              lbl_productos_cantidad TextView \"2 piezas\"", tarjetas.Replace("\r", ""));
            var detalle = pantalla.Substring(tarjetas.Length);
            Assert.Contains("FragmentConsultasDetallePedidos", detalle);
            Assert.Contains("\"100-0101\"", detalle);
            Assert.DoesNotContain("\"200-0101\"", detalle);
            Assert.DoesNotContain("crash:", pantalla);

            // After the run, folio 400001 appears in more than one pedido: the extended product
            // and the cancelled one end up in records with different Estatus values.
            var pedidos = Telefono.Estado(carpeta)["Pedidos"].Where(o => (long)o["Folio"] == 400001).ToList();
            var vigente = pedidos.Single(o => (int)o["Estatus"] == 8)["Productos"].Single();
            Assert.Equal("1000101", (string)vigente["Code"]);
            // Only the date part is compared, and the extension is expected three days after the
            // day the test runs.
            Assert.Equal(DateTime.Today.AddDays(3), ((DateTime)vigente["Prorroga"]).Date);
            Assert.Equal("2000101", (string)pedidos.Single(o => (int)o["Estatus"] == 0)["Productos"].Single()["Code"]);
        }

        [Fact]
        public void LosCargosPorCancelacionSonDelDiezPorCientoDeLoCancelado()
        {
            // Screens are picked by fragment name rather than position, so the order of the
            // enquiries in the shared run does not matter; First throws if the screen is missing.
            var pantalla = consultas.Value.First(p => p.Contains("FragmentConsultaCargosCancelacion"));
            Assert.Contains("num_orden TextView \"400005\"", pantalla);
            Assert.Contains("lblProducto TextView \"Mochila gris\"", pantalla);
            // Worked example: 39.92 is 10% of 399.20.
            Assert.Contains("lblImporte TextView \"$ 39.92  MXN\"", pantalla);
        }

        [Fact]
        public void LosSaldosSeResumenPorEstatusYLosDisponiblesSeDetallan()
        {
            // The balance detail fragment is not enough on its own; the dump must also carry the
            // available count shown after tapping linearDisponibles.
            var pantalla = consultas.Value.First(p => p.Contains("FragmentConsultaSaldoDetalle") && p.Contains("cantidadSaldoDisponible"));
            Assert.Contains("montoSaldoDisponible TextView \"$ 250.50  MXN\"", pantalla);
            Assert.Contains("montoSaldoAplicado TextView \"$ 120.00  MXN\"", pantalla);
            Assert.Contains("cantidadSaldoPromos TextView \"1\"", pantalla);
            Assert.Contains("lblFolioS TextView \"SF300001\"", pantalla);
            Assert.DoesNotContain("SF300002", pantalla);
        }

        [Fact]
        public void LasComprasMensualesSumanLosPedidosPagadosConElDescuentoDelCliente()
        {
            var pantalla = consultas.Value.First(p => p.Contains("FragmentComprasMensuales"));
            Assert.Contains("compras TextView \"$ 1,037.60  MXN\"", pantalla);
            Assert.Contains("neto TextView \"$ 1,037.60  MXN\"", pantalla);
            Assert.Contains("descuento TextView \"20%\"", pantalla);
        }

        [Fact]
        public void ElVerificadorDaElPrecioDelCodigoConElDescuentoDeLaClienta()
        {
            var pantalla = verificador.Value[0];
            Assert.Contains("alternativa TextView \"Playera básica blanca\"", pantalla);
            Assert.Contains("precioProducto TextView \"$199\"", pantalla);
            Assert.Contains("descuentoProducto TextView \"20%\"", pantalla);
            Assert.Contains("subtotal TextView \"$159\"", pantalla);
            // Worked example: the shown 159 less the 20% discount gives 127.2.
            Assert.Contains("total TextView \"$127.2\"", pantalla);
        }

        [Fact]
        public void UnCodigoDesconocidoEnElVerificadorDaElAvisoDeLaApp()
        {
            var pantalla = verificador.Value[1];
            Assert.Contains("dialog: AlertDialog \"Pudo ocurrir un error\" message=\"Revisa tu conexión a internet\"", pantalla);
        }

        [Fact]
        public void LaDevolucionListaLoPagadoYPideConfirmarConElMotivo()
        {
            var pantalla = Telefono.Ejecutar(Telefono.Carla + "menu home\nitem list_slidermenu 5\nselect listView 3\ntap btnDevolucion\nselect spnMeses 1\n"
                + "select radioGroup 0\nitem recyclerDevoluciones 0 checkDevolucion\ntap btnGuardar\ndump");
            Assert.Contains("fragments: FragmentDevoluciones, DialogoConfirmarDevolucion", pantalla);
            Assert.Contains("lblSKU TextView \"Tenis deportivo negro\"", pantalla);
            Assert.Contains("lblNumPedido TextView \"400006\"", pantalla);
            Assert.Contains("RadioButton \"Talla incorrecta\" checked", pantalla);
            Assert.Contains("txtDescripcion TextView \"¿Deseas devolver este producto?\"", pantalla);
        }
    }
}
