/*
 * Checks the catalogue once the T-shirt subcategory has been downloaded and indexed. Lucene search
 * must find its products by subcategory id, product key, full or trailing part of the code, and
 * description words. CompletarInformacionProductos must fill in the model code and the prices of
 * the current price zone.
 */
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using Xunit;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class CatalogoTests
    {
        public CatalogoTests(Dispositivo dispositivo)
        {
        }

        [Theory]
        [InlineData("Cate_Ropa_Playeras_1", "1000101 1000102")]
        [InlineData("prod_1000102", "1000102")]
        [InlineData("1000102", "1000102")]
        [InlineData("102", "1000102")]
        [InlineData("rayas", "1000102")]
        [InlineData("rayas azul", "1000102")]
        public async Task LuceneEncuentraLosProductosDeLaSubcategoriaDescargada(string criterio, string codigos)
        {
            await Dispositivo.Playeras();
            var productos = LuceneRepositorio.Instance.CrearBusquedaProductos(criterio);
            Assert.Equal(codigos, string.Join(" ", productos.Select(x => x.Code).OrderBy(x => x)));
        }

        [Fact]
        public async Task CompletarInformacionPoneLosPreciosDeLaZonaActual()
        {
            await Dispositivo.Playeras();
            var linea = AdministradorProductos.Instance.CompletarInformacionProductos(new ItemProductoPedido { ClaveProducto = "prod_1000102", ClaveTalla = 11 });
            Assert.Equal("1000102", linea.CodeModelo);
            // Both prices come back as strings and are parsed here; 229 and 199 are the expected
            // values for size 11 in the current zone.
            Assert.Equal(229m, decimal.Parse(linea.PrecioCF));
            Assert.Equal(199m, decimal.Parse(linea.PrecioEstrella));
        }
    }
}
