/*
 * Request body carrying customer, unit count, order amount, end-consumer flag and shipping zip
 * code; the explicit contract Name and Namespace keep the serialized type name fixed if the class
 * is renamed.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ConsultarPaqueteriaMexicoDto")]
    public class ConsultarPaqueteriaMexicoDto
    {
        public ConsultarPaqueteriaMexicoDto() { }

        [DataMember]
        public string Udn { get; set; }
        [DataMember]
        public string ClaveCliente { get; set; }
        [DataMember]
        public int Unidades { get; set; }
        [DataMember]
        public decimal ImporteOrden { get; set; }
        [DataMember]
        public bool EsConsumidorFinal { get; set; }
        [DataMember]
        public string ZipCodeEnvio { get; set; }
    }
}
