/*
 * Checks start-up: the first screen asks for the country and, once accepted, the catalogue opens
 * with its categories. Without network the app warns, and a later offline start reuses what an
 * earlier run saved in the same folder.
 */
using System.IO;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class InicioTests
    {
        [Fact]
        public void ElLanzadorPidePaisYAbreElCatalogoConLasCategoriasDelServidor()
        {
            var pantalla = Telefono.Ejecutar("dump\ntap tv_aceptar\ndump");
            // Starting the search at index 1 skips the "activity:" that opens the first dump, so
            // antes is the splash screen and the rest the catalogue; with no second dump IndexOf
            // gives -1 and Substring throws.
            var antes = pantalla.Substring(0, pantalla.IndexOf("activity:", 1));
            Assert.Contains("activity: SplashActivity", antes);
            Assert.Contains("select_pais_spinner", antes);
            var despues = pantalla.Substring(antes.Length);
            Assert.Contains("activity: CatalogoActivity", despues);
            Assert.Contains("fragments: MainBannersFragment", despues);
            Assert.Contains("\"Ropa\"", despues);
            Assert.Contains("\"Calzado\"", despues);
            Assert.DoesNotContain("crash:", pantalla);
        }

        [Fact]
        public void SinRedLaPrimeraVezAvisaYLaSiguienteArrancaConLosDocumentosGuardados()
        {
            var carpeta = Telefono.Carpeta();
            File.WriteAllText(Path.Combine(carpeta, "network"), "off");
            // The script turns the network off again at its end, so the second run on the same
            // folder starts offline and has to use the documents the first run stored.
            var primera = Telefono.Pantallas(Telefono.Ejecutar("wait 45000\ndump\nnetwork on\nwait 6000\ndump\ntap tv_aceptar\nnetwork off", carpeta));
            Assert.Contains("txt_mensaje_no_internet TextView \"Sin conexión a internet\"", primera[0]);
            Assert.Contains("select_pais_spinner", primera[1]);
            var siguiente = Telefono.Ejecutar("dump", carpeta);
            Assert.Contains("activity: CatalogoActivity", siguiente);
            Assert.Contains("\"Calzado\"", siguiente);
            Assert.DoesNotContain("crash:", siguiente);
        }
    }
}
