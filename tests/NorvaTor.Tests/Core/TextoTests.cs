/*
 * Checks the static name and email validators, and that affiliation registration rejects a bad
 * email before reaching the backend. The check counts the affiliation requests in the test
 * server's log.
 */
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Afiliaciones.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Xunit;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class TextoTests
    {
        public TextoTests(Dispositivo dispositivo)
        {
        }

        /// <summary>
        /// Accented letters and a space pass, while a digit or an underscore makes the name
        /// invalid.
        /// </summary>
        [Theory]
        [InlineData("María José", true)]
        [InlineData("Ana3", false)]
        [InlineData("Ana_", false)]
        public void EsNombreValidoSoloAceptaLetrasYEspacios(string nombre, bool valido)
        {
            Assert.Equal(valido, UtileriasDeTexto.EsNombreValido(nombre));
        }

        /// <summary>
        /// An email without an at sign or with a space inside fails.
        /// </summary>
        [Theory]
        [InlineData("ana.lopez@correo.example.com", true)]
        [InlineData("ana.lopez.correo.com", false)]
        [InlineData("ana lopez@correo.com", false)]
        public void EsCorreoValidoPideUnCorreoCompleto(string correo, bool valido)
        {
            Assert.Equal(valido, UtileriasDeTexto.EsCorreoValido(correo));
        }

        [Theory]
        [InlineData("nueva.clienta@correo.com", true)]
        [InlineData("nueva.clienta@correo.info", true)]
        [InlineData("nueva.clienta.correo.com", false)]
        public async Task LaAfiliacionRevisaElCorreoAntesDeRegistrar(string correo, bool registrada)
        {
            // Counting matching log lines before the call makes the check a difference, so
            // requests logged by earlier tests do not matter.
            int antes = Backend.Servidor.Bitacora.Count(x => x.Contains("/Clientes/Afiliacion/"));
            var respuesta = await AdministradorAfiliaciones.Instance.RegistrarAfiliacion(new ClienteAfiliacionDto
            {
                Nombre = "Nueva", ApellidoPaterno = "Clienta", FechaNacimiento = "1995-01-20", Correo = correo,
                Contrasena = "Secreta1", Calle = "Hidalgo", Numero = "5", Telefono = "5500000000", PaisId = 1, ColoniaId = 90101
            });

            Assert.Equal(registrada, respuesta != null);
            // A valid email must add exactly two affiliation requests to the log; an invalid one
            // adds none and gets a null response.
            Assert.Equal(registrada ? 2 : 0, Backend.Servidor.Bitacora.Count(x => x.Contains("/Clientes/Afiliacion/")) - antes);
        }
    }
}
