/*
 * Runs return and order-tracking sessions through scripted taps and dumps, then checks the dumped
 * screens and the stored returns, charges and waybills. Devolucion is the shared path to the
 * returns list. conDefecto runs the defect-return session once, on first use, and the two tests
 * that need it read its screens and folder from that single run. The other tests use their own
 * temp folder, or none when they check screens only.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    /// <summary>Returns of paid products (with defect photos or a paid return waybill) and the order-tracking cards that lead to paid orders, waybills and OXXO vouchers.</summary>
    public class DevolucionesTests
    {
        /// <summary>
        /// Shared path to the returns list: spnMeses index 1 is picked, then the first product's
        /// checkDevolucion is ticked.
        /// </summary>
        const string Devolucion = "menu home\nitem list_slidermenu 5\nselect listView 3\ntap btnDevolucion\nselect spnMeses 1\nitem recyclerDevoluciones 0 checkDevolucion\n";

        /// <summary>
        /// Image bytes written to a temporary file for the picture command; the stored defect photo
        /// must decode back to exactly these bytes.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEklEQVR4nGP4z8CAFWEXHbQSACj/P8Fu7N9hAAAAAElFTkSuQmCC");

        // Carla returns the shoes as "No era lo esperado": first without a reason, then without a photo, then with photo and description.
        static readonly Lazy<(string[] p, string carpeta)> conDefecto = new Lazy<(string[], string)>(() =>
        {
            // The folder is built under the temp path with a fresh GUID rather than through
            // Telefono.Carpeta.
            var carpeta = Path.Combine(Path.GetTempPath(), "norvator-ret-" + Guid.NewGuid().ToString("N"));
            var foto = Path.Combine(Path.GetTempPath(), "norvator-ret-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(foto, Png);
            // Five dumps: the save without a reason, the continue with reason 2 but no photo, the
            // photo attached, the confirmation after the description, and the list read again
            // after accepting.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Telefono.Carla + Devolucion + "tap btnGuardar\ndump\ntap btnAceptar\n"
                + "select radioGroup 2\ntap btContinuarAdevolucion\ndump\nbutton positive\n"
                + "picture " + foto + "\ntap btAgregarImagenADevolucion\nitem List 0\ndump\n"
                + "type txtDescripcionDevolucion La suela viene despegada\ntap btContinuarAdevolucion\ntap btnGuardar\ntap btnAceptar\ndump\ntap btnAceptar\ndump", carpeta));
            return (p, carpeta);
        });

        [Fact]
        public void LaDevolucionPorDefectoSeRegistraConLaFotoYLaDescripcion()
        {
            var (p, carpeta) = conDefecto.Value;
            // Carriage returns are stripped so the two-line expectation matches the dump whatever
            // its line endings.
            Assert.Contains("PagerCarousel ViewPager\n      imagenProducto ImageView image=bitmap", p[2].Replace("\r", ""));
            var final = p[3];
            Assert.Contains("txtDescripcion TextView \"¿Confirmas la devolución?\"", final);
            // Once accepted, the list is read again and the returned shoes can no longer be chosen.
            var lista = p[4].Substring(p[4].IndexOf("recyclerDevoluciones"));
            // The first row is taken as the text up to the first "[1]" marker.
            Assert.DoesNotContain("checkDevolucion", lista.Substring(0, lista.IndexOf("[1]")));

            var devolucion = Telefono.Estado(carpeta)["Devoluciones"].Single();
            var producto = devolucion["Productos"].Single();
            // Radio index 2 is stored as reason id 3, while index 0 in the waybill test is stored
            // as 1.
            Assert.Equal(3, (int)producto["MotivoCambioId"]);
            Assert.Equal(400006, (int)producto["FolioVenta"]);
            Assert.Equal("2000101", (string)producto["CodeId"]);
            Assert.Equal("La suela viene despegada", (string)producto["Defecto"]["Descripcion"]);
            Assert.Equal(Png, Convert.FromBase64String((string)producto["Defecto"]["Fotografias"].Single()));
            // A defect return is stored without a waybill, unlike the size return below.
            Assert.False((bool)devolucion["ProcesarConGuia"]);
        }

        [Fact]
        public void SinMotivoOSinFotoLaDevolucionNoAvanza()
        {
            // Reads the first two screens of the shared run instead of running it again.
            var (p, _) = conDefecto.Value;
            Assert.Contains("txtDescripcion TextView \"Selecciona el motivo del cambio\"", p[0]);
            Assert.Contains("dialog: AlertDialog \"Galería\" message=\"La imagen es obligatoria\"", p[1]);
        }

        // Carla's jeans were paid 100 days ago: "Últimos seis meses" lists them, "Último mes" does not.
        [Fact]
        public void CadaPeriodoListaLasComprasDeSusMeses()
        {
            // No folder is passed; spnMeses indexes 2 and 3 are compared on screens only.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Telefono.Carla + "menu home\nitem list_slidermenu 5\nselect listView 3\ntap btnDevolucion\nselect spnMeses 2\ndump\nselect spnMeses 3\ndump"));
            Assert.Contains("lblNumPedido TextView \"400008\"", p[0]);
            Assert.Contains("recyclerDevoluciones", p[1]);
            Assert.DoesNotContain("lblNumPedido TextView \"400008\"", p[1]);
        }

        [Fact]
        public void LaDevolucionPorTallaPagaLaGuiaConTarjetaYSeRegistraConGuia()
        {
            var carpeta = Path.Combine(Path.GetTempPath(), "norvator-ret-" + Guid.NewGuid().ToString("N"));
            // Reason index 0 leads to paying the return waybill by card; after confirming, the
            // script goes home and opens tracking card 5, dumped as the third screen.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Telefono.Carla + Devolucion + "select radioGroup 0\ntap btnGuardar\ntap btnAceptar\ndump\n"
                + "type txtNumeroTarjeta 4111111111111111\ntype txtMesVigenciaTarjeta 12\ntype txtAnioVigenciaTarjeta 30\ntype txtCodigoTarjeta 123\n"
                + "tap btnAceptarConfir\ndump\ntap btnAceptar\n"
                + "menu home\nmenu home\nselect listView 1\nwait 500\nitem listaConsulta 5\ndump", carpeta));
            // The price shown for the waybill is the amount later charged, 17.99.
            Assert.Contains("lblPagoPor TextView \"$ 17.99  USD\"", p[0]);
            Assert.Contains("txtDescripcion TextView \"¿Confirmas la devolución?\"", p[1]);

            var estado = Telefono.Estado(carpeta);
            var cargo = estado["Cargos"].Single();
            Assert.Equal(17.99m, (decimal)cargo["Importe"]);
            var devolucion = estado["Devoluciones"].Single();
            Assert.True((bool)devolucion["ProcesarConGuia"]);
            Assert.StartsWith("DV", (string)devolucion["Guia"]);
            // The return carries the card charge's authorization code, linking the two records.
            Assert.Equal((string)cargo["CodigoAutorizacion"], (string)devolucion["DatosTarjeta"]["CodigoAutorizacion"]);
            Assert.Equal(1, (int)devolucion["Productos"].Single()["MotivoCambioId"]);

            // The call-centre customer's tracking card "Abre tu paquete" leads to her waybills.
            Assert.Contains("fragments: FragmentConsultasPedidos, FragmentGuiasPedido", p[2]);
            // Waybill GU400006 belongs to order 400006, from which the returned product was
            // bought.
            Assert.Contains("lblGuiaNumero TextView \"GU400006\"", p[2]);
        }

        [Fact]
        public void ElSeguimientoNombraCadaTarjetaYLosPagadosLlevanAlPedidoPagado()
        {
            var p = Telefono.Pantallas(Telefono.Ejecutar(Telefono.Sesion("ana@example.com", "Ana12345") + "tap btnCancelarOpcion\nmenu home\nitem list_slidermenu 5\nselect listView 1\nwait 500\nitem listaConsulta 3\ndump"));
            // Everything above the product list is the set of status cards; the named lines are
            // trimmed of indentation so they compare as plain strings.
            var tarjetas = p[0].Substring(0, p[0].IndexOf("lvProductosPedidos"));
            var nombres = tarjetas.Split('\n').Where(l => l.Contains("lbl_nombre_estatus")).Select(l => l.Trim()).ToArray();
            // Exactly four cards, in this order.
            Assert.Equal(new[] { "Reservados para ti", "En búsqueda", "Pendientes de pago", "Pagado" }.Select(n => "lbl_nombre_estatus TextView \"" + n + "\""), nombres);
            Assert.Contains("lbl_nombre_estatus TextView \"Pagado\"\n              lbl_productos_cantidad TextView \"3 piezas\"", tarjetas.Replace("\r", ""));
            Assert.Contains("itemProducto_cabecera TextView \"Fecha de surtido 400004\"", p[0]);
            // The stored code 2000101 is shown split as 200-0101.
            Assert.Contains("itemProducto_Code TextView \"200-0101\"", p[0]);
        }

        [Fact]
        public void LosPendientesDePagoConOxxoMuestranLaReferenciaYAbrenLaFicha()
        {
            // This customer's card 2 is expected to show reference and amount; tapping the
            // reference opens the voucher screen.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Telefono.Sesion("beto@example.com", "Beto2024") + "tap btnCancelarOpcion\nmenu home\nitem list_slidermenu 5\nselect listView 1\nwait 500\nitem listaConsulta 2\ndump\n"
                + "item lvProductosPedidos 0 txtReferenciaPedido\ndump"));
            Assert.Contains("txtReferenciaPedido TextView \"93000000400007\"", p[0]);
            Assert.Contains("txtCostoProductoCatalogo TextView \"$ 559.20  MXN\"", p[0]);
            Assert.Contains("fragments: FragmentConsultasPedidos, FragmentOxxoPay", p[1]);
            Assert.Contains("btnAceptarConfirmarOxxo Button", p[1]);
        }
    }
}
