using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class InicioTests
    {
        [Fact]
        public void ElLanzadorPidePaisYAbreElCatalogoConLasCategoriasDelServidor()
        {
            var pantalla = Telefono.Ejecutar("dump\ntap tv_aceptar\ndump");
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
    }
}
