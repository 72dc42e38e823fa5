/*
 * Tells the user there is no internet connection when the shared connectivity flag is false, and
 * does nothing otherwise.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.Core.Util;

namespace CyvoMex.Utilerias.Dialogos
{
	public class DialogoConexionInternet
	{
        public DialogoConexionInternet() { }

        public void MostrarMensajeSinInternet()
        {
            // When offline, shows a dialog with a single accept button whose empty handler only
            // closes it, and then hides the activity's progress indicator.
            if (!ValidateConexionInternet.internet)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.listaPedidos_titulo_alert_dialog);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sinInternet_mensaje);
                string aceptarTexto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.aceptar);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, (object sendet, DialogClickEventArgs e) =>
                {
                }, null, null, aceptarTexto, null, null);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
            }
        }

    }
}
