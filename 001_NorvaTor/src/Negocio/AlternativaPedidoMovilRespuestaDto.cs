/*
 * Response contract for one reserved alternative. It extends DtoRespuesta with the requested,
 * reserved and cancelled quantities, the outcome enum, decimal money fields and nested product and
 * suggested-size lists. ItemProductoPedido extends this class, so any member added here also
 * travels in every ItemProductoPedido.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaPedidoMovilRespuestaDto")]
    public class AlternativaPedidoMovilRespuestaDto : DtoRespuesta
    {
        [DataMember]
        public string ClaveProducto { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public short ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public long? ClaveContacto { get; set; }

        [DataMember]
        public int CantidadSolicitada { get; set; }

        /// <summary>
        /// Requested, reserved and cancelled are independent ints; nothing here makes reserved plus
        /// cancelled equal the request.
        /// </summary>
        [DataMember]
        public int CantidadReservada { get; set; }

        [DataMember]
        public int CantidadCancelada { get; set; }

        [DataMember]
        public ResultadoReservadoAlternativa Resultado { get; set; }

        [DataMember]
        public bool Promocion { get; set; }

        [DataMember]
        public decimal Tax { get; set; }

        /// <summary>
        /// Kept as text, so any date parsing is up to the reader, unlike ReservadoForaneo below,
        /// which is a nullable DateTime.
        /// </summary>
        [DataMember]
        public string FechaEntrega { get; set; }

        [DataMember]
        public DateTime? ReservadoForaneo { get; set; }

        [DataMember]
        public decimal Importe { get; set; }

        [DataMember]
        public decimal PrecioEspecial { get; set; }

        [DataMember]
        public decimal PrecioVenta { get; set; }

        /// <summary>
        /// ItemProductoPedido.TieneDescuento reads this value and is true only when it is greater
        /// than zero.
        /// </summary>
        [DataMember]
        public decimal Ahorro { get; set; }

        [DataMember]
        public decimal TotalDescuentoCliente { get; set; }

        [DataMember]
        public string Similares { get; set; }

        [DataMember]
        public List<ProductoPedidoRespuestaDto> Productos { get; set; }

        /// <summary>
        /// Each entry carries its own prices per size, separate from the prices on this response.
        /// </summary>
        [DataMember]
        public List<TallasDisponiblesDto> TallasSugeridas { get; set; }
    }
}
