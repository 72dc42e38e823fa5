/*
 * Shows one short-lived message dialog at a time and closes it after a given delay. MakeToast
 * first dismisses any current dialog, then records the new one in the shared dialogoActual field.
 * The delayed close checks that field, so an older timer never closes a newer dialog. Dismiss
 * clears the field before closing, so calling it again does nothing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CyvoMex.Notificaciones.Utilerias.CustomHUD
{
    /// <summary>
    /// Fondo detras del aviso.
    /// </summary>
    public enum MaskType
    {
        None,
        Clear,
        Black
    }

    /// <summary>
    /// Aviso flotante que se cierra solo; al tocarlo ejecuta la accion (por ejemplo deshacer).
    /// </summary>
    public static class HUD
    {
        private static Dialog dialogoActual;

        public static void MakeToast(Context contexto, string mensaje, MaskType mascara, Action alTocar, bool cancelable, int duracionMs)
        {
            Dismiss();

            var texto = new TextView(contexto) { Text = mensaje };
            var dialogo = new Dialog(contexto);
            dialogo.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialogo.SetContentView(texto);
            dialogo.SetCancelable(cancelable);
            // Only MaskType.None lets a touch outside the dialog close it; Clear and Black change
            // nothing else here.
            dialogo.SetCanceledOnTouchOutside(mascara == MaskType.None);
            texto.Click += (sender, e) =>
            {
                alTocar?.Invoke();
            };
            dialogoActual = dialogo;
            dialogo.Show();

            // Posted to the main looper, so the close runs on the UI thread after duracionMs
            // milliseconds.
            new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                if (dialogoActual == dialogo)
                {
                    Dismiss();
                }
            }, duracionMs);
        }

        public static void Dismiss()
        {
            var dialogo = dialogoActual;
            dialogoActual = null;
            if (dialogo != null && dialogo.IsShowing)
            {
                dialogo.Dismiss();
            }
        }
    }
}
