/*
 * Shows a dialog that the user can only leave through its buttons, for choosing how orders are
 * delivered: to the client's address, to a business unit picked from a list, "Ocurre", or pick-up.
 * On view creation it loads the user's business units into the list, then reads the client's
 * stored configuration and preselects the matching option. Each Cambiar* method records the choice
 * in TipoEntrega, highlights one button, and writes a numeric code to AppPreferences and to the
 * order manager's TipoEntrega. The update button calls ActualizarConfiguracion, which turns
 * TipoEntrega and _currentUDN into TipoEnvioId/UnidadDeNegocioId parameters, updates or registers
 * them, reloads the configuration and logs the chosen unit. It then runs the optional follow-ups
 * passed to the constructor.
 */
using Android.App;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using CyvoMex.Utilerias.Clases;
using Xamarin.Essentials;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CyvoMex.DialogSelectUDN;

namespace CyvoMex.Inicio.Acceso.Contenedores
{
    public class FragmentActualizarMetodoEntrega : AndroidX.Fragment.App.DialogFragment
    {
        Android.Views.View Vista;
        Button BtnMetodoSucursal;
        Button BtnMetodoDomicilio;
        Button BtnMetodoOcurre;
        Button BtnCancelarOpcion;
        Button BtnActualizarMetodo;
        Button BtnMetodoPickUp;
        TextView TxtTipoEnvio;
        TextView TxtDatoCliente;
        ListView listViewUdns;
        /// <summary>
        /// Set only by the Cambiar* methods and read by ActualizarConfiguracion to pick the
        /// parameters it sends. If no option was chosen it holds the enum's default value, and
        /// saving falls through to the TipoEnvioId "4" branch.
        /// </summary>
        FragmentSelectMetodoEntrega.TipoMetodoEntrega TipoEntrega;
        Usuario Usuario;
        CatalogoActivity catalogoActivity;
        Activity Actividad;
        /// <summary>
        /// Unit chosen in the list or restored from the stored configuration. A Sucursal save needs
        /// it: ActualizarConfiguracion returns without sending anything while it is null.
        /// </summary>
        ClaveClientePorUDNDto _currentUDN;
        /// <summary>
        /// The user's units minus the two call-center keys, built by RefrescarOpciones. It backs
        /// _adapter, so its indices match list positions and SetSelection can use IndexOf on it.
        /// </summary>
        List<ClaveClientePorUDNDto> listaUdnCliente;
        AdapterListUdn _adapter;
        /// <summary>
        /// Set to true once a stored configuration with at least one parameter was read. On save it
        /// selects ActualizarConfiguracion instead of RegistrarConfiguracion.
        /// </summary>
        bool HasConfiguracion;
        /// <summary>
        /// executeLogin, executePost and PostLogn only take effect after the update button's save
        /// attempt. executeLogin shows the personal-data screen, and executePost invokes PostLogn
        /// with the activity as sender.
        /// </summary>
        bool executeLogin;
        bool executePost;
        System.EventHandler PostLogn;

