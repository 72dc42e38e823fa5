/*
 * Scripts customer-book sessions of the app (taps, typing, menu picks, swipes, network switches
 * and dumps), then checks the dumped screens and the stored records. Each test adds its own steps
 * to MisClientes and runs them through Telefono.Ejecutar. The indexes into the Telefono.Pantallas
 * result follow the order of the script's dump commands. Tests that read stored records pass a
 * folder from Telefono.Carpeta to Ejecutar and read it back through Lista or Telefono.Estado. The
 * detail test passes no folder and checks screens only.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class ClientesTests
    {
        // Ana (star customer 100001) logs in and opens "Mis clientes"; her book holds Elena Vargas and Tomás Herrera.
        const string MisClientes = "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail ana@example.com\n" +
            "type editTextcontrasena Ana12345\ntap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\nmenu home\nitem list_slidermenu 6\n";

        /// <summary>
        /// A missing list makes the indexer return null, which the cast lets through and the
        /// coalesce turns into an empty array, so Count, Single and Assert.Empty work on lists the
        /// run never wrote.
        /// </summary>
        static JArray Lista(string carpeta, string nombre) => (JArray)Telefono.Estado(carpeta)[nombre] ?? new JArray();

        [Fact]
        public void LaEstrellaAgregaEditaYBorraClientesDeSuLibreta()
        {
            var carpeta = Telefono.Carpeta();
            // Three dumps: the book as opened, the book after the add with home delivery (postal
            // code looked up, first suggestion for "Cen" taken as colony), and the book after
            // editing row 1 and deleting the ticked row 2; the assertions read row 1 as the new
            // contact and row 2 as the seeded contact that then disappears.
            var p = Telefono.Pantallas(Telefono.Ejecutar(MisClientes + "dump\nmenu menu_item_agregar\nitem list 1\ntype edtNombre Luisa Fernández\n" +
                "type edtPhone 5512345678\ntap chbEnvioDomicilio\ntype txtCodigoPostalCliente 06000\ntap btnBuscarDireccionPorCPCliente\n" +
                "type autoCompleteTextColoniaCliente Cen\nselect autoCompleteTextColoniaCliente 0\ntype txtCalle Motolinía\ntype txtNoExterior 15\n" +
                "tap btn_agregarcontacto_aceptar\ndump\nitem recyclerview_contactos 1\nmenu action_edit_producto\n" +
                "type edtEmail luisa@nuevo.mx\ntap btn_agregarcontacto_aceptar\nitem recyclerview_contactos 2 cbSeleccionarContacto\n" +
                "menu menu_item_borrar\nbutton positive\ndump", carpeta));
            Assert.Contains("fragments: FragmentContactos", p[0]);
            Assert.Contains("\"Elena Vargas\"", p[0]);
            Assert.Contains("\"Tomás Herrera\"", p[0]);
            // Name and phone are matched as one text, newline and indentation included, so both
            // must sit on the same card; the typed 5512345678 is shown as (551) 234 5678, while
            // the stored value keeps the bare digits.
            Assert.Contains("nombreContacto TextView \"Luisa Fernández\"\n              telContacto TextView \"(551) 234 5678\"", p[1]);
            Assert.Contains("correoContacto TextView \"luisa@nuevo.mx\"", p[2]);
            Assert.DoesNotContain("Tomás Herrera", p[2]);
            var contactos = Lista(carpeta, "Contactos");
            var luisa = contactos.Single(c => (string)c["Nombre"] == "Luisa Fernández");
            Assert.Equal("luisa@nuevo.mx", (string)luisa["Email"]);
            Assert.Equal("5512345678", (string)luisa["Telefono"]);
            Assert.Equal("100001", (string)luisa["EstrellaClave"]);
            Assert.True((bool)luisa["EnvioaDomicilio"]);
            // Ciudad was never typed, so its value comes from the postal-code lookup or the chosen
            // colony; joining the five fields in a fixed order checks the whole address in one
            // assertion.
            Assert.Equal("06000|Cuauhtémoc|Centro|Motolinía|15", string.Join("|", new[] { "CodigoPostal", "Ciudad", "Colonia", "Calle", "Numero" }.Select(k => (string)luisa["Direccion"][k])));
            Assert.DoesNotContain(contactos, c => (string)c["Nombre"] == "Tomás Herrera");
            Assert.DoesNotContain("crash:", string.Concat(p));
        }

        [Fact]
        public void ElAltaRevisaNombreTelefonoYCorreoConLosMensajesDeLaApp()
        {
            var carpeta = Telefono.Carpeta();
            // Each refused save is dumped and its dialog dismissed with button positive before the
            // next field is typed, so each attempt changes one thing: nothing typed, a name only,
            // letters in the phone, a phone with dashes and eight digits, then a valid phone with
            // an e-mail that has no dot after the @.
            var salida = Telefono.Ejecutar(MisClientes + "menu menu_item_agregar\nitem list 1\ntap btn_agregarcontacto_aceptar\ndump\nbutton positive\n" +
                "type edtNombre Luisa\ntap btn_agregarcontacto_aceptar\ndump\nbutton positive\n" +
                "type edtPhone 55ABC\ntap btn_agregarcontacto_aceptar\ndump\nbutton positive\n" +
                "type edtPhone 55-1234-56\ntap btn_agregarcontacto_aceptar\ndump\nbutton positive\n" +
                "type edtPhone 5512345678\ntype edtEmail luisa@correo\ntap btn_agregarcontacto_aceptar\ndump", carpeta);
            var p = Telefono.Pantallas(salida);
            Assert.Contains("message=\"Escribe el nombre\"", p[0]);
            Assert.Contains("message=\"Escribe un teléfono o correo\"", p[1]);
            Assert.Contains("message=\"Escribe el teléfono\"", p[2]);
            Assert.Contains("message=\"Verifica el teléfono\"", p[3]);
            Assert.Contains("message=\"Correo no válido\"", p[4]);
            // The last refusal leaves the add dialog open over the book, and the store still holds
            // only the two seeded contacts, so no attempt was saved.
            Assert.Contains("fragments: FragmentContactos, DialogAgregarContacto", p[4]);
            Assert.Equal(2, Lista(carpeta, "Contactos").Count);
        }

        [Fact]
        public void ImportaUnContactoDelTelefonoYLoEncuentraConElBuscador()
        {
            var carpeta = Telefono.Carpeta();
            // Written into the run folder before the script starts, one contact per line as
            // name;phone;e-mail; the third line leaves the phone empty and the fourth has only a
            // name.
            File.WriteAllText(Path.Combine(carpeta, "contacts"), "Marta Gómez;55 1111 2222;marta@correo.mx\nJorge Ramírez;+52 (55) 3333-4444\nSofía Torres;;sofia@correo.mx\nPedro\n");
            var p = Telefono.Pantallas(Telefono.Ejecutar(MisClientes + "menu menu_item_agregar\nitem list 0\ndump\nitem listCsta 1\ndump\n" +
                "tap btn_agregarcontacto_aceptar\nmenu home\nitem list_slidermenu 6\nmenu menu_item_search\ntype menu_item_search mar\ndump", carpeta));
            // The phone's address book, by name; a contact with neither phone nor e-mail is left out.
            Assert.Contains("listCsta ListView items=3", p[0]);
            // A phone is listed on the line below the name exactly as written in the file; where
            // the phone is empty, the e-mail takes that line.
            Assert.Contains("tvTextoListaSoporte TextView \"Jorge Ramírez\"\n          tvTextoListaSoporte2 TextView \"+52 (55) 3333-4444\"", p[0]);
            Assert.Contains("tvTextoListaSoporte2 TextView \"sofia@correo.mx\"", p[0]);
            Assert.DoesNotContain("\"Pedro\"", p[0]);
            Assert.Contains("edtNombre EditText \"Marta Gómez\"", p[1]);
            // Picking row 1 fills the add form from the file's first line, with the spaces removed
            // from its phone.
            Assert.Contains("edtPhone EditText \"5511112222\"", p[1]);
            Assert.Contains("edtEmail EditText \"marta@correo.mx\"", p[1]);
            Assert.Contains("recyclerview_contactos RecyclerView items=1", p[2]);
            Assert.Contains("\"Marta Gómez\"", p[2]);
            var marta = Lista(carpeta, "Contactos").Single(c => (string)c["Nombre"] == "Marta Gómez");
            Assert.Equal("5511112222", (string)marta["Telefono"]);
            Assert.Equal("marta@correo.mx", (string)marta["Email"]);
        }

        [Fact]
        public void ElDetalleMuestraLaDireccionYLosProductosPorEntregarDelCliente()
        {
            var p = Telefono.Pantallas(Telefono.Ejecutar(MisClientes + "item recyclerview_contactos 0\ndump\ntap btnOperaciones\ndump"));
            Assert.Contains("fragments: FragmentUpdateCliente", p[0]);
            Assert.Contains("edt_nombre EditText \"Elena Vargas\" disabled", p[0]);
            Assert.Contains("edtClienteCodigoPostal EditText \"06000\" disabled", p[0]);
            Assert.Contains("edtClienteCalle EditText \"Bolívar\" disabled", p[0]);
            Assert.Contains("fragments: FragmentListadoProductosAEntregar", p[1]);
            // Ana's paid order 400004 holds one product she bought for Elena.
            Assert.Contains("rv_productosAEntregar RecyclerView items=1", p[1]);
            // The escaped \\n puts a backslash and an n in the expected text, so the dump must
            // write the label's line break that way.
            Assert.Contains("tvFolio_tarjetaVenta TextView \"Folio:\\n400004\"", p[1]);
            Assert.Contains("tvProductoTexto_tarjetaVenta TextView \"2000101\"", p[1]);
        }

        [Fact]
        public void ElLibroDeMovimientosSumaCargosYRestaAbonos()
        {
            var carpeta = Telefono.Carpeta();
            // Row 1 opens that contact's movement book. The script tries an empty add, an
            // impossible date with a 250.50 charge, and today's date with the network off. With
            // the network back, it saves the charge without retyping, adds 100 as a payment and
            // reopens the book.
            var p = Telefono.Pantallas(Telefono.Ejecutar(MisClientes + "item recyclerview_contactos 1\ntap btnRegistroVentas\nmenu itemEditar\n" +
                "tap btnAgregar_view_detalle_registros\ndump\nbutton positive\n" +
                "type edtFechaVenta_view_detalle_registros 31/02/2026\ntype edtMontoPago_view_detalle_registros 250.50\ntap rbtCargoMontoPago_view_detalle_registros\n" +
                "tap btnAgregar_view_detalle_registros\ndump\nbutton positive\ntype edtFechaVenta_view_detalle_registros " + DateTime.Now.ToString("dd/MM/yyyy") + "\n" +
                "network off\ntap btnAgregar_view_detalle_registros\nwait 5000\ndump\nbutton positive\nnetwork on\ntap btnAgregar_view_detalle_registros\n" +
                "menu itemEditar\ntype edtMontoPago_view_detalle_registros 100\ntap rbtAbonoMontoPago_view_detalle_registros\n" +
                "tap btnAgregar_view_detalle_registros\nback\nitem recyclerview_contactos 1\ntap btnRegistroVentas\ndump", carpeta));
            Assert.Contains("message=\"Completa todos los datos\"", p[0]);
            // An impossible date is refused as incomplete; a save the server never gets says so.
            Assert.Contains("message=\"Completa todos los datos\"", p[1]);
            Assert.Contains("message=\"No se pudo conectar con el servidor\"", p[2]);
            Assert.Contains("inputNombreContacto EditText \"Tomás Herrera\"", p[3]);
            Assert.Contains("simpleRecyclerView RecyclerView items=2", p[3]);
            Assert.Contains("tvImportePago_tarjetaFechaPago TextView \"-$100.00\"", p[3]);
            // The balance adds charges and subtracts payments: 250.50 - 100.00 = 150.50, while the
            // payment itself is listed as -$100.00.
            Assert.Contains("lblImporteVentas TextView \"$150.50\"", p[3]);
            var registros = Lista(carpeta, "VentasContacto");
            // Importe is stored signed, in save order. Only two records exist, so neither refused
            // attempt left one, and both carry contact id 300102, the row-1 contact.
            Assert.Equal(new[] { 250.5m, -100m }, registros.Select(r => (decimal)r["Importe"]).ToArray());
            Assert.All(registros, r => Assert.Equal(300102, (int)r["ContactoId"]));
        }

        [Fact]
        public void DeslizarMarcaUnProductoEntregadoYBorraUnMovimientoDelLibro()
        {
            var carpeta = Telefono.Carpeta();
            // Swiping the first product right marks it delivered; the script then adds a 250.50
            // charge to the row-1 contact's book, reopens it and swipes that single movement left.
            var p = Telefono.Pantallas(Telefono.Ejecutar(MisClientes + "item recyclerview_contactos 0\ntap btnOperaciones\nswipe rv_productosAEntregar 0 right\ndump\n" +
                "back\nback\nitem recyclerview_contactos 1\ntap btnRegistroVentas\nmenu itemEditar\ntype edtMontoPago_view_detalle_registros 250.50\n" +
                "tap rbtCargoMontoPago_view_detalle_registros\ntap btnAgregar_view_detalle_registros\nback\nitem recyclerview_contactos 1\n" +
                "tap btnRegistroVentas\ndump\nswipe simpleRecyclerView 0 left\ndump", carpeta));
            Assert.Contains("tvEstatusEntrega_tarjetaVenta TextView \"Entregado\"", p[0]);
            Assert.Contains("simpleRecyclerView RecyclerView items=1", p[1]);
            Assert.Contains("simpleRecyclerView RecyclerView items=0", p[2]);
            var pedido = Lista(carpeta, "Pedidos").Single(x => (int)x["Folio"] == 400004);
            // The delivered flag is stored on order 400004's product for contact 300101, the row-0
            // contact whose products were listed.
            Assert.True((bool)pedido["Productos"].Single(x => (string)x["ClaveContacto"] == "300101")["Entregado"]);
            // Through Lista this holds whether the delete left an empty VentasContacto or none at
            // all.
            Assert.Empty(Lista(carpeta, "VentasContacto"));
        }
    }
}
