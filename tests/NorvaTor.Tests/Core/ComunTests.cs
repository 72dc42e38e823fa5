/*
 * Tests AdministradorComun and its helpers against the shared Core fixture: a Rijndael round trip,
 * parameter lookup, downloading a document once and reusing it by MD5, the offline fallback to
 * saved documents, and a price zone that follows the country. Tests that change shared state (the
 * offline flag, the message handler, the country or the zone) restore it in finally blocks, so
 * later tests in the collection start from the fixture's state.
 */
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Xunit;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class ComunTests
    {
        readonly AdministradorComun comun = AdministradorComun.Instance;

        public ComunTests(Dispositivo dispositivo)
        {
        }

        [Fact]
        public void RijndaelDescifraLoQueCifraEnVariosBloques()
        {
            // The text is long enough to span several cipher blocks, so the round trip crosses
            // block boundaries.
            var texto = "{\"ClaveCliente\":\"100001\",\"Password\":\"Contraseña#1\",\"UDN\":\"0101\",\"IP\":\"0.0.0.0\",\"Tarjeta\":\"4111111111111111\"}";
            var cifrado = Rijndael.Encrypt(texto);
            Assert.NotEqual(texto, cifrado);
            Assert.Equal(texto, Rijndael.Decrypt(cifrado));
        }

        [Theory]
        [InlineData("MatrizPreciosDefaultMX", "0210")]
        [InlineData("ParametroQueNoExiste", "")]
        public void ObtenerValorDeParametrosLeeLosParametrosDescargados(string id, string valor)
        {
            Assert.Equal(valor, comun.ObtenerValorDeParametros(id));
        }

        [Fact]
        public async Task GuardarDocumentosDescargaUnaVezYUsaElMd5ParaNoRepetir()
        {
            var paises = await comun.GuardarDocumentos<DocumentoPaisesDto>("Paises", 1, true);
            Assert.NotEmpty(paises.Paises);
            Assert.Matches("^[0-9a-f]{32}$", paises.Md5);

            // The second call must reuse the saved copy: the backend log may hold only one request
            // for Paises.gz.
            var deNuevo = await comun.GuardarDocumentos<DocumentoPaisesDto>("Paises", 1, true);
            Assert.Equal(paises.Paises.Count, deNuevo.Paises.Count);
            Assert.Single(Backend.Servidor.Bitacora, x => x.EndsWith("/DOCUMENTOS/Paises.gz"));
        }

        [Fact]
        public async Task SinInternetValidarDescargaGZDaLoGuardadoOAvisa()
        {
            await comun.GuardarDocumentos<DocumentoPaisesDto>("Paises", 1, true);
            string avisado = null;
            AdministradorComun.DelegateMostrarMensaje aviso = (tipo, doc, n, validar) => avisado = tipo;
            comun.DelegateEventMostrarMensaje1 += aviso;
            // Offline, a document already saved (Paises) is returned with no warning. One that was
            // never downloaded (Bancos) gives null and raises the message event with its name.
            ValidateConexionInternet.internet = false;
            try
            {
                Assert.NotEmpty((await comun.ValidarDescargaGZ<DocumentoPaisesDto>("Paises")).Paises);
                Assert.Null(avisado);
                Assert.Null(await comun.ValidarDescargaGZ<DocumentoBancosDto>("Bancos"));
                Assert.Equal("Bancos", avisado);
            }
            finally
            {
                comun.DelegateEventMostrarMensaje1 -= aviso;
                ValidateConexionInternet.internet = true;
            }
        }

        [Fact]
        public void ZonaDePreciosSigueAlPais()
        {
            var mx = comun.ObtenerValorDeParametros("MatrizPreciosDefaultMX");
            var usa = comun.ObtenerValorDeParametros("MatrizPreciosDefaultUSA");
            try
            {
                // Country "2" reads as 2 and selects the USA default zone; "1" selects the México
                // default, whose zone number is "1".
                comun.PaisActual = "2";
                Assert.Equal(2, comun.PaisActualNumerico);
                Assert.Equal(usa, comun.ZonaPreciosActual);
                comun.PaisActual = "1";
                Assert.Equal(mx, comun.ZonaPreciosActual);
                Assert.Equal("1", comun.ZonaPreciosNumerico);
                // A USA zone left in México (e.g. a customer's zone from another country) is read as the México default.
                comun.ZonaPreciosActual = usa;
                Assert.Equal(mx, comun.ZonaPreciosActual);
            }
            finally
            {
                // Restores the country as "MX" and the original zone for the other tests.
                comun.PaisActual = "MX";
                comun.ZonaPreciosActual = mx;
            }
        }
    }
}
