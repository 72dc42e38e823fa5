/*
 * Lets the signed-in client delete their account. The delete button asks for confirmation in a
 * generic dialog. Accepting calls EliminarAfiliacion with the current user's UdnCliente and
 * ClaveCliente while the progress indicator is shown. On a response, the back stack is cleared,
 * the session is closed, the drawer list is rebuilt and the server's message is shown. On a null
 * response or an exception, only an error dialog appears and the session stays open.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex.Perfil.Contenedores
{
    /// <summary>
    /// Baja de la cuenta digital del cliente: confirma, elimina la afiliacion y cierra la sesion.
    /// </summary>
    public class FragmentEliminarCuenta : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentEliminarCuenta";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View rootView = inflater.Inflate(Resource.Layout.FragmentEliminarCuenta, null);

            rootView.FindViewById<Button>(Resource.Id.btnEliminarCuenta).Click += (sender, e) => ConfirmarEliminacion();
            // Goes back to the previous screen; when the fragment has no Activity, the app's
            // current activity is used.
            rootView.FindViewById<Button>(Resource.Id.btnCancelarEliminacion).Click += (sender, e) =>
            {
                (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.PopBackStack();
            };

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            BaseDrawerActivity actividad = Activity as BaseDrawerActivity;
            if (actividad != null)
            {
                actividad.SetActionBarTitle(Resource.String.eliminar_cuenta);
            }
        }

        private void ConfirmarEliminacion()
        {
            // The activity is resolved when the button is pressed and passed along, so the later
            // async step uses the same instance.
            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            string titulo = actividad.Resources.GetString(Resource.String.eliminar_cuenta);
            string mensaje = actividad.Resources.GetString(Resource.String.msg_eliminar_cuenta);

            EventHandler<DialogClickEventArgs> aceptar = (sender, e) => EliminarCuenta(actividad, titulo);
            // Empty handler: cancelling only closes the dialog.
            EventHandler<DialogClickEventArgs> cancelar = (sender, e) => { };

            actividad.MostrarDialogoGenerico(titulo, mensaje, aceptar, cancelar, null,
                actividad.Resources.GetString(Resource.String.Aceptar), actividad.Resources.GetString(Resource.String.Cancelar), null);
        }

        private async void EliminarCuenta(CatalogoActivity actividad, string titulo)
        {
            try
            {
                actividad.SetProgressVisibility(ViewStates.Visible);

                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                // A missing user sends null for both keys instead of failing at this line.
                DtoRespuesta respuesta = await AdministradorAfiliaciones.Instance.EliminarAfiliacion(usuario?.UdnCliente, usuario?.ClaveCliente);

                actividad.SetProgressVisibility(ViewStates.Gone);

                // A null response means failure. The manager's last error message is preferred,
                // with the generic connection error as the fallback.
                if (respuesta == null)
                {
                    string error = string.IsNullOrEmpty(AdministradorAfiliaciones.UltimoMensajeError)
                        ? actividad.Resources.GetString(Resource.String.dialog_error_conection)
                        : AdministradorAfiliaciones.UltimoMensajeError;
                    actividad.MostrarDialogoSoloAceptar(titulo, error, null);
                    return;
                }

                // The drawer list is rebuilt only after CerrarSesion has completed, and the
                // success dialog shows the server's MensajeProceso.
                actividad.ClearBackStack();
                await actividad.CerrarSesion(true);
                actividad.InitDrawerListView();
                actividad.MostrarDialogoSoloAceptar(titulo, respuesta.MensajeProceso, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentEliminarCuenta -> EliminarCuenta: " + ex.Message);
                // The indicator is hidden here too, because the exception may come before the hide
                // call above.
                actividad.SetProgressVisibility(ViewStates.Gone);
                actividad.MostrarDialogoSoloAceptar(titulo, actividad.Resources.GetString(Resource.String.dialog_error_conection), null);
            }
        }
    }
}
