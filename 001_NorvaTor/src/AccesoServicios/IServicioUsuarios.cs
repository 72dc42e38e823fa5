/*
 * Declares the customer endpoints of the REST service as a Refit interface: authentication,
 * business-unit lookup, price zones, customer data and settings updates, address catalogues and
 * branch searches. Refit builds the implementation. Each method sends the interface-level headers
 * plus RequiereToken, posts [Body] DTOs as JSON and turns GET arguments into query parameters
 * named by [AliasAs]. Two methods exchange raw strings instead of DTOs.
 */
using NorvaTor.Core.BL.Usuarios.Dto;
using CiudadesPorEstadoRespuestaDto = NorvaTor.Core.BL.Usuarios.Dto.CiudadesPorEstadoRespuestaDto;
using NorvaTor.Core.Negocio;
using Refit;
using System.Threading.Tasks;

namespace NorvaTor.Core.AccesoServicios
{
    [Headers("Accept: application/json;charset=utf-8", "HeaderVersion : true", "HeaderPlataforma: true", "HeaderIdioma :true", "HeaderVersionSistema: true", "HeaderModelo: true", "HeaderDeviceId: true")]
    public interface IServicioUsuarios
    {
        [Post ("/Clientes/Autenticacion/Cliente")]
        [Headers("RequiereToken: true")]
        Task<AutenticarClienteRespuestaDto> Autenticar([Body] AutenticarClienteDto data);

        /// <summary>
        /// The argument may hold an email or a customer key, but it is sent under the emailCliente
        /// query key. pais defaults to 0, so a call that omits it still sends pais=0.
        /// </summary>
        [Get ("/Clientes/Autenticacion/UnidadesNegocio")]
        [Headers("RequiereToken: true")]
        Task<UnidadesNegocioRespuestaDto> ObtenerUdnsPorCliente([AliasAs("emailCliente")] string emailOclave, [AliasAs("pais")] int pais = 0);
        
        [Get ("/Clientes/Consultas/ZonaPrecios")]
        [Headers("RequiereToken: true")]
        Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorCodigoPostal([AliasAs("CodigoPostal")] string codigoPostal, [AliasAs("Pais")] int pais);

        /// <summary>
        /// Both price-zone lookups return ConsultarZonaPreciosRespuestaDto. One is keyed by postal
        /// code and country, and this one by business unit, customer key and email.
        /// </summary>
        [Get("/Clientes/Consultas/ZonaPorUDN")]
        [Headers("RequiereToken: true")]
        Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorUdn([AliasAs("udn")] string udn, [AliasAs("ClaveCliente")] string claveCliente, [AliasAs("Correo")] string correo);