        /// <summary>
        /// Leaves both flags false and PostLogn null, so the update button only saves. Android
        /// recreates fragments through this constructor, so after recreation the values from the
        /// other constructor are gone.
        /// </summary>
        public FragmentActualizarMetodoEntrega() { }
        public FragmentActualizarMetodoEntrega(bool executeLogin, bool executePost, System.EventHandler PostLogin)
        {
            this.executeLogin = executeLogin;
            this.executePost = executePost;
            PostLogn = PostLogin;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Vista = inflater.Inflate(Resource.Layout.FragmentActualizarMetodoEntrega, null);

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCancelable(false);

            // Falls back to the app's current activity when the fragment has no host yet.
            // catalogoActivity is used unguarded throughout for the progress indicator and
            // dialogs, so the host is expected to be a CatalogoActivity.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;

            BtnMetodoSucursal = Vista.FindViewById<Button>(Resource.Id.btnMetodoSucursal);
            BtnMetodoDomicilio = Vista.FindViewById<Button>(Resource.Id.btnMetodoDomicilio);
            BtnMetodoOcurre = Vista.FindViewById<Button>(Resource.Id.btnMetodoOcurre);
            BtnActualizarMetodo = Vista.FindViewById<Button>(Resource.Id.btnActualizarTipo);
            BtnCancelarOpcion = Vista.FindViewById<Button>(Resource.Id.btnCancelarOpcion);
            listViewUdns = Vista.FindViewById<ListView>(Resource.Id.listViewUdns);
            BtnMetodoPickUp = Vista.FindViewById<Button>(Resource.Id.btnMetodoPickUp);
            TxtTipoEnvio = Vista.FindViewById<TextView>(Resource.Id.txtTipoEnvio);
            TxtDatoCliente = Vista.FindViewById<TextView>(Resource.Id.txtDatoCliente);

            TxtTipoEnvio.Text = string.Empty;
            TxtDatoCliente.Text = string.Empty;

            BtnMetodoSucursal.Click += BtnMetodoSucursal_Click;
            BtnMetodoDomicilio.Click += BtnMetodoDomicilio_Click;
            BtnMetodoOcurre.Click += BtnMetodoOcurre_Click;
            BtnActualizarMetodo.Click += BtnActualizarMetodo_Click;
            BtnCancelarOpcion.Click += BtnCancelarOpcion_Click;

            // Pick-up is hidden here and never made visible in this class.
            BtnMetodoPickUp.Visibility = ViewStates.Gone;

            Usuario = AdministradorUsuarios.Instance.UsuarioActual;

            // The list, Sucursal and Ocurre stay hidden until RefrescarOpciones decides which to
            // show from the loaded units and the country.
            listViewUdns.Visibility = ViewStates.Gone;
            BtnMetodoSucursal.Visibility = ViewStates.Gone;
            BtnMetodoOcurre.Visibility = ViewStates.Gone;

            // Both actions are posted back to the UI thread because they touch views. The second
            // lambda is async, so its awaits resume on the UI thread. RefrescarOpciones runs first
            // so that listaUdnCliente and _adapter exist before the stored configuration tries to
            // preselect a unit.
            Task.Run(() =>
            {
                try
                {
                    Activity.RunOnUiThread(() => { catalogoActivity.SetProgressVisibility(ViewStates.Visible); });

                    Activity.RunOnUiThread(async () =>
                    {
                        // Uses the user's cached unit list when present, and otherwise fetches it
                        // by client key.
                        if (Usuario.ListaUdns != null)
                        {
                            RefrescarOpciones(Usuario.ListaUdns);
                        }
                        else
                        {
                            var udns = await AdministradorUsuarios.Instance.ObtenerListaUdns(Usuario.ClaveCliente);
                            RefrescarOpciones(udns);
                        }

                        // A null result, returned after ConsultarConfiguracion shows its own
                        // error, leaves no option preselected and HasConfiguracion false. A later
                        // save then registers a new configuration.
                        ConfiguracionDto config = await ConsultarConfiguracion(Usuario.ClaveCliente);

                        if (config != null && config.Parametros.Count > 0)
                        {
                            HasConfiguracion = true;

                            foreach (ParametrosDto p in config.Parametros)
                            {
                                // Only the TipoEnvioId entry drives the preselection. "1", "2" and
                                // "3" map to Domicilio, Sucursal and Ocurre, the same values
                                // ActualizarConfiguracion writes. Any other value leaves every
                                // button unhighlighted.
                                if (p.Nombre == "TipoEnvioId")
                                {
                                    if (p.Valor == "1")
                                    {
                                        CambiarADomicilio();
                                    }
                                    else if (p.Valor == "2")
                                    {
                                        // Restores the stored unit so that saving again without
                                        // touching the list resends it. For example, if
                                        // UnidadDeNegocioId equals the second filtered unit's UDN,
                                        // the list scrolls to position 1 and that unit is flagged.
                                        // A unit that was filtered out or no longer exists leaves
                                        // _currentUDN null.
                                        var unidadNegocio = config.Parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");

                                        if (unidadNegocio != null)
                                        {
                                            _currentUDN = listaUdnCliente?.FirstOrDefault(x => x.UDN == unidadNegocio.Valor);
                                            if (_currentUDN != null)
                                            {
                                                listViewUdns.SetSelection(listaUdnCliente.IndexOf(_currentUDN));
                                                _currentUDN.Seleccionado = true;
                                                _adapter.NotifyDataSetChanged();
                                            }
                                        }

                                        CambiarASucursal();
                                    }
                                    else if (p.Valor == "3")
                                    {
                                        // Ocurre also restores _currentUDN, although
                                        // ActualizarConfiguracion sends a fixed unit code for
                                        // Ocurre rather than this one.
                                        var unidadNegocio = config.Parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");

                                        if (unidadNegocio != null)
                                        {
                                            _currentUDN = listaUdnCliente?.FirstOrDefault(x => x.UDN == unidadNegocio.Valor);
                                            if (_currentUDN != null)
                                            {
                                                listViewUdns.SetSelection(listaUdnCliente.IndexOf(_currentUDN));
                                                _currentUDN.Seleccionado = true;
                                                _adapter?.NotifyDataSetChanged();
                                            }
                                        }

                                        CambiarAOcurre();
                                    }
                                }
                            }
                        }

                        // Hides the progress indicator that was shown before loading began.
                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    });
                }
                catch (Exception ex)
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    Console.WriteLine("Error en FragmentActualizarMetodoEntrega  -> Task.Run: " + ex.Message);
                }
            });

