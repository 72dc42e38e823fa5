/*
 * Refit contract that posts a CargoStripeDto to the backend's Stripe payment route, asks for JSON
 * and reads back a RespuestaStripeDto.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Threading.Tasks;
	using Refit;

	[Headers("Accept: application/json;charset=utf-8")]
	public interface IServicioFormasPagoStripe
	{
		[Post("/FormasPagoCreditos/Stripe/Pagar")]
		[Headers("RequiereToken: true")]
		Task<RespuestaStripeDto> PagoStripe([Body] CargoStripeDto dto);
	}
}
