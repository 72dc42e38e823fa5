/*
 * Scripts shopping-bag sessions from adding catalogue products through reserving, confirming the
 * order and choosing gift promotions. The dumped screens are checked against the orders and bag
 * sessions stored in each test's folder from Telefono.Carpeta. Tests extend one of the string
 * prefixes, or in the gift test use a script of their own, so screen indexes count the prefix's
 * dumps too: two in BolsaReservada, one in BolsaPorCliente and none in AfiliadaReserva. Some
 * expected values, such as the model code and prices, are read from an earlier dump and compared
 * with the stored order or a later screen.
 */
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
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\ntype editTextcontrasena Ana12345\n" +
            "tap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nmenu home\nitem list_slidermenu 0\nitem expandable_list_view_main_categories 0\n" +
            "item expandable_list_view_main_categories 1\nwait 500\nitem gridView2 0\ntap agregarABolsaButton\n" +
            "item lv_clientes_bolsa 0\nselect product_seek 2\ntap btn_aceptar_dialog\nwait 1000\nmenu app_bar_cart\ndump\n" +
            "tap buttonaccion\nbutton positive\nwait 1000\ndump\n";

        [Fact]
        public void LaBolsaSeReservaYElPedidoSeConfirmaConSuFolio()
        {
            var carpeta = Telefono.Carpeta();
            // After the prefix's two dumps, screens 2 to 4 are the order confirmation, the
            // single-gift offer and the confirmed-order dialog after accepting the gift.
            var pantalla = Telefono.Ejecutar(BolsaReservada +
                "tap btnOrderFooter\ndump\ntap confirmarpedidobtn\ndump\ntap btn_aplicar_stell\nbutton positive\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("numeroproductos TextView \"1 producto\"", partes[0]);
            // Seek position 2 chose size M.
            Assert.Contains("Numero TextView \"M\"", partes[0]);
            Assert.Contains("Reservados ( 1 )", partes[1]);
            Assert.Contains("txtMinutes TextView \"19\"", partes[1]);
            Assert.Contains("FragmentConfirmarPedido", partes[2]);
            Assert.Contains("ProductoStellar_Individual", partes[3]);
            Assert.Contains("tvcostoUnitario TextView \"Costo unitario: $ 1.00  MXN", partes[3]);
            // Single requires exactly one order for customer 100001 with status 9 once confirmed.
            var pedido = Telefono.Estado(carpeta)["Pedidos"].Single(o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
            // The model is shown as two digit groups joined by a dash; together they must equal
            // the stored code, e.g. 200-0101 and 2000101.
            var modelo = System.Text.RegularExpressions.Regex.Match(partes[0], "Modelo TextView \"(\\d+)-(\\d+)\"");
            Assert.Equal(modelo.Groups[1].Value + modelo.Groups[2].Value, (string)pedido["Productos"][0]["Code"]);
            // Formatted with the invariant culture and two decimals so the stored amount matches
            // the label text, e.g. 199.9 becomes 199.90.
            var importe = ((decimal)pedido["Productos"][0]["Importe"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains("PedidoMovilConfirmar_lbl_totalPagarCalculado TextView \"$ " + importe + "  MXN\"", partes[2]);
            // The second line is the applied gift, code 3000102 at the 1.00 offered on the gift
            // screen.
            Assert.Equal("3000102", (string)pedido["Productos"][1]["Code"]);
            Assert.Equal(1m, (decimal)pedido["Productos"][1]["PrecioVenta"]);
            Assert.Contains("DialogConfirmarPedido", partes[4]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[4]);
            // Two articles: the T-shirt and the gift.
            Assert.Contains("cantidadarticulos TextView \"2\"", partes[4]);
        }

        [Fact]
        public void VolverConUnPedidoEnCursoPreguntaConNoLoConservaYConSiLoCancelaEnElServidor()
        {
            var carpeta = Telefono.Carpeta();
            // The first back asks to cancel; button negative keeps the reservation, as the next
            // screen still shows, and the second back asks again. Button positive then cancels and
            // returns to the home banners.
            var pantalla = Telefono.Ejecutar(BolsaReservada + "back\ndump\nbutton negative\nback\ndump\nbutton positive\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("message=\"¿Deseas cancelar el pedido?\"", partes[2]);
            Assert.Contains("Reservados ( 1 )", partes[3]);
            Assert.Contains("message=\"¿Deseas cancelar el pedido?\"", partes[3]);
            Assert.Contains("MainBannersFragment", partes[4]);
            var estado = Telefono.Estado(carpeta);
            // The cancel leaves the stored session list empty and no status-9 order for customer
            // 100001.
            Assert.Empty(estado["Sesiones"]);
            Assert.DoesNotContain(estado["Pedidos"], o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
        }

        // Ana adds one item for herself and two for her contact Elena; the bag shows the customers, Ana is left out.
        const string BolsaPorCliente =
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\ntype editTextcontrasena Ana12345\n" +
            "tap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nmenu home\nitem list_slidermenu 0\nitem expandable_list_view_main_categories 0\n" +
            "item expandable_list_view_main_categories 1\nwait 500\nitem gridView2 0\n" +
            "tap agregarABolsaButton\nitem lv_clientes_bolsa 0\nselect product_seek 2\ntap btn_aceptar_dialog\nwait 1000\n" +
            "tap agregarABolsaButton\nitem lv_clientes_bolsa 1\nselect product_seek 3\ntap btn_aceptar_dialog\nwait 1000\n" +
            "tap agregarABolsaButton\nitem lv_clientes_bolsa 1\nselect product_seek 1\ntap btn_aceptar_dialog\nwait 1000\n" +
            "menu app_bar_cart\ndump\nitem lvVistaLista 0 checkRowContacto\ntap btn_agregarcliente\n";

        [Fact]
        public void EnLaBolsaSeCambiaLaCantidadYSeBorraUnProductoYSeReservaLoQueQueda()
        {
            var carpeta = Telefono.Carpeta();
            // Row 1 is opened and raised by two units, then row 1 is ticked and deleted and row 0
            // ticked before reserving; the assertions expect the raised line, x3 and size G, to be
            // the one left.
            var p = Telefono.Pantallas(Telefono.Ejecutar(BolsaPorCliente +
                "item figuras_recyclerView 1 LinearRecyclerHolder\ntap numberPlusButton\ntap numberPlusButton\ntap btn_aceptarDetalle\ndump\n" +
                "item figuras_recyclerView 1 checkRow\nmenu action_delete_products\nbutton positive\nitem figuras_recyclerView 0 checkRow\ndump\n" +
                "tap buttonaccion\nbutton positive\ndump", carpeta));
            // Regex.Match takes the first totalContacto price on the first screen, and the test
            // treats it as the one-unit price of the line raised to three, e.g. 120.50 gives
            // 361.50.
            var precio = System.Text.RegularExpressions.Regex.Match(p[0], "totalContacto TextView \"\\$ ([0-9.]+)  MXN").Groups[1].Value;
            var triple = (3 * decimal.Parse(precio, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains("countContacto TextView \"2 productos\"", p[0]);
            Assert.DoesNotContain("Contacto TextView \"Ana López\"", p[1]);
            Assert.Contains("cantidad TextView \"x3\"", p[1]);
            Assert.Contains("precioTotale TextView \"$ " + triple + "  MXN\"", p[1]);
            Assert.Contains("figuras_recyclerView RecyclerView items=1", p[2]);
            Assert.Contains("numeroproductos TextView \"4 productos\"", p[2]);
            Assert.Contains("Numero TextView \"G\"", p[2]);
            Assert.Contains("Reservados ( 1 )", p[3]);
            Assert.Contains("lbln_precio_line TextView \"$ " + triple + "  MXN\"", p[3]);
            // The stored bag of customer 100001 holds exactly that one line, for contact 300101.
            var linea = Telefono.Estado(carpeta)["Sesiones"].Single(x => (string)x["ClaveCliente"] == "100001")["Alternativas"].Single();
            Assert.Equal(3, (int)linea["Cantidad"]);
            Assert.Equal("G", (string)linea["DescripcionTalla"]);
            Assert.Equal("300101", (string)linea["ClaveContacto"]);
        }

        // A member just signed up (born 1998-04-10, never asked her birth date) puts a T-shirt in the bag and reserves it.
        const string AfiliadaReserva =
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginAfiliar\ntap FramentAfiliacionBtnSiguiente\n" +
            "type edtAfiliacionNombre Elena\ntype edtAfiliacionPrimerApellido Gomez\ntype edtAfiliacionMail elena.gomez@example.com\n" +
            "type edtAfiliacionPassword Elena2024\ntype edtAfiliacionConformarPassword Elena2024\n" +
            "select spnAfiliacionAnio 10\nselect spnAfiliacionMes 3\nselect spnAfiliacionDia 9\ntap FramentAfiliacionBtnSiguiente\n" +
            "select spnAfiliacionEstado 1\nselect spnAfiliacionCiudad 1\ntype autoCompleteTextColonia Del\nselect autoCompleteTextColonia 0\n" +
            "type edtAfiliacionCalle Hidalgo\ntype edtAfiliacionNumero 12\ntype edtAfiliacionTelefono 5512345678\n" +
            "tap FramentAfiliacionBtnSiguiente\ntap FramentAfiliacionBtnSiguiente\ntap checkBoxTerminos\ntap FramentAfiliacionBtnSiguiente\n" +
            "tap BtnNavegarApp\nbutton negative\nbutton positive\nmenu home\nitem list_slidermenu 0\nitem expandable_list_view_main_categories 0\n" +
            "item expandable_list_view_main_categories 1\nwait 500\nitem gridView2 0\ntap agregarABolsaButton\n" +
            "item lv_clientes_bolsa 0\nselect product_seek 2\ntap btn_aceptar_dialog\nwait 1000\nmenu app_bar_cart\n" +
            "tap buttonaccion\n";

        // The app asks the birth date before reserving: empty is refused, a wrong one ends the session.
        [Fact]
        public void LaBolsaPideLaFechaDeNacimientoYUnaFechaErroneaCierraLaSesion()
        {
            var carpeta = Telefono.Carpeta();
            // The prefix ends at reserving, so the first dump is the birth-date form. Accepting it
            // empty gives the second screen and a wrong date (1/2/1990) the third. Dismissing that
            // leaves the fourth on the home banners.
            var p = Telefono.Pantallas(Telefono.Ejecutar(AfiliadaReserva + "dump\ntap btnFechaNacimientoAceptar\ndump\nbutton positive\n" +
                "type dobDateMonth 1\ntype dobMonth 2\ntype dobYear 1990\ntap btnFechaNacimientoAceptar\ndump\nbutton positive\ndump", carpeta));
            Assert.Contains("dobDateMonth EditText", p[0]);
            Assert.Contains("message=\"Escribe tu fecha de nacimiento\"", p[1]);
            Assert.Contains("AlertDialog \"Seguridad\" message=\"Has superado el número de intentos\"", p[2]);
            Assert.Contains("MainBannersFragment", p[3]);
            // Null, not merely empty as after the cancel above: no session entry is stored at all
            // for this member.
            Assert.Null(Telefono.Estado(carpeta)["Sesiones"]);
        }

        [Fact]
        public void ConSuFechaDeNacimientoLaBolsaSeReserva()
        {
            var carpeta = Telefono.Carpeta();
            // Day 10, month 4, year 1998 match the date picked on the sign-up spinners.
            var p = Telefono.Pantallas(Telefono.Ejecutar(AfiliadaReserva +
                "type dobDateMonth 10\ntype dobMonth 4\ntype dobYear 1998\ntap btnFechaNacimientoAceptar\nbutton positive\ndump", carpeta));
            Assert.Contains("Reservados ( 1 )", p[0]);
            // Exactly one session holding exactly one line.
            Assert.Single(Telefono.Estado(carpeta)["Sesiones"].Single()["Alternativas"]);
        }

        // Jeans reach three gift promotions: the single gift is declined, the second of two alternatives chosen (after applying with none), one of two units taken.
        // They are looked up by code: their category lists its products in whichever order the app's delayed publications of them run.
        [Fact]
        public void LosRegalosConAlternativasYVariasPiezasQuedanEnElPedidoComoSeEligieron()
        {
            var carpeta = Telefono.Carpeta();
            // The doubled backslash keeps \n inside the typed search text, so the script line does
            // not end there.
            var p = Telefono.Pantallas(Telefono.Ejecutar(
                "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\ntype editTextcontrasena Ana12345\n" +
                "tap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nmenu home\nitem list_slidermenu 0\ntype search_src_text 1000201\\n\n" +
                "tap agregarABolsaButton\nitem lv_clientes_bolsa 0\nselect product_seek 1\ntap btn_aceptar_dialog\nwait 1000\n" +
                "menu app_bar_cart\ntap buttonaccion\nbutton positive\ntap btnOrderFooter\n" +
                "tap confirmarpedidobtn\ntap btn_noaplicar_stell\ndump\ntap btn_aplicar_stell_dosalter\ndump\ntap rbTwoAlternativa\ntap btn_aplicar_stell_dosalter\n" +
                "dump\ntap menos\ntap button_aceptar\nbutton positive\ndump", carpeta));
            // Declining the single gift moves on to the two-alternative offer.
            Assert.Contains("ProductoStellar_DosAlternativas", p[0]);
            Assert.Contains("tvtextoStell TextView \"Elige una alternativa por $ 5.00  MXN\"", p[0]);
            // Applying with no alternative chosen only asks for one.
            Assert.Contains("ProductoStellar_DosAlternativas", p[1]);
            Assert.Contains("toast: Selecciona una opción", p[1]);
            // Choosing the second alternative moves on to the gift offered in several units, here
            // 2; the script then lowers it by one before accepting.
            Assert.Contains("ProductoStellar_Individual_Varios", p[2]);
            Assert.Contains("Cantidad TextView \"2\"", p[2]);
            var pedido = Telefono.Estado(carpeta)["Pedidos"].Single(o => (string)o["ClaveCliente"] == "100001" && (int)o["Estatus"] == 9);
            // ToDictionary throws on a repeated code, so each product may appear only once in the
            // stored order.
            var productos = pedido["Productos"].ToDictionary(x => (string)x["Code"], x => (int)x["Cantidad"]);
            // The jeans, the chosen alternative and the multi-unit gift are stored; the declined
            // single gift is absent.
            Assert.Equal(new[] { "1000102", "1000201", "3000101" }, productos.Keys.OrderBy(x => x));
            Assert.Equal(1, productos["3000101"]);
            // One unit of the two offered is stored, with importe 10.
            Assert.Equal(10m, (decimal)pedido["Productos"].Single(x => (string)x["Code"] == "3000101")["Importe"]);
            Assert.Contains("cantidadarticulos TextView \"3\"", p[3]);
        }
    }
}
