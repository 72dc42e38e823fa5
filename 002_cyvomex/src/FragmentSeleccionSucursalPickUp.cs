/*
 * Shows a dialog where the user picks a pickup branch by choosing a state, then a city, then a
 * branch, and writes that branch's address into the order held by the shared AdministradorPedidos
 * singleton. When the view is built, two chains start side by side. One fetches the customer's
 * shipping address for pickup, resets the carrier data and regenerates the purchase order. The
 * other fills the state spinner, keeping only states that have branches. Picking a state loads its
 * cities that have branches, picking a city fills the RecyclerView, and tapping a row calls
 * CambiarDireccion, which updates the order and dismisses. AllowLoadData gates the state and city
 * loads, and the cancel button either confirms a return to the start or restores the previous
 * delivery type.
 */
using Android.App;
using Android.OS;
using Android.Views;
using System;
using System.Linq;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using System.Threading.Tasks;
using CyvoMex.Afiliacion.Adapters;
using CyvoMex.BolsaCompra.Pedido.Adaptadores;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex
{

    /// <summary>
    /// Order state lives in the AdministradorPedidos singleton rather than in the fragment, so
    /// changes made here persist after Dismiss.
    /// </summary>
    public class FragmentSeleccionSucursalPickUp : AndroidX.Fragment.App.DialogFragment
    {
        #region
        /// <summary>
        /// Same singleton as administradorUsuarios, which is the reference the loading methods
        /// actually use.
        /// </summary>
        private AdministradorUsuarios infoUsuario = AdministradorUsuarios.Instance;
        public const string TAG = "FragmentSeleccionSucursalPickUp";
        private Activity Actividad;
        private CatalogoActivity catalogoActivity;
        /// <summary>
        /// Shared order manager: holds PagoActual, the delivery types, the previous-selection
        /// fields cleared here and the SeleccionarPaqueteria event this fragment subscribes to.
        /// </summary>
        private AdministradorPedidos adminitradorPedidos;
        private AdministradorComun administradorComun;
        private AdministradorUsuarios administradorUsuarios;

        /// <summary>
        /// False until OnCreateView sets it, so the Estado assignment in the constructor never
        /// triggers a city load. ObtenerEstados and ObtenerCiudadesPorEstado request nothing while
        /// it is false.
        /// </summary>
        public bool AllowLoadData { get; set; }
        /// <summary>
        /// Cities of the selected state that have at least one branch, sorted by name, with a
        /// placeholder at index 0 that the city handler skips.
        /// </summary>
        public List<CiudadesPorEstadoDto> Ciudades { get; set; }
        private AdapterSpinnerEstados AdapterSpinnerEstados;
        private AdapterSpinnerCiudades AdapterSpinnerCiudades;
        /// <summary>
        /// States with at least one branch, in server order, with a placeholder at index 0.
        /// loadEstados searches it for the current Estado.
        /// </summary>
        public List<EstadosPorPaisDto> Estados { get; set; }
        public Spinner spnPickUpEstado;
        public Spinner spnPickUpCiudad;

        public EstadosPorPaisDto estado;
        /// <summary>
        /// Assigning a different state with a positive Id while AllowLoadData is true also queues
        /// ObtenerCiudadesPorEstado on the UI thread of the current activity, without awaiting it.
        /// Any other assignment only stores the value.
        /// </summary>
        public EstadosPorPaisDto Estado
        {
            get => estado;
            set
            {
                if (estado != value && value.Id > 0 && AllowLoadData)
                {
                    // The field is set before the load is queued so that estado.Id inside the
                    // lambda reads the new state.
                    estado = value;
                    ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () => await ObtenerCiudadesPorEstado(estado.Id));
                }
                else
                {
                    estado = value;
                }
                
            }
        }
        public CiudadesPorEstadoDto ciudad;
        public CiudadesPorEstadoDto Ciudad
        {
            get => ciudad;
            set
            {
                ciudad = value;
            }
        }

        /// <summary>
        /// Branches of the selected city. The adapter receives this same list and Adapter_ItemClick
        /// indexes it by row position, so the two must stay in step. BuscarSucursalesPorCiudad
        /// replaces it with each non-empty result.
        /// </summary>
        List<SucursalesPorCiudadDto> Sucursales;
        AdapterRecyclerSucursalesOcurre adapter;
        RecyclerView RecicleSucursalesOcurre;        
        private RecyclerView.LayoutManager linearLayoutManager;
        private Button btnCancelarPickUp;
        public Filter Filter { get; set; }
        private ProgressBar pgbLoading;

        /// <summary>
        /// Reset to false on every state or city selection and set to true only by a row tap.
        /// CambiarDireccion dismisses when it is true and shows an alert otherwise.
        /// </summary>
        bool isSucursalSeleccionada;
        #endregion

        /// <summary>
        /// Runs before any view exists and before AllowLoadData becomes true, so the Estado
        /// assignment takes the plain-store branch of the setter. Sucursales starts empty so the
        /// adapter built in OnCreateView has a list to show.
        /// </summary>
        public FragmentSeleccionSucursalPickUp()
        {            
            administradorUsuarios = AdministradorUsuarios.Instance;
            adminitradorPedidos = AdministradorPedidos.Instance;
            administradorComun = AdministradorComun.Instance;
            Estado = new EstadosPorPaisDto();
            Ciudad = new CiudadesPorEstadoDto();
            Sucursales = new List<SucursalesPorCiudadDto>();
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            // Enables the options-menu callbacks below for this fragment.
            HasOptionsMenu = true;
            ZalvazoApp.CambiarFragmentReservado = false;
        }

        /// <summary>
        /// Wires the views, then starts the order chain and the state load without awaiting either.
        /// Each chain hops back to the UI thread through RunOnUiThread in its continuation.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            ZalvazoApp.CambiarFragmentReservado = false;
            View view = inflater.Inflate(Resource.Layout.FragmentSeleccionSucursalPickUp, container, false);
            // Falls back to the app's current activity when Activity is null. The as-cast yields
            // null for an activity that is not a CatalogoActivity, and the later calls on
            // catalogoActivity rely on it.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;
            catalogoActivity.SetProgressVisibility(ViewStates.Visible);
            pgbLoading = view.FindViewById<ProgressBar>(Resource.Id.loadingPanelSucursalPickup);
            RecicleSucursalesOcurre = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewSucursalesPickUp);
            btnCancelarPickUp = view.FindViewById<Button>(Resource.Id.btnSeleccionSucursalPickUpCancelar);
            btnCancelarPickUp.Enabled = true;

            // Subscribed here and removed in OnDestroyView. Keeping the pair matched stops a
            // recreated view from handling the event twice.
            adminitradorPedidos.SeleccionarPaqueteria += ObtenerPaqueteriaSeleccionada;
            // ContinueWith runs whether the task completed or faulted, and it runs on a pool
            // thread, hence the RunOnUiThread hop before views are touched.
            ConsultarMetodoEnvio().ContinueWith(x => ((Activity)Activity ?? (Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
            {
                RevisarPaqueterias();
            }));

            // The adapter starts on the empty Sucursales list. BuscarSucursalesPorCiudad later
            // swaps in a new adapter for each city that returns branches.
            adapter = new AdapterRecyclerSucursalesOcurre(new List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto>(), Actividad, true, Sucursales);
            adapter.ItemClick += Adapter_ItemClick;
            RecicleSucursalesOcurre.SetAdapter(adapter);
            // Both spinners must be found before loadEstados starts, because its first synchronous
            // steps assign their adapters.
            spnPickUpCiudad = view.FindViewById<Spinner>(Resource.Id.spnSeleccionSucursalPickUpCiudad);
            spnPickUpEstado = view.FindViewById<Spinner>(Resource.Id.spnSeleccionSucursalPickUpEstado);
            spnPickUpEstado.ItemSelected += SpnPickUpEstado_ItemSelected;

            // The state spinner stays hidden and the local progress bar stays shown until the
            // continuation below swaps them after the states load.
            spnPickUpEstado.Visibility = ViewStates.Gone;
            // Must be true before loadEstados runs, since ObtenerEstados skips the request when it
            // is false.
            AllowLoadData = true;
            pgbLoading.Visibility = ViewStates.Visible;
            // Because ContinueWith ignores the outcome, a failed load still reveals the spinner
            // and hides the progress bar.
            loadEstados().ContinueWith(x => ((Activity)Activity ?? (Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
            {
                spnPickUpEstado.Visibility = ViewStates.Visible;
                pgbLoading.Visibility = ViewStates.Gone;
            }));

            #region OnClick
            // regresarAInicioDesdePickUp chooses the path. When it is set, the user is asked
            // before pickup is abandoned. Otherwise the delivery type that was saved as previous
            // is restored and the dialog closes.
            btnCancelarPickUp.Click += (sender, e) =>
            {
                if (adminitradorPedidos.regresarAInicioDesdePickUp)
                {
                    // The ?? fallback covers the case where Activity is null when the click
                    // arrives.
                    string titulo = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.tv_txt_oh_no);
                    string mensaje = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.pickup_deseas_cambiar_opcion);
                    string Button_Confirmar = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.txt_acept);
                    string button_Cancelar = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.cancel);
                    // On confirm, the handler clears the back stack and the four remembered
                    // previous selections, pops to the start if the flag is still set, then
                    // dismisses.
                    EventHandler<Android.Content.DialogClickEventArgs> handlerSi = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object senderEvento, Android.Content.DialogClickEventArgs eEvento)
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();

                        adminitradorPedidos.sucursalAnteriorPickUp = null;
                        adminitradorPedidos.direccionPaqueteriaAnterior = null;
                        adminitradorPedidos.sucursalAnteriorOcurre= null;
                        adminitradorPedidos.direccionAnterior = null;

                        if (adminitradorPedidos.regresarAInicioDesdePickUp)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                        }
                        this.Dismiss();
                    });

                    // Declining changes no state.
                    EventHandler<Android.Content.DialogClickEventArgs> handlerNo = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object senderEvento, Android.Content.DialogClickEventArgs eEvento)
                    {

                    });

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, handlerSi, handlerNo, null, Button_Confirmar, button_Cancelar);

                }
                else
                {
                    try
                    {

                        // Restores TipoEntregaAnterior as the current delivery type and clears
                        // both return-to-start flags.
                        AdministradorPedidos.Instance.TipoEntrega = AdministradorPedidos.Instance.TipoEntregaAnterior;
                        adminitradorPedidos.regresarAInicioDesdePickUp = false;
                        adminitradorPedidos.regresarAInicio = false;
                        Dismiss();
                        ((Actividad ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                        // Progress is shown before the reload callback so the reload runs behind
                        // the indicator. The callback is skipped when nothing is subscribed.
                        AdministradorPedidos.Instance.RecargarInformacionPedido?.Invoke();
                    }
                    catch (Exception exQuitarArticuloCarrito)
                    {
                        Console.WriteLine("Error en DialogoSeleccionOcurre -> CambiarDireccion" + exQuitarArticuloCarrito.Message);
                    }
                    // Dismiss is repeated after the try so the dialog closes even if a step above
                    // throws.
                    Dismiss();
                }
                
            };
            #endregion
            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Undoes the event subscription made in OnCreateView and resets EsPagarDespues on the
        /// shared order manager.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            adminitradorPedidos.SeleccionarPaqueteria -= ObtenerPaqueteriaSeleccionada;
            adminitradorPedidos.EsPagarDespues = false;
        }

        /// <summary>
        /// Stops the activity's counter through FuncionesGenerales only when TiempoTranscurrido is
        /// above zero.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if ((ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.TiempoTranscurrido > 0)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.PararContadorDiferencia();
            }
        }

        /// <summary>
        /// Each resume sets the action bar title and uses the current activity's nombreSucursal as
        /// the toolbar subtitle.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.seleccion_sucursal));
            (Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;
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

        /// <summary>
        /// Returning false reports the item as not consumed, which leaves menu handling to the
        /// activity or other fragments.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Attached by ObtenerCiudadesPorEstado. Row 0 is the placeholder and is ignored. Any other
        /// row becomes Ciudad, and that city's branches are loaded. The method is async void, so
        /// the catch here is the only place its errors are seen.
        /// </summary>
        private async void SpnPickUpCiudad_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Clearing the flag first means a branch picked for an earlier city no longer
                // counts.
                isSucursalSeleccionada = false;
                if (e.Position == 0)
                {
                    return;
                }
                Spinner spinner = (Spinner)sender;
                Ciudad = spinner.GetItemAtPosition(e.Position).Cast<CiudadesPorEstadoDto>();
                await BuscarSucursalesPorCiudad(Ciudad.Id);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en SpnAfiliacionCiudad_ItemSelected:" + ex.Message);
            }
        }

        /// <summary>
        /// Row 0 is the placeholder and is ignored. For a real row, assigning Estado goes through
        /// the setter, which also queues ObtenerCiudadesPorEstado when the state changed. The
        /// awaited call here then loads the cities for that state.
        /// </summary>
        private async void SpnPickUpEstado_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                isSucursalSeleccionada = false;

                if (e.Position == 0)
                {
                    return;
                }
                Spinner spinner = (Spinner)sender;
                Estado = spinner.GetItemAtPosition(e.Position).Cast<EstadosPorPaisDto>();
                await ObtenerCiudadesPorEstado(Estado.Id);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en SpnAfiliacionEstado_ItemSelected:" + ex.Message);
            }
        }

        /// <summary>
        /// Loads the state list and preselects the current Estado without firing the selection
        /// handler. Errors inside ObtenerEstados are caught there. An exception in the selection
        /// steps faults the returned task, which the OnCreateView continuation still follows.
        /// </summary>
        private async Task<bool> loadEstados()
        {
            catalogoActivity.SetProgressVisibility(ViewStates.Visible);
            spnPickUpEstado.Adapter = AdapterSpinnerEstados;
            spnPickUpCiudad.Adapter = AdapterSpinnerCiudades;

            await ObtenerEstados();
            // The listener is detached around SetSelection so the selection made in code does not
            // reach SpnPickUpEstado_ItemSelected, then it is restored.
            var seleccionItemEstadoCounterPart = spnPickUpEstado.OnItemSelectedListener;
            spnPickUpEstado.OnItemSelectedListener = null;
            // Looks up the state whose Id equals Estado.Id. If none matches, FirstOrDefault
            // returns null and IndexOf gives -1.
            spnPickUpEstado.SetSelection(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == Estado.Id)), false);
            spnPickUpEstado.OnItemSelectedListener = seleccionItemEstadoCounterPart;

            // The city spinner's listener is cleared here. ObtenerCiudadesPorEstado attaches the
            // city handler afresh when cities arrive.
            var seleccioItemCiudadCounterPart = spnPickUpCiudad.OnItemSelectedListener;
            spnPickUpCiudad.OnItemSelectedListener = null;
            AllowLoadData = true;
            catalogoActivity.SetProgressVisibility(ViewStates.Invisible);

            return true;
        }
        /// <summary>
        /// Shared failure path for the order chain. It logs, awaits CancelarPedido on the activity
        /// and hides progress, then shows mensaje in a one-button dialog. Accepting that dialog
        /// clears the back stack and opens the Seguimientos consultation view.
        /// </summary>
        private async Task realizarAccionExcepcion(Exception ex, string mensaje, string metodo)
        {

            Console.WriteLine("Error en FragmentSeleccionSucursalPickUp -> " + metodo + ": " + ex.Message);
            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
            Console.WriteLine("LÍNEA 386 PICKUP");
            string titulo = ((Android.Content.Context)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).Resources.GetString(Resource.String.tv_txt_oh_no);
            EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarDialogoError = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object sender, Android.Content.DialogClickEventArgs e)
            {
                CatalogoActivity activity = ZalvazoApp.ActividadActual as CatalogoActivity;
                activity.ClearBackStack();
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
            });
            string Button_Confirmar = ((Android.Content.Context)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).Resources.GetString(Resource.String.entendido);
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, handlerAceptarDialogoError, null, null, Button_Confirmar, null);
        }

        /// <summary>
        /// Requests the states of the current country, then asks for each state's branches one
        /// request at a time and keeps only states with at least one. Example: with three states
        /// where the second has no branches, Estados ends as the placeholder plus two states, three
        /// entries. A null response leaves Estados and the adapter unchanged.
        /// </summary>
        private async Task ObtenerEstados()
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                if (AllowLoadData)
                {
                    var respuesta = await administradorUsuarios.ConsultarEstadosPorPais(AdministradorComun.Instance.PaisActualNumerico);
                    if (respuesta != null)
                    {
                        List<EstadosPorPaisDto> estadosTemp = new List<EstadosPorPaisDto>();
                        for (int i = 0; i < respuesta.Estados.Count; i++)
                        {
                            var sucursalesPorEstado = await administradorUsuarios.ConsultarSucursalesPorEstado(AdministradorComun.Instance.PaisActualNumerico, respuesta.Estados.ElementAt(i).Id);
                            if (sucursalesPorEstado != null && sucursalesPorEstado.Sucursales.Count > 0)
                            {
                                estadosTemp.Add(respuesta.Estados.ElementAt(i));
                            }
                        }
                        respuesta.Estados = estadosTemp;
                        // The placeholder has only Nombre set and sits at index 0, which both
                        // selection handlers skip by position.
                        respuesta.Estados.Insert(0, new NorvaTor.Core.BL.Usuarios.Dto.EstadosPorPaisDto()
                        {
                            Nombre = Resources.GetString(Resource.String.seleccione_estado)
                        });
                        Estados = respuesta.Estados;
                        // A fresh adapter is built on each load and attached so the spinner shows
                        // the filtered list.
                        AdapterSpinnerEstados = new AdapterSpinnerEstados(Estados, Activity);
                        AdapterSpinnerEstados.Estados = respuesta.Estados;
                        spnPickUpEstado.Adapter = AdapterSpinnerEstados;
                    }
                }
                catalogoActivity.SetProgressVisibility(ViewStates.Invisible);
            }
            catch (NorvaTor.Core.ExcepcionLocal exCP)
            {
                // ExcepcionLocal carries a message meant for the user, which is shown in an
                // accept-only dialog. Any other exception is only logged.
                string titulo = ((Android.Content.Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tv_txt_oh_no);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, exCP.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Applies the same filtering as ObtenerEstados to the cities of estadoId. Each city is
        /// kept only if its branch query returns at least one branch, with one request per city in
        /// sequence. Kept cities are sorted by lower-cased name, so Beta and alfa come out as alfa,
        /// Beta, and the placeholder goes first.
        /// </summary>
        private async Task ObtenerCiudadesPorEstado(int estadoId)
        {
            try
            {
                // When loading is not allowed, nothing is requested and only the finally block
                // runs.
                if (AllowLoadData)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var respuesta = await administradorUsuarios.ConsultarCiudadesPorEstado(estadoId);
                    if (respuesta != null)
                    {
                        List<CiudadesPorEstadoDto> ciudadesTemp = new List<CiudadesPorEstadoDto>();
                        for (int i = 0; i < respuesta.Ciudades.Count; i++)
                        {
                            var sucursalesPorCiudad = await administradorUsuarios.ConsultarSucursalesPorCiudad(AdministradorComun.Instance.PaisActualNumerico, respuesta.Ciudades.ElementAt(i).Id);
                            if(sucursalesPorCiudad!=null && sucursalesPorCiudad.Sucursales.Count > 0)
                            {
                                ciudadesTemp.Add(respuesta.Ciudades.ElementAt(i));
                            }                            
                        }
                        respuesta.Ciudades = ciudadesTemp;
                        Ciudades = respuesta.Ciudades.OrderBy(x => x.Nombre.ToLower()).ToList();
                        Ciudades.Insert(0, new NorvaTor.Core.BL.Usuarios.Dto.CiudadesPorEstadoDto()
                        {
                            Nombre = Resources.GetString(Resource.String.seleccione_ciudad)
                        });
                        AdapterSpinnerCiudades = new AdapterSpinnerCiudades(Ciudades, Activity);
                        AdapterSpinnerCiudades.Ciudades = Ciudades;
                        spnPickUpCiudad.Adapter = AdapterSpinnerCiudades;
                        // Removing before adding leaves exactly one subscription however many
                        // times the cities are reloaded.
                        spnPickUpCiudad.ItemSelected -= SpnPickUpCiudad_ItemSelected;
                        spnPickUpCiudad.ItemSelected += SpnPickUpCiudad_ItemSelected;
                    }
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                    Console.WriteLine("LÍNEA 490 PICKUP");
                }
                return;
            }
            catch (NorvaTor.Core.ExcepcionLocal exCP)
            {
                string titulo = ((Android.Content.Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tv_txt_oh_no);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, exCP.Message);
                return;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                Console.WriteLine("LÍNEA 509 PICKUP");
            }
        }

        /// <summary>
        /// Fetches the pickup branches for the city. The current list is cleared only after the
        /// response arrives, so the old rows stay visible during the request. With results,
        /// Sucursales becomes the returned list and a new adapter and layout manager are built
        /// around it. Without results, the list stays empty and an alert shows
        /// AdministradorPedidos.UltimoMensajeError.
        /// </summary>
        private async Task BuscarSucursalesPorCiudad(int ciudadaId)
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                var sucursalResultado = await adminitradorPedidos.ConsultarSucursalesPickUp(AdministradorComun.Instance.PaisActualNumerico, ciudadaId);
                // Clear mutates the list the current adapter holds, so NotifyDataSetChanged is
                // needed for the view to drop the rows.
                Sucursales.Clear();
                adapter.NotifyDataSetChanged();
                if (sucursalResultado != null && sucursalResultado.Sucursales.Count > 0)
                {
                    Sucursales = sucursalResultado.Sucursales;
                    // The new adapter must receive the same list object that Adapter_ItemClick
                    // indexes.
                    adapter = new AdapterRecyclerSucursalesOcurre(new List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto>(), Actividad, true, Sucursales);
                    adapter.SucursalesPickUp = Sucursales;
                    linearLayoutManager = new LinearLayoutManager(Actividad);
                    RecicleSucursalesOcurre.SetLayoutManager(linearLayoutManager);
                    // The adapter is new, so the removal finds nothing. The add wires row taps to
                    // Adapter_ItemClick.
                    adapter.ItemClick -= Adapter_ItemClick;
                    adapter.ItemClick += Adapter_ItemClick;
                    RecicleSucursalesOcurre.SetAdapter(adapter);
                }
                else
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Invisible);
                    Console.WriteLine("LÍNEA 543 PICKUP");
                    string titulo = ((Android.Content.Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.titulo_alerta_sin_ocurre_pickup);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, AdministradorPedidos.UltimoMensajeError);
                }
                catalogoActivity.SetProgressVisibility(ViewStates.Invisible);
                Console.WriteLine("LÍNEA 550 PICKUP");
            }
            catch (Exception exBuscarSucursalPorCiudad)
            {
                Console.WriteLine("Error en FragmentSeleccionSucursal -> BuscarSucursalesPickUp "+ exBuscarSucursalPorCiudad.Message);
            }
            finally
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Invisible);
                Console.WriteLine("LÍNEA 560 PICKUP");
            }

        }

        /// <summary>
        /// Maps the tapped row to Sucursales by index, which holds because the adapter was built on
        /// that same list. Sets the flag that CambiarDireccion checks before dismissing.
        /// </summary>
        private void Adapter_ItemClick(object sender, int position)
        {
            SucursalesPorCiudadDto sucursal = Sucursales[position];

            if (sucursal != null)
            {
                isSucursalSeleccionada = true;
                CambiarDireccion(sucursal);
            }
        }

        /// <summary>
        /// Applies the chosen branch to the order. It copies the branch address into a new
        /// DireccionDto, makes PickUp both the current and the previous delivery type, and
        /// remembers this branch while forgetting the other previous selections. It then updates
        /// the purchase order fields and invokes the reload callback.
        /// </summary>
        private void CambiarDireccion(SucursalesPorCiudadDto sucursal)
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);

                // The copy is marked as not default. Every other field is taken from the branch
                // address as is.
                DireccionDto direccion = new DireccionDto()
                {
                    CodigoPostal = sucursal.Direccion.CodigoPostal,
                    Calle = sucursal.Direccion.Calle,
                    Ciudad = sucursal.Direccion.Ciudad,
                    Estado = sucursal.Direccion.Estado,
                    IsDireccionDefault = false,
                    ClaveCiudad = sucursal.Direccion.ClaveCiudad,
                    ClaveColonia= sucursal.Direccion.ClaveColonia,
                    ClaveEstado= sucursal.Direccion.ClaveEstado,
                    ClavePais= sucursal.Direccion.ClavePais,
                    Colonia= sucursal.Direccion.Colonia,
                    Numero= sucursal.Direccion.Numero,
                    NumeroInterior= sucursal.Direccion.NumeroInterior,
                    EstadoAlias= sucursal.Direccion.EstadoAlias,
                    Referencia= sucursal.Direccion.Referencia,
                };

                // Cambiar a PickUp
                adminitradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;
                adminitradorPedidos.TipoEntrega = TipoEntrega.PickUp;
                // Setting the previous type too means the cancel path, which restores
                // TipoEntregaAnterior, keeps PickUp.
                adminitradorPedidos.TipoEntregaAnterior = TipoEntrega.PickUp;

                // Se guarda la info temporal del pedido anterior
                adminitradorPedidos.sucursalAnteriorPickUp = sucursal;
                adminitradorPedidos.direccionPaqueteriaAnterior = null;
                adminitradorPedidos.sucursalAnteriorOcurre = null;
                adminitradorPedidos.direccionAnterior = null;

                // CAMBIO PARA PICKUP
                string suc = sucursal.Id.ToString();
                while (suc.Count() < 4) suc = "0" + suc;
                // suc, built just above, is the branch Id left-padded with zeros to at least four
                // characters: 37 becomes 0037, while 12345 stays 12345. It is stored as
                // SucursalEnvioId.
                var orden = adminitradorPedidos.PagoActual.OrdenCompra.OrdenCompra;
                orden.TipoEnvioId = (byte)TipoEntrega.PickUp;
                orden.SucursalEnvio = sucursal.Nombre;
                orden.DireccionEnvioDetalle = direccion;
                orden.SucursalEnvioId = suc;
                // Readable address joining the parts, for example Calle Uno, Numero 5, Colonia
                // Centro, Ciudad X, Estado Y and CodigoPostal 100 give Uno 5, Centro. X, Y 100.
                // Null parts become empty text.
                orden.DireccionEnvio = direccion.Calle + " " + direccion.Numero + ", " + direccion.Colonia + ". " + direccion.Ciudad + ", " + direccion.Estado + " " + direccion.CodigoPostal;
                
                // The order is written back and the delivery address set again before the reload
                // callback runs, so its listeners read the updated values.
                adminitradorPedidos.PagoActual.OrdenCompra.OrdenCompra = orden;                
                adminitradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;
                adminitradorPedidos.RecargarInformacionPedido?.Invoke();
                // Only a row tap sets the flag, so a call reached any other way shows the
                // no-branch alert instead of closing.
                if (isSucursalSeleccionada)
                {
                    var transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_from_right, Resource.Animation.slide_to_left);
                    transaction.AddToBackStack(null);

                    AppPreferences settings = new AppPreferences(ZalvazoApp.ActividadActual);
                    if(settings.TipoMetodoEntrega == (int) NorvaTor.Core.Negocio.Enumerados.TipoEntrega.Paqueteria)
                    {
                        AdministradorPedidos.Instance.regresarAInicio = false;
                    }
                    else
                    {
                        AdministradorPedidos.Instance.regresarAInicio = false;
                    }

                    // Clears both return-to-start flags before closing.
                    adminitradorPedidos.regresarAInicioDesdePickUp = false;
                    adminitradorPedidos.regresarAInicio= false;
                    this.Dismiss();
                    
                }
                else
                {
                    // Alert text comes from string resources of whichever context is available.
                    string titulo = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.tv_txt_oh_no);
                    string mensaje = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.alerta_sin_ocurre_pickup);
                    string Button_Confirmar = ((Android.Content.Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.entendido);
                    EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarDialogoError = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object sender, Android.Content.DialogClickEventArgs e)
                    {

                    });

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, handlerAceptarDialogoError, null, null, Button_Confirmar);
                }

            }
            catch (Exception exQuitarArticuloCarrito)
            {
                Console.WriteLine("Error en DialogoSeleccionOcurre -> CambiarDireccion" + exQuitarArticuloCarrito.Message);
            }
        }

        /// <summary>
        /// Handles the order manager's SeleccionarPaqueteria event while this view exists. A null
        /// carrier is ignored. Otherwise the order is regenerated first and the carrier recorded
        /// afterwards, in a continuation on a pool thread, so progress is hidden through
        /// RunOnUiThread.
        /// </summary>
        public void ObtenerPaqueteriaSeleccionada(PaqueteriaDto paqueteria)
        {
            try
            {
                if (paqueteria != null)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);


                    generarOrdenCompra().ContinueWith(x =>
                    {
                        // Runs whether or not generation succeeded, since generarOrdenCompra
                        // handles its own errors and ContinueWith ignores the outcome.
                        adminitradorPedidos.PagoActual.PaqueteriaSeleccionada = paqueteria;
                        ((Activity ?? ZalvazoApp.ActividadActual as Activity)).RunOnUiThread(() =>
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                            Console.WriteLine("LÍNEA 704 PICKUP");
                        });
                    });
                }
            }
            catch (Exception exObtenerPaqueteriaSeleccionada)
            {
                Console.WriteLine("Error en PagoTarjetaFragment -> ObtenerPaqueteriaSeleccionada: " + exObtenerPaqueteriaSeleccionada.Message);
            }
        }

        /// <summary>
        /// Regenerates the purchase order on the server. When offline, it shows a dialog and
        /// returns without generating; retry calls this method again and cancel pops to the start.
        /// Generation happens only when no payment is in progress and PagoPaypalCancelado is set;
        /// otherwise nothing changes.
        /// </summary>
        private async Task generarOrdenCompra()
        {
            try
            {
                if (!NorvaTor.Core.Utilerias.ValidateConexionInternet.internet)
                {
                    EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetSI = new EventHandler<Android.Content.DialogClickEventArgs>(async delegate (object sender, Android.Content.DialogClickEventArgs e)
                    {
                        await generarOrdenCompra();
                    });
                    EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetNO = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object sender, Android.Content.DialogClickEventArgs e)
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                    });

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(handlerAceptarInternetSI, handlerAceptarInternetNO);
                    return;
                }

                if (!AdministradorComun.Instance.PagoEnProceso && ZalvazoApp.PagoPaypalCancelado)//Evitar multiples clicks y cambio de forma de entrega
                {
                    GenerarOrdenCompraRespuestaDto ordenResultado = await adminitradorPedidos.GenerarOrdenCompra();
                    // A null result is turned into an exception so the catches choose the message:
                    // ExcepcionLocal when the manager left an error text, and a generic Exception
                    // otherwise.
                    if (ordenResultado != null)
                    {
                        adminitradorPedidos.PagoActual.OrdenCompra = ordenResultado;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        {
                            throw new NorvaTor.Core.ExcepcionLocal();
                        }
                        else
                        {
                            throw new System.Exception();
                        }
                    }
                }



            }
            catch (NorvaTor.Core.ExcepcionLocal exGenerarOrdenCompra)
            {
                // realizarAccionExcepcion is started without await, so progress is hidden here
                // while CancelarPedido may still be running.
                realizarAccionExcepcion(exGenerarOrdenCompra, AdministradorPedidos.UltimoMensajeError, "generarOrdenCompra");
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                Console.WriteLine("LÍNEA 757 PICKUP");
            }
            catch (Exception exGenerarOrdenCompra)
            {
                // Without a server message, a fixed resource string is shown instead.
                string mensaje = ((Android.Content.Context)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).Resources.GetString(Resource.String.error_consultar_paqueteria);
                realizarAccionExcepcion(exGenerarOrdenCompra, mensaje, "generarOrdenCompra");
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                Console.WriteLine("LÍNEA 764 PICKUP");
            }
        }

        /// <summary>
        /// Starts the order chain from OnCreateView. It shows progress and runs consultarDireccion
        /// for pickup, and it discards any exception so the returned task completes normally.
        /// </summary>
        private async Task ConsultarMetodoEnvio()
        {
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            try
            {
                await consultarDireccion(Convert.ToByte((byte)TipoEntrega.PickUp));
            }
            catch (Exception)
            {
            }
            finally
            {
                Console.WriteLine("LÍNEA 796 PICKUP");
            }
        }

        /// <summary>
        /// Loads the customer's shipping address into PagoActual. The chain continues only when the
        /// delivery address has Calle, Numero, Colonia, Ciudad, Estado and CodigoPostal all filled:
        /// the order is then tagged with tipoEnvioId and that address, and consultarPaqueterias
        /// runs. Offline handling matches generarOrdenCompra, with retry calling this method again.
        /// </summary>
        private async Task consultarDireccion(int tipoEnvioId)
        {
            try
            {
                try
                {

                    if (!NorvaTor.Core.Utilerias.ValidateConexionInternet.internet)
                    {
                        EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetSI = new EventHandler<Android.Content.DialogClickEventArgs>(async delegate (object sender, Android.Content.DialogClickEventArgs e)
                        {
                            await consultarDireccion(tipoEnvioId);
                        });
                        EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetNO = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object sender, Android.Content.DialogClickEventArgs e)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                        });

                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(handlerAceptarInternetSI, handlerAceptarInternetNO);
                        return;
                    }

                    ConsultarDireccionEnvioClienteRespuestaDto direccionResultado = await adminitradorPedidos.ConsultarDireccionEnvioCliente();

                    if (direccionResultado != null)
                    {
                        adminitradorPedidos.PagoActual.DireccionEnvio = direccionResultado;

                        DireccionDto domicilioEntrega = adminitradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega;
                        if (adminitradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega != null
                            && !string.IsNullOrEmpty(domicilioEntrega.Calle)
                            && !string.IsNullOrEmpty(domicilioEntrega.Ciudad)
                            && !string.IsNullOrEmpty(domicilioEntrega.CodigoPostal)
                            && !string.IsNullOrEmpty(domicilioEntrega.Colonia)
                            && !string.IsNullOrEmpty(domicilioEntrega.Estado)
                            && !string.IsNullOrEmpty(domicilioEntrega.Numero))
                        {
                            // Uses the existing order when PagoActual has one, else a new
                            // OrdenCompraDto.
                            OrdenCompraDto ordenCompra = (adminitradorPedidos.PagoActual.OrdenCompra == null) ?
                                new OrdenCompraDto() : adminitradorPedidos.PagoActual.OrdenCompra.OrdenCompra;
                            ordenCompra.TipoEnvioId = tipoEnvioId;
                            ordenCompra.DireccionEnvioDetalle = adminitradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega;
                            await consultarPaqueterias();
                        }

                    }
                    else
                    {
                        // A null response becomes ExcepcionLocal or Exception depending on whether
                        // a server message exists, as in generarOrdenCompra.
                        if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        {
                            throw new NorvaTor.Core.ExcepcionLocal();
                        }
                        else
                        {
                            throw new System.Exception();
                        }
                    }
                }
                catch (NorvaTor.Core.ExcepcionLocal exConsultarDireccionTodas)
                {
                    realizarAccionExcepcion(exConsultarDireccionTodas, AdministradorPedidos.UltimoMensajeError, "consultarDireccion");

                }
                catch (Exception exConsultarDireccionTodas)
                {
                    string mensaje = ((Android.Content.Context)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).Resources.GetString(Resource.String.error_consultar_paqueteria);
                    realizarAccionExcepcion(exConsultarDireccionTodas, mensaje, "consultarDireccion");

                }
            }
            catch (Exception exConsultarDireccion)
            {
                // The outer catch logs anything raised while the inner catches run, such as a
                // failed resource lookup.
                Console.WriteLine("Error en PagoTarjetaFragment -> consultarDireccion: " + exConsultarDireccion.Message);
            }
        }

        /// <summary>
        /// No carriers are fetched for pickup. The carrier response is set to a successful one with
        /// an empty list, and the selected carrier to Clave 0, Costo 0 and an empty name. The order
        /// is then regenerated. Offline handling follows the same retry-or-pop dialog.
        /// </summary>
        private async Task consultarPaqueterias()
        {
            try
            {

                if (!NorvaTor.Core.Utilerias.ValidateConexionInternet.internet)
                {
                    EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetSI = new EventHandler<Android.Content.DialogClickEventArgs>(async delegate (object sender, Android.Content.DialogClickEventArgs e)
                    {
                        await consultarPaqueterias();
                    });
                    EventHandler<Android.Content.DialogClickEventArgs> handlerAceptarInternetNO = new EventHandler<Android.Content.DialogClickEventArgs>(delegate (object sender, Android.Content.DialogClickEventArgs e)
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                    });

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(handlerAceptarInternetSI, handlerAceptarInternetNO);
                    return;
                }

                adminitradorPedidos.PagoActual.Paqueteria = new ConsultarPaqueteriaRespuestaDto()
                {
                    EstatusProceso = EstatusProceso.Exito,
                    MensajeProceso = "",
                    Paqueterias = new List<PaqueteriaDto>()
                };
                adminitradorPedidos.PagoActual.PaqueteriaSeleccionada = new PaqueteriaDto()
                {
                    Clave = 0,
                    Costo = 0,
                    Nombre = ""
                };

                await generarOrdenCompra();
            }
            catch (NorvaTor.Core.ExcepcionLocal exGenerarOrdenCompra)
            {
                realizarAccionExcepcion(exGenerarOrdenCompra, AdministradorPedidos.UltimoMensajeError, "consultarPaqueterias");

            }
            catch (Exception exGenerarOrdenCompra)
            {
                string mensaje = ((Android.Content.Context)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).Resources.GetString(Resource.String.error_consultar_paqueteria);
                realizarAccionExcepcion(exGenerarOrdenCompra, mensaje, "consultarPaqueterias");

            }
        }

        /// <summary>
        /// Called on the UI thread after ConsultarMetodoEnvio finishes. When consultarPaqueterias
        /// has run, the carrier list is empty, so the more-than-one test is false.
        /// </summary>
        private void RevisarPaqueterias()
        {
            if ((adminitradorPedidos.PagoActual?.Paqueteria?.Paqueterias) != null)
            {
                bool hayPaqueterias = adminitradorPedidos.PagoActual?.Paqueteria?.Paqueterias?.Count > 1;
            }
        }


    }
}
