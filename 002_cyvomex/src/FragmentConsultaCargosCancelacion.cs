/*
 * Lists the client's order-cancellation charges. OnCreateView sets up the RecyclerView and the
 * empty-list label, then starts ConsultarCargos, which checks connectivity, fetches the charges
 * through AdministradorConsultaPedidos and binds them with the nested adapter. That adapter's view
 * holder maps each charge onto eight text fields. Errors end in an accept-only dialog on the
 * hosting CatalogoActivity, and OnResume sets the action bar title when the host is a
 * BaseDrawerActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex
{
    /// <summary>
    /// Consulta de cargos por cancelacion de pedidos del cliente.
    /// </summary>
    public class FragmentConsultaCargosCancelacion : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentConsultaCargosCancelacion";

        private View rootView;
        private RecyclerView listaCargos;
        private TextView sinCargos;
        private AdministradorConsultaPedidos client;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            rootView = inflater.Inflate(Resource.Layout.FragmentListaCargo, null);
            client = AdministradorConsultaPedidos.Instance;

            listaCargos = rootView.FindViewById<RecyclerView>(Resource.Id.cargosServicio);
            listaCargos.SetLayoutManager(new LinearLayoutManager(Activity));
            sinCargos = rootView.FindViewById<TextView>(Resource.Id.textVacia);
            // Hidden until a response arrives, so the no-charges text never shows while loading or
            // after an error.
            sinCargos.Visibility = ViewStates.Gone;

            ConsultarCargos();

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Runs on every resume; a host that is not a BaseDrawerActivity keeps its own title.
            BaseDrawerActivity child = this.Activity as BaseDrawerActivity;
            if (child != null)
            {
                child.SetActionBarTitle(Resource.String.title_cargos_cancelacion);
            }
        }

        private async void ConsultarCargos()
        {
            // Falls back to ZalvazoApp.ActividadActual when Activity is null; the dialogs and the
            // progress indicator go through it as a CatalogoActivity.
            FragmentActivity mContext = this.Activity ?? ZalvazoApp.ActividadActual;
            var actividad = mContext as CatalogoActivity;

            // With no connection, no request is made. The dialog's retry shows progress for 1.5
            // seconds, then calls ConsultarCargos again, which repeats the check. Cancel runs an
            // empty handler.
            if (ValidateConexionInternet.internet == false)
            {
                EventHandler<Android.Content.DialogClickEventArgs> reintentar = async (sender, e) =>
                {
                    actividad.SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    actividad.SetProgressVisibility(ViewStates.Gone);
                    ConsultarCargos();
                };
                EventHandler<Android.Content.DialogClickEventArgs> cancelar = (sender, e) => { };
                actividad.MostrarDialogoSinInternetConfirmar(reintentar, cancelar, "Internet");
                return;
            }

            try
            {
                actividad.SetProgressVisibility(ViewStates.Visible);

                CargosCancelacionRespuestaDto respuesta = await client.ConsultarCargosCancelacion();

                // There are three outcomes. A response binds the list, which may be empty. A null
                // response with UltimoMensajeError set becomes an ExcepcionLocal carrying that
                // message. A null response without it becomes a generic exception.
                if (respuesta != null)
                {
                    var cargos = respuesta.CargosCancelacion ?? new List<CargoServicioCancelacionDto>();
                    listaCargos.SetAdapter(new AdapterCargosCancelacion(cargos));
                    // A null or empty charge list still installs an adapter with zero rows and
                    // shows the empty label.
                    sinCargos.Visibility = cargos.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
                {
                    throw new NorvaTor.Core.ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
                }
                else
                {
                    throw new Exception("Respuesta del servicio no válida");
                }
            }
            catch (NorvaTor.Core.ExcepcionLocal ex)
            {
                string titulo = mContext.Resources.GetString(Resource.String.lblAdvert);
                actividad.MostrarDialogoSoloAceptar(titulo, ex.Message, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConsultaCargosCancelacion -> ConsultarCargos: " + ex.Message);
                string titulo = mContext.Resources.GetString(Resource.String.lblAdvert);
                string msg = mContext.Resources.GetString(Resource.String.dialog_error_conection);
                actividad.MostrarDialogoSoloAceptar(titulo, msg, null);
            }
            finally
            {
                // Also runs after either catch, so progress is hidden whatever the outcome; the
                // no-internet branch returns before the try and never shows progress here.
                actividad.SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Binds each CargoServicioCancelacionDto by position. The list is fixed at construction,
        /// so each new query creates a new adapter instead of updating this one.
        /// </summary>
        private class AdapterCargosCancelacion : RecyclerView.Adapter
        {
            private readonly List<CargoServicioCancelacionDto> cargos;

            public AdapterCargosCancelacion(List<CargoServicioCancelacionDto> cargos)
            {
                this.cargos = cargos;
            }

            public override int ItemCount => cargos.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View vista = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemListaCargo, parent, false);
                return new CargoViewHolder(vista);
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var vh = holder as CargoViewHolder;
                var cargo = cargos[position];
                vh.Orden.Text = cargo.NumeroOrden.ToString();
                // Both dates and the amount go through UtileriasDeTexto to get the app's standard
                // date and price formats; the amount is first converted to its default string
                // form.
                vh.FechaSolicitud.Text = UtileriasDeTexto.FormatoFechaEstandar(cargo.FechaSolicitud);
                vh.FechaCancelacion.Text = UtileriasDeTexto.FormatoFechaEstandar(cargo.FechaCancelacion);
                vh.Codigo.Text = cargo.Code;
                vh.Producto.Text = cargo.Producto;
                vh.Talla.Text = cargo.Talla;
                vh.Cantidad.Text = cargo.Unidades.ToString();
                vh.Importe.Text = UtileriasDeTexto.FormatoDePrecio(cargo.Importe.ToString());
            }
        }

        /// <summary>
        /// Looks up the eight row TextViews once per inflated row, so binding only has to assign
        /// text.
        /// </summary>
        private class CargoViewHolder : RecyclerView.ViewHolder
        {
            public TextView Orden { get; }
            public TextView FechaSolicitud { get; }
            public TextView FechaCancelacion { get; }
            public TextView Codigo { get; }
            public TextView Producto { get; }
            public TextView Talla { get; }
            public TextView Cantidad { get; }
            public TextView Importe { get; }

            public CargoViewHolder(View vista) : base(vista)
            {
                Orden = vista.FindViewById<TextView>(Resource.Id.num_orden);
                FechaSolicitud = vista.FindViewById<TextView>(Resource.Id.fecha_solicitud);
                FechaCancelacion = vista.FindViewById<TextView>(Resource.Id.fecha_cancelado);
                Codigo = vista.FindViewById<TextView>(Resource.Id.lblCode);
                Producto = vista.FindViewById<TextView>(Resource.Id.lblProducto);
                Talla = vista.FindViewById<TextView>(Resource.Id.lblTalla);
                Cantidad = vista.FindViewById<TextView>(Resource.Id.lblCantidad);
                Importe = vista.FindViewById<TextView>(Resource.Id.lblImporte);
            }
        }
    }
}
