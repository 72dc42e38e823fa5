/*
 * Tests the shopping-bag singleton AdministradorBolsa. The tests run in the Core collection, so
 * they share one Dispositivo fixture and its backend, parameters and token. BolsaDeAna logs in as
 * customer 100001, makes sure the T-shirt subcategory is indexed, empties the bag and adds one
 * line of 2 units of size 11 for contact 0. The managers are singletons, so each test first resets
 * the state it relies on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Xunit;
using Tipo = NorvaTor.Core.Negocio.Enumerados.EnumTipoCantidadBolsa;

namespace NorvaTor.Tests.Core
{
    [Collection("Core")]
    public class BolsaTests
    {
        readonly AdministradorBolsa bolsa = AdministradorBolsa.Instance;

        public BolsaTests(Dispositivo dispositivo)
        {
        }

        async Task BolsaDeAna()
        {
            await Dispositivo.Entrar("100001", "Ana12345", "0101");
            await Dispositivo.Playeras();
            bolsa.VaciarBolsa();
            bolsa.AgregarProducto("prod_1000101", 11, "CH", 2, 0, "", 179, true);
        }

        [Fact]
        public async Task AgregarJuntaLaMismaTallaYContactoYEliminarQuitaSoloEsaLinea()
        {
            await BolsaDeAna();
            AdministradorContactos.Instance.ListaContactos = new List<ContactoDto> { new ContactoDto { ClaveContacto = 7, Nombre = "Luisa Pérez", EstrellaClave = "100001", Activo = true } };
            // Worked numbers: the setup line has 2 units of size 11 for contact 0. Adding 3 more
            // with the same size and contact merges into 5, size 12 makes a second line, and
            // contact 7 makes a third, so there are 3 lines and 2+3+1+1 = 7 units.
            bolsa.AgregarProducto("prod_1000101", 11, "CH", 3, 0, "", 179, true);
            bolsa.AgregarProducto("prod_1000101", 12, "M", 1, 0, "", 179, true);
            bolsa.AgregarProducto("prod_1000101", 11, "CH", 1, 7, "", 179, true);

            var lineas = bolsa.ProductosBolsa;
            Assert.Equal(3, lineas.Count);
            Assert.Equal(5, lineas.Single(x => x.ClaveContacto == 0 && x.ClaveTalla == 11).CantidadSolicitada);
            // Contact 0 stands for the logged-in customer, whose name fills the line.
            Assert.Equal("Ana López", lineas.Single(x => x.ClaveContacto == 0 && x.ClaveTalla == 12).NombreContacto);
            Assert.Equal("Luisa Pérez", lineas.Single(x => x.ClaveContacto == 7).NombreContacto);
            Assert.Equal(7, bolsa.NumeroProductos);

            // Removing by product, size 11 and contact 0 drops only that line, which leaves the
            // size 12 line of contact 0 and the line of contact 7.
            bolsa.EliminarProducto("prod_1000101", 11, 0);
            Assert.Equal(new long?[] { 0, 7 }, bolsa.ProductosBolsa.Select(x => x.ClaveContacto).OrderBy(x => x));
        }

        /// <summary>
        /// ChecarCantidadProductos returns true when it blocks. The expected limits are 8 passing
        /// and 9 blocked per alternative, and 28 passing and 29 blocked for the whole bag, each
        /// checked with the line from BolsaDeAna already in the bag.
        /// </summary>
        [Theory]
        [InlineData(Tipo.CantidadXAlternativa, 8, false)]
        [InlineData(Tipo.CantidadXAlternativa, 9, true)]
        [InlineData(Tipo.CantidadAlternativasBolsa, 28, false)]
        [InlineData(Tipo.CantidadAlternativasBolsa, 29, true)]
        public async Task ChecarCantidadBloqueaPasandoLosLimitesDeParametros(Tipo tipo, int cantidad, bool bloquea)
        {
            await BolsaDeAna();
            Assert.Equal(bloquea, await bolsa.ChecarCantidadProductos(tipo, "prod_1000101", 11, "CH", cantidad, 0, "", 179, true));
        }

        [Fact]
        public async Task CadaClienteConservaSuBolsaAlCambiarDeSesion()
        {
            await BolsaDeAna();
            // Saving also clears the in-memory bag, as the next assertion shows.
            await bolsa.GuardarBolsaCompras();
            Assert.Empty(bolsa.ProductosBolsa);

            await Dispositivo.Entrar("200002", "Beto2024", "0102");
            // Beto's bag loads empty, so none of Ana's lines carried over across sessions.
            await bolsa.ObtenerBolsaUdn();
            Assert.Empty(bolsa.ProductosBolsa);
            bolsa.AgregarProducto("prod_1000101", 13, "G", 4, 0, "", 179, true);
            await bolsa.GuardarBolsaCompras();

            await Dispositivo.Entrar("100001", "Ana12345", "0101");
            await bolsa.ObtenerBolsaUdn();
            // Ana's saved line comes back as it was (2 units of size 11), without Beto's size 13.
            var linea = Assert.Single(bolsa.ProductosBolsa);
            Assert.Equal(2, linea.CantidadSolicitada);
            Assert.Equal(11, linea.ClaveTalla);
        }

        [Fact]
        public void ListaDeDeseosNoRepiteYQuita()
        {
            var deseos = AdministradorListaDeseos.Instance;
            // Null resets the list. The duplicate add keeps a single entry, so removing
            // prod_1000101 leaves only prod_1000102.
            deseos.ProductosListaDeseos = null;
            deseos.AgregarProductoListaDeseos("prod_1000101");
            deseos.AgregarProductoListaDeseos("prod_1000101");
            deseos.AgregarProductoListaDeseos("prod_1000102");
            deseos.EliminarProductoListaDeseos("prod_1000101");
            Assert.Equal("prod_1000102", Assert.Single(deseos.ProductosListaDeseos).idProducto);
        }
    }
}
