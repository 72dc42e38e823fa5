using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using Polly;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Descarga de los documentos (md5 y gz) y archivos publicados en el CDN
    /// </summary>
    public class ServicioDescargaDocumentos
    {
        /// <summary>
        /// Time out en milisegundos
        /// </summary>
        const int Timeout = 120000;

        /// <summary>
        /// Descarga el md5 (<paramref name="esMd5"/>) o el documento comprimido de <paramref name="tipoArchivo"/>
        /// </summary>
        /// <returns>Bytes del archivo, null si no se pudo descargar</returns>
        public async Task<byte[]> ObtenerArchivo(string tipoArchivo, bool esMd5, int reintentos = 1)
        {
            // No separator is added between the base URL and the name, so UrlDocumentos must
            // already end with one. For example, "catalogo" with esMd5 gives base +
            // "catalogo.md5".
            string url = AdministradorComun.Instance.UrlDocumentos + tipoArchivo + (esMd5 ? ".md5" : ".gz");

            try
            {
                // Only WebExceptions without ProtocolError status are retried. An HTTP error
                // response such as 404 fails at once. The waits are 2^n seconds, so reintentos = 3
                // waits 2, 4 and 8 s.
                var response = await Policy.Handle<WebException>(ex => ex.Status != WebExceptionStatus.ProtocolError)
                    .WaitAndRetryAsync(reintentos, retryAttempt =>
                    {
                        return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                    }).ExecuteAsync(async () =>
                    {
                        // Each attempt builds a new client with the 120000 ms timeout.
                        using (var cliente = new WebClientWithTimeout(Timeout))
                        {
                            return await cliente.DownloadDataTaskAsync(url);
                        }
                    });
                return response;
            }
            catch (WebException ex)
            {
                // A WebException left after the retries is logged and the caller gets null. Other
                // exception types reach the caller.
                Console.WriteLine("Error en ServicioDescargaDocumentos -> ObtenerArchivo " + url + ": " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Descarga el contenido de texto de <paramref name="url"/>
        /// </summary>
        /// <returns>Contenido del archivo, null si no se pudo descargar</returns>
        public async Task<string> DescargarArchivo(string url, int reintentos = 1)
        {
            try
            {
                var response = await Policy.Handle<WebException>(ex => ex.Status != WebExceptionStatus.ProtocolError)
                    .WaitAndRetryAsync(reintentos, retryAttempt =>
                    {
                        return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                    }).ExecuteAsync(async () =>
                    {
                        using (var cliente = new WebClientWithTimeout(Timeout))
                        {
                            // The body is decoded as UTF-8 rather than with the client's default
                            // encoding.
                            cliente.Encoding = System.Text.Encoding.UTF8;
                            return await cliente.DownloadStringTaskAsync(url);
                        }
                    });
                return response;
            }
            catch (WebException ex)
            {
                Console.WriteLine("Error en ServicioDescargaDocumentos -> DescargarArchivo " + url + ": " + ex.Message);
            }

            return null;
        }
    }
}
