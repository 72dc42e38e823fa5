/*
 * Tests the order manager singleton held in `pedidos` against the shared "Core" fixture. The first
 * test fills the bag singleton with two sizes of one product and reserves alternatives for them.
 * It then chooses suggested sizes, changes one choice and checks that the order keeps one similar
 * entry per original item. The theory checks that the gift alert is shown only when a promotion
 * actually carries gifts. Both tests use the same instance, so bag and order state are not reset
 * by the class itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Xunit;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class PedidosTests
    {
        readonly AdministradorPedidos pedidos = AdministradorPedidos.Instance;

        /// <summary>
        /// The parameter only makes xUnit build the shared collection fixture before each test; the
        /// constructor body does nothing with it.
        /// </summary>
        public PedidosTests(Dispositivo dispositivo)
        {
        }

        [Fact]
        public async Task LasTallasSimilaresDeCadaProductoEnBusquedaNoSeConfunden()
        {
            await Dispositivo.Entrar("100001", "Ana12345", "0101");
            await Dispositivo.Playeras();
            var bolsa = AdministradorBolsa.Instance;
            // Emptying the shared bag first keeps products left by earlier tests out of the two
            // items reserved below.
            bolsa.VaciarBolsa();
            bolsa.AgregarProducto("prod_1000102", 11, "CH", 8, 0, "", 229, true);
            bolsa.AgregarProducto("prod_1000102", 12, "M", 7, 0, "", 229, true);
            Assert.NotNull(await pedidos.InicializarPedido());
            // The bag contents are converted to DTOs before reservation, and the returned order
            // lists the items that went to search.
            var pedido = await pedidos.ReservarAlternativas(pedidos.ItemProductosADto(bolsa.ProductosBolsa));

            // Each searched item points back to its bag position, so the two sizes must come back
            // with parent indices 1 and 2, whatever order they are listed in.
            Assert.Equal(new[] { 1, 2 }, pedido.EnBusqueda.Select(x => x.IndicePadreBase).OrderBy(x => x));
            var primero = pedido.EnBusqueda.Single(x => x.ClaveTalla == 11);
            var segundo = pedido.EnBusqueda.Single(x => x.ClaveTalla == 12);
            primero.TallasSugeridas[0].TallaSeleccionada = true;
            pedidos.AgregarASimilares(primero);
            segundo.TallasSugeridas[0].TallaSeleccionada = true;
            pedidos.AgregarASimilares(segundo);
            // The customer changes the size chosen for the first one.
            primero.TallasSugeridas[0].TallaSeleccionada = false;
            primero.TallasSugeridas[1].TallaSeleccionada = true;
            // Calling AgregarASimilares again for the same item must replace its earlier choice
            // rather than append, so the count stays 2 and indices stay distinct below.
            pedidos.AgregarASimilares(primero);

            var similares = pedidos.PedidoActual.Similares;
            Assert.Equal(2, similares.Count);
            Assert.Equal(2, similares.Select(x => x.Indice).Distinct().Count());
            // The similar entry is matched to its item through IndiceBase equal to IndicePadreBase
            // and must carry the second suggested size, the latest choice.
            Assert.Equal(primero.TallasSugeridas[1].TallaId, similares.Single(x => x.IndiceBase == primero.IndicePadreBase).ClaveTalla);
            Assert.Equal(segundo.TallasSugeridas[0].TallaId, similares.Single(x => x.IndiceBase == segundo.IndicePadreBase).ClaveTalla);
        }

        [Theory]
        [InlineData(true, 0, false)]
        [InlineData(true, 2, true)]
        public void AlertaDeRegalosSoloConRegalos(bool? aplica, int regalos, bool muestra)
        {
            // For (true, 2, true) the single promotion holds two empty gift DTOs and the alert
            // shows; for (true, 0, false) it applies but its gift list is empty, so no alert.
            var promociones = aplica == null ? null : new ObtenerPromocionRegalosRespuestaDto
            {
                AplicaPromocionRegalo = aplica.Value,
                Promociones = new List<RegalosPorPromocionDto> { new RegalosPorPromocionDto { Regalos = Enumerable.Range(0, regalos).Select(i => new AlternativaRegaloDto()).ToList() } }
            };
            Assert.Equal(muestra, pedidos.ValidarMostrarAlertaPremiosProgramaStellar(promociones));
        }
    }
}
