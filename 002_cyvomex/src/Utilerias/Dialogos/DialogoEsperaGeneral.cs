/*
 * Shows a non-cancelable alert with an optional accept button and an optional cancel button,
 * through one shared instance.
 */
using System;
using System.IO;
using System.Threading.Tasks;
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
using static Android.Widget.CalendarView;

namespace CyvoMex.Utilerias.Dialogos
{
	public class DialogoEsperaGeneral
	{

		private static DialogoEsperaGeneral instance = null;

		private static readonly object padlock = new object();

		/// <summary>
		/// Created on first access; the lock stops two threads from each building an instance.
		/// </summary>
		public static DialogoEsperaGeneral Instance
		{
			get
			{
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new DialogoEsperaGeneral();
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// Nothing is awaited, so the method finishes as soon as the dialog is shown, and its
		/// result does not depend on the button pressed. It returns true only when an accept
		/// handler is given and no cancel handler is.
		/// </summary>
		public async Task<bool> MostrarDialogo(string titulo, string contenido,
			EventHandler<DialogClickEventArgs> botonAceptar = null,
			EventHandler<DialogClickEventArgs> botonCancelar = null,
			string textoBotonAceptar = null,
			string textoBotonCancelar = null,
			Context contexto = null)
		{
			bool value = false;

			AlertDialog.Builder builder = new AlertDialog.Builder(ZalvazoApp.ActividadActual, Resource.Style.DialogTheme);

			builder.SetTitle(titulo);
			builder.SetMessage(contenido);
			// Back and outside taps don't close the dialog; only one of its buttons does.
			builder.SetCancelable(false);

			if (botonAceptar != null)
			{
				builder.SetPositiveButton(textoBotonAceptar, botonAceptar);
				value = true;
			}

			if (botonCancelar != null)
			{
				builder.SetNegativeButton(textoBotonCancelar, botonCancelar);
				value = false;
			}

			AlertDialog alertDialog = builder.Create();
			alertDialog.Show();

			return value;
		}

	}

}
