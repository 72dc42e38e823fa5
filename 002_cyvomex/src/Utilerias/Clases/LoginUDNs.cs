/*
 * Signs the customer into a chosen branch (claveUdn) and then brings shared app state and the
 * screen up to date. LogUDN empties the bag and authenticates through AdministradorUsuarios. It
 * then updates the country and side menu, the preferences and the price zone, and starts Logged.
 * Last, it may show a price-change notice and reloads the bag for the branch. Logged waits for the
 * contact list refresh, then works on the UI thread. Subscribers to PostLogin, an open product
 * detail fragment and a zone change together decide whether PostLogin is raised or fragments are
 * reinitialized.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyvoMex.Utilerias;
using CyvoMex.Utilerias.Clases;
using CyvoMex;
using Firebase;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using NorvaTor.Core.Negocio;
using Firebase.Messaging;
using Java.Interop;
using Android.Database;
using Android.Provider;
using Android.Graphics;
using Newtonsoft.Json;
using Android;
using Android.Content.PM;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using NorvaTor.Core.Datos.Ofertas;
using Android.Util;
using NorvaTor.Core;
using Google.Android.Material.Tabs;
using ZXing;

namespace CyvoMex.Utilerias.Clases
{
    /// <summary>
    ///  clase para manejar el login y logout de manera generica
    /// </summary>
    public class LoginUDNs
    {
        #region Variables
        /// <summary>
        /// Activity used for dialogs, the drawer and CatalogoActivity calls; when it is null, the
        /// finally block of LogUDN falls back to ZalvazoApp.ActividadActual.
        /// </summary>
        public Android.App.Activity Activity;
        #endregion

        #region Codigo de negocio
        /// <summary>
        /// Shared singleton whose UsuarioActual is read right after authentication.
        /// </summary>
        public AdministradorUsuarios administradorUsuarios;
        #endregion

        #region Codigo de interfaz
        /// <summary>
        /// Built from the activity in the constructor, so Activity must be assigned first.
        /// </summary>
        public AppPreferences prefs;
        #endregion

        /// <summary>
        /// Raised by Logged only after an authenticated login, and then only when no detail
        /// fragment is open or the price zone is unchanged; whether it has subscribers also selects
        /// which path Logged takes.
        /// </summary>
        public event EventHandler PostLogin;

        public LoginUDNs(Android.App.Activity activity)
        {
            Activity = activity;
            prefs = new AppPreferences(Activity);
            administradorUsuarios = AdministradorUsuarios.Instance;
        }


        /// <summary>
        /// Metodo que se usa en consultas que requieren estar loggeado en zalvazo móvil.
        /// De manera general se encarga de hacer login en Zalvazo y Solnetra
        /// </summary>
        public async Task LogUDN(String claveUdn, String claveCliente, String Latitud, String Longitud, String pass)
        {
            // ExcepcionLocal only shows its message; any other exception also closes the session;
            // the progress indicator is hidden in every case.
            try
            {
                // The bag is emptied before authenticating, so it stays empty if login fails; on
                // success it is reloaded for the new branch near the end.
                AdministradorBolsa.Instance.VaciarBolsa();

                AutenticarClienteRespuestaDto result = await administradorUsuarios.AutenticarEncrypt(claveCliente, pass, claveUdn);
                // A null result means failure; a stored error message is raised as ExcepcionLocal
                // so the user sees it as is, otherwise a plain Exception leads to the generic
                // message and logout.
                if (result == null)
                {
                    if (!string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                    {
                        throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                    }
                    throw new Exception();
                }

                // These reads have no null checks, so missing address data ends in the generic
                // catch and closes the session.
                int ClavePais = administradorUsuarios.UsuarioActual.Datos.DomicilioCliente.ClavePais;
                int ClaveEstado = administradorUsuarios.UsuarioActual.Datos.DomicilioCliente.ClaveEstado;

                var administradorComun = AdministradorComun.Instance;
                // Captured before it is overwritten below, so the old and new zones can be
                // compared.
                var zonaAnterior = AdministradorComun.Instance.ZonaPreciosActual;
                bool zonaDiferente = false;
                // Recargar Menu Lateral en caso que el pais de la sesion sea diferente
                if (ClavePais != administradorComun.PaisActualNumerico)
                {
                    // The country and the side menu document for it are updated only when the
                    // session country differs from the current one.
                    administradorComun.PaisActual = ClavePais.ToString();
                    await administradorComun.GuardarDocumentos<DocumentoMenuLateral>(string.Format(TiposDocumentos.MenuLateral, ClavePais), 1, true);
                }

                PackageInfo info = Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0);

                var lat = Latitud.ToString();
                var longg = Longitud.ToString();
                // Decimal commas become points, e.g. "19,43" is stored as "19.43".
                prefs.LatitudDNCliente = lat.Replace(",", ".");
                prefs.LongitudUDNCliente = longg.Replace(",", ".");
                prefs.SetCurrentState(ClaveEstado.ToString());

                AdministradorComun.Instance.ZonaPreciosActual = administradorUsuarios.UsuarioActual.Datos.ZonaPrecios;
                // For example, an old zone of 2 and a new zone of 3 set zonaDiferente, which is
                // passed to Logged.
                if (zonaAnterior != AdministradorComun.Instance.ZonaPreciosActual)
                {
                    zonaDiferente = true;
                }

                var nombreCliente = administradorUsuarios?.UsuarioActual?.Datos?.DatosCliente;
                var nombre = nombreCliente?.Nombre + " " + nombreCliente?.ApellidoPaterno + " " + nombreCliente?.ApellidoMaterno;

                // Recorded on the current user before Logged is started.
                administradorUsuarios.UsuarioActual.UdnCliente = claveUdn;
                // Not awaited: Logged does its work after the contact list refresh, which may be
                // after the rest of this method has run.
                Logged(zonaDiferente);

                var fragmentDetalle = ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentDetalleProducto");

                // mostrar mensaje de cambio de precios
                if (zonaAnterior != administradorUsuarios.UsuarioActual.Datos.ZonaPrecios && fragmentDetalle == null)
                {
                    // Shown only when the zone changed and no product detail fragment is open.
                    MostrarMensajeCambioPrecios();
                }

                //obtener datos de bolsa de nuevo ya que se cambio la sucursal
                await AdministradorBolsa.Instance.ObtenerBolsaUdn();
                (ZalvazoApp.ActividadActual as CatalogoActivity).CreateFlightShortcut();
            }
            catch (ExcepcionLocal ex)
            {
                // The user sees the message from the authentication layer; the session is kept.
                var texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_aviso);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(texto, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure shows the generic login error and then closes the session with
                // CerrarSesion(true).
                System.Console.WriteLine("Error en FragmentLogin -> LogUDN: " + ex.Message);
                var texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_aviso);
                var message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_error_login);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(texto, message);
                await (ZalvazoApp.ActividadActual as CatalogoActivity).CerrarSesion(true);
            }
            finally
            {
                // Both the field and the fallback are cast to CatalogoActivity to hide the
                // progress indicator.
                var actividad = Activity ?? ZalvazoApp.ActividadActual;
                (actividad as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Shows a one-button dialog with the price-change text; its button only closes the dialog.
        /// </summary>
        public void MostrarMensajeCambioPrecios()
        {
            var alert = new AlertDialog.Builder(Activity);
            var dialogo = alert.Create();
            dialogo.RequestWindowFeature((int)WindowFeatures.NoTitle);
            alert.SetIcon(17301569);
            alert.SetMessage(Activity.Resources.GetString(Resource.String.text_msg_login_cambio_precios));
            alert.SetPositiveButton(Activity.Resources.GetString(Resource.String.text_btn_yes), (a, b) =>
            {

            });
            alert.Show();
        }

        /// <summary>
        /// metodo al terminar login
        /// </summary>
        public void Logged(bool zonaDiferente)
        {
            // The continuation runs once the contact list task completes and may run off the UI
            // thread, so all screen work is posted with RunOnUiThread.
            ZalvazoApp.ActualizarListaContactos().ContinueWith(x =>
            {
                var user = administradorUsuarios.UsuarioActual;
                // If the user is no longer authenticated by then, nothing further happens.
                if (administradorUsuarios.Autenticado)
                {
                    ZalvazoApp.ActividadActual.RunOnUiThread(async () =>
                    {
                        if (Activity is BaseDrawerActivity)
                        {
                            (Activity as BaseDrawerActivity).InitDrawerListView();
                        }

                        // With subscribers, an open detail fragment decides the path; without
                        // them, only the listed fragments are reinitialized.
                        if (PostLogin != null)
                        {
                            (Activity as CatalogoActivity).ObtenerUDNSAsync();
                            if (zonaDiferente == true)
                            {
                                // A changed zone replaces the in-memory wish list with an empty
                                // one.
                                AdministradorListaDeseos.Instance.ProductosListaDeseos = new List<ItemListaDeseos>();
                            }
                            var fragmentDetalle = ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentDetalleProducto");
                            if (fragmentDetalle != null)
                            {
                                // Same zone: the detail fragment is popped and PostLogin raised;
                                // changed zone: personal data is shown, fragments are
                                // reinitialized if any listed tag is present, and PostLogin is not
                                // raised.
                                if (zonaDiferente == false)
                                {
                                    ZalvazoApp.ActividadActual.SupportFragmentManager.PopBackStackImmediate();
                                    PostLogin(Activity, new EventArgs());
                                }
                                else
                                {
                                    (Activity as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);
                                    if (ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentListadeClientes") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentListaProductosBolsa") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentConfirmarPedido") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos2") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos") != null)
                                    {
                                        (ZalvazoApp.ActividadActual as CatalogoActivity).InitFragments();
                                    }
                                }
                            }
                            else
                            {
                                // No detail fragment is open, so PostLogin is raised directly.
                                PostLogin(Activity, new EventArgs());
                            }
                        }
                        else
                        {
                            (Activity as CatalogoActivity).ObtenerUDNSAsync();

                            // Fragments are rebuilt only when at least one of these tagged
                            // fragments is present.
                            if (ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentListadeClientes") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentListaProductosBolsa") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentConfirmarPedido") != null ||
                                       ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos2") != null ||
                                        ZalvazoApp.ActividadActual.SupportFragmentManager.FindFragmentByTag("FragmentEstadosPedidos") != null)
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).InitFragments();
                            }
                        }
                    });
                }
            });
        }
    }
}
