/*
 * Refit contract for card payments through the backend: a PayPal anti-fraud charge, a Banorte
 * charge and a Banorte verification. Each call returns RespuestaDto and asks for JSON.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Net.Http;
	using System.Threading.Tasks;
	using Refit;


	[Headers("Accept: application/json;charset=utf-8")]
	public interface IServicioFormasPagoTarjeta
	{
		[Post("/Bancos/Pagos/PaypalAntifraude")]
		[Headers("RequiereToken: true")]
		Task<RespuestaDto> PagoPayPal([Body] CargoPayPalDto dto);

		[Post("/Bancos/Pagos/BanortePayworks2")]
		[Headers("RequiereToken: true")]
		Task<RespuestaDto> PagoBanorte([Body] CargoBanorteMotoDto dto);

		/// <summary>
		/// Uses the same route suffix as PagoBanorte but under Verificacion, with its own request
		/// DTO.
		/// </summary>
		[Post("/Bancos/Verificacion/BanortePayworks2")]
		[Headers("RequiereToken: true")]
		Task<RespuestaDto> VerificacionBanorte([Body] VerificacionPagoBanorteDto dto);
	}
}
