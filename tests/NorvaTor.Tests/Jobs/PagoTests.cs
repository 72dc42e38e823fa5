using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NorvaTor.Tests.Jobs
{
    public class PagoTests
    {
        // Carla (USA, call-center branch: home delivery, pays now) orders a T-shirt and opens the card form.
        const string HastaLaTarjeta =
            "tap tv_aceptar\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail carla@example.com\ntype editTextcontrasena Carla2024\n" +
            "tap BtnLoginCorreoAceptar\nbutton positive\nbutton positive\n" + Telefono.PlayeraConfirmada + "button positive\nbutton positive\n" +
            "button positive\ndump\ntap btnAceptarTarjeta\ndump\nitem rvFormasPago 0 linearPedido\n" +
            "type txtNumeroTarjeta 4111111111111111\ntype txtMesVigenciaTarjeta 12\ntype txtAnioVigenciaTarjeta 30\ntap ckVisa\n";

        // Elena (México, home delivery) orders a T-shirt, picks "Pago con tarjeta" and fills the bank's web form.
        const string HastaLaFormaDelBanco =
            "tap tv_aceptar\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail elena@example.com\ntype editTextcontrasena Elena2024\n" +
            "tap BtnLoginCorreoAceptar\n" + Telefono.PlayeraConfirmada + "tap btn_noaplicar_stell\nbutton positive\n" +
            "button positive\ntap btnAceptarTarjeta\nitem rvFormasPago 1 linearPedido\ndump\n" +
            "web wvMetodosPago numero=4111111111111111&mes=12&anio=30&titular=Elena Diaz&cvv=";

        [Fact]
        public void ElPedidoSePagaConTarjetaYQuedaPagado()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(HastaLaTarjeta + "type txtCodigoTarjeta 123\ntap btnAceptarConfir\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            var estado = Telefono.Estado(carpeta);
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "400003");
            Assert.Contains("PagoTarjetaFragment", partes[0]);
            Assert.Contains("tvPaqueteriaActual TextView \"Estafeta\"", partes[0]);
            Assert.Contains("tvEnvioPago TextView \"" + Telefono.Dolares(orden["CostoFlete"]), partes[0]);
            Assert.True((decimal)orden["Tax"] > 0);
            Assert.Contains("tvImpuesto TextView \"" + Telefono.Dolares(orden["Tax"]), partes[0]);
            Assert.Contains("tvTotalPagar TextView \"" + Telefono.Dolares(orden["TotalPorPagar"]), partes[0]);
            Assert.Contains("tv_FPagos TextView \"Pago con tarjeta\"", partes[1]);
            Assert.Contains("tv_FPagos TextView \"PayPal\"", partes[1]);
            Assert.Contains("DialogConfirmarPedido", partes[2]);
            var cargo = estado["Cargos"].Single();
            Assert.True((bool)cargo["Aprobado"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)cargo["Importe"]);
            Assert.Equal("****1111", (string)cargo["Tarjeta"]);
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "400003" && (string)o["Autorizacion"] == (string)cargo["CodigoAutorizacion"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[2]);
        }

        [Fact]
        public void ElBancoRechazaUnCodigoEquivocadoYLaAppMuestraSuMensajeConReintentar()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(HastaLaTarjeta + "type txtCodigoTarjeta 999\ntap btnAceptarConfir\ndump", carpeta);
            var ultima = pantalla.Substring(pantalla.LastIndexOf("activity:"));
            Assert.Contains("FragmentConfirmarPago", ultima);
            Assert.Contains("error_text TextView \"Código de seguridad incorrecto\"", ultima);
            Assert.Contains("reintentar Button", ultima);
            var estado = Telefono.Estado(carpeta);
            var cargo = estado["Cargos"].Single();
            Assert.False((bool)cargo["Aprobado"]);
            Assert.Equal("Código de seguridad incorrecto", (string)cargo["Motivo"]);
            Assert.Null((string)estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "400003" && (int)o["Estatus"] == 9)["Autorizacion"]);
        }

        [Fact]
        public void EnMexicoLaFormaDelBancoCobraLaTarjetaYElSeguimientoMuestraElPedidoPagado()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaLaFormaDelBanco + "123\ndump\ntap aceptar\n" +
                "item list_slidermenu 5\nselect listView 1\nitem listaConsulta 4\ndump", carpeta));
            var estado = Telefono.Estado(carpeta);
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "600005");
            var cargo = estado["Cargos"].Single();
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005");
            Assert.Contains("wvMetodosPago WebView url=http://pagos.example/tarjeta/", partes[0]);
            Assert.True((bool)cargo["Aprobado"]);
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)cargo["Importe"]);
            Assert.Equal(10, (int)pedido["Estatus"]);
            Assert.Equal((string)cargo["CodigoAutorizacion"], (string)pedido["Autorizacion"]);
            Assert.Contains("DialogConfirmarPedido", partes[1]);
            Assert.Contains("foliopedido TextView \"Folio " + pedido["Folio"] + "\"", partes[1]);
            Assert.Matches("lbl_nombre_estatus TextView \"Pagado\"\\s+lbl_productos_cantidad TextView \"1 piezas\"", partes[2]);
            Assert.Contains("FragmentConsultasDetallePedidos", partes[2]);
            Assert.Contains(" " + pedido["Folio"] + "\"", partes[2]);
        }

        [Fact]
        public void LaFormaDelBancoRechazaUnCodigoEquivocadoYLaAppMuestraElMotivo()
        {
            var carpeta = Telefono.Carpeta();
            var partes = Telefono.Pantallas(Telefono.Ejecutar(HastaLaFormaDelBanco + "999\ndump", carpeta));
            Assert.Contains("FragmentConfirmarPago", partes[1]);
            Assert.Contains("error_text TextView \"Código de seguridad incorrecto\"", partes[1]);
            var estado = Telefono.Estado(carpeta);
            Assert.Equal("Código de seguridad incorrecto", (string)estado["Cargos"].Single(x => (bool)x["Aprobado"] == false)["Motivo"]);
            Assert.Null((string)estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005" && (int)o["Estatus"] == 9)["Autorizacion"]);
        }

        [Fact]
        public void EnMexicoSeGeneraLaFichaOxxoConSuReferenciaYElRegaloRechazadoNoEntra()
        {
            var carpeta = Telefono.Carpeta();
            var pantalla = Telefono.Ejecutar(
                "tap tv_aceptar\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail elena@example.com\ntype editTextcontrasena Elena2024\n" +
                "tap BtnLoginCorreoAceptar\n" + Telefono.PlayeraConfirmada + "tap btn_noaplicar_stell\nbutton positive\n" +
                "button positive\ntap btnAceptarTarjeta\ndump\nitem rvFormasPago 0 linearPedido\ndump\nbutton positive\ndump", carpeta);
            var partes = Telefono.Pantallas(pantalla);
            Assert.Contains("tv_FPagos TextView \"OXXO Pay\"", partes[0]);
            Assert.Contains("tv_FPagos TextView \"Pago con tarjeta\"", partes[0]);
            Assert.Contains("en efectivo en una tienda OXXO", partes[1]);
            Assert.Contains("FragmentOxxoPay", partes[2]);
            var estado = Telefono.Estado(carpeta);
            var ficha = estado["Oxxo"].Single(x => (string)x["ClaveCliente"] == "600005");
            var orden = estado["OrdenesCompra"].Single(x => (string)x["ClaveCliente"] == "600005");
            Assert.Equal((decimal)orden["TotalPorPagar"], (decimal)ficha["Importe"]);
            var pedido = estado["Pedidos"].Single(o => (string)o["ClaveCliente"] == "600005");
            Assert.Equal(9, (int)pedido["Estatus"]);
            Assert.Equal((string)ficha["Referencia"], (string)pedido["Autorizacion"]);
            Assert.DoesNotContain(pedido["Productos"], l => (bool?)l["Regalo"] == true);
        }
    }
}
