/*
 * Refit interface for the product endpoints: full-text search, product descriptions, category
 * catalogues, available sizes and SKU conversion. Each call sends the interface headers plus
 * RequiereToken, and GET arguments travel as query parameters under their aliases.
 */
using NorvaTor.Core.BL.Productos.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;
using Refit;
using System.Threading.Tasks;
namespace NorvaTor.Core.AccesoServicios
{

    [Headers("Accept: application/json;charset=utf-8", "HeaderVersion : true", "HeaderPlataforma: true", "HeaderIdioma :true", "HeaderVersionSistema: true", "HeaderModelo: true", "HeaderDeviceId: true")]
    public interface IServicioProductos
    {
        [Post("/Almacen/Consultas/BuscarProductosLucene")]
        [Headers("RequiereToken: true")]
        Task<ResultadoBusquedaProductosDto> BusquedaProductos([Body]ConsultaProductosLuceneDto consultaLucene);


        [Get("/Almacen/Consultas/DescripcionProducto")]
        [Headers("RequiereToken: true")]
        Task<DescripcionProductoRespuestaDto> ObtenerDescripcionProducto([AliasAs("code")] string code, [AliasAs("idioma")] int idioma);


        [Get("/Almacen/Consultas/CatalogosCategorias")]
        [Headers("RequiereToken: true")]
        Task<CatalogosCategoriaRespuestaDto> ObtenerCatalogosPorCategoria([AliasAs("pais")] int pais, [AliasAs("udn")] string udn);


        /// <summary>
        /// This route is declared with the product calls but lives under /Pedidos. Its query keys
        /// are capitalized (UDN, ClaveCliente, ClaveAlternativa, ClavePais), unlike the other GETs
        /// here.
        /// </summary>
        [Get("/Pedidos/Consultas/ConsultarTallasDisponibles")]
        [Headers("RequiereToken: true")]
        Task<ConsultarTallasDisponiblesRespuestaDto> ObtenerTallasSMPOferta([AliasAs("UDN")]string udn, [AliasAs("ClaveCliente")] string claveCliente, [AliasAs("ClaveAlternativa")] string claveAlternativa, [AliasAs("ClavePais")]int pais);


        [Post("/Almacen/Procesos/ConvertirSKUs")]
        [Headers("RequiereToken: true")]
        Task<ConvertirSKURespuestaDto> ConvertirSKU([Body] ConvertirSKUSolicitudDto solicitud);

    }
}
