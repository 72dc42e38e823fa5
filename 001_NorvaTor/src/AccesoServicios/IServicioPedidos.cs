/*
 * Declares the order, shipping, payment and returns endpoints of a REST service as a Refit
 * interface, and Refit generates the HTTP client from it at run time. Each method maps to one
 * route. A [Body] argument is serialized into the request body, and an [AliasAs] argument on a GET
 * becomes a query-string key with that alias. Each request carries the interface-level headers
 * plus the RequiereToken header set on its method, and the awaited task yields the deserialized
 * response DTO.
 */
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.Negocio;
using Refit;
using System.Threading.Tasks;

namespace NorvaTor.Core.AccesoServicios
{
    /// <summary>
    /// Refit adds these header strings to every request of the interface. The method-level
    /// RequiereToken header has a different name, so each call sends both sets.
    /// </summary>
    [Headers("Accept: application/json;charset=utf-8", "HeaderVersion : true", "HeaderPlataforma: true", "HeaderIdioma :true", "HeaderVersionSistema: true", "HeaderModelo: true", "HeaderDeviceId: true", "HeaderVersion: true", "HeaderModelo: true", "HeaderDeviceId: true")]
    public interface IServicioPedidos
    {
        [Post ("/Pedidos/Registro/InicializacionPedidoMovil")]
        [Headers("RequiereToken: true")]
        Task<InicializarPedidoMovilRespuestaDto> InicializarPedido([Body]InicializarPedidoMovilDto dto);

        [Post("/Pedidos/Registro/ReservadoAlternativaMovil")]
        [Headers("RequiereToken: true")]
        Task<RegistrarReservadoMovilRespuestaDto> ReservarAlternativaMovil([Body] RegistrarReservadoMovilDto dto);

        [Post("/Pedidos/Cancelacion/AlternativaReservadaMovil")]
        [Headers("RequiereToken: true")]
        Task<RegistrarReservadoMovilRespuestaDto> CancelarAlternativasMovil([Body] CancelarReservadoMovilDto dto);

        [Post("/Pedidos/Cancelacion/Busqueda")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> CancelarEnBusqueda([Body] CancelarBusquedaDto dto);
        
        [Post("/Pedidos/Cancelacion/Pedido")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> CancelarPedido([Body] CancelarPedidoDto dto);

        /// <summary>
        /// A bare long is serialized as the whole JSON body, so the server receives only the number
        /// (for example 12345), not an object that wraps it.
        /// </summary>
        [Post("/Pedidos/Registro/ObtenerPromocionRegalos")]
        [Headers("RequiereToken: true")]
        Task<ObtenerPromocionRegalosRespuestaDto> ObtenerPromocionRegalos([Body] long claveSesionPedido);

        [Post("/Pedidos/Registro/OrdenCompra")]
        [Headers("RequiereToken: true")]
        Task<GenerarOrdenCompraRespuestaDto> GenerarOrdenCompra([Body]  ProcesarPagoOrdenMovilDto dto);


        /// <summary>
        /// This GET has no body, so all four arguments go out as query parameters named
        /// claveSesionPedido, udn, claveCliente and costoFlete.
        /// </summary>
        [Get("/Pedidos/Consultas/ImpuestoFlete")]
        [Headers("RequiereToken: true")]
        Task<ConsultaImpuestoFleteRespuestaDto> ConsultarImpuestoFlete([AliasAs("claveSesionPedido")] long claveSesionPedido, [AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("costoFlete")] decimal costoFlete);


        [Post("/Pedidos/Registro/ConfirmacionPedidoPagado")]
        [Headers("RequiereToken: true")]
        Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagado([Body] ProcesarPagoOrdenDto dto);


        [Post("/Pedidos/Registro/ConfirmacionPedidoMovil")]
        [Headers("RequiereToken: true")]
        Task<ConfirmarPedidoRespuestaDto> ConfirmarPedidoMovil([Body] ConfirmarPedidoMovilDto dto);

        /// <summary>
        /// Like ObtenerPromocionRegalos, it posts only the session key as a raw JSON number, and
        /// the reply reuses the confirmation response type.
        /// </summary>
        [Post("/Pedidos/Registro/SesionActiva")]
        [Headers("RequiereToken: true")]
        Task<ConfirmarPedidoRespuestaDto> MantenerActivaSesionPedido([Body] long claveSesionPedido);

        [Post("/Pedidos/Consultas/PaqueteriasMexico")]
        [Headers("RequiereToken: true")]
        Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasMex([Body] ConsultarPaqueteriaMexicoDto dto);

        [Post("/Pedidos/Consultas/PaqueteriasUsa")]
        [Headers("RequiereToken: true")]
        Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasUSA([Body] ConsultarPaqueteriaUsaDto dto);

        
        [Get("/Pedidos/Consultas/NuevoFolioPago")]
        [Headers("RequiereToken: true")]
        Task<ConsultarNuevoFolioPagoRespuestaDto> ConsultarNuevoFolioPago([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente);

        /// <summary>
        /// Posts the same ProcesarPagoOrdenMovilDto that GenerarOrdenCompra sends, but to the
        /// confirmation route, and gets back a registration result instead of a purchase-order
        /// response.
        /// </summary>
        [Post("/Pedidos/Registro/ConfirmacionPedidoPagadoNorvaTor")]
        [Headers("RequiereToken: true")]
        Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagadoMovil([Body] ProcesarPagoOrdenMovilDto dto);
        
        /// <summary>
        /// Uses the same route, query keys and response type as ConsultarDireccionEnvioCliente in
        /// IServicioUsuarios, so either client reaches one endpoint.
        /// </summary>
        [Get("/Clientes/Consultas/DireccionEnvio")]
        [Headers("RequiereToken: true")]
        Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("ip")] string ip);

        [Post("/Pedidos/Registro/ReservadoAlternativaSimilarMovil")]
        [Headers("RequiereToken: true")]
        Task<ReservarSimilaresMovilRespuestaDto> ReservarAlternativaSimilarMovil([Body] ReservarSimilaresMovilDto dto);

        [Post("/Pedidos/Consultas/SucursalesOcurre")]
        [Headers("RequiereToken: true")]
        Task<ConsultarSucursalesOcurreRespuestaDto> ConsultarSucursalesOcurre([Body] ConsultarSucursalesOcurreSolicitudDto dto);

        //Cambios

        [Get("/Cambios/Consultas/MotivosCambio")]
        [Headers("RequiereToken: true")]
        Task<ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio();

        /// <summary>
        /// Together with the parameterless MotivosCambio GET above, which sends no query string or
        /// body, this call sits under the /Cambios routes rather than /Pedidos.
        /// </summary>
        [Post("/Cambios/Devoluciones/Registro")]
        [Headers("RequiereToken: true")]
        Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion([Body] RegistrarDevolucionSolicitudDto dto);


    }
}
