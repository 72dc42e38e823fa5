/*
 * Describes one product in an order as a response contract, adding product fields to the status
 * and message kept by DtoRespuesta. It has no logic, so each property holds whatever the producer
 * assigned. The parameterless constructor leaves strings null, numbers zero and flags false. The
 * two-argument constructor only forwards the status and message to the base and sets no product
 * field.
 */
using System;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProductoPedidoRespuestaDto")]
    public class ProductoPedidoRespuestaDto : DtoRespuesta
    {
        public ProductoPedidoRespuestaDto()
        {
        }

        public ProductoPedidoRespuestaDto(EstatusProceso statusMensaje, string mensajeStatus) 
            :base(statusMensaje,mensajeStatus)
        {

        }

        [DataMember]
        public bool AplicaDescto { get; set; }

        [DataMember]
        public string ArchivoImagen { get; set; }

        [DataMember]
        public string ClaveColor { get; set; }

        [DataMember]
        public string ClaveMaterial { get; set; }

        [DataMember]
        public string ClaveProducto { get; set; }

        [DataMember]
        public Int32 ClaveTipoProducto { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public decimal DescuentoMayoreo { get; set; }

        [DataMember]
        public string MercadoEspecifico { get; set; }

        [DataMember]
        public Int32 Modelo { get; set; }

        [DataMember]
        public bool Oferta { get; set; }

        [DataMember]
        public string RCodClave { get; set; }

        [DataMember]
        public Int32 TicketClave { get; set; }

        [DataMember]
        public string TicketDescripcion { get; set; }

        /// <summary>
        /// Stored as a short, so it holds at most 32,767.
        /// </summary>
        [DataMember]
        public short CantidadProductosPromocion { get; set; }

    }
}
