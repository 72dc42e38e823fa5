/*
 * Data contracts sent over the wire for customer balance summaries, cancellation charges, monthly
 * statistics, order queries, extensions and cancellations. Each response type derives from
 * DtoRespuesta and offers a constructor that hands a process status and message to that base, so
 * an error reply can be built without filling any list; the parameterless constructor leaves every
 * list null. Request types such as AplicarProrrogaProductosDto and CancelarProductosPorEstatusDto
 * carry a customer key, a Udn value, a status key and a product list, and CancelaProductoDto
 * extends the shared ProductoOrdenBaseDto with a session number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.BL.Pedidos.Dto;
using static NorvaTor.Core.Datos.Producto;

namespace NorvaTor.Core.Negocio
{
    #region CLIENTES
    #region RESUMEN_SALDOS

    /// <summary>
    /// The contract namespace and name, not the CLR namespace, identify this type on the wire, so
    /// changing either string changes the contract that clients see.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ResumenSaldoRespuestaDto")]
    public class ResumenSaldoRespuestaDto : DtoRespuesta
    {
        /// <summary>
        /// Used for replies that report only a status and message; ResumenSaldos stays null in that
        /// case, so consumers must check for null before iterating.
        /// </summary>
        public ResumenSaldoRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        { }
        public ResumenSaldoRespuestaDto() { }

        /// <summary>
        /// DataContract serialization is opt-in, so only members marked DataMember are sent; a
        /// property added without the attribute will not reach the client.
        /// </summary>
        [DataMember]
        public List<ResumenSaldoDto> ResumenSaldos { get; set; }
    }
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ResumenSaldoDto")]
    public class ResumenSaldoDto
    {
        public ResumenSaldoDto() { }

        [DataMember]
        public string EstatusClave { get; set; }
        [DataMember]
        public string EstatusDescripcion { get; set; }
        [DataMember]
        public int CantidadDocumentos { get; set; }
        [DataMember]
        public decimal ImporteDocumentos { get; set; }
    }
    #endregion

    #region CARGOS_CANCELACION
    /// <summary>
    /// This reply sits in the Ventas contract namespace, while the neighbouring balance and
    /// statistics replies use Clientes, so the two groups form separate contract sets.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Ventas", Name = "CargosCancelacionRespuestaDto")]
    public class CargosCancelacionRespuestaDto : DtoRespuesta
    {
        public CargosCancelacionRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        { }

        public CargosCancelacionRespuestaDto() { }

        [DataMember]
        public List<CargoServicioCancelacionDto> CargosCancelacion { get; set; }
    }

    /// <summary>
    /// DTO para representar la lista de articulos a cancelar en el cargo por servicio
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Ventas", Name = "CargoServicioCancelacionDto")]
    public class CargoServicioCancelacionDto
    {
        public CargoServicioCancelacionDto() { }
        [DataMember]
        public int NumeroOrden { get; set; }
        [DataMember]
        public DateTime FechaSolicitud { get; set; }
        [DataMember]
        public DateTime FechaCancelacion { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Producto { get; set; }
        [DataMember]
        public string Talla { get; set; }
        /// <summary>
        /// Unidades is a short, so unit counts above 32767 cannot be represented here.
        /// </summary>
        [DataMember]
        public short Unidades { get; set; }
        [DataMember]
        public decimal Importe { get; set; }
    }
    #endregion

    #region ESTADISTICA_MENSUAL
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "EstadisticaMensualRespuestaDto")]
    public class EstadisticaMensualRespuestaDto : DtoRespuesta
    {
        public EstadisticaMensualRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        { }
        public EstadisticaMensualRespuestaDto() { }

        [DataMember]
        public List<EstadisticaMensualDto> EstadisticaMensual { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "EstadisticaMensualDto")]
    public class EstadisticaMensualDto
    {
        public EstadisticaMensualDto() { }

        [DataMember]
        public string Anio { get; set; }
        /// <summary>
        /// Mes and Descuento are bytes, which limits each to 0 through 255, while Anio is carried
        /// as a string rather than a number.
        /// </summary>
        [DataMember]
        public byte Mes { get; set; }
        [DataMember]
        public byte Descuento { get; set; }
        [DataMember]
        public decimal Compras { get; set; }
        [DataMember]
        public decimal Cambios { get; set; }
        /// <summary>
        /// ComprasNetas is sent as its own value; nothing in this type derives it from Compras and
        /// Cambios, so the producer must fill all three consistently.
        /// </summary>
        [DataMember]
        public decimal ComprasNetas { get; set; }
    }
    #endregion
    #endregion

    #region PEDIDOS
    #region PEDIDOS

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultaPedidosRespuestaDto")]
    public class ConsultaPedidosRespuestaDto : DtoRespuesta
    {
        public ConsultaPedidosRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        { }

        public ConsultaPedidosRespuestaDto() { }
        /// <summary>
        /// Each entry groups products under one order status key and reports the total product
        /// count and amount alongside its DetallePedidos list.
        /// </summary>
        [DataMember]
        public List<EstatusPedidoDto> ResumenPedidos { get; set; }
        [DataMember]
        public Enumerados.TipoEntrega TipoEntrega { get; set; }
        [DataMember]
        public string Mensaje { get; set; }

        /// <summary>
        /// Lista de guias por pedido en la respuesta.
        /// </summary>
        [DataMember]
        public List<GuiaPorPedidoDto> Guias { get; set; }
    }

    /// <summary>
    /// This reply returns product rows directly, without the status grouping that
    /// ConsultaPedidosRespuestaDto uses.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultaDetallePedidosRespuestaDto ")]
    public class ConsultaDetallePedidosRespuestaDto : DtoRespuesta
    {
        public ConsultaDetallePedidosRespuestaDto(EstatusProceso estatusProceso, string mensajeEstatusProceso)
            : base(estatusProceso, mensajeEstatusProceso)
        { }
        public ConsultaDetallePedidosRespuestaDto() { }

        [DataMember]
        public string Mensaje { get; set; }
        [DataMember]
        public List<ProductoPorEstatusDto> DetallePedidos { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "EstatusPedidoDto")]
    public class EstatusPedidoDto
    {
        public EstatusPedidoDto() { }
        [DataMember]
        public int ClaveEstatusPedido { get; set; }
        [DataMember]
        public int CantidadTotalProductos { get; set; }
        [DataMember]
        public decimal ImporteTotalProductos { get; set; }
        [DataMember]
        public List<ProductoPorEstatusDto> DetallePedidos { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProductoPorEstatusDto")]
    public class ProductoPorEstatusDto
    {
        public ProductoPorEstatusDto() { }
        [DataMember]
        public string ClaveProducto { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public int Modelo { get; set; }
        [DataMember]
        public int ClaveTalla { get; set; }
        [DataMember]
        public string DescripcionTalla { get; set; }
        [DataMember]
        public decimal Precio { get; set; }
        [DataMember]
        public decimal PrecioConDescuentoCliente { get; set; }
        [DataMember]
        public decimal DescuentoCliente { get; set; }
        /// <summary>
        /// FechaPedido is required, while FechaCancelacion and FechaCompromiso are nullable, so a
        /// product without those dates serializes them as null instead of DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime FechaPedido { get; set; }
        [DataMember]
        public DateTime? FechaCancelacion { get; set; }
        [DataMember]
        public DateTime? FechaCompromiso { get; set; }
        [DataMember]
        public int Cantidad { get; set; }
        /// <summary>
        /// NumeroPedido is a string here but an int in ProductoOrdenBaseDto, so a value taken from
        /// this row for an extension or cancellation request must be parsed.
        /// </summary>
        [DataMember]
        public string NumeroPedido { get; set; }
        [DataMember]
        public bool PermiteProrroga { get; set; }
        [DataMember]
        public bool Prorroga { get; set; }
        [DataMember]
        public bool SeCancela { get; set; }
        [DataMember]
        public bool ProximoCancelar { get; set; }
        [DataMember]
        public long SesionPedido { get; set; }
        [DataMember]
        public int ClavePromocion { get; set; }
        /// <summary>
        /// ClaveContacto and TieneMP are nullable, which lets the contract tell an unset value
        /// apart from zero or false.
        /// </summary>
        [DataMember]
        public long? ClaveContacto { get; set; }
        [DataMember]
        public string NombreContacto { get; set; }
        [DataMember]
        public string Imagen { get; set; }

        [DataMember]
        public List<VistaDto> Vistas { get; set; }

        [DataMember]
        public bool? TieneMP { get; set; }
        [DataMember]
        public string HoraCancelacion { get; set; }

        [DataMember]
        public int CantidadTotalUnidades { get; set; }

        [DataMember]
        public List<string> GuiasEmbarque { get; set; }
    }
    #endregion
    #region PRORROGAS
    /// <summary>
    /// Request body for applying a prórroga (extension) to a set of products; unlike the replies,
    /// it has no response base and no status message.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AplicarProrrogaProductosDto")]
    public class AplicarProrrogaProductosDto
    {
        public AplicarProrrogaProductosDto() { }

        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public string Udn { get; set; }
        /// <summary>
        /// ClaveEstatusPedido is a byte in requests but an int in EstatusPedidoDto, so a status key
        /// above 255 cannot be sent back in a request.
        /// </summary>
        [DataMember]
        public byte ClaveEstatusPedido { get; set; }
        [DataMember]
        public List<ProductoOrdenBaseDto> Productos { get; set; }
        [DataMember]
        public string ClaveUsuario { get; set; }
    }

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProductoOrdenBaseDto")]
    public class ProductoOrdenBaseDto
    {
        /// <summary>
        /// Identifies one product line of an order by product key, Code, size key, order number and
        /// promotion key, together with the quantity to act on.
        /// </summary>
        public ProductoOrdenBaseDto() { }
        [DataMember]
        public string ClaveProducto { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public int ClaveTalla { get; set; }
        [DataMember]
        public int NumeroPedido { get; set; }
        [DataMember]
        public int Cantidad { get; set; }
        [DataMember]
        public int ClavePromocion { get; set; }
    }
    #endregion
    #region CANCELACION

    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "CancelarProductosPorEstatusDto")]
    public class CancelarProductosPorEstatusDto
    {
        public CancelarProductosPorEstatusDto() { }
        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public string Udn { get; set; }
        /// <summary>
        /// DescripcionEstatus travels with the status key, so the request carries both the code and
        /// its text.
        /// </summary>
        [DataMember]
        public byte ClaveEstatusPedido { get; set; }
        [DataMember]
        public string DescripcionEstatus { get; set; }
        [DataMember]
        public List<CancelaProductoDto> Productos { get; set; }
    }
    /// <summary>
    /// The base class also carries DataContract, so its DataMember properties are serialized
    /// together with SesionPedido.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "CancelaProductoDto")]
    public class CancelaProductoDto : ProductoOrdenBaseDto
    {
        public CancelaProductoDto() { }
        /// <summary>
        /// SesionPedido is a long, the same type as the field in ProductoPorEstatusDto, so it can
        /// be copied from a query row without conversion.
        /// </summary>
        [DataMember]
        public long SesionPedido { get; set; }
    }
    #endregion
    #endregion
}
