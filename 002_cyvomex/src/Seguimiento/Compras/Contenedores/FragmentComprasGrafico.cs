/*
 * Draws the client's net purchases per month as a list of horizontal bars. On view creation it
 * asks AdministradorConsultaPedidos for the monthly statistics while the progress indicator is
 * shown. A missing response or list becomes an exception that a single warning dialog handles.
 * AdapterGrafica finds the largest net amount once, and each bar is that month's net amount as a
 * percentage of it, so the top month fills its bar whenever that maximum is positive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex.Seguimiento.Compras.Contenedores
{
    /// <summary>
    /// Grafica de compras netas por mes: una barra por mes proporcional al mes con mas compras.
    /// </summary>
    public class FragmentComprasGrafico : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentComprasGrafico";

        private RecyclerView grafica;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View vista = inflater.Inflate(Resource.Layout.FragmentComprasGrafico, null);
            grafica = vista.FindViewById<RecyclerView>(Resource.Id.grafico_compras);
            grafica.SetLayoutManager(new LinearLayoutManager(Activity));

            // The load is async void: the view is returned first, and the adapter is attached when
            // the answer arrives.
            ConsultarCompras();

            return vista;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reads ZalvazoApp.ActividadActual, not the fragment's Activity, to find the drawer
            // activity for the title.
            if (ZalvazoApp.ActividadActual is BaseDrawerActivity actividad)
            {
                actividad.SetActionBarTitle(Resource.String.about_mi_cuenta);
            }
        }

        private async void ConsultarCompras()
        {
            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            try
            {
                actividad.SetProgressVisibility(ViewStates.Visible);

                var respuesta = await AdministradorConsultaPedidos.Instance.ConsultarEstadisticaMensual();
                // A null response and a null EstadisticaMensual both count as failure. An empty
                // list is accepted and simply draws no bars.
                if (respuesta?.EstadisticaMensual == null)
                {
                    throw new Exception(AdministradorConsultaPedidos.UltimoMensajeError);
                }
                grafica.SetAdapter(new AdapterGrafica(respuesta.EstadisticaMensual));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentComprasGrafico -> ConsultarCompras: " + ex.Message);
                string titulo = actividad.Resources.GetString(Resource.String.lblAdvert);
                // Falls back to the generic connection error when the manager left no message.
                string mensaje = string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError)
                    ? actividad.Resources.GetString(Resource.String.dialog_error_conection)
                    : AdministradorConsultaPedidos.UltimoMensajeError;
                actividad.MostrarDialogoSoloAceptar(titulo, mensaje, null);
            }
            finally
            {
                actividad.SetProgressVisibility(ViewStates.Gone);
            }
        }

        private class AdapterGrafica : RecyclerView.Adapter
        {
            private readonly List<EstadisticaMensualDto> meses;
            private readonly decimal maximo;

            public AdapterGrafica(List<EstadisticaMensualDto> meses)
            {
                this.meses = meses;
                // The maximum is computed once per adapter. An empty list gives 0 rather than
                // calling Max on an empty sequence, which would throw.
                maximo = meses.Count == 0 ? 0 : meses.Max(x => x.ComprasNetas);
            }

            public override int ItemCount => meses.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View vista = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_lista_compra_grafico, parent, false);
                return new BarraViewHolder(vista);
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var vh = holder as BarraViewHolder;
                var mes = meses[position];
                // Abbreviated month names; values outside 1..12 show as the number, since
                // GetAbbreviatedMonthName rejects them.
                string nombreMes = mes.Mes >= 1 && mes.Mes <= 12 ? ViewsUtils.CultureInfo.DateTimeFormat.GetAbbreviatedMonthName(mes.Mes) : mes.Mes.ToString();
                vh.Mes.Text = (nombreMes + " " + mes.Anio).ToUpper();
                vh.Monto.Text = UtileriasDeTexto.FormatoDePrecio(mes.ComprasNetas.ToString(CultureInfo.InvariantCulture));
                vh.Barra.Max = 100;
                // Bar length is net × 100 / maximum, rounded. With a maximum of 8,000, a month of
                // 2,000 gets 25 and one of 5,300 gets 66 (66.25 rounded). Negative months draw
                // empty, and a maximum of 0 or less draws every bar empty without dividing by it.
                vh.Barra.Progress = maximo <= 0 ? 0 : (int)Math.Round(Math.Max(0, mes.ComprasNetas) * 100 / maximo);
            }
        }

        /// <summary>
        /// Holder for one bar row; the amount goes into the view with id neto.
        /// </summary>
        private class BarraViewHolder : RecyclerView.ViewHolder
        {
            public TextView Mes { get; }
            public TextView Monto { get; }
            public ProgressBar Barra { get; }

            public BarraViewHolder(View vista) : base(vista)
            {
                Mes = vista.FindViewById<TextView>(Resource.Id.mes);
                Monto = vista.FindViewById<TextView>(Resource.Id.neto);
                Barra = vista.FindViewById<ProgressBar>(Resource.Id.progress_horizontal);
            }
        }
    }
}
