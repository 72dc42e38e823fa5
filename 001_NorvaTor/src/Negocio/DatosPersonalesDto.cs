using System.Runtime.Serialization;
using NorvaTor.Core.Entidades;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    ///  Datos personales del cliente
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "DatosPersonalesDto")]
    public class DatosPersonalesDto
    {
        #region Constructor
        /// <summary>
        /// Not run on deserialization, so unsent values keep type defaults: FechaNacimiento becomes
        /// DateTime.MinValue, TipoPersona becomes 0 (neither 1 nor 2), Sexo takes the enum's zero
        /// value, AceptarTerminos is false and Telefono is null. ClaveColonia and CodigoPostal
        /// repeat fields of DireccionDto, and nothing here keeps the two in step.
        /// </summary>
        public DatosPersonalesDto()
        {
        }
        #endregion
        #region Propiedades
        /// <summary>
        /// Apellido Materno del cliente
        /// </summary>
        [DataMember]
        public string ApellidoMaterno { get; set; }
        /// <summary>
        /// Apellido Paterno del cliente
        /// </summary>
        [DataMember]
        public string ApellidoPaterno { get; set; }
        /// <summary>
        /// Clave de la Colonia
        /// </summary>
        [DataMember]
        public long ClaveColonia { get; set; }
        /// <summary>
        /// Clave de Medio Captacion
        /// </summary>
        [DataMember]
        public int ClaveMedioCaptacion { get; set; }
        /// <summary>
        /// Código Postal
        /// </summary>
        [DataMember]
        public string CodigoPostal { get; set; }
        /// <summary>
        /// Correo electronico
        /// </summary>
        [DataMember]
        public string Email { get; set; }
        /// <summary>
        /// Fecha de Nacimiento
        /// </summary>
        [DataMember]
        public System.DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// Nombre del cliente
        /// </summary>
        [DataMember]
        public string Nombre { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        [DataMember]
        public string Password { get; set; }
        /// <summary>
        /// Aceptar terminos y condiciones
        /// </summary>
        [DataMember]
        public bool AceptarTerminos { get; set; }
        /// <summary>
        /// RFC
        /// </summary>
        [DataMember]
        public string RFC { get; set; }
        /// <summary>
        /// Sexo del cliente
        /// </summary>
        [DataMember]
        public Enumerados.Sexo Sexo { get; set; }
        /// <summary>
        /// Telefono del cliente
        /// </summary>
        [DataMember]
        public TelefonoDto Telefono { get; set; }
        /// <summary>
        /// Tipo de persona, Fisica 1, moral 2
        /// </summary>
        [DataMember]
        public int TipoPersona { get; set; }

        #endregion
    }
}
