/*
 * Presents a full-screen dialog that creates a contact or, when built from a ContactoDto, edits
 * one, with name, phone, email, an optional photo and an optional delivery address. The address
 * part chains remote lookups: ObtenerEstados fills the state spinner, a five-character postal code
 * given to BuscarPorCP selects the state and city and fills the colonia suggestions, and a state
 * assigned through the Estado setter starts ObtenerCiudadesPorEstado. AllowLoadData is the shared
 * switch that lets that setter and the loaders fetch; BuscarPorCP turns it off while it assigns
 * state and city itself. The accept button clears error markers, then RegistrarCliente or
 * ActualizarCliente run Validar, reduce the phone to digits, send the contact and re-query starred
 * contacts before dismissing. A chosen or captured photo comes back through OnActivityResult, is
 * displayed, and its path is recorded against the contact key by SaveImage.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex.Afiliacion.Adapters;
using CyvoMex.MenuPrincipal;
using CyvoMex.Utilerias.Clases;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Listener;
using Com.Nostra13.Universalimageloader.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Media;
using StoreCameraMediaOptions = Xamarin.Media.StoreCameraMediaOptions;

namespace CyvoMex
{
    /// <summary>
    /// Holds the view references, the selection state and the address lists for one dialog; the
    /// lists are replaced as lookups return, so the adapters are re-pointed at them each time.
    /// </summary>
    public class DialogAgregarContacto : DialogFragment
    {

        View rootView;
        Button btn_aceptar, btn_cancelar;
        EditText nombre;
        EditText email;
        EditText telefono;

        public static string TAG = "DialogAgregarContacto";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        /// <summary>
        /// Gate against repeated submissions: RegistrarCliente and ActualizarCliente set it to
        /// false before working and back to true only when validation fails or there is no
        /// connection. It is saved to and restored from the instance bundle under the key "show".
        /// </summary>
        bool show = true;
        /// <summary>
        /// Created with the parameterless constructor, so it is bound to the looper of the thread
        /// that constructs the dialog; GetImage posts the image display through it.
        /// </summary>
        Handler handler = new Handler();
        /// <summary>
        /// Prefill values copied into the name, phone and email fields in OnCreateView; in edit
        /// mode they are first overwritten from contacto.
        /// </summary>
        string Nombre;
        string Telefono;
        string Correo;

        SquareImageView img_photo;
        bool first = true;
        CheckBox chbAceptarEnvioDomicilio;

        LinearLayout lnrlytDomicilio;
        EditText txtCodigoPostalCliente;
        ImageButton btnBuscarCPCliente;
        Spinner spnEstadoCliente, spnCiudadCliente;
        AutoCompleteTextView autoCompleteTextColoniaCliente;
        EditText txtCalle, txtNoExterior, txtNoInterior;

        /// <summary>
        /// Backing lists for the city spinner, the colonia suggestions and the state spinner.
        /// BuscarPorCP, ObtenerEstados and ObtenerCiudadesPorEstado refill or replace them and then
        /// hand them to the matching adapter.
        /// </summary>
        public List<CiudadesPorEstadoDto> Ciudades { set; get; }
        public List<ColoniasPorCiudadDto> Colonias { set; get; }
        public List<EstadosPorPaisDto> Estados { set; get; }
        public EstadosPorPaisDto Estado
        {
            get { return estado; }
            set
            {
                // A new state starts a city reload only when it is a different object, has a
                // positive Id and AllowLoadData is on; otherwise it is just stored. BuscarPorCP
                // relies on the AllowLoadData condition so that assigning the state found for a
                // postal code does not start a reload that would replace the cities it has just
                // filled.
                if (estado != value && value.Id > 0 && AllowLoadData)
                {
                    estado = value;
                    // Colonias from the previous state are dropped from the list and from both
                    // adapter collections before the cities for the new state are fetched.
                    Colonias?.Clear();
                    AdapterSpinnerColonias.AllItems.Clear();
                    AdapterSpinnerColonias.MatchItems.Clear();
                    (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                    {
                        // The fetch goes through the current activity's UI thread because it
                        // rebuilds the city spinner's adapter.
                        await ObtenerCiudadesPorEstado(estado.Id);
                    });
                }

                else
                {
                    estado = value;
                }
            }
        }
        /// <summary>
        /// Unlike Estado, this setter and the Colonia setter only store the value; no load follows.
        /// </summary>
        public CiudadesPorEstadoDto Ciudad
        {
            get { return ciudad; }
            set
            {
                ciudad = value;
            }
        }
        public ColoniasPorCiudadDto Colonia
        {
            get { return colonia; }
            set
            {
                colonia = value;
            }
        }

        /// <summary>
        /// Created in OnCreateView while AllowLoadData is true and reused when the view is rebuilt
        /// with it false; the lookup methods reassign the data these adapters show.
        /// </summary>
        AdapterSpinnerEstados AdapterSpinnerEstados;
        AdapterSpinnerCiudades AdapterSpinnerCiudades;
        AdapterSpinnerColonias AdapterSpinnerColonias;
        /// <summary>
        /// Backing fields for the three properties above; they are public, so writing estado
        /// directly bypasses the reload in the Estado setter.
        /// </summary>
        public EstadosPorPaisDto estado;
        public CiudadesPorEstadoDto ciudad;
        public ColoniasPorCiudadDto colonia;
        /// <summary>
        /// Switch read by the Estado setter, ObtenerEstados and ObtenerCiudadesPorEstado; while it
        /// is false none of them fetch anything. It is true after construction, false during
        /// BuscarPorCP, and set back to true in that method's finally block.
        /// </summary>
        public bool AllowLoadData { get; set; }
        /// <summary>
        /// Set only by the edit constructor; when present, OnCreateView prefills from it and
        /// ActualizarCliente sends its ClaveContacto.
        /// </summary>
        ContactoDto contacto;
        /// <summary>
        /// True in edit mode: the accept button then calls ActualizarCliente and OnDismiss does not
        /// raise Dismissed. A successful update sets it back to false, so the dismissal that
        /// follows does raise the event.
        /// </summary>
        bool isEditable;

        /// <summary>
        /// Raised from OnDismiss only while isEditable is false.
        /// </summary>
        public event EventHandler Dismissed;


        /// <summary>
        /// Builds a dialog for a new contact with optional prefilled name, phone and email; all
        /// address lists start empty and loading is allowed.
        /// </summary>
        public DialogAgregarContacto(string Nombre = "", string Telefono = "", string Correo = "")
        {
            this.Nombre = Nombre;
            this.Telefono = Telefono;
            this.Correo = Correo;

            Estado = new EstadosPorPaisDto();
            Ciudad = new CiudadesPorEstadoDto();
            Colonia = new ColoniasPorCiudadDto();
            Ciudades = new List<CiudadesPorEstadoDto>();
            Estados = new List<EstadosPorPaisDto>();
            Colonias = new List<ColoniasPorCiudadDto>();

            AllowLoadData = true;
        }
        /// <summary>
        /// Builds the dialog in edit mode for an existing contact. Nombre, Telefono and Correo are
        /// left unset here because OnCreateView copies them from the contact.
        /// </summary>
        public DialogAgregarContacto(ContactoDto contacto)
        {
            this.contacto = contacto;
            this.isEditable = true;
            Estado = new EstadosPorPaisDto();
            Ciudad = new CiudadesPorEstadoDto();
            Colonia = new ColoniasPorCiudadDto();
            Ciudades = new List<CiudadesPorEstadoDto>();
            Estados = new List<EstadosPorPaisDto>();
            Colonias = new List<ColoniasPorCiudadDto>();
            AllowLoadData = true;
        }
        /// <summary>
        /// Parameterless form with empty prefill values, otherwise the same setup as the first
        /// constructor.
        /// </summary>
        public DialogAgregarContacto()
        {
            Nombre = "";
            Telefono = "";
            Correo = "";

            Estado = new EstadosPorPaisDto();
            Ciudad = new CiudadesPorEstadoDto();
            Colonia = new ColoniasPorCiudadDto();
            Ciudades = new List<CiudadesPorEstadoDto>();
            Estados = new List<EstadosPorPaisDto>();
            Colonias = new List<ColoniasPorCiudadDto>();

            AllowLoadData = true;
        }

        /// <summary>
        /// Inflates the layout, finds every view and attaches its handlers, applies edit-mode
        /// values, wires the accept, cancel and photo actions, then either starts the state load or
        /// reattaches the adapters kept from before.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            // A tap outside the dialog cancels it, which also ends in OnDismiss.
            Dialog.SetCanceledOnTouchOutside(true);

            rootView = inflater.Inflate(Resource.Layout.DialogAgregarContacto, container, true);

            StyleButtons();

            nombre = rootView.FindViewById<EditText>(Resource.Id.edtNombre);


            //Domicilio
            chbAceptarEnvioDomicilio = rootView.FindViewById<CheckBox>(Resource.Id.chbEnvioDomicilio);
            lnrlytDomicilio = rootView.FindViewById<LinearLayout>(Resource.Id.lnrltyDomicilio);
            txtCodigoPostalCliente = rootView.FindViewById<EditText>(Resource.Id.txtCodigoPostalCliente);
            spnEstadoCliente = rootView.FindViewById<Spinner>(Resource.Id.spnEstadoCliente);
            spnCiudadCliente = rootView.FindViewById<Spinner>(Resource.Id.spnCiudadCliente);
            autoCompleteTextColoniaCliente = rootView.FindViewById<AutoCompleteTextView>(Resource.Id.autoCompleteTextColoniaCliente);
            txtCalle = rootView.FindViewById<EditText>(Resource.Id.txtCalle);
            txtNoExterior = rootView.FindViewById<EditText>(Resource.Id.txtNoExterior);
            txtNoInterior = rootView.FindViewById<EditText>(Resource.Id.txtNoInterior);
            btnBuscarCPCliente = rootView.FindViewById<ImageButton>(Resource.Id.btnBuscarDireccionPorCPCliente);

            // Pressing Enter in the postal-code field starts the same lookup as the search button.
            txtCodigoPostalCliente.KeyPress += EdtAfiliacionCodigoPostal_KeyPress;

            chbAceptarEnvioDomicilio.CheckedChange += ChbAceptarEnvioDomicilio_CheckedChange;

            autoCompleteTextColoniaCliente.ItemClick += AutoCompleteTextColonia_ItemClick;

            // Typing in the colonia box clears the selected Colonia unless the text equals one of
            // the suggested names.
            autoCompleteTextColoniaCliente.TextChanged += AutoCompleteTextColonia_TextChanged;

            btnBuscarCPCliente.Click += BtnBuscarCPCliente_Click;


            telefono = rootView.FindViewById<EditText>(Resource.Id.edtPhone);

            // Caps the phone field at ten characters as the user types.
            telefono.AfterTextChanged += Telefono_AfterTextChanged;

            email = rootView.FindViewById<EditText>(Resource.Id.edtEmail);


            if (contacto != null)
            {
                Nombre = contacto.Nombre;
                Telefono = contacto.Telefono;
                Correo = contacto.Email;
                // The CheckedChange handler is already attached, so when this assignment changes
                // the box it also runs ChbAceptarEnvioDomicilio_CheckedChange.
                chbAceptarEnvioDomicilio.Checked = contacto.EnvioaDomicilio;

                if (chbAceptarEnvioDomicilio.Checked)
                {
                    lnrlytDomicilio.Visibility = ViewStates.Visible;
                    cleanAddressData(true);
                    txtCodigoPostalCliente.Text = contacto.Direccion.CodigoPostal;

                    (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                    {
                        // States are loaded before the postal-code lookup because BuscarPorCP
                        // finds the state by searching Estados. BuscarPorCP also clears the
                        // street, the exterior number and Colonia, which is why the contact's
                        // stored values are applied only after it returns.
                        await ObtenerEstados(); await BuscarPorCP(txtCodigoPostalCliente.Text);
                        // The stored colonia name is matched exactly against the looked-up list;
                        // if none matches, the box still shows the stored name and Colonia stays
                        // null, so saving falls back to the typed text with key 0.
                        var colonia = Colonias.Where(c => c.Nombre == contacto.Direccion.Colonia).FirstOrDefault();
                        autoCompleteTextColoniaCliente.SetText(colonia?.Nombre ?? contacto.Direccion.Colonia, false);
                        txtCalle.Text = contacto.Direccion.Calle;
                        txtNoExterior.Text = contacto.Direccion.Numero;
                        txtNoInterior.Text = contacto.Direccion.NumeroInterior;
                        Colonia = colonia;
                    });
                }
                else
                {
                    lnrlytDomicilio.Visibility = ViewStates.Visible;
                    cleanAddressData(false);
                }


            }

            // Applied after the contact block so edit mode shows the contact's values rather than
            // the constructor defaults.
            nombre.Text = this.Nombre;
            telefono.Text = this.Telefono;
            email.Text = this.Correo;

            btn_aceptar = rootView.FindViewById<Button>(Resource.Id.btn_agregarcontacto_aceptar);
            btn_aceptar.Click += (sender, e) =>
            {

                // Markers left from an earlier attempt are cleared before the save path validates
                // again; the address fields are cleared only when the delivery box is checked.
                nombre.SetError(null, null);
                telefono.SetError(null, null);
                email.SetError(null, null);
                if (chbAceptarEnvioDomicilio.Checked)
                {
                    txtCalle.SetError(null, null);
                    txtCodigoPostalCliente.SetError(null, null);
                    txtNoExterior.SetError(null, null);
                }

                // isEditable picks the save path: update of the existing contact or registration
                // of a new one.
                if (isEditable)
                {
                    ActualizarCliente(sender, e);
                }
                else
                {
                    RegistrarCliente(sender, e);
                }


            };

            btn_cancelar = rootView.FindViewById<Button>(Resource.Id.btn_agregarcontacto_cancelar);
            btn_cancelar.Click += (sender, e) =>
            {
                // Cancel clears the error markers and closes without saving.
                nombre.SetError(null, null);
                telefono.SetError(null, null);
                email.SetError(null, null);
                this.Dismiss();
            };

            img_photo = rootView.FindViewById<SquareImageView>(Resource.Id.img_agregarcontacto_photo);
            img_photo.Click += (sender, e) =>
            {
                var picker = new MediaPicker(Activity);

                // Without a camera or photo support the tap does nothing.
                if (!picker.IsCameraAvailable || !picker.PhotosSupported) return;

                var alertaMetodo = new AlertDialog.Builder(Activity);

                Intent intent = new Intent(MediaStore.ActionImageCapture);
                IList<ResolveInfo> imageActivities = Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.Activities);
                Drawable iconoCamara = null;
                // Each activity that can capture an image overwrites iconoCamara, so the icon kept
                // belongs to the last one returned; with none found it stays null.
                foreach (var app in imageActivities)
                {
                    Log.Verbose("ny", app.ActivityInfo.PackageName ?? "");
                    iconoCamara = Activity.PackageManager.GetApplicationIcon(app.ActivityInfo.PackageName);
                }

                Intent pickIntent = new Intent(Intent.ActionPick);
                pickIntent.SetType("image/*");

                IList<ResolveInfo> pickImageActivities = ZalvazoApp.ActividadActual.PackageManager.QueryIntentActivities(pickIntent, PackageInfoFlags.Activities);
                Drawable iconoArchivo = null;
                // Unlike the camera loop, this one stops after the first image picker found.
                foreach (var app in pickImageActivities)
                {
                    Log.Verbose("ny", app.ActivityInfo.PackageName ?? "");
                    iconoArchivo = ZalvazoApp.ActividadActual.PackageManager.GetApplicationIcon(app.ActivityInfo.PackageName);
                    break;
                }

                // The item order defines the indexes the click handler below switches on: 0 is the
                // gallery pick and 1 is the camera.
                var adapter = new IntentsAdapter(ZalvazoApp.ActividadActual, new[]
                {
                            new IntentsAdapter.IntentItem { Label = Resources.GetString(Resource.String.str_catalogo_camara_seleccionar_galeria), Icon = iconoArchivo },
                            new IntentsAdapter.IntentItem { Label = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_camara_tomar_foto), Icon = iconoCamara }

                        });

                alertaMetodo.SetTitle(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_camara_seleccionar_titulo));

                alertaMetodo.SetAdapter(adapter, (ss, ee) =>
                {
                    Intent intentCamara = null;
                    switch (ee.Which)
                    {
                        case 0:
                            intentCamara = picker.GetPickPhotoUI();
                            break;
                        case 1:
                            // A new GUID in the options gives each capture a distinct value.
                            intentCamara = picker.GetTakePhotoUI(new StoreCameraMediaOptions
                            {
                                Name = "Photos",
                                Directory = String.Format("photo_{0}.jpg", Guid.NewGuid())
                            });
                            break;
                    }
                    ((Activity)ZalvazoApp.ActividadActual).StartActivityForResult(intentCamara, 2);

                });
                AlertDialog dialog = alertaMetodo.Create();
                dialog.Show();
            };
            // Restores the submission gate after the dialog is recreated.
            if (savedInstanceState != null)
            {
                show = savedInstanceState.GetBoolean("show");
            }

            AllowLoadData = AllowLoadData;

            // On a normal start the adapters are built over the current lists and the state list
            // is fetched. When AllowLoadData is false, the existing adapters and lists are
            // reattached and the saved Estado and Ciudad are selected again instead, after which
            // loading is turned back on.
            if (AllowLoadData)
            {
                AdapterSpinnerEstados = new AdapterSpinnerEstados(Estados, Activity);
                AdapterSpinnerCiudades = new AdapterSpinnerCiudades(Ciudades, Activity);
                AdapterSpinnerColonias = new AdapterSpinnerColonias(Colonias, Activity);

                (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                {
                    await ObtenerEstados();
                });
            }
            else
            {
                spnEstadoCliente.Adapter = AdapterSpinnerEstados;
                spnCiudadCliente.Adapter = AdapterSpinnerCiudades;
                autoCompleteTextColoniaCliente.Adapter = AdapterSpinnerColonias;


                // The spinner's listener is detached around SetSelection so the programmatic
                // choice does not reach it, then restored; the city spinner below gets the same
                // treatment. If no entry has the saved Id, IndexOf returns -1.
                var spinnerEstadoOnItemSelectedListener = spnEstadoCliente.OnItemSelectedListener;
                spnEstadoCliente.OnItemSelectedListener = null;
                spnEstadoCliente.SetSelection(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == Estado.Id)), false);
                spnEstadoCliente.OnItemSelectedListener = spinnerEstadoOnItemSelectedListener;

                var spinnerCiudadOnItemSelectedListener = spnCiudadCliente.OnItemSelectedListener;
                spnCiudadCliente.OnItemSelectedListener = null;
                spnCiudadCliente.SetSelection(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == Ciudad.Id)), false);
                spnCiudadCliente.OnItemSelectedListener = spinnerCiudadOnItemSelectedListener;

                AllowLoadData = true;
            }
            return rootView;
        }

        /// <summary>
        /// Keeps at most ten characters: longer text is cut to the first ten and the cursor moved
        /// to the end. Assigning Text raises this event again, but the second call sees exactly ten
        /// characters and stops. Example: pasting "551234567890" leaves "5512345678".
        /// </summary>
        private void Telefono_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (this.telefono.Text.Length > 10)
            {
                this.telefono.Text = this.telefono.Text.Substring(0, 10);
                telefono.SetSelection(10);
            }
        }

        /// <summary>
        /// Only a postal code of exactly five characters is looked up, after the keyboard is
        /// hidden; any other length shows the postal-code error on the field instead.
        /// </summary>
        private void BtnBuscarCPCliente_Click(object sender, EventArgs e)
        {
            if (txtCodigoPostalCliente.Text.Length == 5)
            {
                CerrarTeclado();
                (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                {
                    await BuscarPorCP(txtCodigoPostalCliente.Text);
                });
            }
            else
            {
                txtCodigoPostalCliente.SetError(this.Resources.GetString(Resource.String.str_afiliacion_error_Codigo_postal), null);
            }
        }

        private void EdtAfiliacionCodigoPostal_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Leaving Handled false lets every key, Enter included, still reach the field's normal
            // handling.
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                if (txtCodigoPostalCliente.Text.Length == 5)
                {
                    CerrarTeclado();
                    (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                    {
                        await BuscarPorCP(txtCodigoPostalCliente.Text);
                    });
                }
                else
                {
                    txtCodigoPostalCliente.SetError(this.Resources.GetString(Resource.String.str_afiliacion_error_Codigo_postal), null);
                }
            }
        }

        /// <summary>
        /// Fetches the states for the current country, puts a placeholder entry at index 0 and
        /// installs the result as both the adapter data and Estados. Nothing is fetched while
        /// AllowLoadData is false. A null result leaves the spinner unchanged, an ExcepcionLocal is
        /// shown in an alert, any other exception is only written to the console, and the progress
        /// indicator is hidden in every case.
        /// </summary>
        private async Task ObtenerEstados()
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                if (AllowLoadData)
                {
                    var result = await AdministradorUsuarios.Instance.ConsultarEstadosPorPais(AdministradorComun.Instance.PaisActualNumerico);

                    if (result != null)
                    {
                        // Because the placeholder sits inside Estados itself, spinner position n
                        // holds Estados[n], so the IndexOf lookups elsewhere line up with spinner
                        // positions.
                        result.Estados.Insert(0, new EstadosPorPaisDto { Nombre = Resources.GetString(Resource.String.str_seleccionar_estado) });
                        AdapterSpinnerEstados.Estados = result.Estados;
                        spnEstadoCliente.Adapter = AdapterSpinnerEstados;
                        Estados = result.Estados;
                    }
                }
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_titulo_error);
                var mensaje = ex.Message;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Looks up a postal code and fills the address chain from the first state and first county
        /// in the response: it selects and locks the state and city spinners, rebuilds the city
        /// list with a placeholder, fills the colonias sorted by name, then clears colonia, street
        /// and exterior number and writes the code back. A null response shows the last error
        /// message from AdministradorUsuarios or a generic one.
        /// </summary>
        private async Task BuscarPorCP(String codigoPostal)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                var resultado = await AdministradorUsuarios.Instance.ConsultarDireccionPorCodigoPostal(codigoPostal);

                // Turned off so the Estado assignment below only stores the value instead of
                // starting ObtenerCiudadesPorEstado, which would replace the city list built here;
                // the finally block turns it back on.
                AllowLoadData = false;

                if (resultado != null)
                {
                    // Only the first state in the response is used, and further down only its
                    // first county.
                    var estadoDireccion = resultado.CondadosPorEstado.FirstOrDefault();


                    var spinnerEstadoOnItemSelectedListener = spnEstadoCliente.OnItemSelectedListener;
                    spnEstadoCliente.OnItemSelectedListener = null;
                    // The lookup needs Estados already loaded by ObtenerEstados; a state matches
                    // when its Id equals ClaveEstado.
                    spnEstadoCliente.SetSelection(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado)), false);
                    spnEstadoCliente.OnItemSelectedListener = spinnerEstadoOnItemSelectedListener;
                    spnEstadoCliente.Enabled = false;

                    Estado = Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado);
                    var Condados = estadoDireccion.Condados;

                    // The response's counties become the city entries, mapping ClaveCondado to Id
                    // and NombreCondado to Nombre; the placeholder then goes to index 0, shifting
                    // each county up one position.
                    Ciudades?.Clear();
                    foreach (var item in Condados)
                    {
                        Ciudades.Add(new CiudadesPorEstadoDto { Id = item.ClaveCondado, Nombre = item.NombreCondado });
                    }
                    Ciudades.Insert(0, new CiudadesPorEstadoDto { Nombre = Resources.GetString(Resource.String.str_seleccionar_ciudad) });
                    AdapterSpinnerCiudades.Ciudades = Ciudades;
                    spnCiudadCliente.Adapter = AdapterSpinnerCiudades;

                    var ciudadDireccion = estadoDireccion.Condados.FirstOrDefault();
                    // The entries under that county's Ciudades collection are what this dialog
                    // treats as colonias.
                    var coloniasDireccion = ciudadDireccion.Ciudades;

                    var spinnerCiudadOnItemSelectedListener = spnCiudadCliente.OnItemSelectedListener;
                    spnCiudadCliente.OnItemSelectedListener = null;
                    spnCiudadCliente.SetSelection(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado)), false);
                    spnCiudadCliente.OnItemSelectedListener = spinnerCiudadOnItemSelectedListener;
                    spnCiudadCliente.Enabled = false;

                    Ciudad = Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado);

                    Colonias?.Clear();
                    foreach (var item in coloniasDireccion)
                    {
                        // Each colonia keeps the searched postal code, and ClaveCiudad is cast to
                        // int for its Id.
                        Colonias.Add(new ColoniasPorCiudadDto { Id = (int)item.ClaveCiudad, Nombre = item.NombreCiudad, CodigoPostal = codigoPostal });
                    }

                    // Sorting produces a new list, so Colonias no longer refers to the list the
                    // colonia adapter was built with; the adapter's AllItems is pointed at the new
                    // one next.
                    Colonias = Colonias.OrderBy(x => x.Nombre).ToList();

                    AdapterSpinnerColonias.AllItems = Colonias;
                    autoCompleteTextColoniaCliente.Adapter = AdapterSpinnerColonias;
                    autoCompleteTextColoniaCliente.SetSelection(Colonias.IndexOf(Colonias.FirstOrDefault()));

                    // A fresh lookup discards any earlier colonia choice and the street and
                    // exterior number; the interior number keeps its text.
                    Colonia = null;
                    autoCompleteTextColoniaCliente.Text = String.Empty;
                    txtCalle.Text = String.Empty;
                    txtNoExterior.Text = String.Empty;
                    txtCodigoPostalCliente.Text = codigoPostal;
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);

                    // The alert prefers the manager's last error text and falls back to a generic
                    // message when it is empty.
                    var ultimoMensajeError = String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ?
                        ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_error_optener_datos) :
                        AdministradorUsuarios.UltimoMensajeError;
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, ultimoMensajeError);
                }

                AllowLoadData = true;

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_titulo_error);
                var mensaje = ex.Message;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            finally
            {
                AllowLoadData = true;
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Hides the soft keyboard for the dialog's root view; any failure is only logged.
        /// </summary>
        private void CerrarTeclado()
        {
            try
            {
                InputMethodManager imm = this.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(rootView.WindowToken, 0);
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("NorvaTor", "Error en Cerrar Teclado: " + e.Message);
            }

        }

        /// <summary>
        /// Both states keep the address block visible; the box only decides, through
        /// cleanAddressData, whether its fields are editable or filled with N/A and disabled.
        /// </summary>
        private void ChbAceptarEnvioDomicilio_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CerrarTeclado();
            if (e.IsChecked)
            {
                lnrlytDomicilio.Visibility = ViewStates.Visible;
                cleanAddressData(true);
            }
            else
            {
                lnrlytDomicilio.Visibility = ViewStates.Visible;
                cleanAddressData(false);
            }
        }

        /// <summary>
        /// Stores the submission gate so a recreated dialog keeps it.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean("show", show);
        }

        /// <summary>
        /// Raises Dismissed only outside edit mode, hides the keyboard through ViewsUtils, then
        /// lets the base class finish.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            if (!isEditable)
            {
                if (Dismissed != null)
                    Dismissed(this, new EventArgs());
            }
            ViewsUtils.HideKeyboard(Activity);
            base.OnDismiss(dialog);
        }

        /// <summary>
        /// Each resume stretches the dialog window to full width and height, gives it a transparent
        /// background, sets a frameless style and removes the dim behind it.
        /// </summary>
        public override void OnResume()
        {
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            SetStyle(DialogFragment.StyleNoFrame, Android.Resource.Style.Theme);
            var windowParams = Dialog.Window.Attributes;
            // Clearing the DimBehind bit and setting DimAmount to 0 together leave the screen
            // behind the dialog undimmed.
            windowParams.Flags &= ~(WindowManagerFlags.DimBehind);
            windowParams.DimAmount = 0f;
            Dialog.Window.Attributes = windowParams;
            base.OnResume();
        }

        /// <summary>
        /// Gives row3Layout a height equal to the display's full pixel height and puts the
        /// rounded-corner background on it and on the button container.
        /// </summary>
        void StyleButtons()
        {
            var row = rootView.FindViewById(Resource.Id.row3Layout);
            DisplayMetrics metrics = Resources.DisplayMetrics;
            int height = metrics.HeightPixels;
            var layoutParams = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, height);
            row.LayoutParameters = layoutParams;
            row.SetBackgroundResource(Resource.Drawable.row_down_rouded_corner);

            var btn = rootView.FindViewById(Resource.Id.btn_container);
            btn.SetBackgroundResource(Resource.Drawable.row_down_rouded_corner);
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure with one alert through
        /// CatalogoActivity: name present, phone or email present, allowed phone characters,
        /// exactly ten phone digits, email format, then street, postal code and exterior number
        /// when delivery is checked. Reaching the end means every check passed, and the error
        /// markers are cleared.
        /// </summary>
        protected bool Validar()
        {
            bool success = true;
            var actividad = Activity ?? ZalvazoApp.ActividadActual;
            CatalogoActivity c = actividad as CatalogoActivity;

            if (nombre.Text.Length == 0)
            {
                string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_error_falta_nombre);
                c.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;

            }

            // Either phone or email is enough; each is checked further only when it is not empty.
            if (telefono.Text.Length == 0 && email.Text.Length == 0)
            {
                string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_error_falta_TelyMail);
                c.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }
            else
            {
                // The pattern is anchored only at the end, so Match succeeds when the text ends
                // with one or more digits, parentheses or hyphens; "55-1234" passes this test.
                var allowedCharacters = @"([0-9()-]+$)";
                Regex regex = new Regex(allowedCharacters);

                Match match = regex.Match(telefono.Text);

                if (telefono.Text.Length != 0 && !match.Success)
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_error_falta_tel);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

                // Counts single digits regardless of separators, e.g. "(55)1234-56" has eight and
                // fails. Since Telefono_AfterTextChanged keeps at most ten characters, ten digits
                // means the field holds only digits.
                Regex r1 = new Regex(@"(\d)");
                MatchCollection numeros = r1.Matches(telefono.Text);

                if (telefono.Text.Length != 0 && numeros.Count != 10)
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_clientes_verifique_telefono);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

                if (email.Text.Length != 0 && !ViewsUtils.IsValidMail(email.Text))
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_error_correo_no_valido);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }


            }
            if (chbAceptarEnvioDomicilio.Checked)
            {
                if (txtCalle.Text.Length == 0)
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_error_calle);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

                // Only presence is checked here; the five-character rule belongs to the lookup
                // actions, not to saving.
                if (txtCodigoPostalCliente.Text.Length == 0)
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_afiliacion_error_Codigo_postal);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

                if (txtNoExterior.Text.Length == 0)
                {
                    string titulo = actividad.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                    string mensaje = actividad.Resources.GetString(Resource.String.str_mensaje_error_DomicilioNoExterior);
                    c.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

            }

            nombre.SetError(null, null);
            telefono.SetError(null, null);
            email.SetError(null, null);
            if (chbAceptarEnvioDomicilio.Checked)
            {
                txtCalle.SetError(null, null);
                txtCodigoPostalCliente.SetError(null, null);
                txtNoExterior.SetError(null, null);
            }
            return success;
        }

        /// <summary>
        /// Saves a new contact. While show is false the inner block is skipped and the call goes
        /// straight to Dismiss. Otherwise it validates, strips the phone to digits, stops with a
        /// toast and a dismissal when ValidateConexionInternet reports no connection, builds the
        /// address only if delivery is checked, registers, records the photo path and re-queries
        /// starred contacts. Error messages left in AdministradorContactos are raised as
        /// ExcepcionLocal and shown in an alert.
        /// </summary>
        public async void RegistrarCliente(Object sender, EventArgs e)
        {
            try
            {
                if (show)
                {
                    show = false;
                    var valide = Validar();
                    if (!valide)
                    {
                        show = true;
                        return;
                    }
                    var admi = AdministradorContactos.Instance;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    // A 15-character length filter is set on the phone field here, before its text
                    // is read.
                    telefono.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });

                    Regex r1 = new Regex(@"(\d)");
                    MatchCollection numeros = r1.Matches(telefono.Text);

                    // The digit matches are concatenated into one string, dropping every other
                    // character.
                    string[] m = numeros.Cast<Match>().Select(x => x.Value).ToArray();
                    String telefonoundoted = String.Join("", m.ToArray());

                    var existeInternet = ValidateConexionInternet.internet;

                    if (!existeInternet)
                    {
                        if (ZalvazoApp.ActividadActual != null)
                        {
                            Toast.MakeText(Application.Context, this.Resources.GetString(Resource.String.str_catalogo_dialogo_error_conexion), ToastLength.Long).Show();
                            show = true;
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        }
                        this.Dismiss();
                        return;
                    }

                    // dirrecion stays null and puedeEnviarDomicilio false when delivery is not
                    // checked.
                    DireccionDto dirrecion = null;
                    bool puedeEnviarDomicilio = false;

                    if (chbAceptarEnvioDomicilio.Checked)
                    {
                        // The colonia key falls back to 0 and its name to the typed text when no
                        // suggestion is selected; the state name fills both Estado and
                        // EstadoAlias.
                        dirrecion = new DireccionDto
                        {
                            Calle = txtCalle.Text,
                            Ciudad = Ciudad.Nombre,
                            ClaveCiudad = Ciudad.Id,
                            ClaveColonia = Colonia?.Id ?? 0,
                            Colonia = Colonia?.Nombre ?? autoCompleteTextColoniaCliente.Text,
                            ClaveEstado = Estado.Id,
                            ClavePais = AdministradorComun.Instance.PaisActualNumerico,
                            CodigoPostal = txtCodigoPostalCliente.Text,
                            Estado = Estado.Nombre,
                            EstadoAlias = Estado.Nombre,
                            IsDireccionDefault = false,
                            Numero = txtNoExterior.Text,
                            NumeroInterior = txtNoInterior.Text
                        };
                        puedeEnviarDomicilio = true;

                    }

                    var respuesta = await admi.RegistrarContacto(nombre.Text, email.Text, telefonoundoted, puedeEnviarDomicilio, dirrecion);

                    if (respuesta != null)
                    {
                        // _path holds whatever the last ShowImage stored, null if no photo was
                        // chosen, and is recorded under the new key either way.
                        SaveImage(respuesta.ContactoClave, _path);

                        // The refreshed list is not used here; a null result counts as a failure
                        // only when an error message was recorded.
                        var result = await AdministradorContactos.Instance.ConsultarContactosPorEstrella();

                        if (result == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
                        }
                    }
                    else
                    {
                        // A null response with no error message is not treated as a failure, and
                        // the dialog is dismissed.
                        if (respuesta == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
                        }
                    }

                }

                this.Dismiss();
            }
            catch (ExcepcionLocal ex)
            {
                // Failures skip Dismiss, so the dialog stays open under the alert.
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                var mensaje = ex.Message;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en DialogoAgregarContacto -> RegistrarCliente: " + ex.Message);
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_error_optener_datos);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Same flow as RegistrarCliente, but sends contacto.ClaveContacto to ActualizarContacto
        /// and, after success, leaves edit mode so the closing dismissal raises Dismissed.
        /// </summary>
        public async void ActualizarCliente(Object sender, EventArgs e)
        {
            try
            {
                if (show)
                {
                    show = false;
                    var valide = Validar();
                    if (!valide)
                    {
                        show = true;
                        return;
                    }
                    var admi = AdministradorContactos.Instance;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    telefono.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });

                    Regex r1 = new Regex(@"(\d)");
                    MatchCollection numeros = r1.Matches(telefono.Text);

                    string[] m = numeros.Cast<Match>().Select(x => x.Value).ToArray();
                    String telefonoundoted = String.Join("", m.ToArray());

                    var existeInternet = ValidateConexionInternet.internet;

                    if (!existeInternet)
                    {
                        if (ZalvazoApp.ActividadActual != null)
                        {
                            Toast.MakeText(Application.Context, this.Resources.GetString(Resource.String.str_catalogo_dialogo_error_conexion), ToastLength.Long).Show();
                            show = true;
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        }
                        this.Dismiss();
                        return;
                    }

                    DireccionDto dirrecion = null;
                    bool puedeEnviarDomicilio = false;
                    if (chbAceptarEnvioDomicilio.Checked)
                    {
                        dirrecion = new DireccionDto
                        {
                            Calle = txtCalle.Text,
                            Ciudad = Ciudad.Nombre,
                            ClaveCiudad = Ciudad.Id,
                            ClaveColonia = Colonia?.Id ?? 0,
                            Colonia = Colonia?.Nombre ?? autoCompleteTextColoniaCliente.Text,
                            ClaveEstado = Estado.Id,
                            ClavePais = AdministradorComun.Instance.PaisActualNumerico,
                            CodigoPostal = txtCodigoPostalCliente.Text,
                            Estado = Estado.Nombre,
                            EstadoAlias = Estado.Nombre,
                            IsDireccionDefault = false,
                            Numero = txtNoExterior.Text,
                            NumeroInterior = txtNoInterior.Text
                        };
                        puedeEnviarDomicilio = true;

                    }

                    var respuesta = await admi.ActualizarContacto(contacto.ClaveContacto, nombre.Text, email.Text, telefonoundoted, puedeEnviarDomicilio, dirrecion);

                    if (respuesta != null)
                    {
                        // The photo mapping changes only when a new image was chosen during this
                        // edit.
                        if (_path != null) SaveImage(contacto.ClaveContacto, _path);

                        var result = await AdministradorContactos.Instance.ConsultarContactosPorEstrella();

                        if (result == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
                        }
                        // Leaving edit mode here is what makes OnDismiss raise Dismissed after a
                        // successful update.
                        this.isEditable = false;
                    }
                    else
                    {
                        if (respuesta == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
                        }
                    }
                }

                this.Dismiss();
            }
            catch (ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                var mensaje = ex.Message;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en DialogoAgregarContacto -> RegistrarCliente: " + ex.Message);
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_verificar_error_titulo);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_error_optener_datos);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }



        /// <summary>
        /// Waits for the media file described by the returned intent, then scales it and posts
        /// ShowImage through handler, and logs how long the wait took. Reading t.Result rethrows if
        /// the media task faulted.
        /// </summary>
        protected async void GetImage(Intent data)
        {
            var today = DateTime.Now;

            Log.Verbose("task", "aguanta");

            await Xamarin.Media.MediaFileExtensions.GetMediaFileExtraAsync(data, Activity)
                .ContinueWith(t =>
                {
                    // The display work is posted to handler rather than run inside the
                    // continuation itself.
                    handler.Post(() =>
                    {
                        this.ShowImage(ImagesUtilities.ScaleImage(t.Result.Path));
                    });
                });

            var todayafter = DateTime.Now;
            var timetask = todayafter - today;
            Log.Verbose("task", "duró:" + timetask.Milliseconds.ToString());
        }

        String _path;
        /// <summary>
        /// Records the path, then loads the file into img_photo through the universal image loader,
        /// with an error placeholder drawable.
        /// </summary>
        protected void ShowImage(String path)
        {
            _path = path;
            path = "file://" + ImagesUtilities.ImagePath(path);
            DisplayImageOptions options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.img_error_carga, false);
            ImageLoader.Instance.DisplayImage(path, img_photo, options, new ImagesUtilities.LoadListener());
        }

        /// <summary>
        /// Canceled results are ignored; request code 2 is the one the photo chooser starts with.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {

            if (resultCode == (int)Result.Canceled)
                return;

            if (requestCode == 2)
            {
                GetImage(data);
            }
        }

        /// <summary>
        /// The parameter shadows the isEditable field. False writes N/A into postal code, colonia,
        /// street and both numbers and disables them; true re-enables them but keeps any text
        /// already there, an earlier N/A included.
        /// </summary>
        private void cleanAddressData(bool isEditable)
        {
            if (!isEditable)
            {
                txtCodigoPostalCliente.Text = "N/A";
                autoCompleteTextColoniaCliente.Text = "N/A";
                txtCalle.Text = "N/A";
                txtNoExterior.Text = "N/A";
                txtNoInterior.Text = "N/A";
                txtCodigoPostalCliente.Enabled = false;
                autoCompleteTextColoniaCliente.Enabled = false;
                txtCalle.Enabled = false;
                txtNoExterior.Enabled = false;
                txtNoInterior.Enabled = false;
            }
            else
            {
                txtCodigoPostalCliente.Enabled = true;
                autoCompleteTextColoniaCliente.Enabled = true;
                txtCalle.Enabled = true;
                txtNoExterior.Enabled = true;
                txtNoInterior.Enabled = true;
            }
        }

        /// <summary>
        /// Loads the cities for a state, sorted by lower-cased name with a placeholder at index 0,
        /// installs them in the city spinner and clears the colonia choice. Nothing happens while
        /// AllowLoadData is false; error handling matches ObtenerEstados.
        /// </summary>
        private async Task ObtenerCiudadesPorEstado(int estadoId)
        {
            try
            {
                if (AllowLoadData)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var resultado = await AdministradorUsuarios.Instance.ConsultarCiudadesPorEstado(estadoId);
                    if (resultado != null)
                    {
                        // Lower-casing only the sort key leaves the shown names unchanged;
                        // "ecatepec" sorts before "Toluca".
                        Ciudades = resultado.Ciudades.OrderBy(x => x.Nombre.ToLower()).ToList();
                        Ciudades.Insert(0, new CiudadesPorEstadoDto { Nombre = Resources.GetString(Resource.String.str_seleccionar_ciudad) });
                        AdapterSpinnerCiudades.Ciudades = Ciudades;
                        spnCiudadCliente.Adapter = AdapterSpinnerCiudades;
                        Colonia = null;
                        autoCompleteTextColoniaCliente.Text = String.Empty;
                    }
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            }
            catch (ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.str_catalogo_dialogo_titulo_error);
                var mensaje = ex.Message;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
        /// <summary>
        /// Stores path as the photo for a contact key in AdministradorContactos.FotosContactos,
        /// replacing any earlier entry, and assigns the dictionary back to the property. The key is
        /// the number's text, so 42 becomes "42".
        /// </summary>
        protected void SaveImage(Int64 clave, string path)
        {
            Dictionary<string, string> diccionario = AdministradorContactos.Instance.FotosContactos;
            if (diccionario.ContainsKey(clave.ToString()))
            {
                diccionario.Remove(clave.ToString());
            }

            diccionario.Add(clave.ToString(), path);
            AdministradorContactos.Instance.FotosContactos = diccionario;
        }

        /// <summary>
        /// Resolves a content URI to a file path in two queries: column 0 of the first row is cut
        /// after its last colon, e.g. "image:42" gives "42", or kept whole if it has no colon; that
        /// id then selects the MediaStore image row whose Data column is returned.
        /// </summary>
        public string GetImagePath(Android.Net.Uri uri)
        {
            ICursor cursor = Activity.ContentResolver.Query(uri, null, null, null, null);
            cursor.MoveToFirst();
            string documentId = cursor.GetString(0);
            documentId = documentId.Substring(documentId.LastIndexOf(":") + 1);
            cursor.Close();

            cursor = Activity.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null, MediaStore.Images.Media.InterfaceConsts.Id + " = ? ", new[] { documentId }, null);
            cursor.MoveToFirst();
            string path = cursor.GetString(cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data));
            cursor.Close();

            return path;
        }

        /// <summary>
        /// The clicked position is resolved through the adapter, so Colonia becomes the suggestion
        /// object itself rather than just its text. Errors are only logged.
        /// </summary>
        private void AutoCompleteTextColonia_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                AutoCompleteTextView sendertxtLocation = (AutoCompleteTextView)sender;
                IListAdapter adapter = autoCompleteTextColoniaCliente.Adapter;
                Colonia = ObjectTypeHelper.Cast<ColoniasPorCiudadDto>(adapter.GetItem(e.Position));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Errr en AutoCompleteTextColonia_ItemClick " + ex.Message);
            }
        }

        /// <summary>
        /// Colonia is cleared whenever the text differs from every name in MatchItems, compared
        /// exactly and case-sensitively; saving then uses the typed text with key 0.
        /// </summary>
        private void AutoCompleteTextColonia_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            IListAdapter adapter = autoCompleteTextColoniaCliente.Adapter;

            if (AdapterSpinnerColonias != null && !AdapterSpinnerColonias.MatchItems.Any<ColoniasPorCiudadDto>(x => x.Nombre == (e.Text).ToString()))
            {
                Colonia = null;
            }
        }


    }
}
