using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The Name and Namespace fix this contract's identity on the wire. Renaming the class leaves
    /// clients working, but changing either value breaks them. The amount travels as whole cents in
    /// an int, so 150.75 is sent as 15075.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.FormasPago", Name = "CrearOrdenOxxoPayDto")]
    public class CrearOrdenOxxoPayDto
    {
        /// <summary>
        /// Keep this free of setup logic, because DataContractSerializer does not run constructors
        /// when it reads this contract.
        /// </summary>
        public CrearOrdenOxxoPayDto()
        {
        }

        /// <summary>
        /// Número de afiliación
        /// </summary>
        [DataMember()]
        public string NumeroAfiliacion { get; set; }

        /// <summary>
        /// Unidad de negocios
        /// </summary>
        [DataMember()]
        public string UDNClave { get; set; }

        /// <summary>
        /// Clave del país
        /// </summary>
        [DataMember()]
        public byte ClavePais { get; set; }

        /// <summary>
        /// Concepto del importe
        /// </summary>
        [DataMember()]
        public string ConceptoImporte { get; set; }

        /// <summary>
        /// Importe en centavos
        /// </summary>
        [DataMember()]
        public int ImporteEnCentavos { get; set; }

        /// <summary>
        /// Medio de pago
        /// </summary>
        [DataMember()]
        public int MedioDePago { get; set; }

        /// <summary>
        /// Sistema usuario que controla el alta
        /// </summary>
        [DataMember()]
        public string Usuario { get; set; }

        /// <summary>
        /// Indica en la respuesta que devolvio en la ficha La ficha en formato Html o Pdf
        /// </summary>
        [DataMember()]
        public bool FichaEnHtml { get; set; }
    }
}
