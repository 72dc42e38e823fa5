/*
 * Runs an address form for affiliation, with street, number, postal code, phone and a cascade of
 * state spinner, city spinner and colonia autocomplete. Picking a state goes through the Estado
 * setter, which fetches cities; picking a city fetches colonias; entering a five-digit postal code
 * and pressing Enter fetches a whole address and fills all three levels at once. AllowLoadData is
 * the shared gate: the fetch paths run only while it is true, and BuscarPorCP turns it off while
 * it sets selections in code, so those changes do not start fresh fetches. A progress indicator on
 * the hosting CatalogoActivity is shown around each remote call.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias.Validations;
using CyvoMex.Afiliacion.Adapters;
using CyvoMex.Utilerias.Clases;
using CyvoMex.Utilerias.Helpers;
using CyvoMex.Utilerias.Log;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CyvoMex.Afiliacion.Contenedores
{
    /// <summary>
    /// Holds the selected state, city and colonia, plus the lists and adapters that back the
    /// spinners and the autocomplete. The adapter fields outlive the view, so OnCreateView can
    /// reattach them when the fragment's view is rebuilt.
    /// </summary>
    public class FragmentAfiliacionDireccion : AndroidX.Fragment.App.Fragment
    {
        public View Vista;
        public EditText edtAfiliacionCalle;
        public EditText edtAfiliacionNumero;
        public EditText edtAfiliacionCodigoPostal;
        public EditText edtAfiliacionTelefono;
        public Spinner spnAfiliacionEstado;
        public Spinner spnAfiliacionCiudad;
        public Spinner spnAfiliacionColonia;
        public AutoCompleteTextView autoCompleteTextColonia;

        public const string TAG = "FragmentAfiliacionDireccion";
        public string Telefono;

        AdministradorUsuarios administradorUsuarios;
        AdapterSpinnerEstados AdapterSpinnerEstados;
        AdapterSpinnerCiudades AdapterSpinnerCiudades;
        AdapterSpinnerColonias AdapterSpinnerColonias;
        /// <summary>
        /// Gates every remote fetch and the cascade in the Estado setter and the city handler.
        /// OnCreateView sets it to true after restoring a view, and BuscarPorCP holds it false
        /// while it fills the fields.
        /// </summary>
        public bool AllowLoadData { get; set; }
        public bool IsBusy { get; set; }

        public List<CiudadesPorEstadoDto> Ciudades { get; set; }
        public List<ColoniasPorCiudadDto> Colonias { get; set; }
        public List<EstadosPorPaisDto> Estados { get; set; }

        public EstadosPorPaisDto estado;
        /// <summary>
        /// A new state triggers a reload only when it differs from the current one, has a positive
        /// Id, and AllowLoadData is true. In that case the setter clears the colonia lists in both
        /// the list and the adapter, so no colonia from the previous state stays offered, then
        /// fetches the state's cities on the UI thread. In every other case it only stores the
        /// value. For example, the assignment in BuscarPorCP runs while AllowLoadData is false, so
        /// it stores the state without refetching cities.
        /// </summary>
        public EstadosPorPaisDto Estado { get { return estado; } set { if (estado != value && value.Id > 0 && AllowLoadData) { estado = value; Colonias?.Clear(); AdapterSpinnerColonias.AllItems.Clear(); AdapterSpinnerColonias.MatchItems.Clear(); ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () => {  await ObtenerCiudadesPorEstado(estado.Id); }); return; } estado = value; } }
        public CiudadesPorEstadoDto ciudad;
        public CiudadesPorEstadoDto Ciudad { get { return ciudad; } set { ciudad = value; } }
        public ColoniasPorCiudadDto colonia;
        public ColoniasPorCiudadDto Colonia { get { return colonia; } set { colonia = value; } }

        /// <summary>
        /// Starts with empty DTOs and empty lists so the later IndexOf and FirstOrDefault lookups
        /// have lists to search. AllowLoadData is still false here, so assigning Estado only stores
        /// it and fetches nothing.
        /// </summary>
        public FragmentAfiliacionDireccion()
        {
            administradorUsuarios = AdministradorUsuarios.Instance;
            Estado = new EstadosPorPaisDto();
            Ciudad = new CiudadesPorEstadoDto();
            Colonia = new ColoniasPorCiudadDto();
            Ciudades = new List<CiudadesPorEstadoDto>();
            Estados = new List<EstadosPorPaisDto>();
            Colonias = new List<ColoniasPorCiudadDto>();
        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Unhooks the spinner handlers and clears their adapters and listeners when the view goes
        /// away. The adapter objects stay in their fields for OnCreateView to reattach later.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            spnAfiliacionEstado.ItemSelected -= SpnAfiliacionEstado_ItemSelected;
            spnAfiliacionCiudad.ItemSelected -= SpnAfiliacionCiudad_ItemSelected;
            spnAfiliacionEstado.Adapter = null;
            spnAfiliacionEstado.OnItemSelectedListener = null;
            spnAfiliacionCiudad.Adapter = null;
            spnAfiliacionCiudad.OnItemSelectedListener = null;
        }

        /// <summary>
        /// Takes one of two paths depending on AllowLoadData. When it is true, the method builds
        /// new adapters over the current lists and loads states from the server. When it is false,
        /// it reattaches the existing adapters and restores the saved state and city selections,
        /// then sets AllowLoadData to true so that later user picks load data again.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Vista = inflater.Inflate(Resource.Layout.FragmentAfiliacionDireccion, null);
            edtAfiliacionCalle = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionCalle);
            edtAfiliacionCodigoPostal = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionCodigoPostal);
            edtAfiliacionNumero = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionNumero);
            edtAfiliacionTelefono = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionTelefono);
            spnAfiliacionCiudad = Vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionCiudad);
            spnAfiliacionEstado = Vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionEstado);
            autoCompleteTextColonia = Vista.FindViewById<AutoCompleteTextView>(Resource.Id.autoCompleteTextColonia);
            // With a threshold of 1, suggestions appear as soon as one character has been typed.
            autoCompleteTextColonia.Threshold = 1;

            spnAfiliacionEstado.ItemSelected += SpnAfiliacionEstado_ItemSelected;
            spnAfiliacionCiudad.ItemSelected += SpnAfiliacionCiudad_ItemSelected;
            autoCompleteTextColonia.ItemClick += AutoCompleteTextColonia_ItemClick;
            autoCompleteTextColonia.TextChanged += AutoCompleteTextColonia_TextChanged;
            edtAfiliacionCodigoPostal.KeyPress += EdtAfiliacionCodigoPostal_KeyPress;
            if (AllowLoadData)
            {
                AdapterSpinnerEstados = new AdapterSpinnerEstados(Estados, Activity);
                AdapterSpinnerCiudades = new AdapterSpinnerCiudades(Ciudades, Activity);
                AdapterSpinnerColonias = new AdapterSpinnerColonias(Colonias, Activity);

                // Creación de Spiners de Estados, Ciudades y Colonias
                ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () => {  await this.ObtenerEstados();  });

            }
            else
            {
                spnAfiliacionEstado.Adapter = AdapterSpinnerEstados;
                spnAfiliacionCiudad.Adapter = AdapterSpinnerCiudades;
                autoCompleteTextColonia.Adapter = AdapterSpinnerColonias;
                // The listener is stashed and set to null around SetSelection so that restoring
                // the selection does not reach SpnAfiliacionEstado_ItemSelected and start a
                // reload. If no state matches Estado.Id, FirstOrDefault returns null and IndexOf
                // returns -1.
                var listener = spnAfiliacionEstado.OnItemSelectedListener;
                spnAfiliacionEstado.OnItemSelectedListener = null;
                spnAfiliacionEstado.SetSelection(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == Estado.Id)), false);
                spnAfiliacionEstado.OnItemSelectedListener = listener;

                // Same technique for the city spinner, so restoring Ciudad does not refetch
                // colonias.
                var listener2 = spnAfiliacionCiudad.OnItemSelectedListener;
                spnAfiliacionCiudad.OnItemSelectedListener = null;
                spnAfiliacionCiudad.SetSelection(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == Ciudad.Id)), false);
                spnAfiliacionCiudad.OnItemSelectedListener = listener2;

                AllowLoadData = true;
            }

            return Vista;
        }

        private void AutoCompleteTextColonia_NothingSelected(object sender, AdapterView.NothingSelectedEventArgs e)
        {
            var instience = (AutoCompleteTextView)sender;
            var parent = e.Parent;
            Console.WriteLine("Colonia selected" + parent.SelectedItem);
        }

        /// <summary>
        /// Keeps Colonia only while the typed text equals the Nombre of an item in the adapter's
        /// MatchItems. Any other text clears the selection, so free text that matches no listed
        /// colonia cannot leave an earlier pick in place.
        /// </summary>
        private void AutoCompleteTextColonia_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var adapter = autoCompleteTextColonia.Adapter;
            if (!AdapterSpinnerColonias.MatchItems.Any(x => x.Nombre == e.Text.ToString()))
            {
                Colonia = null;
            }
            
        }

        /// <summary>
        /// Handled is set to false so the key still reaches the EditText as normal input. Only
        /// Enter triggers the lookup. For example, "06600" has length 5 and starts BuscarPorCP,
        /// while "660" shows the five-digit error on the field instead.
        /// </summary>
        private void EdtAfiliacionCodigoPostal_KeyPress(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                if (edtAfiliacionCodigoPostal.Text.Length == 5)
                {
                    CerrarTeclado();
                    ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () => {  await BuscarPorCP(edtAfiliacionCodigoPostal.Text); });
                }
                else
                {
                    edtAfiliacionCodigoPostal.SetError(Resources.GetString(Resource.String.afiliacion_available_for_5_digits_code), null);
                }
            }
        }

        /// <summary>
        /// Hides the soft keyboard for whichever view currently has focus in the current activity.
        /// If nothing has focus, it does nothing, and any failure is only logged.
        /// </summary>
        private void CerrarTeclado()
        {
            try
            {
                var manager = (InputMethodManager)ZalvazoApp.ActividadActual.GetSystemService(Context.InputMethodService);
                var view = ((Activity)ZalvazoApp.ActividadActual).CurrentFocus;
                if (view != null)
                {
                    manager.HideSoftInputFromWindow(view.WindowToken, 0);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en Cerrar Teclado: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the clicked suggestion from the adapter by position and copies its postal code
        /// into the postal code field, so that colonia and postal code stay consistent. Errors are
        /// written to the console.
        /// </summary>
        private void AutoCompleteTextColonia_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var instience = (AutoCompleteTextView)sender;
                var adapter = autoCompleteTextColonia.Adapter;
                Colonia = (ColoniasPorCiudadDto)ObjectTypeHelper.Cast<ColoniasPorCiudadDto>(adapter.GetItem(e.Position));
                edtAfiliacionCodigoPostal.Text = Colonia.CodigoPostal;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Errr en AutoCompleteTextColonia_ItemClick " + ex.Message);
            }
        }

        /// <summary>
        /// Position 0 is the placeholder inserted at the head of Ciudades, so it is ignored. A real
        /// city is stored and its colonias are fetched only while AllowLoadData is true.
        /// </summary>
        async void SpnAfiliacionCiudad_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (e.Position == 0)
                    return;

                Spinner spinner = (Spinner)sender;
                if (AllowLoadData)
                {
                    Ciudad = ObjectTypeHelper.Cast<CiudadesPorEstadoDto>(spinner.GetItemAtPosition(e.Position));
                    await ObtenerColoniasPorCiudad(Ciudad.Id);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en SpnAfiliacionCiudad_ItemSelected:" + ex.Message);
            }
        }


        /// <summary>
        /// Position 0 is the "select state" placeholder, so it is skipped. Any other pick goes
        /// through the Estado setter, which decides whether to load cities.
        /// </summary>
        void SpnAfiliacionEstado_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (e.Position == 0)
                    return;

                Spinner spinner = (Spinner)sender;
                Estado = ObjectTypeHelper.Cast<EstadosPorPaisDto>(spinner.GetItemAtPosition(e.Position));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en SpnAfiliacionEstado_ItemSelected:" + ex.Message);
            }
        }

        /// <summary>
        /// Loads the states for the current country into the state spinner. The progress indicator
        /// is set on Activity when the fragment is attached, and on the app's current activity
        /// otherwise.
        /// </summary>
        private async Task ObtenerEstados()
        {
            try
            {
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                if (AllowLoadData)
                {
                    var respuesta = await administradorUsuarios.ConsultarEstadosPorPais(AdministradorComun.Instance.PaisActualNumerico);
                    if (respuesta != null)
                    {
                        // The placeholder at index 0 shifts real states to start at index 1, which
                        // matches the position-0 skip in SpnAfiliacionEstado_ItemSelected.
                        respuesta.Estados.Insert(0, new EstadosPorPaisDto() { Nombre = Resources.GetString(Resource.String.afiliacion_select_state_province) });
                        AdapterSpinnerEstados.Estados = respuesta.Estados;
                        spnAfiliacionEstado.Adapter = AdapterSpinnerEstados;
                        Estados = respuesta.Estados;
                    }
                }
                // Hidden here on success, and again in finally so that an exception also clears
                // the indicator.
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (ExcepcionLocal ex)
            {
                // ExcepcionLocal messages are shown to the user in a dialog; any other exception
                // is only written to the console.
                string captionError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.catalogs_errors_error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
        }

        /// <summary>
        /// Replaces the city list for the given state and resets the colonia input, because a
        /// colonia from the previous state no longer applies.
        /// </summary>
        private async Task ObtenerCiudadesPorEstado(int estadoId)
        {
            try
            {
                if (AllowLoadData)
                {
                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    else
                        (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                    var respuesta = await administradorUsuarios.ConsultarCiudadesPorEstado(estadoId);

                    if (respuesta != null)
                    {
                        // Sorts on the lowercased name so that case does not affect the order. For
                        // example, "Zapopan" and "aguascalientes" sort as "aguascalientes", then
                        // "Zapopan". The placeholder is inserted after sorting so it stays first.
                        Ciudades = respuesta.Ciudades.OrderBy(x => x.Nombre.ToLower()).ToList();
                        Ciudades.Insert(0, new CiudadesPorEstadoDto() { Nombre = Resources.GetString(Resource.String.afiliacion_select_county) });
                        AdapterSpinnerCiudades.Ciudades = Ciudades;
                        spnAfiliacionCiudad.Adapter = AdapterSpinnerCiudades;
                        Colonia = null;
                        autoCompleteTextColonia.Text = String.Empty;
                    }

                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    else
                        (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }

            }
            catch (ExcepcionLocal ex)
            {
                string captionError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.catalogs_errors_error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
        }

        /// <summary>
        /// Fills the colonia autocomplete for the given city. No placeholder is inserted here,
        /// because the autocomplete filters by typed text rather than by position.
        /// </summary>
        private async Task ObtenerColoniasPorCiudad(int ciudadId)
        {
            try
            {
                if (AllowLoadData)
                {
                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    else
                        (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                    var respuesta = await administradorUsuarios.ConsultarColoniasPorCiudad(ciudadId);
                    if (respuesta != null)
                    {
                        // Colonias are sorted by lowercased name, like the cities, and the typed
                        // text and selection are cleared so that the user picks from the new list.
                        Colonias = respuesta.Colonias.OrderBy(x => x.Nombre.ToLower()).ToList();
                        AdapterSpinnerColonias.AllItems = Colonias;
                        autoCompleteTextColonia.Adapter = AdapterSpinnerColonias;
                        autoCompleteTextColonia.Text = String.Empty;
                        Colonia = null;
                    }

                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    else
                        (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            }
            catch (ExcepcionLocal ex)
            {
                string captionError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.catalogs_errors_error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
        }

        /// <summary>
        /// Fetches a full address for the postal code and fills state, city and colonia from the
        /// first state and the first condado in the response. Condados become the city list, with
        /// ClaveCondado used as the Id, and the cities of the first condado become the colonias,
        /// each carrying the searched postal code.
        /// </summary>
        private async Task BuscarPorCP(string codigoPostal)
        {
            try
            {
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                var respuesta = await administradorUsuarios.ConsultarDireccionPorCodigoPostal(codigoPostal);
                // Turned off before any selection or assignment, so the Estado setter and the
                // spinner handlers do not refetch and overwrite what this method fills in.
                AllowLoadData = false;
                if (respuesta != null)
                { 
                    CondadosPorEstadoDto estadoDireccion = respuesta.CondadosPorEstado.FirstOrDefault();
                    var listener = spnAfiliacionEstado.OnItemSelectedListener;
                    spnAfiliacionEstado.OnItemSelectedListener = null;
                    // The listener is detached so that moving the state spinner in code does not
                    // reach its handler.
                    spnAfiliacionEstado.SetSelection(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado)), false);
                    spnAfiliacionEstado.OnItemSelectedListener = listener;
                    Estado = Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado);
                    List<CiudadesPorCondadoDto> ciudadesPorCondado = estadoDireccion.Condados;
                    // The current list is cleared and refilled, rather than replaced, and then
                    // handed to the adapter.
                    Ciudades?.Clear();
                    foreach (CiudadesPorCondadoDto ciudadPorCondado in ciudadesPorCondado)
                    {
                        Ciudades.Add(new CiudadesPorEstadoDto() { Id = ciudadPorCondado.ClaveCondado, Nombre = ciudadPorCondado.NombreCondado });
                    }
                    // The placeholder goes in after the condados so that index 0 keeps the meaning
                    // the city handler expects.
                    Ciudades.Insert(0, new CiudadesPorEstadoDto() { Nombre = Resources.GetString(Resource.String.afiliacion_select_county) });
                    AdapterSpinnerCiudades.Ciudades = Ciudades;
                    spnAfiliacionCiudad.Adapter = AdapterSpinnerCiudades;

                    CiudadesPorCondadoDto ciudadDireccion = estadoDireccion.Condados.FirstOrDefault();
                    List<CiudadBaseDto> ciudades = ciudadDireccion.Ciudades;

                    var listenerCiudad = spnAfiliacionCiudad.OnItemSelectedListener;
                    spnAfiliacionCiudad.OnItemSelectedListener = null;
                    // If the first condado's key is not found, IndexOf receives null and returns
                    // -1.
                    spnAfiliacionCiudad.SetSelection(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado)), false);
                    spnAfiliacionCiudad.OnItemSelectedListener = listenerCiudad;
                    Ciudad = Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado);
                    Colonias?.Clear();
                    foreach (CiudadBaseDto ciudad in ciudades)
                    {
                        // ClaveCiudad is cast to int because ColoniasPorCiudadDto.Id is an int.
                        // The searched postal code is stored on every entry, so picking one writes
                        // the same code back to the field.
                        Colonias.Add(new ColoniasPorCiudadDto() { Id = (int)ciudad.ClaveCiudad, Nombre = ciudad.NombreCiudad, CodigoPostal = codigoPostal });
                    }

                    Colonias = Colonias.OrderBy(x => x.Nombre).ToList();
                    AdapterSpinnerColonias.AllItems = Colonias;
                    autoCompleteTextColonia.Adapter = AdapterSpinnerColonias;
                    autoCompleteTextColonia.SetSelection(Colonias.IndexOf(Colonias.FirstOrDefault()));
                    // The colonia is left for the user to choose. Street and number are cleared,
                    // because they belonged to the previous address.
                    Colonia = null;
                    autoCompleteTextColonia.Text = String.Empty;

                    edtAfiliacionCalle.Text = String.Empty;
                    edtAfiliacionNumero.Text = String.Empty;
                    edtAfiliacionCodigoPostal.Text = codigoPostal;
                }

                else
                {
                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    else
                        (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    string captionError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.afiliacion_post_code_not_found);
                    // Uses the manager's last error message when it has one, and a generic message
                    // otherwise.
                    string messageError = string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.afiliacion_error_message) :
                                          AdministradorUsuarios.UltimoMensajeError;
                    if (Activity == null)
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, messageError);
                    else
                        (Activity as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, messageError);
                }
                // Set again in finally, so the gate reopens even if filling the fields throws
                // partway through.
                AllowLoadData = true;
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (ExcepcionLocal ex)
            {
                string captionError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.catalogs_errors_error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(captionError, ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                AllowLoadData = true;
                if (Activity == null)
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                else
                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
        }
    }
}
