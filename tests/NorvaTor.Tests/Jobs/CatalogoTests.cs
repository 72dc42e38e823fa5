/*
 * Drives catalog scripts on the simulated phone: text search, categories with carousel and photos,
 * the web catalog, promotions, the bag and the wish list. Inicio accepts the first dialog, and
 * ComoAna adds an email login from side-menu entry 8 before returning to entry 0. Screens come
 * back in dump order. Compartido checks the simulated SD card for the image that sharing writes,
 * in the run's own folder from Telefono.Carpeta.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class CatalogoTests
    {
        const string Inicio = "tap tv_aceptar\n";

        /// <summary>
        /// ComoAna starts with Inicio; the web-catalog test strips that prefix with
        /// Substring(Inicio.Length) to log in mid-script without tapping the first dialog again.
        /// </summary>
        const string ComoAna = Inicio + "menu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\n" +
            "type editTextcontrasena Ana12345\ntap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nmenu home\nitem list_slidermenu 0\n";

        /// <summary>
        /// The literal backslash-n ends the typed text before the newline that ends the command.
        /// </summary>
        static string Buscar(string texto) => "type search_src_text " + texto + "\\n\n";

        static bool Compartido(string carpeta) => File.Exists(Path.Combine(carpeta, "sdcard", "ZalvazoCompartir", "share.jpg"));

        [Fact]
        public void LaBusquedaPorTextoListaLosProductosPorCodigoAbreElDetalleYSinCoincidenciasLoDice()
        {
            // Five dumps give p[0] to p[4]: text results in the grid, the list view, the other
            // grid, the detail opened by an exact code, and the no-match message.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + Buscar("playera") + "dump\nmenu item_lista_view\ndump\nmenu item_grid2_view\ndump\n" +
                "back\n" + Buscar("2000101") + "dump\nback\n" + Buscar("zzzz") + "dump"));
            Assert.Contains("fragments: FragmentProductos", p[0]);
            Assert.Contains("gridView2 GridRecyclerView items=2", p[0]);
            Assert.Contains("lbl_precio_prod TextView \"$ 179.00  MXN\"", p[0]);
            Assert.Contains("list RecyclerView items=2", p[1]);
            Assert.Contains("tvProductoModelo TextView \"100-0102\"", p[1]);
            Assert.Contains("gridView1 GridRecyclerView items=2", p[2]);
            Assert.Contains("fragments: FragmentDetalleProducto", p[3]);
            Assert.Contains("price TextView \"$ 829.00  MXN\"", p[3]);
            Assert.Contains("Género: Unisex", p[3]);
            // The detail lists every size of code 2000101, here 24 to 27.
            Assert.Contains("textView_Complemento TextView \"24, 25, 26, 27\"", p[3]);
            Assert.Contains("message=\"No se encontraron productos\"", p[4]);
            // Joining all screens makes one check that no dump reports a crash.
            Assert.DoesNotContain("crash:", string.Concat(p));
        }

        [Fact]
        public void UnaCategoriaAbreSusSubcategoriasYCarruselYUnProductoSusFotosYSeComparte()
        {
            var carpeta = Telefono.Carpeta();
            // The dumps are ordered: p[0] is the subcategory screen, p[1] the photo dialog after
            // tapping list item 1's background, p[2] the product detail after closing it, and p[3]
            // the share chooser opened from the left toolbar icon.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "item expandable_list_view_main_categories 2\ndump\n" +
                "item ListSubcategorias 0\nwait 500\nmenu item_lista_view\nitem list 1 ivBackground\ndump\ntap btnclose\n" +
                "item list 1\ndump\ntap toolbarIconButton_Left\ndump", carpeta));
            Assert.Contains("fragments: SubCategoriaFragment", p[0]);
            Assert.Contains("tit_item_accesorio TextView \"Bolsas\"", p[0]);
            Assert.Contains("RecyclerCarouselProductosSubCategoria RecyclerView items=2", p[0]);
            Assert.Contains("list RecyclerView items=2", p[1]);
            Assert.Contains("dialog: Dialog", p[1]);
            Assert.Contains("PhotoView image=uri:http://cdn-imgmoviles.example/Produccion/IMAGENES/MEDIUM/M_L3000102_1.jpg", p[1]);
            Assert.Contains("fragments: FragmentDetalleProducto", p[2]);
            Assert.Contains("DetalleColor TextView \"300-0102\"", p[2]);
            Assert.Contains("price TextView \"$ 459.00  MXN\"", p[2]);
            Assert.Contains("M_L3000102_2.jpg", p[2]);
            Assert.Contains("intent: Intent { act=android.intent.action.CHOOSER }", p[3]);
            // The share image must exist in this run's folder, which is why the test passes its
            // own carpeta.
            Assert.True(Compartido(carpeta));
        }

        [Fact]
        public void ElCatalogoWebAbreElProductoDeLaPaginaYElIPaperLoAgregaALaBolsaSoloConSesion()
        {
            // Botas opens the page at catalog position 3 and taps its web view, which dumps a
            // screen.
            const string Botas = "item catalog_list 3 image\ntap webview\ndump\n";
            // Botas runs twice. Without a session p[2] asks to log in, and after logging in p[3]
            // shows the added toast. Side-menu entry 4 then shows the bag in p[4].
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "menu home\nitem list_slidermenu 2\ndump\nitem catalog_list 2 image\ntap webview\ndump\nback\nmenu home\n" + Botas +
                "button positive\nmenu home\n" + ComoAna.Substring(Inicio.Length) + "menu home\nitem list_slidermenu 2\n" + Botas + "menu home\nmenu home\nitem list_slidermenu 4\ndump"));
            Assert.Contains("titulo_catalogo TextView \"TENIS\"", p[0]);
            Assert.Contains("fragments: FragmentDetalleProducto", p[1]);
            Assert.Contains("DetalleColor TextView \"200-0101\"", p[1]);
            Assert.Contains("message=\"Inicia sesión para agregar productos\"", p[2]);
            Assert.Contains("toast: Producto agregado a la bolsa", p[3]);
            Assert.Contains("Modelo TextView \"200-0201\"", p[4]);
            Assert.Contains("cantidad TextView \"x1\"", p[4]);
        }

        [Fact]
        public void LasPromocionesMuestranSuTextoYSeComparten()
        {
            var carpeta = Telefono.Carpeta();
            // Side-menu entry 5 opens promotions in p[0], and the share action gives the chooser
            // in p[1].
            var p = Telefono.Pantallas(Telefono.Ejecutar(Inicio + "menu home\nitem list_slidermenu 5\ndump\nmenu action_share\ndump", carpeta));
            Assert.Contains("fragments: FragmentPromociones", p[0]);
            Assert.Contains("desc_promocional TextView \"10% en tenis\"", p[0]);
            Assert.Contains("intent: Intent { act=android.intent.action.CHOOSER }", p[1]);
            Assert.True(Compartido(carpeta));
        }

        [Fact]
        public void AgregarALaBolsaPideTallaYGuardaTallaCantidadYClienteQueLuegoSeEditan()
        {
            // Adding without a size leaves the dialog open with a toast (p[0]). product_seek 2
            // then picks size 25, the second of 24 to 27, just as product_seek 1 gives 24 in the
            // wish-list test.
            var p = Telefono.Pantallas(Telefono.Ejecutar(ComoAna + Buscar("2000101") + "tap agregarABolsaButton\n" +
                "item lv_clientes_bolsa 0\ntap btn_aceptar_dialog\ndump\nselect product_seek 2\ntap but_mas\ntap btn_aceptar_dialog\nwait 1000\n" +
                "menu app_bar_cart\ndump\nitem figuras_recyclerView 0 LinearRecyclerHolder\ntap numberPlusButton\n" +
                "tap btn_aceptarDetalle\ndump"));
            Assert.Contains("toast: Selecciona una talla", p[0]);
            Assert.Contains("fragments: FragmentDetalleProducto, DialogAgregarBolsa", p[0]);
            Assert.Contains("fragments: FragmentListadeClientes, FragmentListaProductosBolsa", p[1]);
            Assert.Contains("Numero TextView \"25\"", p[1]);
            Assert.Contains("Contacto TextView \"Ana López\"", p[1]);
            Assert.Contains("cantidad TextView \"x2\"", p[1]);
            // Two pieces at 829.00 give 1,658.00; one more in the bag's editor gives 3 × 829.00 =
            // 2,487.00 in p[2].
            Assert.Contains("precioTotale TextView \"$ 1,658.00  MXN\"", p[1]);
            Assert.Contains("cantidad TextView \"x3\"", p[2]);
            Assert.Contains("precioTotale TextView \"$ 2,487.00  MXN\"", p[2]);
        }

        [Fact]
        public void LaListaDeDeseosPasaUnProductoALaBolsaYBorraOtro()
        {
            // Both products are hearted, and entry 3 lists the two (p[0]). Row 0 moves to the bag
            // with the first size, leaving one row (p[1]). The remaining row is checked and
            // deleted (p[2]), and entry 4 shows the bag (p[3]).
            var p = Telefono.Pantallas(Telefono.Ejecutar(ComoAna + Buscar("2000101") + "tap heartIcon\nback\n" + Buscar("3000101") +
                "tap heartIcon\nback\nmenu home\nitem list_slidermenu 3\ndump\nitem recycler_view 0 container\nselect product_seek 1\n" +
                "item lv_clientes_bolsa 0\ntap btn_aceptar_dialog\ndump\nitem recycler_view 0 check\nmenu action_delete\nbutton positive\n" +
                "dump\nmenu home\nitem list_slidermenu 4\ndump"));
            Assert.Contains("recycler_view RecyclerView items=2", p[0]);
            Assert.Contains("txtModelo TextView \"300-0101\"", p[0]);
            Assert.Contains("recycler_view RecyclerView items=1", p[1]);
            Assert.DoesNotContain("\"200-0101\"", p[1]);
            Assert.Contains("recycler_view RecyclerView items=0", p[2]);
            Assert.Contains("Modelo TextView \"200-0101\"", p[3]);
            Assert.Contains("Numero TextView \"24\"", p[3]);
        }

        [Fact]
        public void ConLaListaDeDeseosLlenaElCorazonAvisaDelMaximoYNoAgrega()
        {
            // The phone already keeps 49 products in its wish list (the app's Couchbase document); the limit (parameter) is 50.
            var carpeta = Telefono.Carpeta();
            // The document is written into the app's database folder before the script runs, so
            // the app starts with a nearly full list.
            var db = Directory.CreateDirectory(Path.Combine(carpeta, "couchbase", "am-db.cblite2")).FullName;
            // Range(9000001, 49) makes 49 ids, 9000001 through 9000049. The first heart therefore
            // reaches 50, and the second hits the limit.
            File.WriteAllText(Path.Combine(db, "ListaDeDeseos.json"), "{\"_id\":\"ListaDeDeseos\",\"_rev\":\"1-a\",\"Id\":\"ListaDeDeseos\",\"Type\":\"ListaDeDeseos\",\"Products\":[" +
                string.Join(",", Enumerable.Range(9000001, 49).Select(i => "{\"idProducto\":\"" + i + "\"}")) + "]}");
            var p = Telefono.Pantallas(Telefono.Ejecutar(ComoAna + Buscar("2000101") + "tap heartIcon\ndump\nback\n" + Buscar("3000101") +
                "tap heartIcon\ndump", carpeta));
            Assert.Contains("heartIcon ImageView image=drawable/if_ic_wish_list_added_partes_sup_inf", p[0]);
            Assert.Contains("dialog: AlertDialog \"Lista de deseos\" message=\"Alcanzaste el máximo de 50 productos en tu lista\"", p[1]);
            Assert.Contains("heartIcon ImageView image=drawable/if_ic_wish_list_partes_sup_inf", p[1]);
            // Reading the document after the run shows the persisted list: the 50th product was
            // stored and the rejected one was not.
            var lista = File.ReadAllText(Path.Combine(db, "ListaDeDeseos.json"));
            Assert.Contains("\"2000101\"", lista);
            Assert.DoesNotContain("\"3000101\"", lista);
        }
    }
}
