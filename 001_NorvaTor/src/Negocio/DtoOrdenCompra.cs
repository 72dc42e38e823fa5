/*
 * Collects the figures of a purchase order as serializable properties: amounts, discounts, taxes,
 * freight, payment, addresses and delivery choice. The class computes nothing, derives no total
 * from its parts and checks no field against another, so each value is exactly what the producer
 * assigned. Many amounts come in pairs suffixed Oferta and Vigente, which keep two parallel sets
 * of figures side by side. Unset decimals read 0, lists and nested objects read null, and
 * non-nullable dates read DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilidades;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "OrdenCompraDto")]
    public class OrdenCompraDto
    {

        public OrdenCompraDto() { }

        [DataMember]
        public bool AplicaDescuentoPreferencial { get; set; }

        [DataMember]
        public bool AplicarAnteriorCalculoTax { get; set; }

        /// <summary>
        /// Typed as the ResultadoCargoTarjeta enum rather than as a flag; when unset, it takes that
        /// enum's zero value.
        /// </summary>
        [DataMember]
        public ResultadoCargoTarjeta AplicoCargoTarjeta { get; set; }

        [DataMember]
        public decimal CargosServicio { get; set; }

        [DataMember]
        public string ClavePromocionFlete { get; set; }

        [DataMember]
        public decimal CostoFlete { get; set; }

        [DataMember]
        public decimal CostoFleteSINDescuento { get; set; }

        /// <summary>
        /// This nested contract is null unless a producer attaches card data.
        /// </summary>
        [DataMember]
        public TarjetaBancariaDto DatosTarjetaBancaria { get; set; }

        [DataMember]
        public decimal Descuento { get; set; }

        [DataMember]
        public decimal DescuentoAdicionalOferta { get; set; }

        [DataMember]
        public decimal DescuentoAdicionalVigente { get; set; }

        [DataMember]
        public decimal DescuentoCuponFlete { get; set; }

        [DataMember]
        public decimal DescuentoOferta { get; set; }

        [DataMember]
        public decimal DescuentoPreferencialOferta { get; set; }

        [DataMember]
        public decimal DescuentoPreferencialVigente { get; set; }

        [DataMember]
        public decimal DescuentoVigente { get; set; }

        /// <summary>
        /// Holds the address as a single string. DireccionEnvioDetalle carries a structured
        /// DireccionDto, and this class does not keep the two in step.
        /// </summary>
        [DataMember]
        public string DireccionEnvio { get; set; }

        [DataMember]
        public DireccionDto DireccionFacturacion { get; set; }

        [DataMember]
        public EstatusOrdenPago EstatusOrden { get; set; }

        /// <summary>
        /// Non-nullable, so an order with no cancellation still carries DateTime.MinValue rather
        /// than null.
        /// </summary>
        [DataMember]
        public DateTime FechaCancelacion { get; set; }

        /// <summary>
        /// Nullable, unlike the other dates, so an absent deadline is represented as null.
        /// </summary>
        [DataMember]
        public DateTime? FechaLimitePagoReferencia { get; set; }

        [DataMember]
        public DateTime FechaPago { get; set; }

        [DataMember]
        public long FolioPago { get; set; }

        [DataMember]
        public FormaPagoOrden FormaPago { get; set; }

        [DataMember]
        public decimal Importe { get; set; }

        [DataMember]
        public decimal ImporteDescuentoProductoOferta { get; set; }

        [DataMember]
        public decimal ImporteDescuentoProductoVigente { get; set; }

        [DataMember]
        public decimal ImporteDescuentosOferta { get; set; }

        [DataMember]
        public decimal ImporteDescuentosVigente { get; set; }

        [DataMember]
        public decimal ImporteOferta { get; set; }

        [DataMember]
        public decimal ImporteOfertaConsulta { get; set; }

        [DataMember]
        public decimal ImporteSaldoFavorOferta { get; set; }

        [DataMember]
        public decimal ImporteSaldoFavorReservado { get; set; }

        [DataMember]
        public decimal ImporteSaldoFavorVigente { get; set; }

        [DataMember]
        public decimal ImporteSinDescuentosOferta { get; set; }

        [DataMember]
        public decimal ImporteSinDescuentosVigente { get; set; }

        [DataMember]
        public decimal ImporteTaxProducto { get; set; }

        [DataMember]
        public decimal ImporteTaxProductoConFlete { get; set; }

        [DataMember]
        public decimal ImporteVigente { get; set; }

        [DataMember]
        public decimal ImporteVigenteConsulta { get; set; }

        [DataMember]
        public string NombreCliente { get; set; }

        [DataMember]
        public decimal OtrosCargos { get; set; }

        [DataMember]
        public PaqueteriaDto Paqueteria { get; set; }

        /// <summary>
        /// No range check is applied, so any decimal is kept, including a negative one.
        /// </summary>
        [DataMember]
        public decimal PorcentajeDescuento { get; set; }

        [DataMember]
        public decimal PorcentajeRecuperacionCliente { get; set; }

        [DataMember]
        public decimal PorcentajeTax { get; set; }

        [DataMember]
        public bool Preventa { get; set; }

        [DataMember]
        public bool RecogerCentroDistribucion { get; set; }

        /// <summary>
        /// Stored as given; the class applies no rounding itself.
        /// </summary>
        [DataMember]
        public decimal Redondeo { get; set; }

        [DataMember]
        public string Referencia { get; set; }

        [DataMember]
        public decimal RemanenteOferta { get; set; }

        [DataMember]
        public decimal RemanenteVigente { get; set; }

        [DataMember]
        public bool RequiereFactura { get; set; }

        [DataMember]
        public string Rfc { get; set; }

        /// <summary>
        /// Null rather than empty when it is never assigned.
        /// </summary>
        [DataMember]
        public List<SaldoDto> SaldosReservados { get; set; }

        [DataMember]
        public decimal Subtotal { get; set; }

        [DataMember]
        public decimal SubtotalOferta { get; set; }

        [DataMember]
        public decimal SubtotalVigente { get; set; }

        /// <summary>
        /// Tax and TaxFlete are separate fields, and ImporteTaxProductoConFlete is not computed
        /// from them.
        /// </summary>
        [DataMember]
        public decimal Tax { get; set; }

        [DataMember]
        public decimal TaxFlete { get; set; }

        [DataMember]
        public decimal TotalBase { get; set; }

        [DataMember]
        public decimal TotalDescuentoPreferencial { get; set; }

        [DataMember]
        public decimal TotalDescuentoProducto { get; set; }

        [DataMember]
        public decimal TotalOferta { get; set; }

        /// <summary>
        /// TotalOrden, TotalPorPagar and TotalBase are independent fields; assigning one does not
        /// update the others.
        /// </summary>
        [DataMember]
        public decimal TotalOrden { get; set; }

        [DataMember]
        public decimal TotalPorPagar { get; set; }

        [DataMember]
        public decimal TotalVigente { get; set; }

        /// <summary>
        /// Not derived from UnidadesOferta and UnidadesVigente: setting those to 2 and 3, for
        /// example, leaves Unidades at 0 until it is set itself.
        /// </summary>
        [DataMember]
        public int Unidades { get; set; }

        [DataMember]
        public int UnidadesOferta { get; set; }

        [DataMember]
        public int UnidadesVigente { get; set; }

        [DataMember]
        public decimal ValorMercancia { get; set; }

        /// <summary>
        /// An unsigned 32-bit value, so it cannot be negative and tops out at 4,294,967,295; it is
        /// 0 when unset.
        /// </summary>
        [DataMember]
        public uint FechaUnixExpiracionOxxoPay { get; set; }

        [DataMember]
        public decimal TotalImporteDescuentoEscalera { get; set; }

        [DataMember]
        public decimal TotalImporteDescuentoPromocion { get; set; }

        /// <summary>
        /// Only a flag: ListaPromocionesCupones and DesglosePromociones are filled or left null
        /// independently of it.
        /// </summary>
        [DataMember]
        public bool PromocionesActivas { get; set; }

        [DataMember]
        public List<BeneficioCuponDto> ListaPromocionesCupones { get; set; }

        [DataMember]
        public List<PromocionAplicadaDto> DesglosePromociones { get; set; }

        /// <summary>
        /// Stored as a byte, so its values run from 0 to 255.
        /// </summary>
        [DataMember]
        public byte MensualidadBanco { get; set; }

        /// <summary>
        /// A plain int, so any value is accepted; it is 0 when unset.
        /// </summary>
        [DataMember]
        public int TipoEnvioId { get; set; }

        /// <summary>
        /// SucursalEnvioId is a string while TipoEnvioId is an int, so consumers must parse the two
        /// identifiers differently.
        /// </summary>
        [DataMember]
        public string SucursalEnvioId { get; set; }

        [DataMember]
        public string SucursalEnvio { get; set; }

        [DataMember]
        public DireccionDto DireccionEnvioDetalle { get; set; }

    }
}