        /// <summary>
        /// Uses the same route and signature as ConsultarDireccionEnvioCliente in IServicioPedidos.
        /// </summary>
        [Get("/Clientes/Consultas/DireccionEnvio")]
        [Headers("RequiereToken: true")]
        Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("ip")] string ip);

        [Get("/Clientes/Consultas/InformacionCliente")]
        [Headers("RequiereToken: true")]
        Task<ConsultarDatosClienteRespuestaDto> ConsultarDatosCliente([AliasAs("udn")] string claveUDN, [AliasAs("claveCliente")] string claveCliente, [AliasAs("ip")] string ip);

        [Post("/Clientes/Actualizacion/DatosEstrella")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> ActualizarInformacionEstrella([Body] ActualizarDatosEstrellaDto data);

        [Post("/Clientes/Actualizacion/DatosCF")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> ActualizarInformacionCF([Body] ActualizarDatosCFDto data);

        [Post("/Clientes/Actualizacion/Direcciones")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> ActualizarAgregarDireccion([Body] SolicitudRegistarDireccionesDto data);


        /// <summary>
        /// The postal code goes out under the zipcode key and the country under paisId, and the
        /// reply is typed CondadosPorEstadoRespuestaDto.
        /// </summary>
        [Get ("/Clientes/Consultas/CiudadesPorCP")]
        [Headers("RequiereToken: true")]
        Task<CondadosPorEstadoRespuestaDto> ConsultarDireccionPorCodigoPostal([AliasAs("zipcode")] string codigoPostal, [AliasAs("paisId")] int idPais);


        [Post("/Clientes/Comentarios/RegistrarComentario")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> RegistrarComentario([Body] ComentariosClienteDto data);

        /// <summary>
        /// States, cities and neighbourhoods each take a parent id in turn: paisId here, then
        /// estadoId, then ciudadId.
        /// </summary>
        [Get ("/Clientes/Consultas/Estados")]
        [Headers("RequiereToken: true")]
        Task<EstadosPorPaisRespuestaDto> ConsultarEstadosPorPais([AliasAs("paisId")]int idPais);

        [Get("/Clientes/Consultas/Ciudades")]
        [Headers("RequiereToken: true")]
        Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesPorEstado([AliasAs("estadoId")] int idEstado);

        [Get("/Clientes/Consultas/Colonias")]
        [Headers("RequiereToken: true")]
        Task<ColoniasPorCiudadRespuestaDto> ConsultarColoniasPorCiudad([AliasAs("ciudadId")] int idCiudad);

        [Get("/Clientes/Consultas/SucursalesPorEstado")]
        [Headers("RequiereToken: true")]
        Task<SucursalesPorEstadoRespuestaDto> ConsultarSucursalesPorEstado([AliasAs("paisId")] int idPais, [AliasAs("estadoId")] int idEstado);

        /// <summary>
        /// Registration and update post the same ClienteConfiguracionDto to different routes, so
        /// the caller chooses between create and update.
        /// </summary>
        [Post("/Clientes/Registro/Configuracion")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> RegistrarConfiguracion([Body] ClienteConfiguracionDto dto);

        [Post("/Clientes/Actualizacion/Configuracion")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> ActualizarConfiguracion([Body] ClienteConfiguracionDto dto);

        [Get("/Clientes/Consultas/ConfiguracionPorCliente")]
        [Headers("RequiereToken: true")]
        Task<ConfiguracionDto> ConsultarConfiguracionPorCliente([AliasAs("clienteId")] string idCliente);

        /// <summary>
        /// Same route family as ConsultarConfiguracionPorCliente, narrowed to one named parametro
        /// of that customer.
        /// </summary>
        [Get("/Clientes/Consultas/ConfiguracionPorParametro")]
        [Headers("RequiereToken: true")]
        Task<ConfiguracionDto> ConsultarConfiguracionPorParametro([AliasAs("clienteId")] string idCliente, [AliasAs("parametro")] string parametro);

        [Get("/Clientes/Consultas/SucursalesPorCiudad")]
        [Headers("RequiereToken: true")]
        Task<SucursalesPorCiudadRespuestaDto> ConsultarSucursalesPorCiudad([AliasAs("paisId")] int idPais, [AliasAs("ciudadId")] int idCiudad);

        /// <summary>
        /// The ConSucursal variants reuse the state and city response types of the plain catalogue
        /// calls.
        /// </summary>
        [Get("/Clientes/Consultas/EstadosConSucursal")]
        [Headers("RequiereToken: true")]
        Task<EstadosPorPaisRespuestaDto> ConsultarEstadosConSucursal([AliasAs("paisId")] int idPais);

        [Get("/Clientes/Consultas/CiudadesConSucursal")]
        [Headers("RequiereToken: true")]
        Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesConSucursal([AliasAs("estadoId")] int idEstado);
        /// <summary>
        /// The string argument has no [Body], so Refit sends datos as a query parameter even though
        /// this is a POST. Because the return type is Task&lt;string&gt;, Refit returns the raw
        /// response content without deserializing it.
        /// </summary>
        [Post("/Clientes/Autenticacion/ClienteEncry")]
        [Headers("RequiereToken: true")]
        Task<string> AutenticarEncrypt([AliasAs("datos")] string datos);
        
        /// <summary>
        /// Uses the same query keys as ConsultarDatosCliente, but the reply comes back as an
        /// undeserialized string.
        /// </summary>
        [Get("/Clientes/Consultas/InformacionClienteEncry")]
        [Headers("RequiereToken: true")]
        Task<string> ConsultarDatosClienteEncrypt([AliasAs("udn")] string claveUDN, [AliasAs("claveCliente")] string claveCliente, [AliasAs("ip")] string ip);
    }
 
    


}
