/*
 * Notification document with an Id, a Type and a list of notifications. The constructor creates an
 * empty list, so callers can add items without a null check.
 */
using System;
using NorvaTor.Core.Datos;
using System.Collections.Generic;

namespace NorvaTor.Core.DL.Entidades.Notificaciones
{
	public class ListaNotificaciones:IDocBase
	{
		
		public ListaNotificaciones ()
		{
            Notifications = new List<NotificacionModel>();
		}
        public string Id { get; set; }

        public string Type { get; set; }

        public List<NotificacionModel> Notifications { get; set; }

	}


}
