/*
 * Shows the client's progress in the current month's Premia program. Once the view is built, it
 * asks AdministradorPremia for the current user's progress by ClaveCliente. It then fills in the
 * month, goal, earned and missing amounts, the update date and a 0-to-100 bar. A null result is
 * turned into an exception. A single handler then shows either the manager's last error or a
 * generic connection message, followed by the banners once the dialog is accepted.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Premia;
using NorvaTor.Core.BL.Premia.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex.Premia
{
    /// <summary>
    /// Avance del cliente en el programa Premia del mes: acumulado, meta y lo que falta.
    /// </summary>
    public class FragmentPremia : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentPremia";

        private View rootView;
        private TextView mes;
        private TextView meta;
        private TextView acumulado;
        private TextView faltante;
        private TextView actualizacion;
        private ProgressBar avance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            rootView = inflater.Inflate(Resource.Layout.premia_layout, null);
            mes = rootView.FindViewById<TextView>(Resource.Id.objetivoMesTitulo);
            meta = rootView.FindViewById<TextView>(Resource.Id.objetivoMes);
            acumulado = rootView.FindViewById<TextView>(Resource.Id.avanceTitulo);
            faltante = rootView.FindViewById<TextView>(Resource.Id.faltanTitulo);
            actualizacion = rootView.FindViewById<TextView>(Resource.Id.fecha);
            avance = rootView.FindViewById<ProgressBar>(Resource.Id.progress_horizontal);
            // The bar works in percent, matching the clamped value set below.
            avance.Max = 100;

            ConsultarProgreso();

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            BaseDrawerActivity actividad = Activity as BaseDrawerActivity;
            if (actividad != null)
            {
                actividad.SetActionBarTitle(Resource.String.botonPremia);
            }
        }

        private async void ConsultarProgreso()
        {
            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            string titulo = actividad.Resources.GetString(Resource.String.botonPremia);

            try
            {
                actividad.SetProgressVisibility(ViewStates.Visible);

                DtoRespuestaPremia progreso = await AdministradorPremia.Instance.ObtenerProgreso(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente);
                if (progreso == null)
                {
                    // The message may be empty; the handler chooses its own text from
                    // UltimoMensajeError anyway.
                    throw new Exception(AdministradorPremia.UltimoMensajeError);
                }

                mes.Text = progreso.month;
                // Amounts become invariant-culture text, with a dot as the decimal separator,
                // before FormatoDePrecio formats them.
                meta.Text = UtileriasDeTexto.FormatoDePrecio(progreso.goal.ToString(CultureInfo.InvariantCulture));
                acumulado.Text = UtileriasDeTexto.FormatoDePrecio(progreso.earned.ToString(CultureInfo.InvariantCulture));
                faltante.Text = UtileriasDeTexto.FormatoDePrecio(progreso.missing.ToString(CultureInfo.InvariantCulture));
                actualizacion.Text = progreso.update_date;
                // Percent is clamped to 0..100 and then rounded. For example, 104.6 gives a full
                // bar, -3 gives an empty one, and 62.5 becomes 62 under Math.Round's default
                // round-half-to-even.
                avance.Progress = (int)Math.Round(Math.Min(100, Math.Max(0, progreso.percent)));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentPremia -> ConsultarProgreso: " + ex.Message);
                // Any failure where the manager left no message, including an unexpected
                // exception, shows the generic connection error.
                string mensaje = string.IsNullOrEmpty(AdministradorPremia.UltimoMensajeError)
                    ? actividad.Resources.GetString(Resource.String.dialog_error_conection)
                    : AdministradorPremia.UltimoMensajeError;
                actividad.MostrarDialogoSoloAceptar(titulo, mensaje, (a, b) => actividad.MostrarBanners());
            }
            finally
            {
                // Hides the indicator whether the data loaded or the dialog was shown.
                actividad.SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
