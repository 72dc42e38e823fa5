/*
 * Response shape for returns, built as a two-level tree: the envelope holds a list of return
 * headers, and each header holds its own list of per-item detail lines. The data contract
 * serializer writes only members marked DataMember, and every property in these three classes
 * carries that mark, so all of them travel on the wire. The parameterless constructor leaves the
 * list unset, while the second constructor passes status and message to the shared response base.
 */
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Cambios.Dto
{
    [DataContract]
    public class DevolucionRespuestaDto : DtoRespuesta
    {
        public DevolucionRespuestaDto()
        {
        }

        public DevolucionRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {
        }

        /// <summary>
        /// An auto-property list starts null, so readers must handle null as well as an empty list.
        /// </summary>
        [DataMember]
        public List<DevolucionDto> Devolucion { get; set; }
    }

    [DataContract]
    public class DevolucionDto
    {
        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public DateTime FechaRegistro { get; set; }
        [DataMember]
        public int Folio { get; set; }
        [DataMember]
        public string Guia { get; set; }
        [DataMember]
        public string Referencia { get; set; }
        /// <summary>
        /// Clabe and Monedero are two separate strings on the header; nothing here requires either
        /// one to be filled, or only one of them.
        /// </summary>
        [DataMember]
        public string Clabe { get; set; }
        [DataMember]
        public string Monedero { get; set; }
        [DataMember]
        public List<DetalleDevolucionDto> DetalleDevolucion { get; set; }
    }

    [DataContract]
    public class DetalleDevolucionDto
    {
        [DataMember]
        public string ClaveProducto { get; set; }
        [DataMember]
        public int ClaveTalla { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Comentario { get; set; }
        [DataMember]
        public int Defecto { get; set; }
        /// <summary>
        /// Serialized through the shared enumeration, so its wire form follows that enum's members
        /// rather than a number chosen in this class.
        /// </summary>
        [DataMember]
        public EnumEstatusDevolucion EstatusDevolucion { get; set; }
        /// <summary>
        /// FormaPago is a numeric code and DescripcionFormaPago a separate text field; nothing here
        /// keeps the two in step.
        /// </summary>
        [DataMember]
        public int FormaPago { get; set; }
        [DataMember]
        public string DescripcionFormaPago { get; set; }
        [DataMember]
        public decimal ImporteUnitario { get; set; }
        [DataMember]
        public int MotivoDevolucion { get; set; }
        [DataMember]
        public int Unidades { get; set; }
        [DataMember]
        public int FolioPedido { get; set; }
        [DataMember]
        public string MetodoReembolso { get; set; }
    }
}
