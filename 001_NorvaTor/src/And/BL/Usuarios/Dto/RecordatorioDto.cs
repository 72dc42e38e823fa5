/*
 * Data holder for a reminder: an int Id, the owning ClienteId, and title and content text.
 * FechaRecordatorio is kept as a string rather than a date.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.And.BL.Usuarios.Dto
{
    public class RecordatorioDto
    {
        public RecordatorioDto()
        {
        }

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
