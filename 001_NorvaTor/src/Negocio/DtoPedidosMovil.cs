/*
 * Mobile order contracts. One request opens an order from the client key, UdnCliente and country.
 * The payment request bundles folios, payment method, card, shipping and the alternatives to pay.
 * Four responses extend DtoRespuesta with reserved alternatives, similar alternatives, gift
 * promotions or balances. All of them share one contract namespace, which has to match the other
 * side.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "InicializarPedidoMovilDto")]
    public class InicializarPedidoMovilDto
    {
        [DataMember]
        public string ClaveCliente { get; set; }

        [DataMember]
        public string UdnCliente { get; set; }

        [DataMember]
        public int PaisCliente { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProcesarPagoOrdenMovilDto")]
    public class ProcesarPagoOrdenMovilDto
    {
        [DataMember]
        public string ClaveCliente { get; set; }

        [DataMember]
        public string ClaveUsuario { get; set; }

        [DataMember]
        public string UdnCliente { get; set; }

        [DataMember]
        public string NombreCliente { get; set; }

        /// <summary>
        /// A byte, so only 0 to 255 fit, while the start request sends the country as an int
        /// PaisCliente.
        /// </summary>
        [DataMember]
        public byte PaisSolicitud { get; set; }

        [DataMember]
        public FormaPagoOrden FormaPago { get; set; }

        /// <summary>
        /// Holds several folios, while FolioPago below is a single string.
        /// </summary>
        [DataMember]
        public List<string> Folios { get; set; }

        [DataMember]
        public string FolioPago { get; set; }

        [DataMember]
        public PaqueteriaDto Paqueteria { get; set; }

        [DataMember]
        public string DireccionIP { get; set; }

        [DataMember]
        public List<AlternativaPorPagarDto> AlternativasPorPagar { get; set; }

        [DataMember]
        public bool EscaleraDescuentosActiva { get; set; }

        [DataMember]
        public string CodigoAutorizacion { get; set; }

        [DataMember]
        public TarjetaBancariaDto DatosTarjetaBancaria { get; set; }

        /// <summary>
        /// A decimal, like the other money fields, so amounts keep exact cents.
        /// </summary>
        [DataMember]
        public decimal ImportePorPagar { get; set; }

        [DataMember]
        public OrdenCompraDto OrdenCompra { get; set; }

        [DataMember]
        public string TipoTarjeta { get; set; }

        [DataMember]
        public bool RevisarManual { get; set; }

        [DataMember]
        public string AutorizacionPaypal { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "RegistrarReservadoMovilRespuestaDto")]
    public class RegistrarReservadoMovilRespuestaDto : DtoRespuesta
    {
        /// <summary>
        /// A byte, so it holds whole percents from 0 to 255; a value such as 12.5 cannot be
        /// expressed.
        /// </summary>
        [DataMember]
        public byte PorcentajeDescuentoCliente { get; set; }

        [DataMember]
        public List<AlternativaPedidoMovilRespuestaDto> Alternativas { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ReservarSimilaresMovilRespuestaDto")]
    public class ReservarSimilaresMovilRespuestaDto : DtoRespuesta
    {
        [DataMember]
        public List<AlternativaPedidoMovilRespuestaDto> AlternativasSimilares { get; set; }

        /// <summary>
        /// Holds search-result DTOs, not response alternatives, so its items have a different shape
        /// from AlternativasSimilares.
        /// </summary>
        [DataMember]
        public List<ResultadoBusquedaProductosDto> AlternativasLucene { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ObtenerPromocionRegalosRespuestaDto")]
    public class ObtenerPromocionRegalosRespuestaDto : DtoRespuesta
    {
        /// <summary>
        /// Separate from Promociones; nothing here forces the list to be empty when this is false.
        /// </summary>
        [DataMember]
        public bool AplicaPromocionRegalo { get; set; }

        [DataMember]
        public List<RegalosPorPromocionDto> Promociones { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "SaldoRespuestaDto")]
    public class SaldoRespuestaDto : DtoRespuesta
    {
        [DataMember]
        public List<SaldoDto> Saldos { get; set; }
    }
}
