/*
 * Builds and shows a non-cancelable alert on the current activity with up to three optional
 * buttons, through one shared instance. Each button is added only when its handler is given, so a
 * call with no handlers shows a dialog with no buttons that cannot be dismissed with Back. Any
 * error while building or showing it is written to the console.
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
    public class DialogoEsperaGenerico
    {

        private static DialogoEsperaGenerico instance = null;

        private static readonly object padlock = new object();

        /// <summary>
        /// Created on first access; the lock stops two threads from each building an instance.
        /// </summary>
        public static DialogoEsperaGenerico Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new DialogoEsperaGenerico();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Nothing is awaited, so the task completes once the dialog is shown. It always returns
        /// true, both when the dialog was shown and when building it failed and the error was only
        /// logged.
        /// </summary>
        public async Task<bool> CrearDialogoEspera(string titulo, string mensaje,
                       EventHandler<DialogClickEventArgs> botonAceptar = null,
                       EventHandler<DialogClickEventArgs> botonCancelar = null,
                       EventHandler<DialogClickEventArgs> botonNeutral = null,
                       string textoBotonAceptar = null,
                       string textoBotonCancelar = null,
                       string textoBotonNeutral = null)
        {
            bool value = false;

            try
            {
                AlertDialog.Builder builder = null;

                // API levels above 19 get the app's DialogTheme; level 19 and below use the
                // default dialog theme.
                if ((int)Build.VERSION.SdkInt > 19)
                {
                    builder = new AlertDialog.Builder(ZalvazoApp.ActividadActual, Resource.Style.DialogTheme);
                }
                else
                {
                    builder = new AlertDialog.Builder(ZalvazoApp.ActividadActual);
                }


                builder.SetTitle(titulo);
                builder.SetMessage(mensaje);
                builder.SetCancelable(false);
                builder.SetInverseBackgroundForced(false);

                if (botonAceptar != null)
                {
                    builder.SetPositiveButton(textoBotonAceptar, botonAceptar);
                }
                if (botonCancelar != null)
                {
                    builder.SetNegativeButton(textoBotonCancelar, botonCancelar);
                }
                if (botonNeutral != null)
                {
                    builder.SetNeutralButton(textoBotonNeutral, botonNeutral);
                }


                AlertDialog alertDialog = builder.Create();
                alertDialog.Show();

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en CatalogoACtivity -> MostrarDialogoGenerico: " + ex.Message);
            }
            value = true;

            return value;
        }

    }

}
