/*
 * Runs end-to-end order scripts on the simulated phone from Telefono. A script is
 * newline-separated commands, and each "dump" captures one screen, returned in order by Pantallas.
 * The shared prefix EnBusqueda logs in, adds a handbag and boots of an unstocked size, and opens
 * the order screen, so the boots start in search. Each test then picks a size alternative, picks a
 * similar product, or cancels the search. Afterwards Pedidos reads the backend state left in the
 * run's folder.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class AlternativasTests
    {
        /// <summary>
        /// The doubled backslash puts a literal backslash-n inside the typed search text, separate
        /// from the real newline that ends the command. The added product goes to the first client
        /// with product_seek 1.
        /// </summary>
        static string Agregar(string codigo) => "type search_src_text " + codigo + "\\n\ntap agregarABolsaButton\nitem lv_clientes_bolsa 0\nselect product_seek 1\ntap btn_aceptar_dialog\nwait 1000\n";

        // Ana reserves a handbag and the black ankle boots size 23; the backend data has no stock of that size (only of sizes 24 and 25, and
        // of the brown boots of the same subcategory), so the boots go to search and the order screen lists them with their alternatives.
        static readonly string EnBusqueda = Telefono.Sesion("ana@example.com", "Ana12345") + "tap btnCancelarOpcion\nmenu home\nitem list_slidermenu 0\n" +
            Agregar("3000101") + "back\n" + Agregar("2000202") + "menu app_bar_cart\ntap buttonaccion\nbutton positive\n" +
            "tap btnOrderFooter\n";

        /// <summary>
        /// Confirmar yields two screens: after the search button and after confirming and accepting
        /// the final dialog.
        /// </summary>
        const string Confirmar = "tap btnSearch\ndump\ntap confirmarpedidobtn\ntap btn_aplicar_stell\nbutton positive\ndump\n";

        /// <summary>
        /// Escoger dumps twice and then runs Confirmar, so a test using it gets four screens, p[0]
        /// to p[3], while EnBusqueda itself dumps none.
        /// </summary>
        static string Escoger(string boton) => "tap PrecioTotal\ntap " + boton + "\ntap reservar\ndump\nbutton positive\ndump\n" + Confirmar;

        /// <summary>The products of Ana's new orders (code/size), reserved (status 9) and in search (status 1); no unit is left held in the session.</summary>
        static (string[] reservado, string[] busqueda) Pedidos(string carpeta)
        {
            var estado = Telefono.Estado(carpeta);
            // Any alternative still held in a session would mean a unit stayed reserved without an
            // order.
            Assert.Empty(estado["Sesiones"].SelectMany(s => s["Alternativas"]));
            // Only orders of customer 100001 with no DiasAtras value count as new ones.
            var nuevos = estado["Pedidos"].Where(o => (string)o["ClaveCliente"] == "100001" && o["DiasAtras"] == null).ToList();
            // Items become sorted "code/size" strings, so the assertions do not depend on the
            // order of orders or products.
            string[] De(int estatus) => nuevos.Where(o => (int)o["Estatus"] == estatus).SelectMany(o => o["Productos"])
                .Select(x => x["Code"] + "/" + x["DescripcionTalla"]).OrderBy(x => x).ToArray();
            return (De(9), De(1));
        }

        [Fact]
        public void OtraTallaDelProductoSinExistenciaSeReservaEnElPedido()
        {
            var carpeta = Telefono.Carpeta();
            var p = Telefono.Pantallas(Telefono.Ejecutar(EnBusqueda + Escoger("talla_container"), carpeta));
            Assert.Contains("talla_container Button \"24\"", p[0]);
            Assert.Contains("message=\"Se apartarán 1 pieza(s) de esta alternativa. ¿Deseas reservarla?\"", p[0]);
            Assert.Contains("numero TextView \"24\"", p[1]);
            Assert.Contains("lblCapaSimilar TextView \"Alternativa\"", p[1]);
            Assert.Contains("tvp_TotalHeader TextView \"$ 1,358.40  MXN\"", p[2]);
            Assert.Contains("lblTalla TextView \"24\"", p[2]);
            Assert.Contains("cantidadarticulos TextView \"3\"", p[3]);
            var (reservado, busqueda) = Pedidos(carpeta);
            // Size 24 of the same boots is reserved while the original size 23 stays in search as
            // its own order.
            Assert.Equal(new[] { "2000202/24", "3000101/UNI", "3000102/UNI" }, reservado);
            Assert.Equal(new[] { "2000202/23" }, busqueda);
        }

        [Fact]
        public void UnProductoSimilarSeReservaEnSuTallaConExistencia()
        {
            var carpeta = Telefono.Carpeta();
            var p = Telefono.Pantallas(Telefono.Ejecutar(EnBusqueda + Escoger("codes_container"), carpeta));
            Assert.Contains("codes_container Button \"2000201\"", p[0]);
            Assert.Contains("Modelo TextView \"200-0201\"", p[1]);
            Assert.Contains("numero TextView \"25\"", p[1]);
            Assert.Contains("tvp_TotalHeader TextView \"$ 1,598.40  MXN\"", p[2]);
            Assert.Contains("lblCodigo TextView \"200-0201\"", p[2]);
            Assert.Contains("cantidadarticulos TextView \"3\"", p[3]);
            var (reservado, busqueda) = Pedidos(carpeta);
            // The similar boots 2000201 are reserved in size 25, the size shown on the
            // confirmation screen.
            Assert.Equal(new[] { "2000201/25", "3000101/UNI", "3000102/UNI" }, reservado);
            Assert.Equal(new[] { "2000202/23" }, busqueda);
        }

        [Fact]
        public void CancelarLaBusquedaDejaFueraElProductoYLiberaSusAlternativas()
        {
            var carpeta = Telefono.Carpeta();
            // Checking the first order row cancels the boots' search; with only Confirmar, p[0]
            // and p[1] are the sole screens.
            var p = Telefono.Pantallas(Telefono.Ejecutar(EnBusqueda + "item listViewPedidos 0 Check\n" + Confirmar, carpeta));
            Assert.Contains("tv_CountHeader TextView \"x1\"", p[0]);
            Assert.DoesNotContain("lblCodigo TextView \"200-0202\"", p[0]);
            Assert.Contains("cantidadarticulos TextView \"2\"", p[1]);
            var (reservado, busqueda) = Pedidos(carpeta);
            Assert.Equal(new[] { "3000101/UNI", "3000102/UNI" }, reservado);
            // After cancelling, no product stays in search and only the two bag items are
            // reserved.
            Assert.Empty(busqueda);
        }
    }
}
