namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Threading.Tasks;
	using Refit;

	/// <summary>
	/// Accepts any media type, unlike the JSON-only Accept of the other interfaces.
	/// </summary>
	[Headers("Accept: */*")]
	public interface IServicioPagoSeguro
	{
		[Post("/Acceso/GenerarToken")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> GenerarToken([Body]GenerarTokenDto dto);

		[Post("/Acceso/ValidarToken")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> ValidarToken([Body]ValidarTokenDto dto);
	}
}
