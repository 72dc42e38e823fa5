/*
 * Refit contract for one customer's queries within a business unit: orders, balances, promotions,
 * cancellation charges and sales per period, plus requests for an extension and for cancelling
 * ordered products. Refit generates the implementation. GET methods send their arguments as
 * query-string values under the AliasAs names, while POST methods serialize the [Body] object.
 * Every method adds RequiereToken to the interface-level headers.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using System.Threading.Tasks;
	using System.Net.Http;
	using Refit;
	using NorvaTor.Core.Negocio;

	/// <summary>
	/// These headers apply to every method of the interface, and each method's own Headers
	/// attribute adds to this set.
	/// </summary>
	[Headers("Accept: application/json;charset=utf-8",
		"HeaderVersion : true",
		"HeaderPlataforma: true",
		"HeaderIdioma :true",
		"HeaderVersionSistema: true",
		"HeaderModelo: true",
		"HeaderDeviceId: true")]
    public interface IServicioConsultaPedidos
    {
		/// <summary>
		/// The C# parameter esEstrella goes out as usuarioEstrella, so renaming the parameter
		/// leaves the query unchanged, but changing the alias does not.
		/// </summary>
		[Get("/Pedidos/Consultas/ResumenPedido")]
		[Headers("RequiereToken: true")]
		Task<ConsultaPedidosRespuestaDto> ConsultarResumenPedidoMovil([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("usuarioEstrella")] bool esEstrella, [AliasAs("escaleraActiva")] bool escaleraActiva);
	
		/// <summary>
		/// estatusPedido is a short sent as a query value and selects which order status the detail
		/// is asked for.
		/// </summary>
		[Get("/Pedidos/Consultas/DetallePedido")]
		[Headers("RequiereToken: true")]
		Task<ConsultaDetallePedidosRespuestaDto> ConsultarDetallePedidoMovil([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("estatusPedido")] short estatusPedido, [AliasAs("escaleraActiva")] bool escaleraActiva);

		[Post("/Pedidos/Prorroga/Solicitud")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> RegistrarProrroga([Body] AplicarProrrogaProductosDto dto);

		[Post("/Pedidos/Cancelacion/ProductoPedido")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> CancelarProductoPedido([Body] CancelarProductosPorEstatusDto dto);

		[Get("/Clientes/Estadisticas/Mensual")]
		[Headers("RequiereToken: true")]
		Task<EstadisticaMensualRespuestaDto> ConsultarEstadisticaMensual([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente);
		
		/// <summary>
		/// diasAtras is a short query value; ConsultarResumenPromociones takes the same three
		/// arguments.
		/// </summary>
		[Get("/Clientes/Consultas/ResumenSaldos")]
		[Headers("RequiereToken: true")]
		Task<ResumenSaldoRespuestaDto> ConsultarResumenSaldos([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("diasAtras")] short diasAtras);
		
		[Post("/Clientes/Consultas/Saldos")]
		[Headers("RequiereToken: true")]
		Task<SaldoRespuestaDto> ConsultarSaldos([Body] ConsultarSaldosDto dto);
		
		[Get("/Ventas/CargosPorServicio/CargosCancelacion")]
		[Headers("RequiereToken: true")]
		Task<CargosCancelacionRespuestaDto> ConsultarCargosCancelacion([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente);
		
		/// <summary>
		/// Returns the same ResumenSaldoRespuestaDto as ConsultarResumenSaldos, and
		/// ConsultarPromociones below reuses the ConsultarSaldosDto request and SaldoRespuestaDto
		/// response.
		/// </summary>
		[Get("/Clientes/Consultas/ResumenPromociones")]
		[Headers("RequiereToken: true")]
		Task<ResumenSaldoRespuestaDto> ConsultarResumenPromociones([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("diasAtras")] short diasAtras);
		
		[Post("/Clientes/Consultas/Promociones")]
		[Headers("RequiereToken: true")]
		Task<SaldoRespuestaDto> ConsultarPromociones([Body] ConsultarSaldosDto dto);

		/// <summary>
		/// The request and response types come from BL.ConsultaPedidos.Dto rather than Negocio, so
		/// they are written with their qualified names.
		/// </summary>
		[Post("/Ventas/Consultas/PorPeriodo")]
		[Headers("RequiereToken: true")]
		Task<BL.ConsultaPedidos.Dto.VentasPorPeriodoRespuestaDto> ConsultarVentasPorPeriodo([Body] BL.ConsultaPedidos.Dto.VentasPorPeriodoSolicitudDto dto);
	}
}
