/*
 * Refit contract for the configuration endpoints: obtaining an authentication token and validating
 * the app version. Every request carries the interface-level Accept and device header markers, and
 * only ValidarVersion adds RequiereToken on top of them.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Net.Http;
	using Refit;
	using System.Threading.Tasks;


	[Headers("Accept: application/json;charset=utf-8",
		"HeaderVersion : true",
		"HeaderPlataforma: true",
		"HeaderIdioma :true",
		"HeaderVersionSistema: true",
		"HeaderModelo: true",
		"HeaderDeviceId: true")]
	public interface IServicioConfiguracion
	{
		[Post("/Seguridad/Autenticacion/TokenAutenticacion")]
		Task<DtoTokenRespuesta> ObtenerToken([Body] Dto data);

		[Post("/Movil/Versiones/Validacion")]
		[Headers("RequiereToken: true")]
		Task<ValidarVersionRespuestaDto> ValidarVersion([Body] ValidarVersionDto data);
	}
}
