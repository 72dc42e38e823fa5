using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO de entidad Saldo
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "SaldoDto")]
    public class SaldoDto
    {
        /// <summary>
        /// Importe is decimal, so amounts keep exact base-10 values. Fecha becomes
        /// DateTime.MinValue, ClaveDescuento becomes 0 and SoloOferta is false when the message
        /// omits them, because this constructor is not run.
        /// </summary>
        public SaldoDto()
        {
        }
        #region Propiedades
        /// <summary>
        /// Folio
        /// </summary>
        [DataMember]
        public string Folio { get; set; }
        /// <summary>
        /// Documentos
        /// </summary>
        [DataMember]
        public string Documento { get; set; }
        /// <summary>
        /// Fecha
        /// </summary>
        [DataMember]
        public System.DateTime Fecha { get; set; }
        /// <summary>
        /// Importe
        /// </summary>
        [DataMember]
        public decimal Importe { get; set; }
        /// <summary>
        /// Solo Oferta
        /// </summary>
        [DataMember]
        public bool SoloOferta { get; set; }
        /// <summary>
        /// Estatus
        /// </summary>
        [DataMember]
        public string Estatus { get; set; }
        /// <summary>
        /// Clave Descuento
        /// </summary>
        [DataMember]
        public int ClaveDescuento { get; set; }
        #endregion
    }
}
