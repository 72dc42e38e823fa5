/*
 * Wraps the order-query calls for a client identified by udn and claveCliente. Each method either
 * forwards its arguments straight to servicio or first packs them into a request dto, then awaits
 * ConReintentos with a lambda around the call. Any dto is built once, before the lambda exists, so
 * every invocation of that lambda sends the same instance. No method here reads or writes shared
 * state, and reintentos defaults to 1 and is passed on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioConsultaPedidos : ServicioBase<IServicioConsultaPedidos>
    {
        /// <summary>
        /// Consulta el resumen de pedidos del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaPedidosRespuestaDto> ConsultarResumenPedidoMovil(string udn, string claveCliente, bool esEstrella, bool escaleraActiva, int reintentos = 1)
        {
            // esEstrella and escaleraActiva come from the caller; unlike ServicioPedidos, nothing
            // here reads the flag from AdministradorPedidos.
            return await ConReintentos(reintentos, () => servicio.ConsultarResumenPedidoMovil(udn, claveCliente, esEstrella, escaleraActiva));
        }

        /// <summary>
        /// Consulta el detalle de pedidos por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaDetallePedidosRespuestaDto> ConsultarDetallePedidoMovil(string udn, string claveCliente, short estatusPedido, bool escaleraActiva, int reintentos = 1)
        {
            // Status is a short here, while RegistrarProrroga and CancelarProductoPedido take it
            // as a byte, so a value such as 300 fits this call but not those.
            return await ConReintentos(reintentos, () => servicio.ConsultarDetallePedidoMovil(udn, claveCliente, estatusPedido, escaleraActiva));
        }

        /// <summary>
        /// Registra la prorroga de productos
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarProrroga(string claveCliente, string udn, byte claveEstatusPedido, List<ProductoOrdenBaseDto> productos, int reintentos = 1)
        {
            // The product list is set on the dto as given; an empty or null list is not checked
            // here and reaches the service as is.
            AplicarProrrogaProductosDto dto = new AplicarProrrogaProductosDto();
            dto.ClaveCliente = claveCliente;
            dto.Udn = udn;
            dto.ClaveEstatusPedido = claveEstatusPedido;
            dto.Productos = productos;

            return await ConReintentos(reintentos, () => servicio.RegistrarProrroga(dto));
        }

        /// <summary>
        /// Cancela productos de un pedido
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> CancelarProductoPedido(string claveCliente, string udn, byte claveEstatusPedido, string descripcionEstatus, List<CancelaProductoDto> productos, int reintentos = 1)
        {
            // Unlike RegistrarProrroga, cancellation also carries descripcionEstatus alongside the
            // numeric status key.
            CancelarProductosPorEstatusDto dto = new CancelarProductosPorEstatusDto();
            dto.ClaveCliente = claveCliente;
            dto.Udn = udn;
            dto.ClaveEstatusPedido = claveEstatusPedido;
            dto.DescripcionEstatus = descripcionEstatus;
            dto.Productos = productos;

            return await ConReintentos(reintentos, () => servicio.CancelarProductoPedido(dto));
        }

        /// <summary>
        /// Consulta la estadistica mensual del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<EstadisticaMensualRespuestaDto> ConsultarEstadisticaMensual(string udn, string claveCliente, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarEstadisticaMensual(udn, claveCliente));
        }

        /// <summary>
        /// Consulta el resumen de saldos
        /// </summary>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenSaldos(string udn, string claveCliente, short diasAtras, int reintentos = 1)
        {
            // Parameter order is udn, claveCliente, diasAtras, while ConsultarSaldos takes udn,
            // diasAtras, claveCliente, estatus; because diasAtras is a short and claveCliente a
            // string, a mixed-up positional call fails to compile rather than sending wrong data.
            return await ConReintentos(reintentos, () => servicio.ConsultarResumenSaldos(udn, claveCliente, diasAtras));
        }

        /// <summary>
        /// Consulta los saldos por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarSaldos(string udn, short diasAtras, string claveCliente, string estatus, int reintentos = 1)
        {
            // ConsultarPromociones builds this same ConsultarSaldosDto field for field and differs
            // only in the remote method, so a change to how the request is filled must be made in
            // both places to keep them alike.
            ConsultarSaldosDto dto = new ConsultarSaldosDto();
            dto.UDN = udn;
            dto.DiasAtras = diasAtras;
            dto.ClaveCliente = claveCliente;
            dto.Estatus = estatus;

            return await ConReintentos(reintentos, () => servicio.ConsultarSaldos(dto));
        }

        /// <summary>
        /// Consulta los cargos por cancelacion
        /// </summary>
        /// <returns></returns>
        public async Task<CargosCancelacionRespuestaDto> ConsultarCargosCancelacion(string udn, string claveCliente, int reintentos = 1)
        {
            return await ConReintentos(reintentos, () => servicio.ConsultarCargosCancelacion(udn, claveCliente));
        }

        /// <summary>
        /// Consulta el resumen de promociones
        /// </summary>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenPromociones(string udn, string claveCliente, short diasAtras, int reintentos = 1)
        {
            // The promotions summary reuses ResumenSaldoRespuestaDto, the same response type as
            // the balance summary.
            return await ConReintentos(reintentos, () => servicio.ConsultarResumenPromociones(udn, claveCliente, diasAtras));
        }

        /// <summary>
        /// Consulta las promociones por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarPromociones(string udn, short diasAtras, string claveCliente, string estatus, int reintentos = 1)
        {
            // Built exactly like ConsultarSaldos; the estatus string is sent unparsed.
            ConsultarSaldosDto dto = new ConsultarSaldosDto();
            dto.UDN = udn;
            dto.DiasAtras = diasAtras;
            dto.ClaveCliente = claveCliente;
            dto.Estatus = estatus;

            return await ConReintentos(reintentos, () => servicio.ConsultarPromociones(dto));
        }

        /// <summary>
        /// Consulta las ventas de un periodo
        /// </summary>
        /// <returns></returns>
        public async Task<BL.ConsultaPedidos.Dto.VentasPorPeriodoRespuestaDto> ConsultarVentasPorPeriodo(string udn, string claveCliente, string fechaInicio, string fechaFin, int reintentos = 1)
        {
            // The types are fully qualified from BL.ConsultaPedidos.Dto, and claveCliente maps to
            // ClienteId. Both dates stay strings, so their format is whatever the caller supplies
            // and is not validated here.
            BL.ConsultaPedidos.Dto.VentasPorPeriodoSolicitudDto dto = new BL.ConsultaPedidos.Dto.VentasPorPeriodoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.FechaInicio = fechaInicio;
            dto.FechaFin = fechaFin;

            return await ConReintentos(reintentos, () => servicio.ConsultarVentasPorPeriodo(dto));
        }
    }
}
