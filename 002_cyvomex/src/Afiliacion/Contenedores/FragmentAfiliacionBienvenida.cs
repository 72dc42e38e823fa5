/*
 * Shows the welcome screen at the end of affiliation and then records the user's newsletter and
 * delivery preferences. OnCreateView fills the layout with a remote image and the client key
 * passed in the fragment arguments, and marks the shared AdministradorUsuarios singleton as being
 * in the affiliation process. The button opens a yes/no dialog, and either answer runs
 * AceptarNewsLetter. AceptarNewsLetter chooses a delivery method and business unit from the
 * current user's UDN list, registers that configuration, reloads the client configuration into the
 * singleton, and in the single-unit case logs into that unit. Every dialog and progress indicator
 * goes through the hosting CatalogoActivity, falling back to ZalvazoApp.ActividadActual when the
 * fragment has no Activity.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using Android.Content;
using NorvaTor.Core;
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using System.Linq;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex.Afiliacion.Contenedores
{
    public class FragmentAfiliacionBienvenida : AndroidX.Fragment.App.Fragment
    {
        #region Variables
        /// <summary>
        /// Root view inflated in OnCreateView and returned to the host; the other view fields are
        /// looked up inside it.
        /// </summary>
        private View Vista;
        private ImageView ImgBienvenida;
        private Button BtnNavegarApp;
        private TextView TxtNumeroEstrella;
        /// <summary>
        /// Filled from the "ClaveCliente" argument; stays null when the fragment is created without
        /// arguments.
        /// </summary>
        string ClaveCliente;
        AppPreferences prefs;
        /// <summary>
        /// Shared user manager taken from its singleton in the constructor, so this fragment reads
        /// and writes the same current user, flags and configuration as the rest of the app.
        /// </summary>
        AdministradorUsuarios administradorUsuarios;
        #endregion
        #region Constructores
        public FragmentAfiliacionBienvenida()
        {
            administradorUsuarios = AdministradorUsuarios.Instance;
        }
        #endregion
        #region Metodos
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with a null parent, so the layout's root layout parameters are not resolved
            // against the container.
            Vista = inflater.Inflate(Resource.Layout.layout_afiliacion_bienvenida, null);
            // Set on every view creation; it is cleared only by the Accept handler of the success
            // dialog shown at the end of AceptarNewsLetter.
            administradorUsuarios.EsProcesoAfiliacion = true;
            #region Decalaración de imagenes
            ImgBienvenida = Vista.FindViewById<ImageView>(Resource.Id.imgBienvenida);
            #endregion
            #region Declaración de botones
            BtnNavegarApp = Vista.FindViewById<Button>(Resource.Id.BtnNavegarApp);
            #endregion
            #region Declaración de TextView
            TxtNumeroEstrella = Vista.FindViewById<TextView>(Resource.Id.TxtNumeroEstrella);
            #endregion
            // The file name is appended directly, so any path separator must already be part of
            // urlLogin.
            string urlImagen = AdministradorComun.Instance.urlLogin + "imgBienvenidaEmpty.jpg";
            ImagesUtilities.DisplayImage(ImgBienvenida, urlImagen);
            // Without arguments the label keeps the text from the layout.
            if (Arguments != null)
            {
                ClaveCliente = Arguments.GetString("ClaveCliente");
                // Label text is the localized prefix, a space, then the key, e.g. key "12345"
                // gives "<prefix> 12345".
                TxtNumeroEstrella.Text = Resources.GetString(Resource.String.txtTuNumeroEstrella) + " " + ClaveCliente;
            }

            BtnNavegarApp.Click += BtnNavegarApp_Click;
            return Vista;
        }

        void BtnNavegarApp_Click(object sender, EventArgs e)
        {
            try
            {
                // MostrarNewsLetter catches its own errors; because it is async void, anything
                // escaping it would not reach this catch.
                MostrarNewsLetter();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentAfiliacionBienvenida -> BtnNavegarApp_Click: " + ex.Message);
            }
        }        
        #region METODOS
        /// <summary>
        /// Contains no await, so it runs synchronously up to showing the dialog; the user's answer
        /// continues in AceptarNewsLetter through the listeners.
        /// </summary>
        public async void MostrarNewsLetter()
        {
            try
            {
                // All four texts and the dialog itself come from the host cast to
                // CatalogoActivity, so the fragment must be hosted by one.
                string accion = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.sugerencia),
                    mensajePrincipal = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.txtMsgNewsLetter),
                    positivo = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.aceptar),
                    negativo = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.cancelar);
                // Both buttons call the same method and differ only in the flag, which becomes the
                // "Notificaciones" value "1" or "0".
                var positiveListener = new EventHandler<DialogClickEventArgs>(async (s, f) => await AceptarNewsLetter(true));
                var negativeListener = new EventHandler<DialogClickEventArgs>(async (s, f) => await AceptarNewsLetter(false));
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(accion, mensajePrincipal,
                    positiveListener, negativeListener, null, positivo, negativo);
            }
            catch (Exception ex)
            {
                // Falls back to a generic single-button error dialog on the same host.
                Console.WriteLine("Error en FragmentLogin -> MostrarNewsLetter: " + ex.Message);
                string aviso = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtOops),
                       mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.descFallaDesconocida);
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(aviso,
                    mensaje);
            }
        }
        /// <summary>
        /// Shows progress, builds and registers the three-parameter configuration, refreshes the
        /// stored configuration, and optionally logs into the chosen unit. It then reports success
        /// or failure in a dialog. The finally block hides progress on every exit path.
        /// </summary>
        public async Task AceptarNewsLetter(bool aceptar)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                var listaParametros = administradorUsuarios.UsuarioActual.ListaUdns;
                List<ClaveClientePorUDNDto> UdnesClientes = new List<ClaveClientePorUDNDto>();
                ClienteConfiguracionDto configuracion = new ClienteConfiguracionDto();
                string metodo = "1";
                string idUdn = "";
                // Collects the user's units other than the two excluded codes; only the number
                // left decides the delivery method.
                foreach (var item in listaParametros)
                {
                    if (item.UDN != "0375" && item.UDN != "0413")
                    {
                        UdnesClientes.Add(item);
                    }
                }

                // Exactly one remaining unit gives method "2" with that unit; zero or several give
                // method "1" with the first unit of the unfiltered list. Example: [0375, 0101]
                // filters to [0101], giving method "2" and id 0101. [0101, 0202] stays at two,
                // giving method "1" and id 0101.
                if(UdnesClientes.Count == 0 || UdnesClientes.Count > 1)
                {
                    metodo = "1";
                    // Taken from the unfiltered list, so it can be one of the excluded codes; the
                    // user must have at least one unit for this index to exist.
                    idUdn = listaParametros[0].UDN;
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).lblPreferenciaEnvio.Text = "Envío a domicilio";
                }
                else
                {
                    metodo = "2";
                    idUdn = UdnesClientes[0].UDN;
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).lblPreferenciaEnvio.Text = UdnesClientes[0].NombreUDN;
                }

                Usuario user = AdministradorUsuarios.Instance.UsuarioActual;
                // Parameters sent by name: delivery type, newsletter consent and business unit id.
                List<ParametrosDto> listaConfiguracion = new List<ParametrosDto>()
                    {
                        new ParametrosDto(){Nombre = "TipoEnvioId", Valor = metodo},
                        new ParametrosDto(){Nombre = "Notificaciones", Valor = aceptar ? "1" : "0"},
                        new ParametrosDto(){Nombre = "UnidadDeNegocioId", Valor = idUdn}
                    };
                configuracion = new ClienteConfiguracionDto()
                {
                    ClienteId = administradorUsuarios.UsuarioActual.ClaveCliente,
                    Parametros = listaConfiguracion
                };

                // A null response is treated as failure further down, but the configuration is
                // still reloaded before that check.
                DtoRespuesta respuestaConfiguracion = await administradorUsuarios.RegistrarConfiguracion(configuracion);

                // Reloaded with ClaveUnicaCliente, while registration used ClaveCliente; the
                // result replaces the singleton's stored configuration.
                var configuracionCliente = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(user.ClaveUnicaCliente);
                AdministradorUsuarios.Instance.Configuracion = configuracionCliente;

                if(metodo == "2")
                {
                    var unidadNegocioId = listaConfiguracion.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");
                    var udnsCliente = await AdministradorUsuarios.Instance.ObtenerUdnsPorCliente(user.ClaveCliente); //consultamos las udns del usaurio
                    // Looks up the full unit record to get its coordinates for the unit login.
                    var udnSelecionado = udnsCliente.FirstOrDefault(x => x.UDN == unidadNegocioId.Valor); //obtenemos la udn seleccionad
                    // Coordinates are reduced to their digits, so the sign and the decimal
                    // separator are dropped: -99.1332 becomes "991332".
                    await new LoginUDNs(ZalvazoApp.ActividadActual as CatalogoActivity).LogUDN(unidadNegocioId.Valor, user.ClaveCliente, string.Join("", udnSelecionado.Latitud.ToString().Where(char.IsDigit)),
                        string.Join("", udnSelecionado.Longitud.ToString().Where(char.IsDigit)), string.Empty); //consultamos la configiracion de la udn selecciona
                }

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // A non-null registration response counts as success and shows the
                // consent-specific confirmation message.
                if (respuestaConfiguracion != null)
                {
                    string mensajePrincipal = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sugerencia),
                     accion = aceptar ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtMsgNewsLetterSi) : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtMsgNewsLetterNo);
                    // Only confirming this dialog shows the banners and ends the affiliation flag.
                    EventHandler<DialogClickEventArgs> positiveListener = delegate (object sender, DialogClickEventArgs e)
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarBanners();
                        administradorUsuarios.EsProcesoAfiliacion = false;
                    };
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(mensajePrincipal, accion, positiveListener);
                }
                else
                {
                    // Prefers the last error message stored by the user manager and falls back to
                    // a generic failure text.
                    string aviso = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtAvisoApp),
                               mensaje = String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.descFallaDesconocida) : AdministradorUsuarios.UltimoMensajeError;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(aviso, mensaje);
                }
            }
            catch (ExcepcionLocal e)
            {
                // Local exceptions carry a message meant for the user, so it is shown as is.
                string error = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtOops);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(error, e.Message);
            }
            catch (Exception ex)
            {
                // Any other error is logged and replaced by a generic failure message.
                Console.WriteLine("Error en FragmentLogin -> AceptarNewsLetter: " + ex.Message);
                string error = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txtOops),
                    mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.descFallaDesconocida);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(error, mensaje);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
        #endregion
        #endregion
    }
}
