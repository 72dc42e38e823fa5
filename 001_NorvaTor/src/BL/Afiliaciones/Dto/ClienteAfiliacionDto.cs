/*
 * Request payload with the personal, contact, credential and address data used to affiliate a
 * client. Every property is a data member, so all of them are serialized.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Afiliaciones.Dto
{
	[DataContract]
	public class ClienteAfiliacionDto
	{
		public ClienteAfiliacionDto()
		{
		}

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string ApellidoPaterno { get; set; }

		[DataMember]
		public string ApellidoMaterno { get; set; }

		/// <summary>
		/// The birth date travels as a string, so its format is set by the caller and is not parsed
		/// here.
		/// </summary>
		[DataMember]
		public string FechaNacimiento { get; set; }

		[DataMember]
		public string Correo { get; set; }

		[DataMember]
		public string Telefono { get; set; }

		[DataMember]
		public string Contrasena { get; set; }

		[DataMember]
		public long ColoniaId { get; set; }

		[DataMember]
		public int PaisId { get; set; }

		[DataMember]
		public string Calle { get; set; }

		[DataMember]
		public string Numero { get; set; }

		[DataMember]
		public string SucursalId { get; set; }

		[DataMember]
		public bool EnviarNotificaciones { get; set; }

		[DataMember]
		public int AplicacionId { get; set; }
	}
}
