/*
 * Plain data holder for a notification, with every field kept as a string, including its date and
 * time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorvaTor.Core.Datos
{	
	public class NotificacionModel
	{
		/// <summary>
		/// Holds items of this same type, so one instance can carry a whole set of notifications.
		/// </summary>
		public List<NotificacionModel> ListaNotificaciones { get; set; }

		public string IdNotificacion { get; set; }
		
		public string ContenidoNotificacion { get; set; }
		
		public string FechaNotificacion { get; set; }

		public string HoraNotificacion { get; set; }

		public string AccionNotificacion { get; set; }

		public string TituloNotificacion { get; set; }
		public string SubTituloNotificacion { get; set; }		
	}
}
