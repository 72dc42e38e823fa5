/*
 * Covers customer login through the shared fixture, the user document saved on login, the
 * call-center flags, a failed password, and the side menu drawn for each login state. Each test
 * first closes the session on the AdministradorUsuarios singleton, so a login left by an earlier
 * test cannot change the result.
 */
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using Xunit;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class UsuariosTests
    {
        public UsuariosTests(Dispositivo dispositivo)
        {
        }

        [Theory]
        [InlineData("100001", "Ana12345", "0101", "Centro CDMX", false)]
        [InlineData("400003", "Carla2024", "0375", "Los Angeles", true)]
        public async Task ElClienteEntraYQuedaGuardado(string clave, string password, string udn, string nombreUdn, bool callCenterInternacional)
        {
            var usuarios = AdministradorUsuarios.Instance;
            await usuarios.CerrarSesion();
            await Dispositivo.Entrar(clave, password, udn);

            Assert.True(usuarios.Autenticado);
            // Login persists the user in the repository under the "Usuario" key, and its client
            // key, business unit and unit name must match the row's input.
            var guardado = CBRepositorio.Instance.GetDocument<Usuario>("Usuario");
            Assert.Equal(clave, guardado.ClaveCliente);
            Assert.Equal(udn, guardado.UdnCliente);
            Assert.Equal(nombreUdn, guardado.NombreUdnCliente);
            // For business unit 0375 both the EsCCI and EsCallCenter flags are expected true; for
            // 0101 both are false.
            Assert.Equal(callCenterInternacional, usuarios.EsCCI);
            Assert.Equal(callCenterInternacional, usuarios.EsCallCenter);
        }

        [Fact]
        public async Task ConContrasenaIncorrectaNoEntraYDiceElMotivo()
        {
            var usuarios = AdministradorUsuarios.Instance;
            await usuarios.CerrarSesion();

            // A wrong password yields null rather than an exception, and the reason is left in the
            // static UltimoMensajeError.
            Assert.Null(await usuarios.AutenticarEncrypt("100001", "Otra1234", "0101"));
            Assert.False(usuarios.Autenticado);
            Assert.Contains("contraseña", AdministradorUsuarios.UltimoMensajeError);
        }

        [Theory]
        [InlineData(null, "inicio productos iniciar_sesion", "cerrar_sesion consultas mis_clientes")]
        [InlineData("100001", "inicio productos consultas mis_clientes cerrar_sesion", "iniciar_sesion")]
        public async Task ElMenuLateralDependeDeQuienEntro(string clave, string muestra, string oculta)
        {
            await AdministradorUsuarios.Instance.CerrarSesion();
            if (clave != null)
                await Dispositivo.Entrar(clave, "Ana12345", "0101");
            var comun = AdministradorComun.Instance;
            // The side-menu document for the current country's numeric code is loaded before
            // drawing, so DibujarMenu works on fresh items.
            await comun.GuardarDocumentos<DocumentoMenuLateral>(string.Format(TiposDocumentos.MenuLateral, comun.PaisActualNumerico), 1, true);

            var ids = comun.DibujarMenu(comun.MenuLateralZalvazo).Select(x => x.ItemId).ToList();
            // The expected and hidden ids arrive as space-separated strings. For an anonymous user
            // iniciar_sesion must appear and cerrar_sesion must not.
            Assert.All(muestra.Split(' '), id => Assert.Contains(id, ids));
            Assert.All(oculta.Split(' '), id => Assert.DoesNotContain(id, ids));
        }
    }
}
