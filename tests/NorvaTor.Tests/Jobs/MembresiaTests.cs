/*
 * Checks sign-up, member card and benefits, discounts, rewards, language, help, feedback and
 * account deletion by reading screen dumps from four scripted runs kept in a fixture, plus one run
 * of its own. CorridasMembresia is an xUnit class fixture, so one instance is shared by every test
 * in MembresiaTests. Each run's Lazy executes it once, on the first test that reads it. The
 * sign-up run and the second start share Carpeta, and the second start forces the sign-up first,
 * so it sees the account the earlier run created. Tests pick dumps by their position in each run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    /// <summary>Four device runs, each made once (when a test first needs it) and shared by the tests that read its dumps.</summary>
    public class CorridasMembresia
    {
        /// <summary>
        /// static readonly rather than const because its value comes from a call to
        /// Telefono.Sesion; it is the prefix of the ana run.
        /// </summary>
        static readonly string LoginAna = Telefono.Sesion("ana@example.com", "Ana12345") + "tap btnMetodoSucursal\ntap btnActualizarTipo\n";

        /// <summary>
        /// Each fixture gets its own temp folders named with a GUID in "N" form (32 hex digits, no
        /// hyphens), so state from other fixtures does not mix in; the usa run passes no folder.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "norvator-membresia-" + Guid.NewGuid().ToString("N"));
        public readonly string CarpetaAna = Path.Combine(Path.GetTempPath(), "norvator-membresia-ana-" + Guid.NewGuid().ToString("N"));
        readonly Lazy<string[]> afiliacion, segundaEntrada, ana, usa;
        /// <summary>
        /// Set inside the afiliacion factory right after that run, so it is a snapshot taken before
        /// the second start deletes the account; fresh reads of Carpeta show the deletion instead.
        /// </summary>
        JObject estadoAfiliacion;

        public CorridasMembresia()
        {
            // Sign-up; a product is seen first (the next start then asks to rate the app); a missing name, a registered e-mail and unaccepted terms are refused on the way.
            afiliacion = new Lazy<string[]>(() =>
            {
                var dumps = Dumps(Telefono.Ejecutar(
                    "tap tv_aceptar\ntype searchView1 tenis\nitem gridView2 0\nback\nmenu home\nmenu home\nitem list_slidermenu 8\ntap BtnLoginAfiliar\ntap FramentAfiliacionBtnSiguiente\ndump\n" +
                    "type edtAfiliacionNombre Elena\ntype edtAfiliacionPrimerApellido Gomez\ntype edtAfiliacionMail ana@example.com\n" +
                    "type edtAfiliacionPassword Elena2024\ntype edtAfiliacionConformarPassword Elena2024\n" +
                    "select spnAfiliacionAnio 10\nselect spnAfiliacionMes 3\nselect spnAfiliacionDia 9\ntap FramentAfiliacionBtnSiguiente\ndump\n" +
                    "button positive\ntype edtAfiliacionMail elena.gomez@example.com\ntap FramentAfiliacionBtnSiguiente\n" +
                    "select spnAfiliacionEstado 1\nselect spnAfiliacionCiudad 1\ntype autoCompleteTextColonia Del\nselect autoCompleteTextColonia 0\n" +
                    "type edtAfiliacionCalle Hidalgo\ntype edtAfiliacionNumero 12\ntype edtAfiliacionTelefono 5512345678\n" +
                    "tap FramentAfiliacionBtnSiguiente\ntap FramentAfiliacionBtnSiguiente\ndump\n" +
                    "tap checkBoxTerminos\ntap FramentAfiliacionBtnSiguiente\ntap BtnNavegarApp\nbutton negative\nbutton positive\ndump", Carpeta));
                estadoAfiliacion = Telefono.Estado(Carpeta);
                return dumps;
            });
            // The same phone started again: it asks to rate the app; the new member's discounts and card; the account is deleted.
            segundaEntrada = new Lazy<string[]>(() =>
            {
                // Reading afiliacion.Value first makes the sign-up run and its snapshot happen
                // before this run on the same folder, whichever test touches the fixture first.
                var previa = afiliacion.Value;
                return Dumps(Telefono.Ejecutar("dump\ntap cancelar\nmenu home\nitem list_slidermenu 10\nitem listView 1\ndump\nmenu home\nitem listView 2\ndump\n" +
                    "menu home\nitem list_slidermenu 5\nitem listView 0\nmenu btn_delete_acc\ntap btnEliminarCuenta\nbutton positive\ndump", Carpeta));
            });
            // A star customer: card, benefits, discount map, Premia, language (refused in México), written feedback, account deletion (refused).
            ana = new Lazy<string[]>(() => Dumps(Telefono.Ejecutar(LoginAna +
                "menu home\nitem list_slidermenu 10\nitem listView 2\ndump\nmenu home\nitem listView 0\ndump\nmenu home\nitem listView 1\ntap btnMapa\nlocation 19.40 -99.15\ndump\n" +
                "menu home\nmenu home\nitem list_slidermenu 9\ndump\nmenu home\nitem list_slidermenu 12\ntap imgb_block\ndump\nbutton positive\n" +
                "tap btnvoz\ntype txtMensajeVoz Quiero mas tallas de tenis\ntap btnaceptar\ndump\nbutton positive\n" +
                "tap btnvoz\npress btngrabar 2000\ntap btnaceptar\nbutton positive\n" +
                "menu home\nitem list_slidermenu 5\nitem listView 0\nmenu btn_delete_acc\ntap btnEliminarCuenta\nbutton positive\ndump", CarpetaAna)));
            // USA: the help page, then the language changed to English.
            usa = new Lazy<string[]>(() => Dumps(Telefono.Ejecutar(
                "select select_pais_spinner 1\ntap tv_aceptar\nmenu home\nitem list_slidermenu 7\ndump\ntap txtayuda\ndump\nback\n" +
                "tap imgb_block\nselect layout_picker 1\ntap buttonAceptarIdioma\nmenu home\nitem list_slidermenu 7\ndump")));
        }

        public string[] Afiliacion => afiliacion.Value;
        /// <summary>
        /// Touching afiliacion.Value runs the sign-up if it has not happened yet, and that run is
        /// what sets estadoAfiliacion.
        /// </summary>
        public JObject EstadoAfiliacion => afiliacion.Value != null ? estadoAfiliacion : null;
        public string[] SegundaEntrada => segundaEntrada.Value;
        public string[] Ana => ana.Value;
        public string[] Usa => usa.Value;

        /// <summary>
        /// Splits before every line that starts with "activity:" (a multiline lookahead, so no text
        /// is removed) and drops whatever comes before the first one; e.g. "log\nactivity:
        /// A\nx\nactivity: B" gives "activity: A\nx\n" and "activity: B".
        /// </summary>
        static string[] Dumps(string salida) => Regex.Split(salida, "(?m)^(?=activity:)").Where(x => x.StartsWith("activity:")).ToArray();
    }

    public class MembresiaTests : IClassFixture<CorridasMembresia>
    {
        readonly CorridasMembresia c;

        public MembresiaTests(CorridasMembresia corridas) => c = corridas;

        [Fact]
        public void ElClienteSeAfiliaConDireccionYSucursalYQuedaRegistrado()
        {
            // Only the leading 5 of the new member number is checked; the rest of the number is
            // not asserted.
            Assert.Contains("TxtNumeroEstrella TextView \"Tu número 5", c.Afiliacion[3]);
            Assert.Contains("MainBannersFragment", c.Afiliacion[3]);
            // Single requires the run to leave exactly one sign-up, the one made with the second
            // e-mail after the registered e-mail was refused.
            var nueva = c.EstadoAfiliacion["Afiliaciones"].Single();
            Assert.Equal("elena.gomez@example.com", (string)nueva["Email"]);
            Assert.Equal("1998-04-10", (string)nueva["FechaNacimiento"]);
            Assert.Equal("Del Carmen", (string)nueva["Domicilio"]["Colonia"]);
            Assert.Equal("Hidalgo", (string)nueva["Domicilio"]["Calle"]);
            Assert.Equal("Sucursal Coyoacán", (string)nueva["Udns"][0]["NombreUDN"]);
            Assert.Equal("0002", (string)nueva["Udns"][0]["UDN"]);
            // The new member's settings are found by matching ClienteId to the sign-up's Id, and a
            // fresh account must have Notificaciones set to "0".
            var configuracion = c.EstadoAfiliacion["Configuraciones"].Single(x => (string)x["ClienteId"] == (string)nueva["Id"]);
            Assert.Equal("0", (string)configuracion["Parametros"].Single(p => (string)p["Nombre"] == "Notificaciones")["Valor"]);
        }

        [Fact]
        public void LaAfiliacionRechazaUnNombreVacioUnCorreoYaRegistradoYLosTerminosSinAceptar()
        {
            // Afiliacion[0] is the dump taken after pressing next with no name typed yet, so the
            // form must still be on the personal-data step.
            Assert.Contains("edtAfiliacionNombre EditText error=\"Nombre no válido\"", c.Afiliacion[0]);
            Assert.Contains("FragmentAfiliacionDatoPersonal", c.Afiliacion[0]);
            Assert.Contains("message=\"El correo ana@example.com ya está registrado\"", c.Afiliacion[1]);
            Assert.Contains("FragmentAfiliacionSucursal", c.Afiliacion[2]);
            Assert.Contains("toast: Acepta los términos y condiciones", c.Afiliacion[2]);
        }

        [Fact]
        public void UnCorreoConDominioDeMasDeTresLetrasPasaALaDireccion()
        {
            // Runs its own short sign-up with a domain longer than three letters; reaching the
            // address step shows the e-mail was accepted.
            var pantalla = Telefono.Ejecutar("tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginAfiliar\n" +
                "type edtAfiliacionNombre Elena\ntype edtAfiliacionPrimerApellido Gomez\ntype edtAfiliacionMail elena.gomez@correo.info\n" +
                "type edtAfiliacionPassword Elena2024\ntype edtAfiliacionConformarPassword Elena2024\n" +
                "select spnAfiliacionAnio 10\nselect spnAfiliacionMes 3\nselect spnAfiliacionDia 9\ntap FramentAfiliacionBtnSiguiente\ndump");
            Assert.Contains("FragmentAfiliacionDireccion", pantalla);
            Assert.DoesNotContain("Correo no válido", pantalla);
        }

        [Fact]
        public void AlVolverAEntrarPideCalificarLaAppTrasVerUnProducto()
        {
            // The rating dialog is expected because the sign-up run opened a product before this
            // start, and the next dump, after cancel was tapped, must no longer show it.
            Assert.Contains("fragments: MainBannersFragment, DialogoCalificar", c.SegundaEntrada[0]);
            Assert.Contains("aceptar TextView \"Calificar\"", c.SegundaEntrada[0]);
            Assert.DoesNotContain("DialogoCalificar", c.SegundaEntrada[1]);
        }

        [Fact]
        public void UnAfiliadoNuevoNoTieneTarjetaYSeLeOfreceLlamarParaActivarDescuentos()
        {
            Assert.Contains("fragments: DescuentosFragment", c.SegundaEntrada[1]);
            Assert.Contains("tvCallNumber TextView \"5555550001\"", c.SegundaEntrada[1]);
            Assert.DoesNotContain("btnMapa Button \"Acceder\"", c.SegundaEntrada[1]);
            Assert.Contains("imMembresia ImageView image=drawable/msgDescuent", c.SegundaEntrada[2]);
            // Including the opening quote means no txtFecha text may appear at all for a member
            // without a card.
            Assert.DoesNotContain("txtFecha TextView \"", c.SegundaEntrada[2]);
        }

        [Fact]
        public void ElAfiliadoEliminaSuCuentaYSeCierraLaSesion()
        {
            var fin = c.SegundaEntrada[3];
            Assert.Contains("fragments: FragmentLogin", fin);
            // The message is checked as a prefix and a suffix because the account number between
            // them is not asserted.
            Assert.Contains("message=\"La cuenta 5", fin);
            Assert.Contains("fue eliminada\"", fin);
            // Reads the state fresh from Carpeta, unlike EstadoAfiliacion, so it sees the folder
            // after the deletion; Assert.Empty needs the Afiliaciones array present but empty.
            Assert.Empty(Telefono.Estado(c.Carpeta)["Afiliaciones"]);
        }

        [Fact]
        public void UnClienteDeTiendaNoPuedeEliminarSuCuentaDigital()
        {
            // The last dump of the ana run follows the delete-account attempt; a store customer
            // gets this refusal with the customer number still shown.
            Assert.Contains("message=\"El cliente no tiene afiliación digital que dar de baja\"", c.Ana[6]);
            Assert.Contains("cve_cliente TextView \"100001\"", c.Ana[6]);
        }

        [Fact]
        public void LaEstrellaVeSuTarjetaDeMembresiaYSusBeneficios()
        {
            var tarjeta = c.Ana[0];
            Assert.Contains("MiMembresia", tarjeta);
            Assert.Contains("txtNumero TextView \"100001\"", tarjeta);
            Assert.Contains("txtNombOficial TextView \"Ana López García\"", tarjeta);
            // Ana's membership (clientes.json) was bought 30 days ago and lasts 12 months (general.json).
            Assert.Contains("txtFecha TextView \"" + DateTime.Today.AddDays(-30).AddMonths(12).ToString("dd/MMMM/yyyy", new System.Globalization.CultureInfo("es-ES")) + "\"", tarjeta);
            Assert.Contains("Términos y condiciones de la membresía", tarjeta);
            Assert.Contains("textView1 TextView \"Envío gratis\"", c.Ana[1]);
            Assert.Contains("textView1 TextView \"Club de descuentos\"", c.Ana[1]);
        }

        [Fact]
        public void LaRedDeDescuentosAbreElMapaConLaUbicacionYLaTarjeta()
        {
            Assert.Contains("DescuentosWeb", c.Ana[2]);
            Assert.Contains("webView WebView", c.Ana[2]);
            // The page the map loaded (the WebView's client logs it; the dump shows no page).
            var log = File.ReadAllText(Path.Combine(c.CarpetaAna, "app.log"));
            // The location was sent as 19.40 and appears as 19.4 in the logged address, so this
            // check depends on that number formatting as well as on the card number.
            Assert.Contains("Página cargada: http://tienda.example/membresia/red?campania=1&Latitud=19.4&Longitud=-99.15&Tarjeta=100001", log);
        }

        [Fact]
        public void PremiaMuestraLaMetaDelMesYLoQueFalta()
        {
            var premia = c.Ana[3];
            Assert.Contains("FragmentPremia", premia);
            Assert.Contains("objetivoMes TextView \"$ 10,000.00  MXN\"", premia);
            Assert.Contains("avanceTitulo TextView \"$ 0.00  MXN\"", premia);
            // Goal and remaining amount are equal because progress is zero: a 10,000.00 goal minus
            // 0.00 leaves 10,000.00.
            Assert.Contains("faltanTitulo TextView \"$ 10,000.00  MXN\"", premia);
        }

        [Fact]
        public void EnMexicoElIdiomaNoSeCambia()
        {
            Assert.Contains("dialog: AlertDialog \"Cambiar idioma\"", c.Ana[4]);
            // In México the language option shows a dialog instead of opening the language screen,
            // so the fragment must be absent from the same dump.
            Assert.DoesNotContain("FragmentConfigurarIdioma", c.Ana[4]);
        }

        [Fact]
        public void ElComentarioEscritoYElDeVozLleganAlServidor()
        {
            Assert.Contains("message=\"Comentario enviado\"", c.Ana[5]);
            var comentarios = Telefono.Estado(c.CarpetaAna)["Comentarios"];
            // Comments are checked in the order they were sent: the typed text first, then the
            // recorded one, which only needs some Audio value.
            Assert.Equal("Quiero mas tallas de tenis", (string)comentarios[0]["Comentario"]);
            Assert.Equal("100001", (string)comentarios[0]["ClaveEstrella"]);
            Assert.False(string.IsNullOrEmpty((string)comentarios[1]["Audio"]));
        }

        [Fact]
        public void AyudaAbreLaPaginaYElCambioDeIdiomaTraduceLasPantallas()
        {
            Assert.Contains("txtayuda TextView \"Ayuda\"", c.Usa[0]);
            Assert.Contains("fragments: FragmentWebView", c.Usa[1]);
            var ingles = c.Usa[2];
            // Usa[2] is taken after picking the second language, and the same menu must now show
            // English labels.
            Assert.Contains("txt_block TextView \"English (United States)\"", ingles);
            Assert.Contains("txttermino TextView \"Terms and conditions\"", ingles);
            Assert.Contains("txtayuda TextView \"Help\"", ingles);
        }
    }
}
