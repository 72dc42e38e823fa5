/*
 * Data contract for a transfer code's status: whether it is registered and editable, its status
 * number and description, the transfer type, the code itself, UDN and the client key. All eight
 * properties carry DataMember, so a data contract serializer reads and writes each one. The empty
 * constructor does nothing.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.iOS.BL.Cambios.Dto
{
    [DataContract]
    public class CodigoTransferenciaDto
    {
        public CodigoTransferenciaDto()
        {
        }

        [DataMember]
        public bool Registrado { get; set; }

        [DataMember]
        public bool AdmiteEdicion { get; set; }

        [DataMember]
        public int EstatusCodigo { get; set; }

        [DataMember]
        public string DescripcionEstatusCodigo { get; set; }

        [DataMember]
        public int TipoTransferencia
        {
            get;
            set;
        }

        [DataMember]
        public string Codigo
        {
            get;
            set;
        }

        [DataMember]
        public string UDN
        {
            get;
            set;
        }

        [DataMember]
        public string ClaveCliente
        {
            get;
            set;
        }
    }
}