            // The handler reads _adapter, which exists only after RefrescarOpciones has built it
            // from a non-empty filtered list.
            listViewUdns.ItemClick += ListViewUdns_ItemClick;

            return Vista;
        }

        /// <summary>
        /// Saves the adapter's latitud and longitud, as they are at the moment of the tap, into the
        /// default shared preferences under fixed keys. It then moves the selection to the tapped
        /// position. Exceptions are only written to the console, so a failure part way through can
        /// leave the preferences written but the selection unchanged.
        /// </summary>
        private void ListViewUdns_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var preferences = PreferenceManager.GetDefaultSharedPreferences(Activity);
                var editor = preferences.Edit();
                String latitude = _adapter.latitud;
                String longitude = _adapter.longitud;
                editor.PutString("latitudSucursalCliente", latitude);
                editor.PutString("longitudSucursalCliente", longitude);
                editor.Apply();

                // Clearing every flag before setting the tapped one keeps exactly one unit marked
                // for the adapter to draw.
                listaUdnCliente.ForEach(y => y.Seleccionado = false);
                _currentUDN = _adapter[e.Position];
                _currentUDN.Seleccionado = true;
                _adapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentActualizarMetodoEntrega -> ListViewUdns_ItemClick: " + ex.Message);
            }


        }

        /// <summary>
        /// Closes without contacting the backend. The Cambiar* methods have already written the
        /// delivery code to AppPreferences and the order manager, and those local changes remain.
        /// </summary>
        private void BtnCancelarOpcion_Click(object sender, EventArgs e)
        {
            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            Dismiss();
        }

        /// <summary>
        /// ActualizarConfiguracion handles its own errors and returns normally, so the follow-ups
        /// below run whether or not the save succeeded. This includes a Sucursal save skipped for
        /// lack of a unit.
        /// </summary>
        private async void BtnActualizarMetodo_Click(object sender, EventArgs e)
        {
            await ActualizarConfiguracion();
            if (executeLogin)
            {
                (Activity as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);
            }
            if (executePost)
            {
                PostLogn(Activity, new EventArgs());
            }
        }

        private void BtnMetodoOcurre_Click(object sender, EventArgs e)
        {
            CambiarAOcurre();
        }

        private void BtnMetodoDomicilio_Click(object sender, EventArgs e)
        {
            CambiarADomicilio();
        }

        private void BtnMetodoSucursal_Click(object sender, EventArgs e)
        {
            CambiarASucursal();
        }

        private void BtnMetodoPickUp_Click(object sender, EventArgs e)
        {
            CambiarAPickUp();
        }
        /// <summary>
        /// Code 4 in preferences. The client key and pick-up text are filled in but both views stay
        /// hidden. After a save the text is still copied to the activity's shipping-preference
        /// label.
        /// </summary>
        private void CambiarAPickUp()
        {
            TipoEntrega = FragmentSelectMetodoEntrega.TipoMetodoEntrega.PickUp;
            BtnMetodoPickUp.SetBackgroundColor(Android.Graphics.Color.Gray);
            BtnMetodoSucursal.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoDomicilio.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoOcurre.SetBackgroundColor(Android.Graphics.Color.Transparent);

            listViewUdns.Visibility = ViewStates.Gone;

            AppPreferences Preferences = new AppPreferences(ZalvazoApp.ActividadActual);
            Preferences.TipoMetodoEntrega = 4;
            AdministradorPedidos.Instance.TipoEntrega = NorvaTor.Core.Negocio.Enumerados.TipoEntrega.PickUp;

            TxtDatoCliente.Visibility = ViewStates.Gone;
            TxtTipoEnvio.Visibility = ViewStates.Gone;
            TxtDatoCliente.Text = Resources.GetString(Resource.String.txtMetodoEnvioDatoCliente) + " : " + Usuario.ClaveCliente;
            TxtTipoEnvio.Text = Resources.GetString(Resource.String.txtMetodoEnvioPickUp) ?? "";
        }

        /// <summary>
        /// Code 1. It shows the client key and the street and number from the user's stored
        /// address, and hides the unit list.
        /// </summary>
        private void CambiarADomicilio()
        {
            TipoEntrega = FragmentSelectMetodoEntrega.TipoMetodoEntrega.Domicilio;
            BtnMetodoDomicilio.SetBackgroundColor(Android.Graphics.Color.Gray);
            BtnMetodoPickUp.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoSucursal.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoOcurre.SetBackgroundColor(Android.Graphics.Color.Transparent);

            listViewUdns.Visibility = ViewStates.Gone;
            TxtDatoCliente.Visibility = ViewStates.Visible;
            TxtTipoEnvio.Visibility = ViewStates.Visible;
            AppPreferences Preferences = new AppPreferences(ZalvazoApp.ActividadActual);
            Preferences.TipoMetodoEntrega = 1;
            AdministradorPedidos.Instance.TipoEntrega = NorvaTor.Core.Negocio.Enumerados.TipoEntrega.Domicilio;

            TxtDatoCliente.Text = Resources.GetString(Resource.String.txtMetodoEnvioDatoCliente) + " : " + Usuario.ClaveCliente;
            TxtTipoEnvio.Text = Usuario.Datos.DomicilioCliente.Calle + " " + Usuario.Datos.DomicilioCliente.Numero;
        }

        /// <summary>
        /// Code 2. It shows the unit list and empties both text views, so after a Sucursal save the
        /// activity's shipping-preference label is set to an empty string.
        /// </summary>
        private void CambiarASucursal()
        {
            TipoEntrega = FragmentSelectMetodoEntrega.TipoMetodoEntrega.Sucursal;
            BtnMetodoDomicilio.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoSucursal.SetBackgroundColor(Android.Graphics.Color.Gray);
            BtnMetodoPickUp.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoOcurre.SetBackgroundColor(Android.Graphics.Color.Transparent);

            listViewUdns.Visibility = ViewStates.Visible;

            AppPreferences Preferences = new AppPreferences(ZalvazoApp.ActividadActual);
            Preferences.TipoMetodoEntrega = 2;
            AdministradorPedidos.Instance.TipoEntrega = NorvaTor.Core.Negocio.Enumerados.TipoEntrega.Sucursal;

            TxtDatoCliente.Visibility = ViewStates.Gone;
            TxtTipoEnvio.Visibility = ViewStates.Gone;
            TxtDatoCliente.Text = string.Empty;
            TxtTipoEnvio.Text = string.Empty;
        }

        /// <summary>
        /// Code 3. Both text views are hidden in either branch. Their text is filled only when
        /// PaisCliente is 2; otherwise TxtTipoEnvio keeps whatever an earlier choice left, and that
        /// text is what gets copied to the activity label on save.
        /// </summary>
        private void CambiarAOcurre()
        {
            TipoEntrega = FragmentSelectMetodoEntrega.TipoMetodoEntrega.Ocurre;
            BtnMetodoDomicilio.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoPickUp.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoSucursal.SetBackgroundColor(Android.Graphics.Color.Transparent);
            BtnMetodoOcurre.SetBackgroundColor(Android.Graphics.Color.Gray);

            listViewUdns.Visibility = ViewStates.Gone;

            AppPreferences Preferences = new AppPreferences(ZalvazoApp.ActividadActual);

            Preferences.TipoMetodoEntrega = 3;
            AdministradorPedidos.Instance.TipoEntrega = NorvaTor.Core.Negocio.Enumerados.TipoEntrega.Ocurre;

            if (Usuario.PaisCliente == 2)
            {
                TxtDatoCliente.Visibility = ViewStates.Gone;
                TxtTipoEnvio.Visibility = ViewStates.Gone;

                TxtDatoCliente.Text = Resources.GetString(Resource.String.txtMetodoEnvioDatoCliente) + " : " + Usuario.ClaveCliente;
                TxtTipoEnvio.Text = Resources.GetString(Resource.String.txtMetodoEntrega) ?? "";
            }
            else
            {
                TxtDatoCliente.Visibility = ViewStates.Gone;
                TxtTipoEnvio.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Always sends two parameters, TipoEnvioId and UnidadDeNegocioId. Domicilio and the
        /// fallback branch take the national call-center key when PaisCliente is 1 and the
        /// international one otherwise. Ocurre picks one of two fixed codes depending on whether
        /// PaisActualNumerico is 2. Only Sucursal uses _currentUDN.
        /// </summary>
        private async Task ActualizarConfiguracion()
        {

            try
            {
                Actividad.RunOnUiThread(() => { catalogoActivity.SetProgressVisibility(ViewStates.Visible); });

                var clienteConfig = new ClienteConfiguracionDto
                {
                    ClienteId = Usuario.ClaveCliente
                };

                List<ParametrosDto> parametros = new List<ParametrosDto>();

                if (TipoEntrega == FragmentSelectMetodoEntrega.TipoMetodoEntrega.Sucursal)
                {
                    // The finally block still hides the progress indicator, but no message is
                    // shown and the dialog stays open.
                    if (_currentUDN == null)
                        return;

                    parametros.Add(new ParametrosDto() { Nombre = "TipoEnvioId", Valor = "2" });
                    parametros.Add(new ParametrosDto() { Nombre = "UnidadDeNegocioId", Valor = _currentUDN.UDN });
                }
                else if (TipoEntrega == FragmentSelectMetodoEntrega.TipoMetodoEntrega.Domicilio)
                {
                    parametros.Add(new ParametrosDto() { Nombre = "TipoEnvioId", Valor = "1" });
                    parametros.Add(new ParametrosDto() { Nombre = "UnidadDeNegocioId", Valor = Usuario.PaisCliente == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") : AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") });
                }
                else if (TipoEntrega == FragmentSelectMetodoEntrega.TipoMetodoEntrega.Ocurre)
                {
                    parametros.Add(new ParametrosDto() { Nombre = "TipoEnvioId", Valor = "3" });
                    parametros.Add(new ParametrosDto() { Nombre = "UnidadDeNegocioId", Valor = AdministradorComun.Instance.PaisActualNumerico == 2 ? "0413" : "0375" });
                }
                else
                {
                    parametros.Add(new ParametrosDto() { Nombre = "TipoEnvioId", Valor = "4" });
                    parametros.Add(new ParametrosDto() { Nombre = "UnidadDeNegocioId", Valor = Usuario.PaisCliente == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") : AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") });
                }

                clienteConfig.Parametros = parametros;

                // Both branches below replace this placeholder. A null result from either call
                // counts as failure.
                DtoRespuesta result = new DtoRespuesta();

                if (HasConfiguracion)
                {
                    result = await AdministradorUsuarios.Instance.ActualizarConfiguracion(clienteConfig);
                }
                else
                {
                    result = await AdministradorUsuarios.Instance.RegistrarConfiguracion(clienteConfig);
                }

                if (result != null && result.EstatusProceso == EstatusProceso.Correcto)
                {
                    // The configuration is reloaded by ClaveUnicaCliente, while the initial read
                    // in OnCreateView used ClaveCliente.
                    ConfiguracionDto configuracionDto = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(Usuario.ClaveUnicaCliente);

                    AdministradorUsuarios.Instance.Configuracion = configuracionDto;

                    catalogoActivity.lblPreferenciaEnvio.Text = TxtTipoEnvio.Text;

                    // Looks up the unit that was just sent in a fresh list from
                    // ObtenerUdnsPorCliente, to get its coordinates. If no unit matches, reading
                    // udn.Latitud throws and control goes to the catch below, which shows the
                    // generic error.
                    var unidadNegocioId = parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");

                    var listaUdns = await AdministradorUsuarios.Instance.ObtenerUdnsPorCliente(Usuario.ClaveCliente);
                    var udn = listaUdns.FirstOrDefault(x => x.UDN == unidadNegocioId.Valor);

                    // Coordinates are reduced to their digits only. For example, a latitude whose
                    // ToString is "-19.43" is passed as "1943", and the sign and decimal point are
                    // dropped. ToString follows the current culture.
                    await new CyvoMex.Utilerias.Clases.LoginUDNs((ZalvazoApp.ActividadActual as CatalogoActivity)).LogUDN(unidadNegocioId.Valor, Usuario.ClaveCliente,
                        string.Join("", udn.Latitud.ToString().Where(char.IsDigit)), string.Join("", udn.Longitud.ToString().Where(char.IsDigit)),
                        string.Empty);

                    (Activity as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);

                    // The dialog is dismissed only on success. On failure it stays open so the
                    // user can retry.
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    Dismiss();

                }
                else
                {
                    // Prefers the manager's last error message and falls back to a generic text
                    // when it is empty.
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    var tituloMensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferenciasMensaje);
                    var mensaje = string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferenciasMensajeError) : AdministradorUsuarios.UltimoMensajeError;
                    catalogoActivity.MostrarDialogoSoloAceptar(tituloMensaje, mensaje, null);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a missing unit match, is logged and reported with a
                // generic message, and the dialog stays open. The finally block below hides the
                // progress indicator on every path, including the early return.
                Android.Util.Log.Error("NorvaTor", "Error en ConfirmarTipoEnvio: " + ex.Message);
                var tituloMensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferencias);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferenciasMensajeError);

                catalogoActivity.MostrarDialogoSoloAceptar(tituloMensaje, mensaje, null);
            }
            finally
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Returns null after hiding the progress indicator and showing an error dialog when the
        /// query throws. Callers treat null as having no stored configuration.
        /// </summary>
        private async Task<ConfiguracionDto> ConsultarConfiguracion(string clienteId)
        {
            try
            {
                ConfiguracionDto config = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(clienteId);
                return config;
            }
            catch (Exception ex)
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                Android.Util.Log.Error("NorvaTor", "Error en FragmentActualizarMetodoEntrega ->: ConsultarConfiguracion" + ex.Message);
                var tituloMensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferencias);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtPreferenciasMensajeError);

                catalogoActivity.MostrarDialogoSoloAceptar(tituloMensaje, mensaje, null);
                return null;
            }
        }

        /// <summary>
        /// Decides which options are offered. Units whose UDN equals either call-center key are
        /// removed from the list, and the presence of such a unit is what keeps Domicilio visible.
        /// For example, units [A, national key] give list [A] with both Sucursal and Domicilio
        /// shown, while units [A] alone give list [A] with Domicilio hidden.
        /// </summary>
        private void RefrescarOpciones(List<ClaveClientePorUDNDto> udns)
        {
            try
            {
                // A null list returns before any visibility changes, leaving Sucursal and Ocurre
                // hidden and Domicilio visible.
                if (udns == null)
                    return;

                // An empty list skips the rebuild, so listaUdnCliente keeps its previous value,
                // which is null on the first call.
                if (udns != null && udns.Count > 0)
                {
                    var listaUdns = udns.Where(x => x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional")
                                    && x.UDN != AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")).ToList();


                    listaUdnCliente = listaUdns.ToList();
                }

                if (listaUdnCliente != null && listaUdnCliente.Count > 0)
                {
                    // The adapter is rebuilt only when at least one unit remains after filtering,
                    // and only then is Sucursal made visible.
                    _adapter = new AdapterListUdn(Activity, listaUdnCliente);
                    listViewUdns.Adapter = _adapter;
                    BtnMetodoSucursal.Visibility = ViewStates.Visible;
                }

                // Ocurre is offered only when PaisActualNumerico is 2.
                if (AdministradorComun.Instance.PaisActualNumerico != 2)
                {
                    BtnMetodoOcurre.Visibility = ViewStates.Gone;
                }
                else
                {
                    BtnMetodoOcurre.Visibility = ViewStates.Visible;
                }

                // The call-center keys are checked on the unfiltered list. An empty list matches
                // nothing, so Domicilio is hidden in that case too.
                if (!udns.Any(x => x.UDN == AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional")
                                    || x.UDN == AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")))
                { BtnMetodoDomicilio.Visibility = ViewStates.Gone; }
            }
            catch (Exception ex)
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en FragmentActualizar -> RefrescarOpciones: " + ex.Message);
            }
        }
    }
}
