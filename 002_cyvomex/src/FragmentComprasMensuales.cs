/*
 * Loads monthly purchase statistics when the view is created and shows them in a vertical
 * RecyclerView. OnCreateView shows the host activity's progress indicator, starts
 * ConsultarCompras, and in the continuation hides the indicator and, for a non-null list, builds
 * the adapter and binds it on the UI thread. ConsultarCompras checks connectivity, then queries
 * the shared AdministradorConsultaPedidos instance; its handled failures become dialogs on the
 * current activity and a null result, which leaves the list unbound. The return button starts
 * hidden, can be shown through CambiarVisibilidadBotonDevolucion, and opens a reason dialog as a
 * child fragment.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio.Entidades;
using AndroidX.RecyclerView.Widget;
using CyvoMex.Seguimiento.Compras.Adaptadores;
using System.Linq;

namespace CyvoMex
{
    public class FragmentComprasMensuales : Fragment, IFilterable
    {
        public const string TAG = "FragmentComprasMensuales";

        RecyclerView _listView;
        AdapterRecyclerComprasMensuales _adapter;
        RecyclerView _listViewDetails;
        AdapterRecyclerComprasMensualesDetalles _adapterDetails;
        Button btnDevolver;

        public Filter Filter { get; set; }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);

            // Needed so that Android calls OnCreateOptionsMenu and the other menu callbacks for
            // this fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent, so the root's layout parameters are not resolved against
            // the container.
            View view = inflater.Inflate(Resource.Layout.fragment_compras_mensuales, null);
            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);

            _listView = view.FindViewById<RecyclerView>(Resource.Id.listaComprasMensuales);
            btnDevolver = view.FindViewById<Button>(Resource.Id.btnDevolver);
            btnDevolver.Click += clickDevolver;
            // Hidden until CambiarVisibilidadBotonDevolucion(true) is called.
            btnDevolver.Visibility = ViewStates.Gone;

            // ContinueWith gives no guarantee of running on the UI thread, which is why the
            // adapter binding below is posted through RunOnUiThread.
            ConsultarCompras().ContinueWith(x =>
            {
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                // ConsultarCompras catches its exceptions inside its try block and returns null
                // for them and for the no-connection case, so null here means nothing to show.
                var compra = x.Result;
                if (compra != null)
                {
                    // The adapter is built on the continuation's thread and only attached to the
                    // RecyclerView once on the UI thread.
                    _adapter = new AdapterRecyclerComprasMensuales(compra);
                    ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                    {
                        try
                        {
                            LinearLayoutManager linearLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                            _listView.SetLayoutManager(linearLayoutManager);
                            _listView.SetAdapter(_adapter);
                        }
                        catch (Exception ex)
                        {
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                            // A binding failure is only logged; the list stays empty and no dialog
                            // is shown.
                            Console.WriteLine("Error en FragmentComprasMensuales -> OnCreateView: " + ex.Message);
                        }
                    });
                }
            });
            return view;
        }

        void clickDevolver(Object o, EventArgs e)
        {
            LayoutDialogoMotivoDevolucion layoutDialogoMotivoDevolucion = new LayoutDialogoMotivoDevolucion();
            // A new dialog is created on every click and hosted by this fragment's
            // ChildFragmentManager under the tag "Motivos".
            layoutDialogoMotivoDevolucion.Show(ChildFragmentManager, "Motivos");
            layoutDialogoMotivoDevolucion.Cancelable = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            Android.Util.Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            base.OnOptionsItemSelected(item);
            // Returning false leaves every menu item unconsumed, so normal menu processing carries
            // on to other handlers.
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The title is only set when the current activity is a BaseDrawerActivity; otherwise
            // the action bar is left as it is.
            if (ZalvazoApp.ActividadActual is BaseDrawerActivity activity)
            {
                activity.SetActionBarTitle(CyvoMex.Resource.String.about_mi_cuenta);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Returns the statistics list on success and null in every other case: no connection, a
        /// null response, or a caught exception, each of which informs the user by toast or dialog
        /// except a null response with no stored error message.
        /// </summary>
        private async Task<List<EstadisticaMensualDto>> ConsultarCompras()
        {
            // Without connection a short toast is shown and no request is made.
            if (!ValidateConexionInternet.internet)
            {
                Toast.MakeText(ZalvazoApp.ActividadActual, this.Resources.GetString(Resource.String.app_sin_internet), ToastLength.Short).Show();
                return null;
            }
            try
            {
                var data = AdministradorConsultaPedidos.Instance;
                var estadisticaMensual = await data.ConsultarEstadisticaMensual();

                var resultado = estadisticaMensual;
                if (resultado != null)
                {
                    resultado.EstadisticaMensual = resultado.EstadisticaMensual;
                    return resultado.EstadisticaMensual;
                }

                // Turning the stored error text into an ExcepcionLocal routes it to the first
                // catch, which shows it verbatim; an empty message falls through to a silent null.
                if (resultado == null)
                {
                    if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
                        throw new ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
                }

            }
            catch (ExcepcionLocal ex)
            {
                // Server-side messages are shown as-is under the purchases title.
                string cabecera = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.compras_title);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(cabecera, ex.Message, null);
            }

            catch (Exception ex)
            {
                // Any other failure shows a generic try-later message instead of the exception
                // text.
                Console.WriteLine("Error en FragmentComprasGráfico -> ConsultarCompras: " + ex.Message);
                string cabecera = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.compras_title);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialogo_error_intentar_mas_tarde);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(cabecera, mensaje, null);
            }
            return null;
        }

        /// <summary>
        /// Fetches sales from the first day of the month four months back up to today, newest
        /// first, with the same null and dialog rules as ConsultarCompras.
        /// </summary>
        private async Task<List<VentasPorPeriodoDto>> ConsultarDetallesCompras()
        {
            if (!ValidateConexionInternet.internet)
            {
                Toast.MakeText(ZalvazoApp.ActividadActual, this.Resources.GetString(Resource.String.app_sin_internet), ToastLength.Short).Show();
                return null;
            }
            try
            {
                var data = AdministradorConsultaPedidos.Instance;
                DateTime hoy = DateTime.Now;
                DateTime hace4meses = DateTime.Now;
                // AddMonths handles the year boundary: run in month 7 this gives month 3, and run
                // in month 2 it gives month 10 of the previous year.
                var hace5meses = hace4meses.AddMonths(-4);
                // Day is forced to 1, so the range always starts on a month's first day.
                hace4meses = new DateTime(hace5meses.Year, hace5meses.Month, 1);
                AdministradorUsuarios _administrador_usuarios = AdministradorUsuarios.Instance;
                // Dates are sent as year-month-day without zero padding, so month 3 day 1 becomes
                // "-3-1", not "-03-01".
                var ventasPorPeriodo = await data.ConsultarVentasPorPeriodo(hace4meses.Year.ToString() + "-" + hace4meses.Month.ToString() + "-" + hace4meses.Day.ToString(), hoy.Year.ToString() + "-" + hoy.Month.ToString() + "-" + hoy.Day.ToString());
                var resultado = ventasPorPeriodo;
                if (resultado != null)
                {
                    // Sorted by FechaVenta descending so the most recent sale comes first.
                    return resultado.Ventas.OrderByDescending(x => x.FechaVenta).ToList();
                }

                if (resultado == null)
                {
                    if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
                        throw new ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
                }

            }
            catch (ExcepcionLocal ex)
            {
                string cabecera = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.compras_title);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(cabecera, ex.Message, null);
            }

            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentComprasGráfico -> ConsultarCompras: " + ex.Message);
                string cabecera = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.compras_title);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialogo_error_intentar_mas_tarde);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(cabecera, mensaje, null);
            }
            return null;
        }

        /// <summary>
        /// Only valid after OnCreateView, since btnDevolver is assigned there and is null before
        /// it.
        /// </summary>
        public void CambiarVisibilidadBotonDevolucion(bool visibilidad)
        {
            btnDevolver.Visibility = visibilidad ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
