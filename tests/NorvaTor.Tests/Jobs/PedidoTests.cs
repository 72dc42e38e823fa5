using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class PedidoTests
    {
        // Ana (star customer, branch delivery) logs in, puts a T-shirt size M in the bag and reserves it.
        const string BolsaReservada =
            "tap tv_aceptar\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\ntype editTextcontrasena Ana12345\n" +
            "tap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nitem list_slidermenu 0\nitem expandable_list_view_main_categories 0\n" +
            "item expandable_list_view_main_categories 1\nwait 4000\nitem gridView2 0\nwait 1000\ntap agregarABolsaButton\n" +
            "item lv_clientes_bolsa 0\nselect product_seek 2\ntap btn_aceptar_dialog\nwait 500\nitem list_slidermenu 4\nwait 500\ndump\n" +
            "tap buttonaccion\nbutton positive\nwait 1000\ndump\n";

        [Fact]
        public void LaBolsaSeReservaYElPedidoSeConfirmaConSuFolio()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(BolsaReservada +
                "tap btnOrderFooter\nwait 1000\ndump\ntap confirmarpedidobtn\nwait 1000\ndump\ntap btn_aplicar_stell\nwait 1000\nbutton positive\nwait 1500\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("numeroproductos TextView \"1 producto\"", partes[0]);
            Assert.Contains("Numero TextView \"M\"", partes[0]);
            Assert.Contains("Reservados ( 1 )", partes[1]);
            Assert.Contains("txtMinutes TextView \"19\"", partes[1]);
            Assert.Contains("FragmentConfirmarPedido", partes[2]);
            Assert.Contains("ProductoStellar_Individual", partes[3]);
            Assert.Contains("tvcostoUnitario TextView \"Costo unitario: $ 1.00  MXN", partes[3]);
            var pedido = Telefono.Estado(carpeta)["Pedidos"].Single(o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
            var modelo = System.Text.RegularExpressions.Regex.Match(partes[0], "Modelo TextView \"(\\d+)-(\\d+)\"");
            Assert.Equal(modelo.Groups[1].Value + modelo.Groups[2].Value, (string)pedido["Productos"][0]["Code"]);
            var importe = ((decimal)pedido["Productos"][0]["Importe"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains("PedidoMovilConfirmar_lbl_totalPagarCalculado TextView \"$ " + importe + "  MXN\"", partes[2]);
            Assert.Equal("3000102", (string)pedido["Productos"][1]["Code"]);
            Assert.Equal(1m, (decimal)pedido["Productos"][1]["PrecioVenta"]);
            Assert.Contains("DialogConfirmarPedido", partes[4]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[4]);
            Assert.Contains("cantidadarticulos TextView \"2\"", partes[4]);
        }

        [Fact]
        public void VolverConUnPedidoEnCursoPreguntaYLoCancelaEnElServidor()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(BolsaReservada + "back\ndump\nbutton positive\nwait 1000\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("message=\"¿Deseas cancelar el pedido?\"", partes[2]);
            Assert.Contains("MainBannersFragment", partes[3]);
            var estado = Telefono.Estado(carpeta);
            Assert.Empty(estado["Sesiones"]);
            Assert.DoesNotContain(estado["Pedidos"], o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
        }
    }
}
