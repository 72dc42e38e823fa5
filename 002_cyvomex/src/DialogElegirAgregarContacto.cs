/*
 * Offers three choices: import from the phone's contacts, add manually, or cancel. The first
 * choice checks the contacts permission and opens DialogoListaContactos. The second opens
 * DialogAgregarContacto and calls DialogoCerrado when that dialog is dismissed. DialogoCerrado
 * uses the static IdentificarCamino, Contactos and DialogoActual to either refresh a
 * FragmentContactos or close a DialogAgregarBolsa.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace CyvoMex
{
    public class DialogElegirAgregarContacto : DialogFragment
    {
        /// <summary>
        /// Static and shared by every instance. DialogoCerrado casts these fields, so they must
        /// hold the matching type before a child dialog closes.
        /// </summary>
        public static Fragment Contactos;
        public static DialogFragment DialogoActual;
        ChecarPermisos verificadorPermisos;

        /// <summary>
        /// Routing key for DialogoCerrado. A value matching neither branch makes it do nothing.
        /// </summary>
        public static string IdentificarCamino = "";

        public event EventHandler Dismissed;

        public DialogElegirAgregarContacto() { }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var options = new[]{ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialog_elegir_agregar_contacto_from_agenda),
                                ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialog_elegir_agregar_contacto_manual),
                                ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialog_elegir_agregar_contacto_cancelar)
            };

            AlertDialog.Builder builder = new AlertDialog.Builder(ZalvazoApp.ActividadActual);
            verificadorPermisos = new ChecarPermisos();

            builder.SetTitle(Resource.String.dialog_elegir_agregar_contacto_titulo)
                   .SetItems(options, async (sender, args) =>
                   {
                       // Index 2 (cancel) matches no branch; the list dialog closes on any
                       // selection.
                       if (args.Which == 0)
                       {
                           // If permission is refused, nothing further is shown.
                           bool resultado = await verificadorPermisos.VerificarPermiso(Permission.Contacts);
                           if (resultado)
                           {
                               DialogoListaContactos dlg = new DialogoListaContactos();
                               dlg.Cancelable = false;
                               // The current activity must be a CatalogoActivity, or the cast
                               // gives null and Show throws.
                               dlg.Show((ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager, "DialogoListaContactos");

                           }

                       }
                       else
                       if (args.Which == 1)
                       {
                           DialogAgregarContacto dlg = new DialogAgregarContacto();
                           dlg.Cancelable = false;
                           dlg.Show((ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager, DialogAgregarContacto.TAG);

                           dlg.Dismissed += (a, b) =>
                           {
                               DialogoCerrado();
                           };
                       }
                   });
            AlertDialog dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            return dialog;
        }

        /// <summary>
        /// Static so other dialogs, such as DialogoListaContactos, can trigger the same refresh. A
        /// null IdentificarCamino or a wrongly typed field throws, and the exception is logged and
        /// swallowed.
        /// </summary>
        public static void DialogoCerrado()
        {
            try
            {
                if (IdentificarCamino.Equals("FragmentContactos"))
                    (Contactos as FragmentContactos).ActualizarListaContactos();
                else
                if (IdentificarCamino.Equals(DialogAgregarBolsa.TAG))
                    (DialogoActual as DialogAgregarBolsa).CerrarContacto();
            }
            catch (Exception ex)
            {

                Log.Error("NorvaTor", "Error en DialogoCerrado: " + ex.Message);
            }
        }

        /// <summary>
        /// Raises Dismissed before the base call and hides the soft keyboard on the current
        /// activity.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            Dismissed?.Invoke(this, new EventArgs());
            ViewsUtils.HideKeyboard(ZalvazoApp.ActividadActual as CatalogoActivity);
            base.OnDismiss(dialog);
        }
    }
}
