/*
 * Refit contract for a seller's contacts and the sales recorded against them. It lists contacts by
 * claveEstrella, registers, updates and deletes contacts, and queries, adds, edits and deletes
 * contact sales and delivered products. Every method sends RequiereToken in addition to the shared
 * interface headers.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Threading.Tasks;
	using System.Net.Http;
	using Refit;

	[Headers("Accept: application/json;charset=utf-8",
	"HeaderVersion : true",
	"HeaderPlataforma: true",
	"HeaderIdioma :true",
	"HeaderVersionSistema: true",
	"HeaderModelo: true",
	"HeaderDeviceId: true")]
	public interface IServicioContactos
	{
		[Get("/Clientes/Contactos/PorEstrella")]
		[Headers("RequiereToken: true")]
		Task<ConsultarContactosRespuestaDto> ConsultarContactosPorEstrella([AliasAs("claveEstrella")] string claveEstrella);

		[Post("/Clientes/Contactos/Registro")]
		[Headers("RequiereToken: true")]
		Task<ContactoRegistroRespuestaDto> RegistrarContacto([Body] ContactoDto dto);

		/// <summary>
		/// The body is a bare long, so the payload is the serialized number itself and not an
		/// object that wraps it.
		/// </summary>
		[Post("/Clientes/Contactos/Baja")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> EliminarContacto([Body] long claveContacto);

		[Post("/Clientes/Contactos/Actualizacion")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> ActualizarContacto([Body] ContactoDto dto);

		[Post("/Ventas/Consultas/PorContacto")]
		[Headers("RequiereToken: true")]
		Task<ConsultaVentasPorContactoRespuestaDto> ConsultarVentasPorContacto([Body] ConsultaVentasPorContactoSolicitudDto dto);

		[Post("/Ventas/Actualizacion/ProductoEntregado")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> ActualizarProductoEntregado([Body] ProductoEntregadoSolicitudDto dto);

		[Post("/Ventas/Actualizacion/RegistrarVentaContacto")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> RegistrarVentaContacto([Body] NuevoRegistroVentaContactoDto dto);

		[Post("/Ventas/Actualizacion/EditarVentaContacto")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> EditarVentaContacto([Body] RegistroVentasContactoDto dto);

		/// <summary>
		/// contactoId is an int here, whereas ConsultaVentasPorContactoSolicitudDto carries
		/// ContactoId as a string.
		/// </summary>
		[Get("/Ventas/Consultas/RegistroVentasPorContacto")]
		[Headers("RequiereToken: true")]
		Task<RegistroVentasPorContactoRespuestaDto> ConsultarRegistroVentasPorContacto([AliasAs("contactoId")] int contactoId);

		/// <summary>
		/// Like EliminarContacto, this posts a bare value as the body, here an int id.
		/// </summary>
		[Post("/Ventas/Actualizacion/EliminarRegistoVentaContacto")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> EliminarRegistroVentaContacto([Body] int id);
	}
}
