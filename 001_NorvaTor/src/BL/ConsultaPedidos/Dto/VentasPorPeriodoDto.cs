/*
 * Order-history data for a date range, plus the catalogue of change reasons. The request carries
 * the UDN, the client and start and end dates as strings. The response envelope returns one row
 * per sold item with sale, payment, product, size, price and return counters. Three row members
 * lack DataMember, so the serializer skips them and they act only as local state on a row. They
 * are a selection flag, a reason object of the same type that the reasons response lists, and a
 * defect record of the type used by the return request.
 */
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.ConsultaPedidos.Dto
{
    [DataContract]
    public class VentasPorPeriodoDto
    {

        [DataMember]
        public int FolioVenta { get; set; }

        /// <summary>
        /// Payment folio and date are nullable, unlike the sale folio and date, so a row may carry
        /// a sale with these payment fields left null.
        /// </summary>
        [DataMember]
        public int? FolioPago { get; set; }

        [DataMember]
        public DateTime FechaVenta { get; set; }

        [DataMember]
        public DateTime? FechaPago { get; set; }

        [DataMember]
        public int IdContacto { get; set; }

        [DataMember]
        public string NombreContacto { get; set; }

        [DataMember]
        public string ProductoId { get; set; }

        [DataMember]
        public string ProductoDescripcion { get; set; }

        [DataMember]
        public string ProductoColorMaterial { get; set; }

        [DataMember]
        public int TallaId { get; set; }

        [DataMember]
        public string TallaDescripcion { get; set; }

        [DataMember]
        public int PromocionId { get; set; }

        [DataMember]
        public string CodeId { get; set; }

        [DataMember]
        public int Cantidad { get; set; }

        [DataMember]
        public decimal PrecioVenta { get; set; }

        [DataMember]
        public decimal Importe { get; set; }

        /// <summary>
        /// CantidadDevueltos is a plain int, while UnidadesEnProceso is nullable, so for the second
        /// counter null and zero are distinct states a reader must tell apart.
        /// </summary>
        [DataMember]
        public int CantidadDevueltos { get; set; }

        [DataMember]
        public bool PermiteDevolucion { get; set; }

        [DataMember]
        public int? UnidadesEnProceso { get; set; }

        /// <summary>
        /// Nullable, so a row can omit a return status instead of falling back to the enum's zero
        /// value.
        /// </summary>
        [DataMember]
        public EnumEstatusDevolucion? EstatusDevolucion { get; set; }

        [DataMember]
        public string Imagen { get; set; }

        /// <summary>
        /// Not a data member, so the serializer never writes or reads it and it is false on every
        /// deserialized row.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Also outside the contract, so it is null after deserialization until code assigns one of
        /// the reasons returned by the reasons call.
        /// </summary>
        public ConsultarMotivosCambioDto Motivo { get; set; }

        public DefectoDto Defecto { get; set; }
    }

    [DataContract]
    public class VentasPorPeriodoRespuestaDto : DtoRespuesta
    {
        public VentasPorPeriodoRespuestaDto()
        {
        }

        public VentasPorPeriodoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<VentasPorPeriodoDto> Ventas { get; set; }
    }

    [DataContract]
    public class VentasPorPeriodoSolicitudDto
    {
        [DataMember]
        public string UDN { get; set; }

        [DataMember]
        public string ClienteId { get; set; }

        /// <summary>
        /// Both dates are strings, so this type checks neither their format nor that the start
        /// comes before the end.
        /// </summary>
        [DataMember]
        public string FechaInicio { get; set; }

        [DataMember]
        public string FechaFin { get; set; }
    }


    [DataContract]
    public class ConsultarMotivosCambioRespuestaDto : DtoRespuesta
    {
        public ConsultarMotivosCambioRespuestaDto()
        {
        }

        public ConsultarMotivosCambioRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<ConsultarMotivosCambioDto> Motivos { get; set; }
    }

    [DataContract]
    public class ConsultarMotivosCambioDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Nombre { get; set; }
    }
}
