/*
 * Dialog that lets the user choose a branch for "ocurre" delivery by searching with a five-digit
 * postal code. OnCreateView wires the search and cancel buttons and the branch list. If the
 * current payment already has a delivery address, it fills in that postal code and searches right
 * away. BuscarSucursalesOcurre asks AdministradorPedidos for the branches and swaps the list shown
 * by the adapter. Tapping a branch runs CambiarDireccion, which builds a delivery address from it,
 * writes it and the order's shipping data into the shared AdministradorPedidos.PagoActual, records
 * it as the previous selection and triggers RecargarInformacionPedido. Cancel either resets that
 * remembered state and returns to the orders query screen, or restores the previous delivery type
 * and reloads. All of this state lives on the AdministradorPedidos singleton, which other screens
 * read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Location;
using Android.Gms.Common.Apis;
using Android.Runtime;
using NorvaTor.Core.Negocio;
//using static NorvaTor.Core.Negocio.AdministradorPCT;
using Android.Util;
using Android.Graphics;
using System.Net;
using NorvaTor.Core.Compartidos;
using System.Net.Http;
using System.Linq;
using Android.Locations;
using Android.Gms.Common;
using static Android.Gms.Common.ConnectionResult;
using Android.Preferences;
using CyvoMex.BolsaCompra.Pedido.Adaptadores;
using NorvaTor.Core.BL.Financiamiento.Dto;
using static System.Net.WebRequestMethods;

namespace CyvoMex.BolsaCompra.Pedido.Dialogos
{
    public class DialogoSeleccionSucursalOcurre : AndroidX.Fragment.App.DialogFragment
    {
        #region constantes

        public static readonly string TAG = "DialogoSeleccionSucursalOcurre";

        #endregion

        #region variables

        View Vista;

        EditText EdtOcurreCP;

        Button tvCancelar;
        ImageButton BtnBuscarSucursalOcurre;
        AndroidX.RecyclerView.Widget.RecyclerView RecicleSucursalesOcurre;
        AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager linearLayoutManager;

        AdapterRecyclerSucursalesOcurre adapter;
        /// <summary>
        /// Adapter_ItemClick reads the tapped branch from this field by position, so it has to
        /// point to the same list the adapter shows. BuscarSucursalesOcurre sets both together.
        /// </summary>
        List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto> Sucursales;

        Activity Actividad;
        CatalogoActivity catalogoActivity;

        AdministradorPedidos administradorPedidos;
        ProgressBar pbProgresodireccion;
        PagoTarjetaFragment fragmentPago;

        #endregion
        
        #region propiedades



        #endregion

        #region constructores

        /// <summary>
        /// The list starts out empty, so the adapter built in OnCreateView gets a non-null
        /// collection before any search has run.
        /// </summary>
        public DialogoSeleccionSucursalOcurre(PagoTarjetaFragment fragmentPago)
        {
            Sucursales = new List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto>();
            administradorPedidos = NorvaTor.Core.Negocio.AdministradorPedidos.Instance;
            this.fragmentPago = fragmentPago;
        }

        #endregion

        #region metodos

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Back and outside touches cannot close the dialog. Only the cancel button or picking
            // a branch dismisses it.
            this.Dialog.SetCancelable(false);
            Vista = inflater.Inflate(Resource.Layout.dialogo_seleccion_ocurre, container, false);

            BtnBuscarSucursalOcurre = Vista.FindViewById<ImageButton>(Resource.Id.popup_buscarDir);
            EdtOcurreCP = Vista.FindViewById<EditText>(Resource.Id.popup_ocurreCP);
            RecicleSucursalesOcurre = Vista.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.popup_recycler_ocurre);
            // The button with id popup_aceptar is the one wired to the cancel logic.
            tvCancelar = Vista.FindViewById<Button>(Resource.Id.popup_aceptar);
            tvCancelar.Click += BtnCancelarOpcion_Click;
            pbProgresodireccion = Vista.FindViewById<ProgressBar>(Resource.Id.pbProgresodireccion);

            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;
            adapter = new AdapterRecyclerSucursalesOcurre(Sucursales, Actividad, false, new List<NorvaTor.Core.BL.Usuarios.Dto.SucursalesPorCiudadDto>());

            BtnBuscarSucursalOcurre.Click += async (sender, e) =>
            {
                pbProgresodireccion.Visibility = ViewStates.Visible;
                // Only a text of exactly five characters starts a search. For "1234", no call is
                // made and the bar is simply shown and then hidden.
                if (EdtOcurreCP.Text.Length == 5)
                {
                    await BuscarSucursalesOcurre(EdtOcurreCP.Text);
                }
                if (pbProgresodireccion != null)
                    pbProgresodireccion.Visibility = ViewStates.Gone;
            };

            linearLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(Actividad);
            RecicleSucursalesOcurre.SetLayoutManager(linearLayoutManager);
            RecicleSucursalesOcurre.SetAdapter(adapter);

            // The null-conditional chain prefills only when the current payment already carries a
            // delivery address.
            if(administradorPedidos?.PagoActual?.DireccionEnvio?.DomicilioEntrega != null)
            {
                try
                {
                    pbProgresodireccion.Visibility = ViewStates.Visible;
                    EdtOcurreCP.Text = administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal;
                    // The surrounding try covers only the setup. Errors from the search itself are
                    // handled inside BuscarSucursalesOcurre.
                    Actividad.RunOnUiThread(async () =>
                    {               
                        await BuscarSucursalesOcurre(EdtOcurreCP.Text);              
                        pbProgresodireccion.Visibility = ViewStates.Gone;
                        CerrarTeclado();
                    });
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Error: " + ex.Message);
                }
                
            }

            // Hides the bar whether or not a prefill search was started. The prefill lambda hides
            // it again after its search finishes.
            pbProgresodireccion.Visibility = ViewStates.Gone;

            adapter.ItemClick += Adapter_ItemClick;

            return Vista;
        }

        /// <summary>
        /// The finally block always clears both return-to-start flags and dismisses the dialog,
        /// even when no branch was applied.
        /// </summary>
        private async void Adapter_ItemClick(object sender, int position)
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);

                pbProgresodireccion.Visibility = ViewStates.Visible;
                // The position comes from the adapter. An index outside Sucursales throws and ends
                // up in the catch.
                var sucursalActual = Sucursales[position];
                if (sucursalActual != null)
                {
                    var resultado = await CambiarDireccion(sucursalActual);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error en DialogoSeleccionOcurre -> CambiarDireccion" + ex.Message);
            }
            finally
            {
                AdministradorPedidos.Instance.regresarAInicioDesdePickUp = false;
                AdministradorPedidos.Instance.regresarAInicio = false;
                Dismiss();
            }
            
        }

        async void BtnBuscarSucursalOcurre_Click(object sender, EventArgs e)
        {
            if (EdtOcurreCP.Text.Length == 5)
            {
                await BuscarSucursalesOcurre(EdtOcurreCP.Text);
                CerrarTeclado();
            }
        }

        //Metodo para el boton cancel del diálogo
        private void BtnCancelarOpcion_Click(object sender, EventArgs e)
        {
            // The flag being set means the flow should go back to the start. Every remembered
            // pick-up, ocurre and delivery selection is cleared, along with the cached order
            // status list, before the fragment stack is replaced.
            if (AdministradorPedidos.Instance.regresarAInicio)
            {
                administradorPedidos.sucursalAnteriorPickUp = null;
                administradorPedidos.sucursalAnteriorOcurre = null;
                administradorPedidos.direccionPaqueteriaAnterior = null;
                administradorPedidos.direccionAnterior = null;
                AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;
                var locSplash = Activity ?? ZalvazoApp.ActividadActual;
                var mainActivity = locSplash as CatalogoActivity;
                mainActivity.PopAll(false);
                var transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                // The four animations are, in order: enter, exit, pop-enter and pop-exit.
                transaction.SetCustomAnimations(Resource.Animation.abc_slide_in_left, Resource.Animation.abc_slide_out_right,
                    Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);

                FragmentConsultasPedidos fragmentFiltroPedidoPapeleria = new FragmentConsultasPedidos();
                // Replaces whatever fragment is in fragmentContainer with the orders query
                // fragment, tagged "FragmentConsultasPedidos".
                transaction.Replace(Resource.Id.fragmentContainer, fragmentFiltroPedidoPapeleria, "FragmentConsultasPedidos"); //Agrega el Fragment del catalogo
                transaction.Commit();

                // The threshold comes from the "MostrarComentariosPedidosCantidad" parameter and
                // falls back to "3" when that parameter is null or empty. int.Parse throws if the
                // value is not numeric.
                var MostrarComentarios = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");

                AppPreferences appPreferences = new AppPreferences(ZalvazoApp.ActividadActual as CatalogoActivity);

                // This is a wrap-around counter. With a threshold of 3 and MostrarMensajeVoz on, a
                // stored 3 resets to 0. Otherwise the count goes up by one, so 2 becomes 3, or 3
                // becomes 4 when MostrarMensajeVoz is off.
                if(appPreferences.MostrarMensajeVoz && appPreferences.NumeroPedidos == int.Parse(MostrarComentarios))
                {
                    appPreferences.NumeroPedidos = 0;
                }
                else
                {
                    appPreferences.NumeroPedidos = appPreferences.NumeroPedidos + 1;
                }

                Dismiss();
            }
            else
            {
                try
                {
                    // Puts back the delivery type that was active before this dialog opened. Then
                    // it asks the order screen to reload through its callback, if one is
                    // registered.
                    administradorPedidos.TipoEntrega = administradorPedidos.TipoEntregaAnterior;
                    administradorPedidos.regresarAInicioDesdePickUp = false;
                    administradorPedidos.regresarAInicio = false;
                    Dismiss();
                    ((Actividad ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    administradorPedidos.RecargarInformacionPedido?.Invoke();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en DialogoSeleccionOcurre -> CambiarDireccion" + ex.Message);
                }
            }


        }

        /// <summary>
        /// Builds the request from the postal code and the numeric country id and awaits the branch
        /// query. A null response or an empty branch list hides the progress bar and shows an
        /// accept-only dialog with AdministradorPedidos.UltimoMensajeError. The finally block
        /// always hides progress and the keyboard.
        /// </summary>
        public async Task BuscarSucursalesOcurre(string codigoPostal)
        {
            try
            {
                NorvaTor.Core.BL.Pedidos.Dto.ConsultarSucursalesOcurreSolicitudDto direccionRequest = new NorvaTor.Core.BL.Pedidos.Dto.ConsultarSucursalesOcurreSolicitudDto()
                {

                    CodigoPostal = codigoPostal,
                    PaisId = AdministradorComun.Instance.PaisActualNumerico,
                };

                NorvaTor.Core.BL.Pedidos.Dto.ConsultarSucursalesOcurreRespuestaDto Respuesta = await administradorPedidos.ConsultarSucursalesOcurre(direccionRequest);

                // Results are cleared and the adapter notified before the response is checked, so
                // stale branches disappear even when the new search fails.
                Sucursales.Clear();
                adapter.NotifyDataSetChanged();
                if (Respuesta != null)
                {
                    if (Respuesta.Sucursales?.Count > 0)
                    {
                        // The reference is replaced and handed to the adapter, which keeps
                        // Sucursales and adapter.Sucursales in step for Adapter_ItemClick.
                        Sucursales = Respuesta.Sucursales;
                        adapter.Sucursales = Sucursales;
                        RecicleSucursalesOcurre.SetAdapter(adapter);
                        
                    }
                    else
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        string tituloBusquedaDireccion = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.titulo_busqueda_de_direccion);
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(tituloBusquedaDireccion, AdministradorPedidos.UltimoMensajeError);
                    }
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    string tituloBusquedaDireccion = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.titulo_busqueda_de_direccion);
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(tituloBusquedaDireccion, AdministradorPedidos.UltimoMensajeError);
                }

            }
            catch (Exception ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en DialogoSeleccionOcurre -> BuscarSucursalesOcurre" + ex.Message);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                CerrarTeclado();
            }

        }

        /// <summary>
        /// Hides the soft keyboard using the window token of the dialog's view. Any failure is only
        /// logged under the "NorvaTor" tag.
        /// </summary>
        private void CerrarTeclado()
        {
            try
            {
                var keyboardManager = (Android.Views.InputMethods.InputMethodManager)Vista.Context.GetSystemService(Android.Content.Context.InputMethodService);
                keyboardManager.HideSoftInputFromWindow(Vista.WindowToken, 0);

            }
            catch (Exception ex)
            {
                Log.Error("NorvaTor", "Error en Cerrar Teclado: " + ex.Message);
            }
        }

        /// <summary>
        /// Turns the chosen branch into the order's delivery address and ocurre shipping settings
        /// on AdministradorPedidos.PagoActual. It records the branch as the previous selection,
        /// dismisses the dialog and triggers a reload. It returns true on both the success path and
        /// the error path.
        /// </summary>
        private async Task<bool> CambiarDireccion(NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto sucursal)
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);

                var respuestaCondados = await AdministradorUsuarios.Instance.ConsultarDireccionPorCodigoPostal(sucursal.CodigoPostal);
                // FirstOrDefault gives null when the postal code returns no counties. Reading
                // EstadoAlias then throws, which skips every change below and goes to the catch.
                var condado = respuestaCondados.CondadosPorEstado.FirstOrDefault();

                NorvaTor.Core.Negocio.DireccionDto direccion = new NorvaTor.Core.Negocio.DireccionDto()
                {
                    CodigoPostal = sucursal.CodigoPostal,
                    Calle = sucursal.Calle,
                    Ciudad = sucursal.Ciudad,
                    Estado = sucursal.Estado,
                    IsDireccionDefault = false,
                    ClavePais = AdministradorComun.Instance.PaisActualNumerico,
                    EstadoAlias = condado.EstadoAlias
                };

                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;


                OrdenCompraDto ordenCompra;
                // Both the wrapper and its inner order are checked. An existing order is updated
                // in place, which keeps fields this method does not set.
                if (AdministradorPedidos.Instance.PagoActual.OrdenCompra != null && AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra != null)
                {
                    ordenCompra = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra;
                }
                else
                {
                    AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
                    ordenCompra = new OrdenCompraDto();
                }

                ordenCompra.TipoEnvioId = (int)Enumerados.TipoEntrega.Ocurre;
                ordenCompra.SucursalEnvio = sucursal.Nombre;
                ordenCompra.DireccionEnvioDetalle = direccion;

                AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = ordenCompra;

                // Recorded so that a later cancel, which restores TipoEntregaAnterior, falls back
                // to ocurre delivery with this branch and address.
                AdministradorPedidos.Instance.TipoEntregaAnterior = Enumerados.TipoEntrega.Ocurre;
                administradorPedidos.sucursalAnteriorOcurre = sucursal;
                administradorPedidos.direccionPaqueteriaAnterior = direccion;
                // Choosing an ocurre branch clears any remembered pick-up branch and plain
                // delivery address, so only one previous selection remains.
                administradorPedidos.sucursalAnteriorPickUp = null;
                administradorPedidos.direccionAnterior = null;
                administradorPedidos.regresarAInicioDesdePickUp = false;
                administradorPedidos.regresarAInicio = false;
                Dismiss();
                ((Actividad ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                administradorPedidos.RecargarInformacionPedido?.Invoke();
            }
            catch(Exception ex)
            {
                ((Actividad ?? ZalvazoApp.ActividadActual) as CatalogoActivity)?.SetProgressVisibility(ViewStates.Gone);
                System.Console.WriteLine("Error en DialogoSeleccionOcurre -> CambiarDireccion" + ex.Message);
            }
            // Both paths return true, so callers cannot tell from the result whether the change
            // was applied.
            return true;
        }

        #endregion

    }
}
