using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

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
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarResumenPedidoMovil(udn, claveCliente, esEstrella, escaleraActiva);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta el detalle de pedidos por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaDetallePedidosRespuestaDto> ConsultarDetallePedidoMovil(string udn, string claveCliente, short estatusPedido, bool escaleraActiva, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarDetallePedidoMovil(udn, claveCliente, estatusPedido, escaleraActiva);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Registra la prorroga de productos
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarProrroga(string claveCliente, string udn, byte claveEstatusPedido, List<ProductoOrdenBaseDto> productos, int reintentos = 1)
        {
            AplicarProrrogaProductosDto dto = new AplicarProrrogaProductosDto();
            dto.ClaveCliente = claveCliente;
            dto.Udn = udn;
            dto.ClaveEstatusPedido = claveEstatusPedido;
            dto.Productos = productos;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.RegistrarProrroga(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Cancela productos de un pedido
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> CancelarProductoPedido(string claveCliente, string udn, byte claveEstatusPedido, string descripcionEstatus, List<CancelaProductoDto> productos, int reintentos = 1)
        {
            CancelarProductosPorEstatusDto dto = new CancelarProductosPorEstatusDto();
            dto.ClaveCliente = claveCliente;
            dto.Udn = udn;
            dto.ClaveEstatusPedido = claveEstatusPedido;
            dto.DescripcionEstatus = descripcionEstatus;
            dto.Productos = productos;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.CancelarProductoPedido(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta la estadistica mensual del cliente
        /// </summary>
        /// <returns></returns>
        public async Task<EstadisticaMensualRespuestaDto> ConsultarEstadisticaMensual(string udn, string claveCliente, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarEstadisticaMensual(udn, claveCliente);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta el resumen de saldos
        /// </summary>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenSaldos(string udn, string claveCliente, short diasAtras, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarResumenSaldos(udn, claveCliente, diasAtras);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta los saldos por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarSaldos(string udn, short diasAtras, string claveCliente, string estatus, int reintentos = 1)
        {
            ConsultarSaldosDto dto = new ConsultarSaldosDto();
            dto.UDN = udn;
            dto.DiasAtras = diasAtras;
            dto.ClaveCliente = claveCliente;
            dto.Estatus = estatus;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarSaldos(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta los cargos por cancelacion
        /// </summary>
        /// <returns></returns>
        public async Task<CargosCancelacionRespuestaDto> ConsultarCargosCancelacion(string udn, string claveCliente, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarCargosCancelacion(udn, claveCliente);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta el resumen de promociones
        /// </summary>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenPromociones(string udn, string claveCliente, short diasAtras, int reintentos = 1)
        {
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarResumenPromociones(udn, claveCliente, diasAtras);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta las promociones por estatus
        /// </summary>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarPromociones(string udn, short diasAtras, string claveCliente, string estatus, int reintentos = 1)
        {
            ConsultarSaldosDto dto = new ConsultarSaldosDto();
            dto.UDN = udn;
            dto.DiasAtras = diasAtras;
            dto.ClaveCliente = claveCliente;
            dto.Estatus = estatus;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarPromociones(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Consulta las ventas de un periodo
        /// </summary>
        /// <returns></returns>
        public async Task<BL.ConsultaPedidos.Dto.VentasPorPeriodoRespuestaDto> ConsultarVentasPorPeriodo(string udn, string claveCliente, string fechaInicio, string fechaFin, int reintentos = 1)
        {
            BL.ConsultaPedidos.Dto.VentasPorPeriodoSolicitudDto dto = new BL.ConsultaPedidos.Dto.VentasPorPeriodoSolicitudDto();
            dto.UDN = udn;
            dto.ClienteId = claveCliente;
            dto.FechaInicio = fechaInicio;
            dto.FechaFin = fechaFin;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ConsultarVentasPorPeriodo(dto);
                    return res;
                });
            return response;
        }
    }
}
