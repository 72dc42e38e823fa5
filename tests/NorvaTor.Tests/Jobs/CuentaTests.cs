/*
 * Runs account scripts on the simulated phone: email login with branch choice, consumer menus,
 * login by number and birth date, logout, shipping-type changes, editing personal data, field
 * validation and the profile photo. AlLogin and Login build the shared opening steps.
 * Configuracion and Parametro read the configuration the backend stored for a customer. Both use
 * Single, so a missing or duplicated configuration or parameter fails the test.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class CuentaTests
    {
        /// <summary>
        /// The first dialog is accepted, and side-menu entry 8 opens the login screen.
        /// </summary>
        const string AlLogin = "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\n";

        static string Login(string correo, string contrasena) =>
            AlLogin + "tap BtnLoginCorreo\ntype editTextMail " + correo + "\ntype editTextcontrasena " + contrasena + "\ntap BtnLoginCorreoAceptar\n";

        static JObject Configuracion(string carpeta, string cliente) =>
            (JObject)Telefono.Estado(carpeta)["Configuraciones"].Single(c => (string)c["ClienteId"] == cliente);

        static string Parametro(JObject conf, string nombre) => (string)conf["Parametros"].Single(p => (string)p["Nombre"] == nombre)["Valor"];

        [Fact]
        public void ConCorreoUnClienteConVariasSucursalesEligeUnaYElMenuMuestraSusEntradas()
        {
            var carpeta = Telefono.Carpeta();
            // p[0] lists the branches, row 1 is chosen and saved, and p[1] is the menu afterwards.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Login("beto@example.com", "Beto2024") +
                "tap btnMetodoSucursal\ndump\nitem listViewUdns 1\ntap btnActualizarTipo\nmenu home\ndump", carpeta));
            Assert.Contains("tcNumero TextView \"Zapopan\"", p[0]);
            Assert.Contains("fragments: FragmentDatosPersonales", p[1]);
            Assert.Contains("lblNombre TextView \"Roberto Ruiz\"", p[1]);
            Assert.Contains("lblPreferenciaEnvio TextView \"Guadalajara\"", p[1]);
            Assert.Contains("\"Mis clientes\"", p[1]);
            Assert.Contains("\"Cerrar sesión\"", p[1]);
            Assert.DoesNotContain("\"Iniciar sesión\"", p[1]);
            var conf = Configuracion(carpeta, "100002");
            // The branch choice is stored as shipping type 2 with business unit 0102.
            Assert.Equal("2", Parametro(conf, "TipoEnvioId"));
            Assert.Equal("0102", Parametro(conf, "UnidadDeNegocioId"));
        }

        [Fact]
        public void UnConsumidorNoVeLasEntradasDeEstrellaYSuAyudaEsLaDelConsumidor()
        {
            // Side-menu entry 10 plus the help link opens a web view whose address depends on the
            // customer type.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Login("fernanda@example.com", "Fer2024") +
                "tap btnCancelarOpcion\nmenu home\ndump\nitem list_slidermenu 10\ntap txtayuda\ndump"));
            Assert.Contains("\"Cerrar sesión\"", p[0]);
            Assert.DoesNotContain("\"Mis clientes\"", p[0]);
            Assert.DoesNotContain("\"Premia\"", p[0]);
            Assert.Contains("webview WebView url=http://tienda.example/ayuda/cf", p[1]);
        }

        [Fact]
        public void ConNumeroYFechaDeNacimientoEntraYAlCerrarSesionVuelveAlLogin()
        {
            // The number is typed zero-padded to ten digits and shows as 100001. Birth date
            // 14/05/1990 logs in; entry 13 asks to log out (p[1]), and accepting returns to login
            // (p[2]).
            var p = Telefono.Pantallas(Telefono.Ejecutar(AlLogin +
                "tap BtnLoginNumero\ntype EditTextNumeroAfiliacion 0000100001\ntap BtnLoginNumeroAceptar\nbutton positive\n" +
                "type dobDateMonth 14\ntype dobMonth 05\ntype dobYear 1990\ntap btnFechaNacimientoAceptar\ntap btnCancelarOpcion\n" +
                "menu home\ndump\nitem list_slidermenu 13\ndump\nbutton positive\nmenu home\ndump"));
            Assert.Contains("lblNumero TextView \"100001\"", p[0]);
            Assert.Contains("\"¿Deseas cerrar sesión?\"", p[1]);
            Assert.Contains("fragments: FragmentLogin", p[2]);
            Assert.Contains("BtnLoginCorreo Button", p[2]);
            Assert.Contains("lblSesion TextView \"Iniciar sesión\"", p[2]);
            Assert.DoesNotContain("\"Cerrar sesión\"", p[2]);
            Assert.Contains("\"Sucursales\"", p[2]);
        }

        [Fact]
        public void EnEstadosUnidosEligePaqueteriaYLuegoLaCambiaAEnvioADomicilio()
        {
            var carpeta = Telefono.Carpeta();
            // Two dialogs are accepted after login. p[0] shows the shipping choices offered for
            // this customer, and the script then saves one choice and finally switches to home
            // delivery.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Login("carla@example.com", "Carla2024") +
                "button positive\nbutton positive\nmenu home\ntap lblPreferenciaEnvio\ndump\ntap btnMetodoOcurre\ntap btnActualizarTipo\ndump\n" +
                "tap lblPreferenciaEnvio\ntap btnMetodoDomicilio\ntap btnActualizarTipo", carpeta));
            Assert.Contains("btnMetodoDomicilio Button", p[0]);
            Assert.Contains("btnMetodoOcurre Button", p[0]);
            Assert.DoesNotContain("btnMetodoSucursal", p[0]);
            Assert.Contains("lblPreferenciaEnvio TextView \"Envío a domicilio\"", p[1]);
            var conf = Configuracion(carpeta, "400003");
            // The stored configuration reflects the last choice, shipping type 1, while business
            // unit 0375 is unchanged.
            Assert.Equal("1", Parametro(conf, "TipoEnvioId"));
            Assert.Equal("0375", Parametro(conf, "UnidadDeNegocioId"));
        }

        [Fact]
        public void DatosPersonalesMuestranCodigoDeBarrasYGuardanElTelefonoNuevo()
        {
            var carpeta = Telefono.Carpeta();
            // The new phone is saved (p[1]). After leaving and reopening the data, p[2] shows
            // 5599887766 formatted as "(559) 988 7766" and not editable.
            var p = Telefono.Pantallas(Telefono.Ejecutar(Login("ana@example.com", "Ana12345") +
                "tap btnCancelarOpcion\nmenu home\ntap lblNombre\ndump\nmenu btn_edit\ntype telefono 5599887766\ntap btn_guardar\ndump\n" +
                "button positive\nmenu home\nitem list_slidermenu 0\nmenu home\ntap lblNombre\ndump", carpeta));
            Assert.Contains("cve_cliente TextView \"100001\"", p[0]);
            Assert.Contains("Email TextView \"ana@example.com\"", p[0]);
            Assert.Contains("barcode_image ImageView image=bitmap", p[0]);
            Assert.Contains("\"Cambios guardados\"", p[1]);
            Assert.Contains("telefono EditText \"(559) 988 7766\" disabled", p[2]);
            var cambio = Telefono.Estado(carpeta)["ActualizacionesCliente"].Single();
            // The backend receives one customer update carrying the raw ten digits.
            Assert.Equal("5599887766", (string)cambio["Telefonos"][0]["Numero"]);
        }

        [Fact]
        public void LaContrasenaErroneaYLaFechaDeNacimientoErroneaSeRechazan()
        {
            // The wrong password shows p[0]. Number login with the 15th instead of the 14th is
            // refused (p[1]), and the menu still offers to log in (p[2]).
            var p = Telefono.Pantallas(Telefono.Ejecutar(Login("ana@example.com", "Mala999") + "dump\nbutton positive\n" +
                "tap BtnLoginCorreoRegresar\ntap BtnLoginNumero\ntype EditTextNumeroAfiliacion 0000100001\ntap BtnLoginNumeroAceptar\nbutton positive\n" +
                "type dobDateMonth 15\ntype dobMonth 05\ntype dobYear 1990\ntap btnFechaNacimientoAceptar\ndump\nbutton positive\nmenu home\ndump"));
            Assert.Contains("message=\"La contraseña es incorrecta\"", p[0]);
            Assert.Contains("message=\"Fecha incorrecta\"", p[1]);
            Assert.Contains("EditTextNumeroAfiliacion EditText hint=", p[1]);
            Assert.Contains("lblSesion TextView \"Iniciar sesión\"", p[2]);
        }

        [Fact]
        public void LosCamposVaciosOInvalidosSeRechazanConElMensajeDeLaApp()
        {
            // Accepting an empty form errors both fields (p[0]); a five-digit phone is refused
            // with the length message and nothing is saved (p[1]).
            var p = Telefono.Pantallas(Telefono.Ejecutar(AlLogin + "tap BtnLoginCorreo\ntap BtnLoginCorreoAceptar\ndump\n" +
                "type editTextMail ana@example.com\ntype editTextcontrasena Ana12345\ntap BtnLoginCorreoAceptar\ntap btnCancelarOpcion\n" +
                "menu home\ntap lblNombre\nmenu btn_edit\ntype telefono 55123\ntap btn_guardar\ndump"));
            Assert.Contains("error=\"Campo obligatorio\"", p[0]);
            Assert.Contains("error=\"Contraseña no válida\"", p[0]);
            Assert.Contains("error=\"El teléfono debe tener 10 dígitos\"", p[1]);
            Assert.DoesNotContain("Cambios guardados", p[1]);
        }

        [Fact]
        public void LaFotoDePerfilSeTomaConLaCamara()
        {
            // A unique temporary name keeps concurrent runs from sharing the file that the
            // "picture" command registers before the script's other steps.
            var foto = Path.Combine(Path.GetTempPath(), "norvator-foto-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(foto, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            var p = Telefono.Pantallas(Telefono.Ejecutar("picture " + foto + "\n" + Login("ana@example.com", "Ana12345") +
                "tap btnCancelarOpcion\nmenu home\ntap lblNombre\nmenu btn_edit\ntap icon_camera\ndump\nitem List 1\ntap btn_guardar\nbutton positive\nmenu home\ndump"));
            Assert.Contains("\"Tomar foto\"", p[0]);
            Assert.Contains("icon_camera ImageView image=uri:file://", p[1]);
            Assert.Contains("img_navdrawer_header_photo CircleImageView image=uri:file://", p[1]);
        }
    }
}
