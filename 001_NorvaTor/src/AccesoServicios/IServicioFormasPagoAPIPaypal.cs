/*
 * Refit contract that calls PayPal REST API paths directly: an OAuth2 token request and a payment
 * lookup.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Net.Http;
	using System.Threading.Tasks;
	using Refit;

	public interface IServicioFormasPagoAPIPaypal
	{
		/// <summary>
		/// The form-encoded content is sent as given, without JSON serialization, and is marked
		/// with EsPaypalToken.
		/// </summary>
		[Post("/v1/oauth2/token")]
		[Headers("EsPaypalToken: true")]
		Task<DtoTokenPayPal> ObtenerTokenAPIPayPal([Body] FormUrlEncodedContent dto);

		/// <summary>
		/// idPayment fills the {idPayment} path segment.
		/// </summary>
		[Get("/v1/payments/payment/{idPayment}")]
		[Headers("EsPaypalTransaccion: true")]
		Task<DtoTransactionsPaypal> ObtenerTransaccionAPIPaypal(string idPayment);
	}
}
