/*
 * Extends the reserved-alternative response with fields for display. Prices here (PrecioCF,
 * PrecioEstrella) are strings, while the inherited ones are decimals. The Indice fields and
 * ProductosSimilares let one row carry similar rows beneath it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Renglón de la bolsa o del pedido: la alternativa reservada más los datos que la pantalla muestra.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ItemProductoPedido")]
    public class ItemProductoPedido : AlternativaPedidoMovilRespuestaDto
    {
        public ItemProductoPedido() { }

        [DataMember]
        public string ClaveProductoBase { get; set; }

        [DataMember]
        public string CodeModelo { get; set; }

        /// <summary>
        /// Reuses Producto.TallaDto, whose claveTalla is a long, next to the inherited short
        /// ClaveTalla, so the two can disagree.
        /// </summary>
        [DataMember]
        public Producto.TallaDto Talla { get; set; }

        [DataMember]
        public string NombreContacto { get; set; }

        /// <summary>
        /// Text, not the inherited decimal prices, so arithmetic needs parsing first.
        /// </summary>
        [DataMember]
        public string PrecioCF { get; set; }

        [DataMember]
        public string PrecioEstrella { get; set; }

        [DataMember]
        public string Color { get; set; }

        [DataMember]
        public string Material { get; set; }

        [DataMember]
        public string DetalleProducto { get; set; }

        [DataMember]
        public string Imagen { get; set; }

        [DataMember]
        public List<Producto.VistaDto> Vistas { get; set; }

        [DataMember]
        public string Estatus { get; set; }

        [DataMember]
        public EnumTipoProducto TipoProducto { get; set; }

        [DataMember]
        public bool YaExiste { get; set; }

        [DataMember]
        public bool Seleccionado { get; set; }

        [DataMember]
        public bool UltimoSeleccionado { get; set; }

        [DataMember]
        public bool Encabezado { get; set; }

        [DataMember]
        public bool Colapsado { get; set; }

        [DataMember]
        public bool EsEstrella { get; set; }

        [DataMember]
        public bool IconoEstrellaVisible { get; set; }

        [DataMember]
        public bool EsRegalo { get; set; }

        [DataMember]
        public bool EsSMP { get; set; }

        [DataMember]
        public bool EsSimilar { get; set; }

        [DataMember]
        public bool MostrarCheckSimilar { get; set; }

        [DataMember]
        public int Indice { get; set; }

        [DataMember]
        public int IndiceBase { get; set; }

        [DataMember]
        public int IndicePadreBase { get; set; }

        /// <summary>
        /// Each similar row is itself an ItemProductoPedido, so the nesting can go deeper; nothing
        /// here limits the depth.
        /// </summary>
        [DataMember]
        public List<ItemProductoPedido> ProductosSimilares { get; set; }

        /// <summary>
        /// Computed, with no setter and no DataMember, so it is not serialized. Ahorro 0 or below
        /// gives false, and 0.01 gives true.
        /// </summary>
        public bool TieneDescuento
        {
            get { return Ahorro > 0; }
        }
    }
}
