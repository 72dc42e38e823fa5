/*
 * Wraps several product lookups on the remote catalog service inherited from ServicioBase. Each
 * method forwards its arguments unchanged to the servicio method with the same purpose, inside its
 * own Polly policy. That policy retries only on WebException and waits 2^n seconds between
 * attempts. Results are returned as received, with no checks or transformation here. Default retry
 * counts differ between methods, so callers wait different lengths of time before a failure
 * surfaces.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Productos.Dto;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioProductos : ServicioBase<IServicioProductos>
    {
        /// <summary>
        /// Busqueda de producto por like en lucene
        /// </summary>
        /// <param name="consultaLucene"></param>
        /// <returns></returns>
        public async Task<ResultadoBusquedaProductosDto> BusquedaProductos(ConsultaProductosLuceneDto consultaLucene, int reintentos = 1)
        {
            // The search DTO is passed through as received, so the caller is responsible for
            // building the query.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.BusquedaProductos(consultaLucene);
                    return res;
                });
            return response;
        }
        /// <summary>
        /// Obtiene descripcion del producto <param name="code"></param> y <param name="idioma"></param>
        /// </summary>
        /// <returns></returns>
        public async Task<DescripcionProductoRespuestaDto> ObtenerDescripcionProducto(string code, int idioma, int reintentos = 1)
        {

            // The default of 1 retry means at most two attempts with one 2-second pause.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerDescripcionProducto(code, idioma);
                    return res;
                });
            return response;
        }
        /// <summary>
        /// Obtiene los catalogos asociados a una categora especial
        /// </summary>
        /// <returns></returns>
        public async Task<CatalogosCategoriaRespuestaDto> ObtenerCatalogosPorCategoria(int pais,string udn,int reintentos=2)
        {
            // These lookups default to 2 retries, which allows up to three attempts with pauses of
            // 2 and then 4 seconds. A caller may therefore wait about 6 seconds plus call time
            // before a WebException surfaces.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerCatalogosPorCategoria(pais,udn);
                    return res;
                });
            return response;
        }
        /// <summary>
        /// Obtiene las tallas disponibles,una vez que el cliente escaneo un codigo de barras
        /// para comprar una prenda con precio oferta
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarTallasDisponiblesRespuestaDto> ObtenerTallasAlternativaSMPOferta(string udn, string claveCliente, string claveAlternativa, int pais, int reintentos = 2)
        {
            // The public name differs from the servicio method it calls, ObtenerTallasSMPOferta,
            // but the arguments are passed in the same order they are received.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerTallasSMPOferta(udn, claveCliente, claveAlternativa, pais);
                    return res;
                });
            return response;
        }
        /// <summary>
        /// Convierte un sku alternativo a un sku de inventario
        /// </summary>
        /// <returns></returns>
        public async Task<ConvertirSKURespuestaDto> ConvertirSKU(ConvertirSKUSolicitudDto solicitud, int reintentos = 2)
        {
            // The request DTO is forwarded untouched, and the same instance is sent again on every
            // retry.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConvertirSKU(solicitud);
                    return res;
                });
            return response;
        }
    }
}
