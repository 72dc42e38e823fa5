using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO de Entidad Telefono
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "TelefonoDto")]
    public class TelefonoDto
    {

        /// <summary>
        /// Numero is a string, so leading zeros and symbols survive. EsPrincipal defaults to false,
        /// and nothing here limits a list to one principal phone.
        /// </summary>
        public TelefonoDto()
        {
        }
        #region Propiedades
        /// <summary>
        /// Clave de Telefono
        /// </summary>
        [DataMember]
        public int ClaveTelefono { get; set; }
        /// <summary>
        /// Numero de Telefono
        /// </summary>
        [DataMember]
        public string Numero { get; set; }
        /// <summary>
        /// Es principal
        /// </summary>
        [DataMember]
        public bool EsPrincipal { get; set; }
        /// <summary>
        /// Tipo Telefono
        /// </summary>
        [DataMember]
        public Enumerados.TipoTelefono TipoTelefono { get; set; }
        #endregion
    }
}
