/*
 * Holds the same eleven properties as MPagoDto, with the same names and types, and adds no
 * behaviour. The two classes are separate types, so a change to one shape does not carry over to
 * the other.
 */
using System;
using System.Runtime.Serialization;

namespace NorvaTor.Core.And.BL.Productos.Dto
{
    public class MProductosDto
    {
        public MProductosDto()
        {
        }

        [DataMember]
        public Int64 Id { get; set; }
        [DataMember]
        public int AplicationId { get; set; }
        [DataMember]
        public string ClienteId { get; set; }
        [DataMember]
        public int IdiomaId { get; set; }
        [DataMember]
        public string Folio { get; set; }
        /// <summary>
        /// FechaRegistro is plain text, so whatever date format a producer writes is carried
        /// through as given.
        /// </summary>
        [DataMember]
        public string FechaRegistro { get; set; }
        [DataMember]
        public string Orden { get; set; }
        [DataMember]
        public string Talla { get; set; }
        [DataMember]
        public string Color { get; set; }
        [DataMember]
        public string Image { get; set; }
        [DataMember]
        public bool IsEntregado { get; set; }
    }
}
