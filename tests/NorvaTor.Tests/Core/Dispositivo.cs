using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using Xunit;

namespace NorvaTor.Tests.Core
{
    /// <summary>The phone the core runs on: a fresh data folder, the backend stand-in as the network, and the start-up the splash does.</summary>
    public class Dispositivo : IDisposable
    {
        /// <summary>
        /// The folder is unique per fixture instance, so runs never share stored documents.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "norvator-core-" + Guid.NewGuid().ToString("N"));

        class Plataforma : IConfiguracionPlataforma
        {
            public PlataformaMovil IdPlataforma => PlataformaMovil.ANDROID;
            public string Version => "1.0";
            public string VersionSistema => "10";
            public string Modelo => "Pruebas";
            public string DeviceId => "pruebas-core";
        }

        public Dispositivo()
        {
            Directory.CreateDirectory(Carpeta);
            // Storage paths the core resolves from these variables land in the fresh folder.
            Environment.SetEnvironmentVariable("ANDROID_DATA", Carpeta);
            Environment.SetEnvironmentVariable("HOME", Carpeta);
            // Iniciar gives the port. Both the proxy variables and WebRequest.DefaultWebProxy are
            // set so every HTTP(S) client reaches the local server.
            var proxy = "http://127.0.0.1:" + Backend.Servidor.Iniciar();
            Environment.SetEnvironmentVariable("http_proxy", proxy);
            Environment.SetEnvironmentVariable("https_proxy", proxy);
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            // Mono reads HOME once at process start, so the Lucene folder (SpecialFolder.Personal) is pointed at the fresh folder here.
            typeof(LuceneRepositorio).GetField("DirectorioLucene").SetValue(LuceneRepositorio.Instance, Carpeta);
            var comun = AdministradorComun.Instance;
            // A constructor cannot await, so each start-up step is waited on. Parameters and token
            // are in place before any test runs.
            comun.Plataforma = new Plataforma();
            ValidateConexionInternet.Validar();
            comun.GuardarDocumentos<DocumentoParametrosDto>("Parametros", 1, true).Wait();
            comun.ObtenerToken(PlataformaMovil.Android, "1.0").Wait();
        }

        /// <summary>Logs in as the app's log-in screen does.</summary>
        public static async Task Entrar(string clave, string password, string udn)
        {
            // A null result means the log-in failed. Asserting here stops the test at the log-in
            // rather than at a later, less clear check.
            Assert.NotNull(await AdministradorUsuarios.Instance.AutenticarEncrypt(clave, password, udn));
        }

        /// <summary>Opens the subcategory T-shirts (Cate_Ropa_Playeras_1) as the catalogue does, and waits until its products are in Lucene.</summary>
        public static async Task Playeras()
        {
            const string id = "Cate_Ropa_Playeras_1";
            // The subcategory was already indexed by an earlier test in this process, so it is not
            // downloaded again.
            if (CBRepositorio.Instance.GetDocument<EstructuraItem>(id)?.TerminoIndexar == true)
                return;
            Assert.NotNull(await AdministradorComun.Instance.ValidarDescargaGZ<EstructuraItem>(id, 1, true));
            // Indexing finishes after ValidarDescargaGZ returns, so this polls for at most 200 ×
            // 100 ms = 20 s.
            for (int i = 0; i < 200 && CBRepositorio.Instance.GetDocument<EstructuraItem>(id)?.TerminoIndexar != true; i++)
                await Task.Delay(100);
            // There is no ?. here: a missing document throws instead of passing.
            Assert.True(CBRepositorio.Instance.GetDocument<EstructuraItem>(id).TerminoIndexar);
        }

        public void Dispose()
        {
            // The backend stays up: other collections of this process may share it (Iniciar returns the running one).
            try { Directory.Delete(Carpeta, true); } catch { }
        }
    }

    /// <summary>
    /// This ties every "Core" class to one Dispositivo, built once for the whole collection.
    /// </summary>
    [CollectionDefinition("Core")]
    public class ColeccionCore : ICollectionFixture<Dispositivo>
    {
    }
}
