/*
 * Static helpers for screens: hiding the soft keyboard, validating a typed mail, password and
 * birth date, showing a toast from any thread, and touch handlers that give feedback while a view
 * is pressed. The touch handlers leave the event unhandled so click listeners still fire. Text
 * gets a color swap and other views an alpha drop, and both are undone on release or cancel.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    /// <summary>
    /// Utilerias de vistas: teclado, validaciones de captura y el tinte de los botones al tocarlos.
    /// </summary>
    public static class ViewsUtils
    {
        /// <summary>
        /// Color strings for Color.ParseColor, used by the two-argument TextViewTint.
        /// </summary>
        private const string ColorInactivoDefault = "#FF474747";
        private const string ColorActivoDefault = "#af1920";
        /// <summary>
        /// Alpha applied while a view is held down.
        /// </summary>
        private const float AlfaPresionado = 0.5f;

        /// <summary>
        /// Cultura del idioma actual de la aplicacion.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                // A new CultureInfo is built on each read: the language "es" maps to es-MX and any
                // other value to en-US.
                return new System.Globalization.CultureInfo(AdministradorComun.Instance.CurrentLanguage == "es" ? "es-MX" : "en-US");
            }
        }

        public static void HideKeyboard(Activity actividad)
        {
            if (actividad == null)
            {
                return;
            }
            var inputMethodManager = actividad.GetSystemService(Context.InputMethodService) as InputMethodManager;
            var vista = actividad.CurrentFocus;
            // With no focused view there is no window token to hide the keyboard from, so nothing
            // happens.
            if (inputMethodManager != null && vista != null)
            {
                inputMethodManager.HideSoftInputFromWindow(vista.WindowToken, HideSoftInputFlags.None);
                vista.ClearFocus();
            }
        }

        public static bool IsValidMail(string correo)
        {
            // Null, empty or whitespace-only input fails before the regex runs.
            if (string.IsNullOrWhiteSpace(correo))
            {
                return false;
            }
            return Regex.IsMatch(correo.Trim(), @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
        }

        /// <summary>
        /// Contraseña de al menos 6 caracteres, sin espacios.
        /// </summary>
        public static bool IsValidPassword(string contrasena)
        {
            // "abc 123" is 7 characters long but fails because of its space.
            return !string.IsNullOrEmpty(contrasena) && contrasena.Length >= 6 && !contrasena.Any(char.IsWhiteSpace);
        }

        /// <summary>
        /// Fecha de nacimiento existente y no futura.
        /// </summary>
        public static bool IsValidDate(int anio, int mes, int dia)
        {
            // The ranges are checked first because DateTime.DaysInMonth throws for a month outside
            // 1 to 12. February 29 in a non-leap year fails here, since DaysInMonth gives 28.
            if (anio < 1900 || mes < 1 || mes > 12 || dia < 1 || dia > DateTime.DaysInMonth(anio, mes))
            {
                return false;
            }
            // Today is accepted; any later date is not.
            return new DateTime(anio, mes, dia) <= DateTime.Today;
        }

        public static DateTime ParseDateZalvazoFormat(DateTime fecha)
        {
            // Rebuilding from the date and time parts drops the milliseconds and smaller ticks and
            // leaves Kind as Unspecified.
            return new DateTime(fecha.Year, fecha.Month, fecha.Day, fecha.Hour, fecha.Minute, fecha.Second);
        }

        public static void MostrarMensaje(string mensaje, string duracion)
        {
            // Uses the application context when no activity is current.
            var contexto = (Context)ZalvazoApp.ActividadActual ?? Application.Context;
            // Only the exact string "long" gives a long toast; anything else, including null,
            // gives a short one.
            var largo = duracion == "long" ? ToastLength.Long : ToastLength.Short;
            if (ZalvazoApp.ActividadActual != null)
            {
                // Posted through the current activity's UI thread, so callers on background
                // threads can show a toast.
                ZalvazoApp.ActividadActual.RunOnUiThread(() => Toast.MakeText(contexto, mensaje, largo).Show());
            }
            else
            {
                Toast.MakeText(contexto, mensaje, largo).Show();
            }
        }

        #region Tinte al tocar
        public static void TextViewTint(object sender, View.TouchEventArgs e)
        {
            TextViewTint(sender, e, false, false, ColorInactivoDefault, ColorActivoDefault);
        }

        /// <summary>
        /// Pinta el texto con colorActivo mientras se presiona; isFiltro/isAceptar lo dejan activo al soltar.
        /// </summary>
        public static void TextViewTint(object sender, View.TouchEventArgs e, bool isFiltro, bool isAceptar, string colorInactivo, string colorActivo)
        {
            // Left unhandled so that other touch and click listeners on the view still run.
            e.Handled = false;
            var texto = sender as TextView;
            if (texto == null)
            {
                return;
            }
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    texto.SetTextColor(Color.ParseColor(colorActivo));
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // Filters and accept buttons keep the active color after release; other text
                    // goes back to the inactive color.
                    texto.SetTextColor(Color.ParseColor(isFiltro || isAceptar ? colorActivo : colorInactivo));
                    break;
            }
        }

        public static void TextViewTint(object sender, EventArgs e, bool firstSelected, bool secondSelected, string colorString, string colorSelectedString)
        {
            // Only touch events are forwarded; any other EventArgs is ignored.
            var toque = e as View.TouchEventArgs;
            if (toque != null)
            {
                TextViewTint(sender, toque, firstSelected, secondSelected, colorString, colorSelectedString);
            }
        }

        public static void ImageViewTint(object sender, View.TouchEventArgs e)
        {
            // ImageViewTint, ContainerTint, ContainerTintRecycler and TouchBotonesPedidos all
            // share AlfaAlPresionar.
            AlfaAlPresionar(sender as View, e);
        }

        public static void ContainerTint(object sender, View.TouchEventArgs e)
        {
            AlfaAlPresionar(sender as View, e);
        }

        public static void ContainerTintRecycler(object sender, View.TouchEventArgs e)
        {
            AlfaAlPresionar(sender as View, e);
        }

        public static void TouchBotonesPedidos(object sender, View.TouchEventArgs e)
        {
            AlfaAlPresionar(sender as View, e);
        }

        private static void AlfaAlPresionar(View vista, View.TouchEventArgs e)
        {
            e.Handled = false;
            if (vista == null)
            {
                return;
            }
            // Move and other actions leave the alpha as it is, so a held view stays dimmed until
            // Up or Cancel.
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    vista.Alpha = AlfaPresionado;
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    vista.Alpha = 1f;
                    break;
            }
        }
        #endregion
    }
}
