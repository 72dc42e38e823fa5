using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
	/// <summary>
	/// Without a DataContract attribute on this class, DataContractSerializer ignores the
	/// DataMember marks and serializes every public read/write property by name, so renaming one
	/// changes the wire format.
	/// </summary>
	public class DtoToken
	{
		public DtoToken()
		{
		}

        #region Propiedades
        [DataMember]
        public int idAplicacion { get; set; }

        [DataMember]
        public string idCentroNegocioAplicacion { get; set; }

		//Es el usuario que se esta logeando
		[DataMember]
        public string cuentaUsuario { get; set; }

		//Es la contraseña con la que el usuario hace login
        [DataMember]
        public string claveAcceso { get; set; }

		//Es el nombre del equipo donde esta obteniendo la información
        [DataMember]
        public string nombreEquipo { get; set; }

		//Obtiene la dirección IP de donde se esta conectando
        [DataMember]
        public string direccionIP { get; set; }

		//Obtiene la dirección MAC de donde se esta conectando
        [DataMember]
        public string direccionMAC { get; set; }

		//Muestra la versión de la APP donde se esta conectando
        [DataMember]
        public string versionAplicacion { get; set; }
        #endregion
    }
}
