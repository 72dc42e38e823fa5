/*
 * Shows the balance documents for a single status as a list grouped under header rows.
 * OnCreateView inflates the layout, shows the activity's progress indicator and starts
 * ConsultarPedidos, which requests the balances from AdministradorConsultaPedidos and passes them
 * to obtenerEncabezados and dtoSaldosAModelo to build header and detail items. A continuation then
 * works on the UI thread. It either installs an AdapterRecyclerSaldos with a vertical layout or
 * shows the empty view, and it hides the progress indicator in both cases. The status code is kept
 * in a field, saved into the instance state bundle and used to choose the action bar title in
 * OnResume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Android.Views;
using Android.Util;
using CyvoMex.Widget.RecyclerView.Extensions;
using Android.Graphics;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    public class FragmentConsultaSaldoDetalle : AndroidX.Fragment.App.Fragment, IFilterable
    {
        public const string TAG = "FragmentConsultasDetallePedidos";

        /// <summary>
        /// Status code; D, A, N and PROMO each select a title in OnResume, and the same value is
        /// sent to the balance query and to the adapter.
        /// </summary>
        private string _estatus;

        private AdapterRecyclerSaldos _adapter;

        TextView _emptyView;
        AndroidX.RecyclerView.Widget.RecyclerView _listView;

        List<ItemProductoSaldos> _saldos;

        /// <summary>
        /// Used when the fragment is created in code for a known status.
        /// </summary>
        public FragmentConsultaSaldoDetalle(string estatus)
        {
            _estatus = estatus;

        }

        /// <summary>
        /// Used when the system recreates the fragment; _estatus is then restored from the saved
        /// bundle in OnCreate.
        /// </summary>
        public FragmentConsultaSaldoDetalle()
        { 
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;

            if (savedState != null)
            {
                _estatus = savedState.GetString("estatus");
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saves the status under the same "estatus" key that OnCreate and OnCreateView read
            // back.
            outState.PutString("estatus", _estatus);
        }

        public override void OnResume()
        {
            base.OnResume();
            BaseDrawerActivity child = this.Activity as BaseDrawerActivity;
            if (child != null)
            {
                // Any other status, including null, leaves the current title unchanged.
                switch (_estatus)
                {
                    case "D":
                        child.SetActionBarTitle(Resource.String.menu_saldos_disponibles);
                        break;
                    case "A":
                        child.SetActionBarTitle(Resource.String.menu_saldos_aplicados);
                        break;
                    case "N":
                        child.SetActionBarTitle(Resource.String.menu_saldos_cancelados);
                        break;
                    case "PROMO":
                        child.SetActionBarTitle(Resource.String.menu_saldos_promos);
                        break;
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_my_order_reports, null);

            if (savedInstanceState != null)
            {
                _estatus = savedInstanceState.GetString("estatus");
            }

            ((CatalogoActivity)(ZalvazoApp.ActividadActual)).SetProgressVisibility(ViewStates.Visible);

            _saldos = new List<ItemProductoSaldos>();
            _listView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerView_my_order_reports);
            // These views must be found before ConsultarPedidos is called, because its offline
            // branch sets the empty view's visibility synchronously, before the method first
            // awaits.
            _emptyView = view.FindViewById<TextView>(Resource.Id.empty_view);

            // ContinueWith does not resume on the UI thread, so every view change inside it goes
            // through RunOnUiThread. The view itself is returned at once, before the data arrives.
            ConsultarPedidos().ContinueWith(x =>
            {
                List<ItemProductoSaldos> list = x.Result;

                // A null result covers three cases: no connection, an error already shown in a
                // dialog, and an empty response. All three end with the empty view.
                if (list != null && list.Count > 0)
                {
                    _adapter = new AdapterRecyclerSaldos(list, ZalvazoApp.ActividadActual, _estatus);
                    // The layout manager is created off the UI thread, but it is only attached
                    // inside RunOnUiThread.
                    AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ZalvazoApp.ActividadActual, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);
                    ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                    {
                        _listView.SetLayoutManager(layoutManager);
                        _listView.SetAdapter(_adapter);
                        ((CatalogoActivity)(ZalvazoApp.ActividadActual)).SetProgressVisibility(ViewStates.Gone);
                    });
                }
                else
                {
                    ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                    {
                        _emptyView.Visibility = ViewStates.Visible;
                        ((CatalogoActivity)(ZalvazoApp.ActividadActual)).SetProgressVisibility(ViewStates.Gone);
                    });
                }


            });

            return view;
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

            return false;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Returns the grouped items or null. With no connection it shows a dialog and returns
        /// before any request is made. A null response with a stored error message is thrown as
        /// ExcepcionLocal, so its text appears in a dialog. Any other exception is logged and
        /// replaced by a generic connection message.
        /// </summary>
        private async Task<List<ItemProductoSaldos>> ConsultarPedidos()
        {

            NorvaTor.Core.Negocio.AdministradorConsultaPedidos cliente =
                NorvaTor.Core.Negocio.AdministradorConsultaPedidos.Instance;

            if (ValidateConexionInternet.internet == false)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblAdvert);
                string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alert_dialog_internet);

                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .MostrarDialogoSoloAceptar(titulo, msg, null);

                _emptyView.Visibility = ViewStates.Visible;

                return null;
            }

            try
            {
                SaldoRespuestaDto respuesta = await cliente.ConsultarSaldos(90, _estatus);

                if (respuesta != null)
                {
                    var saldosLista = obtenerEncabezados(respuesta?.Saldos);

                    // obtenerEncabezados returns null for a null or empty list, so an empty
                    // response falls through to the final return null.
                    if (saldosLista != null)
                    {
                        return saldosLista;
                    }

                }
                else if (respuesta == null && !String.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
                {
                    // Thrown inside the try so that the ExcepcionLocal handler below shows the
                    // stored message. A null response with no stored message just returns null.
                    throw new NorvaTor.Core.ExcepcionLocal(NorvaTor.Core.Negocio.AdministradorConsultaPedidos.UltimoMensajeError);
                }
            }
            catch (NorvaTor.Core.ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblAdvert);

                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .MostrarDialogoSoloAceptar(titulo, ex.Message, null);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en FragmentComprasGráfico -> ConsultarCompras: " + ex.Message);

                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblAdvert);
                string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialog_error_conection);

                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .MostrarDialogoSoloAceptar(titulo, msg, null);
            }

            return null;
        }

        /// <summary>
        /// Builds the flat display list. For each distinct Folio, in the order it first appears, it
        /// adds one header built from that first record, followed by every record that shares both
        /// the folio and that first record's date. For example, records F1, F1, F2 in that order
        /// give header F1, two F1 rows, header F2 and one F2 row. A null or empty input, or any
        /// exception, returns null.
        /// </summary>
        private List<ItemProductoSaldos> obtenerEncabezados(List<NorvaTor.Core.Negocio.SaldoDto> saldos)
        {
            try
            {
                if (saldos != null && saldos.Count > 0)
                {
                    // DistinctBy keeps the first record for each folio, so the header takes that
                    // record's date and fields.
                    var saldosDistinct = saldos.DistinctBy(x => x.Folio);

                    List<ItemProductoSaldos> saldosLista = new List<ItemProductoSaldos>();

                    foreach (SaldoDto itemSaldo in saldosDistinct)
                    {
                        ItemProductoSaldos item = new ItemProductoSaldos();
                        item = dtoSaldosAModelo(itemSaldo, true);

                        saldosLista.Add(item);

                        // The header record also matches this filter, so it appears again as the
                        // first detail row under its own header.
                        List<SaldoDto> saldosList = saldos.Where(x => x.Fecha == itemSaldo.Fecha && x.Folio == itemSaldo.Folio).ToList();


                        foreach (SaldoDto itm in saldosList)
                        {
                            ItemProductoSaldos itemSaldoA = new ItemProductoSaldos();
                            itemSaldoA = dtoSaldosAModelo(itm, false);

                            saldosLista.Add(itemSaldoA);
                        }
                    }

                    return saldosLista;
                }
            }
            catch (System.Exception ex)
            {

                Console.WriteLine("Error en Consulta -> obtenerEncabezados: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Copies the DTO fields into a display item and sets Encabezado, which the adapter maps to
        /// the header or detail view type; it returns null if the copy throws.
        /// </summary>
        private ItemProductoSaldos dtoSaldosAModelo(SaldoDto saldo, bool encabezado)
        {
            try
            {
                ItemProductoSaldos itemSaldos = new ItemProductoSaldos();
                itemSaldos.ClaveDescuento = saldo.ClaveDescuento;
                itemSaldos.Documento = saldo.Documento;
                itemSaldos.Encabezado = encabezado;
                itemSaldos.Estatus = saldo.Estatus;
                itemSaldos.Fecha = saldo.Fecha;
                itemSaldos.Folio = saldo.Folio;
                itemSaldos.Importe = saldo.Importe;
                itemSaldos.SoloOferta = saldo.SoloOferta;

                return itemSaldos;
            }
            catch (System.Exception ex)
            {

                Console.WriteLine("Error en Consulta -> dtoSaldosAModelo: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Formats a date as the day number, the month name upper-cased using
        /// ViewsUtils.CultureInfo, a comma and the year.
        /// </summary>
        protected string ParseDate(DateTime date)
        {
            var month = date.ToString("MMMM", ViewsUtils.CultureInfo).ToUpper();
            return string.Format("{0} {1}, {2}", date.Day, month, date.Year);
        }


        // Propiedades requeridas por la interface IFilterable
        private Filter _filter;
        /// <summary>
        /// Filter required by IFilterable; it returns whatever was last assigned and is null until
        /// something is set.
        /// </summary>
        public Filter Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
    }
}
