/*
 * Lets the signed-in customer pick a delivery method (branch, home, "Ocurre" or pick up) in a
 * dialog with two panels, then saves that choice as the customer's configuration on the server.
 * OnCreateView inflates the layout, wires the buttons and fills the branch list from the user's
 * business units, leaving out the two call-center units. Each method button records its choice in
 * TipoEntrega and in AppPreferences, then swaps from the selection panel to the confirmation
 * panel. Confirming calls RegistrarConfiguracion, which builds the parameters for the chosen
 * method, registers or updates the configuration, runs LoginUDNs for the chosen unit and closes
 * the dialog when the save succeeds.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Android.Util;
using Android.Preferences;
using System.Collections.Generic;
using CyvoMex.Adaptadores;
using System.Linq;
using Android.Content;
using Plugin.Permissions.Abstractions;

namespace CyvoMex.Inicio.Acceso.Contenedores
{
    /// <summary>
    /// Dialog fragment with a selection panel and a confirmation panel; the fields below hold the
    /// chosen method and branch between clicks until the user confirms.
    /// </summary>
    public class FragmentSelectMetodoEntrega : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Delivery methods offered; each handler stores a matching number in AppPreferences and
        /// TipoEnvioId: Domicilio 1, Sucursal 2, Ocurre 3, PickUp 4.
        /// </summary>
        public enum TipoMetodoEntrega
        {
            Sucursal,
            Domicilio,
            Ocurre,
            PickUp
        }

        public View Vista;
        LinearLayout LinearSeleccion, LinearConfirmacion;
        Button BtnEnvioSucursal;
        Button BtnEnvioDomicilio;
        Button BtnEnvioOcurre;
        Button BtnConfirmar;
        Button BtnCancelar;
        Button BtnMetodoPickUp;

        TextView TxtMetodoEntrega;
        TextView TxtDireccionEntrega;

        Usuario Usuario;
        ListView listViewUdns;
        /// <summary>
        /// Branch the user last tapped in listViewUdns; it stays null until a tap, and the Sucursal
        /// save needs it.
        /// </summary>
        ClaveClientePorUDNDto _currentUDN;
        /// <summary>
        /// Method picked by the last method button; RegistrarConfiguracion branches on it, and any
        /// value other than the first three is treated as PickUp.
        /// </summary>
        TipoMetodoEntrega TipoEntrega;
        CatalogoActivity catalogoActivity;
        Activity Actividad;

        /// <summary>
        /// User's business units without the national and international call-center units; the
        /// adapter shows these and the item click resets their Seleccionado flags.
        /// </summary>
        List<ClaveClientePorUDNDto> listaUdnCliente;

        DialogSelectUDN.AdapterListUdn _adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null root because the dialog window hosts the view.
            Vista = inflater.Inflate(Resource.Layout.SelectTipoEntrega, null);

            // Title removed and both cancel routes turned off, so back and outside touches do
            // nothing; the Dismiss call after a successful save in RegistrarConfiguracion closes
            // it.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.SetCancelable(false);

            // Falls back to the app's current activity when the fragment is not attached; the cast
            // to CatalogoActivity supplies the progress indicator, label and dialogs used when
            // saving.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;

            LinearSeleccion = Vista.FindViewById<LinearLayout>(Resource.Id.LinearSeleccion);
            LinearConfirmacion = Vista.FindViewById<LinearLayout>(Resource.Id.LinearConfirmacion);
            BtnEnvioSucursal = Vista.FindViewById<Button>(Resource.Id.BtnEnvioSucursal);
            BtnEnvioDomicilio = Vista.FindViewById<Button>(Resource.Id.BtnEnvioDomicilio);
            BtnEnvioOcurre = Vista.FindViewById<Button>(Resource.Id.BtnEnvioOcurre);
            BtnConfirmar = Vista.FindViewById<Button>(Resource.Id.BtnConfirmar);
            BtnCancelar = Vista.FindViewById<Button>(Resource.Id.BtnCancelar);
            BtnMetodoPickUp = Vista.FindViewById<Button>(Resource.Id.BtnMetodoPickUp);
            TxtDireccionEntrega = Vista.FindViewById<TextView>(Resource.Id.TxtDireccionEntrega);
            TxtMetodoEntrega = Vista.FindViewById<TextView>(Resource.Id.TxtMetodoEntrega);
            listViewUdns = Vista.FindViewById<ListView>(Resource.Id.listViewUdns);

            BtnEnvioSucursal.Click += BtnEnvioSucursal_Click;
            BtnEnvioDomicilio.Click += BtnEnvioDomicilio_Click;
            BtnEnvioOcurre.Click += BtnEnvioOcurre_Click;
            BtnConfirmar.Click += BtnConfirmar_Click;
            BtnCancelar.Click += BtnCancelar_Click;
            BtnMetodoPickUp.Click += BtnMetodoPickUp_Click;

            Usuario = AdministradorUsuarios.Instance.UsuarioActual;
            
            var listaUdns = Usuario.ListaUdns;
            
            // Drops the units whose UDN equals either call-center parameter, since those units are
            // sent directly for home delivery and pick up rather than offered as branches.
            listaUdnCliente = Usuario.ListaUdns.Where(x => x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") && x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")).ToList(); ;

            // The branch option is made visible only when at least one customer branch remains to
            // choose from.
            if (listaUdnCliente != null && listaUdnCliente.Count > 0)
            {
                _adapter = new DialogSelectUDN.AdapterListUdn(Activity, listaUdnCliente);
                listViewUdns.Adapter = _adapter;
                BtnEnvioSucursal.Visibility = ViewStates.Visible;
            }

            // The Ocurre option stays available only when the current numeric country is 2.
            if (AdministradorComun.Instance.PaisActualNumerico != 2) BtnEnvioOcurre.Visibility = ViewStates.Gone;

            listViewUdns.ItemClick += ListViewUdns_ItemClick;
            
            return Vista;
        }

        /// <summary>
        /// Handles a tap on a branch row: stores coordinates, then marks exactly one branch as
        /// selected.
        /// </summary>
        private void ListViewUdns_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Copies the adapter's current latitud and longitud into default shared
                // preferences under the two keys below; Apply writes them in the background.
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
                ISharedPreferencesEditor editor = prefs.Edit();

                //Obtenemos la latitud y la longitud de la sucursal
                string latitud = _adapter.latitud;
                string longitud = _adapter.longitud;

                //Guardamos la latitud y la longitud en las preferencias
                editor.PutString("latitudSucursalCliente", latitud);
                editor.PutString("longitudSucursalCliente", longitud);
                editor.Apply();

                // Clears every flag before setting the tapped one, so only one branch shows as
                // selected; NotifyDataSetChanged redraws the rows with the new flags.
                listaUdnCliente.ForEach(y => y.Seleccionado = false);
                _currentUDN = _adapter[e.Position];
                _currentUDN.Seleccionado = true;

                _adapter.NotifyDataSetChanged();

            }
            catch (Exception er) { System.Console.WriteLine("Error en FragmentSelectMetodoEntrega -> ListViewUdns_ItemClick: " + er.Message); }
        }

        /// <summary>
        /// Returns to the selection panel; TipoEntrega and the stored preference keep their values
        /// until another method button overwrites them.
        /// </summary>
        void BtnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                LinearSeleccion.Visibility = ViewStates.Visible;
                LinearConfirmacion.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                Log.Error(@"NorvaTor", $"Error en Regresar Seleccion: {ex.Message}");
            }
        }

        /// <summary>
        /// Event handlers must return void; RegistrarConfiguracion catches its own exceptions, so
        /// none escape this handler.
        /// </summary>
        async void BtnConfirmar_Click(object sender, EventArgs e)
        {
            await RegistrarConfiguracion();
        }

        void BtnEnvioOcurre_Click(object sender, EventArgs e)
        {
            try
            {
                TipoEntrega = TipoMetodoEntrega.Ocurre;

                LinearSeleccion.Visibility = ViewStates.Gone;
                LinearConfirmacion.Visibility = ViewStates.Visible;
                // Stores 3 as the preferred method right away, before the user confirms.
                AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
                preferencias.TipoMetodoEntrega = 3;
                TxtDireccionEntrega.Visibility = ViewStates.Visible;
                TxtMetodoEntrega.Text = Resources.GetString(Resource.String.txt_envio_ocurre);
                // Carrier label shown to the user: "UPS" when the numeric country is 2, otherwise
                // "Estafeta".
                TxtDireccionEntrega.Text = AdministradorComun.Instance.PaisActualNumerico == 2 ? "UPS" : "Estafeta";
            }
            catch (Exception ex)
            {
                Log.Error(@"NorvaTor", $"Error en EnvioOcurre: {ex.Message}");
            }
        }

        void BtnMetodoPickUp_Click(object sender, EventArgs e)
        {
            try
            {
                TipoEntrega = TipoMetodoEntrega.PickUp;
                LinearSeleccion.Visibility = ViewStates.Gone;
                LinearConfirmacion.Visibility = ViewStates.Visible;
                AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
                // Stores 4 as the preferred method, and the confirmation text shows "Pick Up".
                preferencias.TipoMetodoEntrega = 4;
                TxtMetodoEntrega.Text = Resources.GetString(Resource.String.txt_recoger_pedido);
                TxtDireccionEntrega.Text = "Pick Up";
            }
            catch (Exception ex)
            {
                Log.Error(@"NorvaTor", $"Error en EnvioDomicilio: {ex.Message}");
            }
        }

        void BtnEnvioDomicilio_Click(object sender, EventArgs e)
        {
            try
            {
                TipoEntrega = TipoMetodoEntrega.Domicilio;
                LinearSeleccion.Visibility = ViewStates.Gone;
                LinearConfirmacion.Visibility = ViewStates.Visible;
                AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
                // Stores 1 and shows the street of the customer's home address as the delivery
                // address.
                preferencias.TipoMetodoEntrega = 1;
                TxtDireccionEntrega.Visibility = ViewStates.Visible;
                TxtMetodoEntrega.Text = Resources.GetString(Resource.String.txt_recoger_domicilio);
                TxtDireccionEntrega.Text = Usuario.Datos.DomicilioCliente.Calle;
            }
            catch (Exception ex)
            {
                Log.Error(@"NorvaTor", $"Error en EnvioDomicilio: {ex.Message}");
            }
        }

        void BtnEnvioSucursal_Click(object sender, EventArgs e)
        {
            try
            {
                TipoEntrega = TipoMetodoEntrega.Sucursal;
                LinearSeleccion.Visibility = ViewStates.Gone;
                LinearConfirmacion.Visibility = ViewStates.Visible;
                AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
                // Stores 2 and hides the address line, because the branch comes from the list tap
                // rather than from this panel.
                preferencias.TipoMetodoEntrega = 2;
                TxtDireccionEntrega.Visibility = ViewStates.Gone;
                TxtMetodoEntrega.Text = Resources.GetString(Resource.String.txt_metodo_retiro_sucursal);
            }
            catch (Exception ex) 
            {
                Log.Error(@"NorvaTor", $"Error en EnvioSucursal: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds the customer configuration for TipoEntrega, creates it or updates it on the
        /// server, and on success logs into the chosen unit and closes the dialog.
        /// </summary>
        private async Task RegistrarConfiguracion()
        {
            try
            {
                // Progress is shown here, and the finally block hides it on every exit, including
                // the early return below.
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                ClienteConfiguracionDto configCliente = new ClienteConfiguracionDto();
                configCliente.ClienteId = Usuario.ClaveCliente;
                List<ParametrosDto> parametros = new List<ParametrosDto>();

                int tipoMetodoEntrega = 0;

                if (TipoEntrega == TipoMetodoEntrega.Sucursal)
                {
                    // Confirming Sucursal before any branch is tapped does nothing: no request is
                    // sent and the dialog stays open.
                    if (_currentUDN == null) return;

                    tipoMetodoEntrega = 2;
                    parametros.Add(new ParametrosDto { Nombre = "TipoEnvioId", Valor = "2" });
                    parametros.Add(new ParametrosDto { Nombre = "UnidadDeNegocioId", Valor = _currentUDN.UDN });
                }
                else if (TipoEntrega == TipoMetodoEntrega.Domicilio)
                {
                    tipoMetodoEntrega = 1;
                    parametros.Add(new ParametrosDto { Nombre = "TipoEnvioId", Valor = "1" });
                    // Home delivery goes to a call-center unit picked by the customer's country;
                    // for example PaisCliente 1 yields the ClaveCallCenterNacional parameter
                    // value, and any other country yields the international one.
                    parametros.Add(new ParametrosDto { Nombre = "UnidadDeNegocioId", Valor = Usuario.PaisCliente == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") : AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") });
                }
                else if (TipoEntrega == TipoMetodoEntrega.Ocurre)
                {
                    tipoMetodoEntrega = 3;
                    // Ocurre sends only TipoEnvioId, with no UnidadDeNegocioId entry.
                    parametros.Add(new ParametrosDto { Nombre = "TipoEnvioId", Valor = "3" });
                }
                else
                {
                    tipoMetodoEntrega = 4;
                    parametros.Add(new ParametrosDto { Nombre = "TipoEnvioId", Valor = "4" });
                    parametros.Add(new ParametrosDto { Nombre = "UnidadDeNegocioId", Valor = Usuario.PaisCliente == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") : AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") });
                }

                configCliente.Parametros = parametros;

                // Checks for an existing configuration first: a null result means none exists, so
                // it is registered, otherwise it is updated with the same parameters.
                ConfiguracionDto configActual = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(configCliente.ClienteId);
                DtoRespuesta respuesta;

                if (configActual == null)
                {
                   respuesta =  await AdministradorUsuarios.Instance.RegistrarConfiguracion(configCliente);
                }
                else
                {
                    respuesta = await AdministradorUsuarios.Instance.ActualizarConfiguracion(configCliente);
                }

                // Success requires a non-null response whose EstatusProceso is Exitoso; anything
                // else takes the error branch.
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Exitoso)
                {
                    // Reads back the UnidadDeNegocioId that the matching branch above added and
                    // passes its value to LogUDN, together with the client key and three empty
                    // strings.
                    var PrefereciaPorUDN = parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");
                    LoginUDNs loginUdn = new LoginUDNs(Actividad);
                    await loginUdn.LogUDN(PrefereciaPorUDN.Valor, Usuario.ClaveCliente, "", "", "");

                    // Copies the confirmation address text into the catalog's shipping-preference
                    // label before the dialog closes.
                    catalogoActivity.lblPreferenciaEnvio.Text = TxtDireccionEntrega.Text;

                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    Dismiss();
                }
                else
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    // On failure the dialog stays open; the resource text is passed as the first
                    // argument and the manager's last error message as the second.
                    string mensajeError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_error_al_enviar_solicitud);
                    catalogoActivity.MostrarDialogoSoloAceptar(mensajeError, AdministradorUsuarios.UltimoMensajeError);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with the general-error resource strings,
                // and the dialog stays open.
                Log.Error(@"NorvaTor", $"Error en SeleccionarTipoEnvio: {ex.Message}");
                string tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.titulo_error_general);
                string mensajeError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_contacte_con_soporte);
                catalogoActivity.MostrarDialogoSoloAceptar(tituloError, mensajeError);
            }
            finally
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            }
        }

    }
}
