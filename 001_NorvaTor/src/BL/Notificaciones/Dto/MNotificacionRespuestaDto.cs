/*
 * Response envelopes and records for notifications, payments, products and reminders. Each
 * envelope derives from the shared response base, and its second constructor forwards status and
 * message to that base. Each envelope then adds a single list of records, which stays null until
 * assigned. Notification and reminder-request records keep their dates as strings, while
 * MRecordatorioDto uses DateTime, which the serializer itself formats and parses. The notification
 * record's IsExpanded carries no DataMember, so it is never serialized.
 */
using NorvaTor.Core.And.BL.Productos.Dto;
using NorvaTor.Core.Negocio;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Notificaciones.Dto
{
    [DataContract]
    public class MNotificacionRespuestaDto : DtoRespuesta
    {
        public MNotificacionRespuestaDto()
        {
        }

        public MNotificacionRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
            : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<MNotificacionDto> MNotificaciones { get; set; }

    }

    public class ActmNotificacionDto
    {
        /// <summary>
        /// Both ids are strings here, whereas MNotificacionDto holds Id as long and
        /// EstatusNotificacionId as int.
        /// </summary>
        [DataMember]
        public string IdmNotificacion { get; set; }


        [DataMember]
        public string EstatusId { get; set; }
    }

    [DataContract]
    public class MNotificacionDto
    {

        /// <summary>
        /// Id is a long, so it can exceed int range, unlike the int Id of RecordatorioDto and
        /// ConsultarRecordatorioDto.
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int AplicationId { get; set; }

        [DataMember]
        public string ClienteId { get; set; }

        [DataMember]
        public int IdiomaId { get; set; }

        [DataMember]
        public int NotificacionCatalogoId { get; set; }

        /// <summary>
        /// All three dates are strings, so their format is whatever the sender writes, and no
        /// parsing happens in this type.
        /// </summary>
        [DataMember]
        public string FechaRegistro { get; set; }

        [DataMember]
        public string FechaInicio { get; set; }

        [DataMember]
        public string FechaFin { get; set; }

        [DataMember]
        public string Titulo { get; set; }

        [DataMember]
        public string Subtitulo { get; set; }

        [DataMember]
        public int EstatusNotificacionId { get; set; }

        [DataMember]
        public string Contenido { get; set; }

        /// <summary>
        /// Outside the contract: the serializer ignores it, so it is false on every deserialized
        /// notification and changes only through local assignment.
        /// </summary>
        public bool IsExpanded { get; set; }

    }

    [DataContract]
    public class MPagoRespuestaDto : DtoRespuesta
    {
        public MPagoRespuestaDto()
        {
        }

        public MPagoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
            : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<MPagoDto> MPagos { get; set; }

    }

    [DataContract]
    public class MProductoRespuestaDto : DtoRespuesta
    {
        public MProductoRespuestaDto()
        {
        }

        public MProductoRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
            : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<MProductosDto> MProductos { get; set; }
    }


    [DataContract]
    public class MRecordatorioDto
    {

        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int AplicationId { get; set; }

        [DataMember]
        public string Titulo { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        /// <summary>
        /// FechaHora is a DateTime, so unlike the string dates in the other reminder classes, an
        /// unparsable value fails during deserialization rather than later.
        /// </summary>
        [DataMember]
        public DateTime FechaHora { get; set; }
    }

    [DataContract]
    public class MRecordatorioRespuestaDto : DtoRespuesta
    {
        public MRecordatorioRespuestaDto()
        {
        }

        public MRecordatorioRespuestaDto(EstatusProceso estatusProceso, string mensajeProceso) : base(estatusProceso, mensajeProceso)
        {
        }

        [DataMember]
        public List<MRecordatorioDto> MRecordatorios { get; set; }
    }

    [DataContract]
    public class RecordatorioDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string ClienteId { get; set; }

        [DataMember]
        public string FechaRecordatorio { get; set; }

        [DataMember]
        public string Titulo { get; set; }

        [DataMember]
        public string Contenido { get; set; }
    }

    /// <summary>
    /// Declares the same five members with the same names and types as RecordatorioDto, so both
    /// serialize to identical member lists while remaining distinct types that do not convert into
    /// each other.
    /// </summary>
    [DataContract]
    public class ConsultarRecordatorioDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string ClienteId { get; set; }

        [DataMember]
        public string FechaRecordatorio { get; set; }

        [DataMember]
        public string Titulo { get; set; }

        [DataMember]
        public string Contenido { get; set; }
    }
}
