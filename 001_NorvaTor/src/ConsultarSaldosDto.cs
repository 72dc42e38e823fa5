/*
 * Request body for customer balance queries, filtered by status and a day count held as a short,
 * so it allows at most 32767 days.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ConsultarSaldosDto")]
    public class ConsultarSaldosDto
    {
        public ConsultarSaldosDto() { }

        [DataMember]
        public string UDN { get; set; }
        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public string Estatus { get; set; }
        [DataMember]
        public short DiasAtras { get; set; }
    }
}
