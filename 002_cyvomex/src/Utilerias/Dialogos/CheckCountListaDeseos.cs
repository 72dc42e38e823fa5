/*
 * Shows a modal notice that the wish list has reached its maximum, with the limit inserted into
 * the message.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex.Utilerias.Dialogos
{
	public class CheckCountListaDeseos
	{

		public CheckCountListaDeseos()
		{
		}

		public void CheckCount(int count)
		{
			CatalogoActivity _activity = ZalvazoApp.ActividadActual as CatalogoActivity;

			AlertDialog.Builder alerta = new AlertDialog.Builder(_activity);
			AlertDialog alertDialog = alerta.Create();

			alertDialog.SetTitle(Resource.String.listaDeseos_mensaje_maximo_titulo);
			string message = _activity.Resources.GetString(Resource.String.listaDeseos_mensaje_maximo_mensaje);
			// Each "@" in the message is replaced by count, so with count 20 every "@" becomes
			// "20".
			message = message.Replace("@", count.ToString());
			alertDialog.SetMessage(message);

			// Only the accept button closes the dialog; its empty handler just lets it dismiss.
			alertDialog.SetCanceledOnTouchOutside(false);
			alertDialog.SetButton(_activity.Resources.GetString(Resource.String.aceptar), (s, ev) =>
			{
			});
			alertDialog.Show();
		}
	}
}
