/*
 * Asks the user to rate the app and records the answer in AppPreferences. Accept and cancel both
 * set DejarMostrarCalificar to false, and accept then opens the store page. The close button sets
 * MostrarCalificar to false instead.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// Invita a calificar la aplicacion en la tienda; se puede cerrar o pedir que no se muestre mas.
    /// </summary>
    public class DialogoCalificar : AndroidX.Fragment.App.DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            View vista = inflater.Inflate(Resource.Layout.LayoutDialogoCalificar, container, false);
            var preferencias = new AppPreferences(Activity);

            vista.FindViewById<TextView>(Resource.Id.aceptar).Click += (sender, e) =>
            {
                preferencias.DejarMostrarCalificar = false;
                Dismiss();
                AbrirTienda();
            };
            vista.FindViewById<TextView>(Resource.Id.cancelar).Click += (sender, e) =>
            {
                preferencias.DejarMostrarCalificar = false;
                Dismiss();
            };
            vista.FindViewById<View>(Resource.Id.BtnCerrarCalificar).Click += (sender, e) =>
            {
                preferencias.MostrarCalificar = false;
                Dismiss();
            };

            return vista;
        }

        private void AbrirTienda()
        {
            // Falls back to ZalvazoApp.ActividadActual when Activity is null.
            var actividad = Activity ?? ZalvazoApp.ActividadActual;
            try
            {
                // Builds the market scheme URI from the running package name, so it points to this
                // app's own store page.
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + actividad.PackageName));
                actividad.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en DialogoCalificar -> AbrirTienda: " + ex.Message);
                (actividad as CatalogoActivity)?.MostrarDialogoSoloAceptar(actividad.GetString(Resource.String.calificar_aplicacion), actividad.GetString(Resource.String.mensaje_error_playstore));
            }
        }
    }
}
