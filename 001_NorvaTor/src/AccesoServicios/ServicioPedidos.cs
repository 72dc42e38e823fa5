/*
 * Wraps the calls for the order session, checkout, shipping and returns. Each method either passes
 * its arguments straight to servicio or packs them into a request dto, then awaits ConReintentos
 * with a lambda around the call. Session-scoped calls take a long claveSesionPedido. The two
 * reserve methods read EscaleraDescuentosActiva from the shared AdministradorPedidos.Instance at
 * call time, while GenerarOrdenCompra and ConfirmarPedidoPagadoMovil take the flag as a parameter,
 * so the two paths can send different values if the shared flag changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioPedidos : ServicioBase<IServicioPedidos>
    {
        /// <summary>
        /// Inicializa la sesion de pedido del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<InicializarPedidoMovilRespuestaDto> InicializarPedido(string claveCliente, string udn, int paisCliente, int reintentos = 1)
        {
            // The business unit goes into UdnCliente here; other requests in this class use Udn or
            // UdnCliente depending on their dto type.
            InicializarPedidoMovilDto dto = new InicializarPedidoMovilDto();
            dto.ClaveCliente = claveCliente;
            dto.UdnCliente = udn;
            dto.PaisCliente = paisCliente;

            // reintentos defaults to 1, as in every method of this class, and reaches
            // ConReintentos unchanged.
            return await ConReintentos(reintentos, () => servicio.InicializarPedido(dto));
        }

        /// <summary>
        /// Reserva las alternativas en la sesion de pedido
        /// </summary>
        /// <returns></returns>
        public async Task<RegistrarReservadoMovilRespuestaDto> ReservarAlternativasMovil(long claveSesionPedido, List<AlternativaPedidoMovilDto> alternativas, int reintentos = 1)
        {
            RegistrarReservadoMovilDto dto = new RegistrarReservadoMovilDto();
            dto.ClaveSesionPedido = claveSesionPedido;
            // The flag is read from the shared AdministradorPedidos singleton when this dto is
            // built, not taken from the caller, so every invocation of the lambda sends the value
            // read at that moment.
            dto.EscaleraDescuentosActiva = AdministradorPedidos.Instance.EscaleraDescuentosActiva;
            dto.Alternativas = alternativas;

            // The remote method is ReservarAlternativaMovil, in the singular, unlike this
            // wrapper's name.
            return await ConReintentos(reintentos, () => servicio.ReservarAlternativaMovil(dto));
        }

        /// <summary>
        /// Cancela alternativas reservadas
        /// </summary>
        /// <returns></returns>
        public async Task<RegistrarReservadoMovilRespuestaDto> CancelarAlternativasMovil(CancelarReservadoMovilDto dto, int reintentos = 1)
        {
            // Takes a ready-built CancelarReservadoMovilDto, so unlike ReservarAlternativasMovil
            // no flag or session key is added here.
            return await ConReintentos(reintentos, () => servicio.CancelarAlternativasMovil(dto));
        }

        /// <summary>
        /// Cancela una alternativa en busqueda
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> CancelarBusqueda(long claveSesionPedido, AlternativaPedidoDto alternativa, int reintentos = 1)
        {
            CancelarBusquedaDto dto = new CancelarBusquedaDto();
            dto.ClaveSesionPedido = claveSesionPedido;
            dto.Alternativa = alternativa;

            // The remote method is named CancelarEnBusqueda; only the session key and the single
            // alternative are sent.
            return await ConReintentos(reintentos, () => servicio.CancelarEnBusqueda(dto));
        }

        /// <summary>
        /// Cancela la sesion de pedido
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> CancelarPedido(long claveSesionPedido, int reintentos = 1)
        {
            CancelarPedidoDto dto = new CancelarPedidoDto();
            dto.ClaveSesionPedido = claveSesionPedido;

            // Only the session key is sent to cancel the whole session.
            return await ConReintentos(reintentos, () => servicio.CancelarPedido(dto));
        }

        /// <summary>
        /// Obtiene las promociones de regalos de la sesion de pedido
        /// </summary>
        /// <returns></returns>
        public async Task<ObtenerPromocionRegalosRespuestaDto> ObtenerPromocionRegalos(long claveSesionPedido, int reintentos = 1)
        {
            // The session key goes as a plain argument, with no dto.
            return await ConReintentos(reintentos, () => servicio.ObtenerPromocionRegalos(claveSesionPedido));
        }

        /// <summary>
        /// Genera la orden de compra de los pedidos por pagar
        /// </summary>
        /// <returns></returns>
        public async Task<GenerarOrdenCompraRespuestaDto> GenerarOrdenCompra(string claveCliente, FormaPagoOrden formaPago, string nombreCliente, byte paisSolicitud, List<string> folios, PaqueteriaDto paqueteria, string udn, string direccionIP, List<AlternativaPorPagarDto> alternativasPorPagar, bool escaleraDescuentosActiva, int reintentos = 1)
        {
            // GenerarOrdenCompra and ConfirmarPedidoPagadoMovil both use
            // ProcesarPagoOrdenMovilDto. This one sets ten fields and leaves the payment-result
            // fields (user, authorization code, card data, payment folio, amount, purchase order,
            // card type, manual review, PayPal authorization) at whatever the dto initializes them
            // to.
            ProcesarPagoOrdenMovilDto dto = new ProcesarPagoOrdenMovilDto();
            dto.ClaveCliente = claveCliente;
            dto.FormaPago = formaPago;
            dto.NombreCliente = nombreCliente;
            dto.PaisSolicitud = paisSolicitud;
            dto.Folios = folios;
            dto.Paqueteria = paqueteria;
            dto.UdnCliente = udn;
            dto.DireccionIP = direccionIP;
            dto.AlternativasPorPagar = alternativasPorPagar;
            // The flag here comes from the caller rather than from AdministradorPedidos, so
            // callers decide which value the order uses.
            dto.EscaleraDescuentosActiva = escaleraDescuentosActiva;

            return await ConReintentos(reintentos, () => servicio.GenerarOrdenCompra(dto));
        }

        /// <summary>
        /// Confirma el pago de los pedidos
        /// </summary>
        /// <returns></returns>
        public async Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagado(string autorizacionPaypal, string claveCliente, string claveUsuario, string direccionIP, List<string> folios, FormaPagoOrden formaPago, decimal importeImpuestoFlete, bool isFacturaRequerida, bool isPreventa, string medioSolicitud, byte paisSolicitud, string nombreCompletoCliente, PaqueteriaDto paqueteria, string udn, DireccionDto direccionFacturacion, List<AlternativaPorPagarDto> alternativasPorPagar, int reintentos = 1)
        {
            // Unlike the mobile confirmation, this builds ProcesarPagoOrdenDto. Its business-unit
            // and name fields are Udn and NombreCompletoCliente instead of UdnCliente and
            // NombreCliente, and it carries invoice, presale, request medium and freight-tax data
            // but no discount flag.
            ProcesarPagoOrdenDto dto = new ProcesarPagoOrdenDto();
            dto.AutorizacionPaypal = autorizacionPaypal;
            dto.ClaveCliente = claveCliente;
            dto.ClaveUsuario = claveUsuario;
            dto.DireccionIP = direccionIP;
            dto.Folios = folios;
            dto.FormaPago = formaPago;
            // importeImpuestoFlete is a decimal passed as is; no rounding is applied here.
            dto.ImporteImpuestoFlete = importeImpuestoFlete;
            dto.IsFacturaRequerida = isFacturaRequerida;
            dto.IsPreventa = isPreventa;
            dto.MedioSolicitud = medioSolicitud;
            dto.PaisSolicitud = paisSolicitud;
            dto.NombreCompletoCliente = nombreCompletoCliente;
            dto.Paqueteria = paqueteria;
            dto.Udn = udn;
            dto.DireccionFacturacion = direccionFacturacion;
            dto.AlternativasPorPagar = alternativasPorPagar;

            // This is the only confirmation here that takes isFacturaRequerida and a billing
            // address, and both are forwarded unchanged.
            return await ConReintentos(reintentos, () => servicio.ConfirmarPedidoPagado(dto));
        }

        /// <summary>
        /// Confirma el pedido de la sesion
        /// </summary>
        /// <returns></returns>
        public async Task<ConfirmarPedidoRespuestaDto> ConfirmarPedidoMovil(ConfirmarPedidoMovilDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConfirmarPedidoMovil(dto));
        }

        /// <summary>
        /// Mantiene activa la sesion de pedido
        /// </summary>
        /// <returns></returns>
        public async Task<ConfirmarPedidoRespuestaDto> MantenerActivaSesionPedido(long claveSesionPedido, int reintentos = 1)
        {
            // The response type is the same ConfirmarPedidoRespuestaDto that ConfirmarPedidoMovil
            // returns.
            return await ConReintentos(reintentos, () => servicio.MantenerActivaSesionPedido(claveSesionPedido));
        }

        /// <summary>
        /// Consulta las paqueterias de Mexico
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasMex(string udn, string claveCliente, bool esConsumidorFinal, decimal importeOrden, int unidades, string zipCodeEnvio, int reintentos = 1)
        {
            // The Mexico quote is based on the order amount, unit count, destination ZIP and
            // whether the buyer is a final consumer; no session key is sent.
            ConsultarPaqueteriaMexicoDto dto = new ConsultarPaqueteriaMexicoDto();
            dto.Udn = udn;
            dto.ClaveCliente = claveCliente;
            dto.EsConsumidorFinal = esConsumidorFinal;
            dto.ImporteOrden = importeOrden;
            dto.Unidades = unidades;
            dto.ZipCodeEnvio = zipCodeEnvio;

            return await ConReintentos(reintentos, () => servicio.ConsultarPaqueteriasMex(dto));
        }

        /// <summary>
        /// Consulta las paqueterias de USA
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasUSA(string udn, string claveCliente, long claveSesionPedido, string zipCodeEnvio, decimal importeOrdenNeto, List<string> folios, List<AlternativaPorPagarDto> alternativasPorPagar, int reintentos = 1)
        {
            // The USA quote instead sends the session key, the folios and the alternatives to pay
            // along with the net amount and ZIP, so the two shipping queries use different request
            // types.
            ConsultarPaqueteriaUsaDto dto = new ConsultarPaqueteriaUsaDto();
            dto.Udn = udn;
            dto.ClaveCliente = claveCliente;
            dto.ClaveSesionPedido = claveSesionPedido;
            dto.ZipCodeEnvio = zipCodeEnvio;
            dto.ImporteOrdenNeto = importeOrdenNeto;
            dto.Folios = folios;
            dto.AlternativasPorPagar = alternativasPorPagar;

            return await ConReintentos(reintentos, () => servicio.ConsultarPaqueteriasUSA(dto));
        }

        /// <summary>
        /// Consulta un nuevo folio de pago
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarNuevoFolioPagoRespuestaDto> ConsultarNuevoFolioPago(string udn, string claveCliente, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarNuevoFolioPago(udn, claveCliente));
        }

        /// <summary>
        /// Confirma el pago con tarjeta de los pedidos
        /// </summary>
        /// <returns></returns>
        public async Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagadoMovil(string claveCliente, string claveUsuario, string codigoAutorizacion, TarjetaBancariaDto datosTarjetaBancaria, string direccionIP, string folioPago, List<string> folios, FormaPagoOrden formaPago, string nombreCliente, byte paisSolicitud, PaqueteriaDto paqueteria, decimal importePorPagar, string udn, OrdenCompraDto ordenCompra, string tipoTarjeta, bool revisarManual, List<AlternativaPorPagarDto> alternativasPorPagar, string autorizacionPaypal, bool escaleraDescuentosActiva, int reintentos = 1)
        {
            // Nineteen fields are set here: the ten that GenerarOrdenCompra sets plus nine
            // payment-result fields. The card data go as the TarjetaBancariaDto received.
            ProcesarPagoOrdenMovilDto dto = new ProcesarPagoOrdenMovilDto();
            dto.ClaveCliente = claveCliente;
            dto.ClaveUsuario = claveUsuario;
            dto.CodigoAutorizacion = codigoAutorizacion;
            dto.DatosTarjetaBancaria = datosTarjetaBancaria;
            dto.DireccionIP = direccionIP;
            dto.FolioPago = folioPago;
            dto.Folios = folios;
            dto.FormaPago = formaPago;
            dto.NombreCliente = nombreCliente;
            dto.PaisSolicitud = paisSolicitud;
            dto.Paqueteria = paqueteria;
            dto.ImportePorPagar = importePorPagar;
            dto.UdnCliente = udn;
            dto.OrdenCompra = ordenCompra;
            dto.TipoTarjeta = tipoTarjeta;
            // revisarManual is forwarded as given; this class never derives it.
            dto.RevisarManual = revisarManual;
            dto.AlternativasPorPagar = alternativasPorPagar;
            dto.AutorizacionPaypal = autorizacionPaypal;
            dto.EscaleraDescuentosActiva = escaleraDescuentosActiva;

            return await ConReintentos(reintentos, () => servicio.ConfirmarPedidoPagadoMovil(dto));
        }

        /// <summary>
        /// Consulta la direccion de envio del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente(string udn, string claveCliente, string ip, int reintentos = 1)
        {
            // The client ip is sent as a plain argument along with udn and claveCliente.
            return await ConReintentos(reintentos, () => servicio.ConsultarDireccionEnvioCliente(udn, claveCliente, ip));
        }

        /// <summary>
        /// Reserva una alternativa similar
        /// </summary>
        /// <returns></returns>
        public async Task<ReservarSimilaresMovilRespuestaDto> ReservarAlternativasSimilaresMovil(string claveAlternativa, long claveSesionPedido, int claveTalla, string descripcionTalla, string similares, int unidadesASolicitar, int reintentos = 1)
        {
            ReservarSimilaresMovilDto dto = new ReservarSimilaresMovilDto();
            dto.ClaveAlternativa = claveAlternativa;
            dto.ClaveSesionPedido = claveSesionPedido;
            dto.ClaveTalla = claveTalla;
            dto.DescripcionTalla = descripcionTalla;
            // similares is a single string, sent unparsed.
            dto.Similares = similares;
            dto.UnidadesASolicitar = unidadesASolicitar;
            // As in ReservarAlternativasMovil, the flag comes from AdministradorPedidos at build
            // time, but here the dto property is EscaleraActiva and the remote method is
            // ReservarAlternativaSimilarMovil.
            dto.EscaleraActiva = AdministradorPedidos.Instance.EscaleraDescuentosActiva;

            return await ConReintentos(reintentos, () => servicio.ReservarAlternativaSimilarMovil(dto));
        }

        /// <summary>
        /// Consulta las sucursales ocurre
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarSucursalesOcurreRespuestaDto> ConsultarSucursalesOcurre(ConsultarSucursalesOcurreSolicitudDto dto, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarSucursalesOcurre(dto));
        }

        /// <summary>
        /// Consulta los motivos de cambio
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio(int reintentos = 1)
        {
            // The only call in this class that takes no arguments besides reintentos.
            return await ConReintentos(reintentos, () => servicio.ConsultarMotivosCambio());
        }

        /// <summary>
        /// Registra una solicitud de devolucion
        /// </summary>
        /// <returns></returns>
        public async Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion(RegistrarDevolucionSolicitudDto dto, int reintentos = 1)
        {
            // The return request comes ready-built from the caller; nothing from
            // ConsultarMotivosCambio is attached here.
            return await ConReintentos(reintentos, () => servicio.RegistrarDevolucion(dto));
        }
    }
}
