/*
 * Shows one contact's name, phone, email and photo, with a tab pager holding an operations page
 * and an address page, and lets the user pick or take a new photo and save changes. OnCreateView
 * builds every view and child fragment, so the menu, buttons and save flow depend on it having run
 * first. The menu item toggles _editable and calls MakeEditable. The save button runs
 * GuardarContacto, which validates through Validar and sends the update with digits-only phone and
 * the address fragment's data. It then reloads the contact list and records the photo path that
 * ShowImage stored in _path. ApplyPhoneMask formats phones for display wherever the phone field is
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core;
using Xamarin.Media;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Analytics.HitBuilders;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Listener;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;

namespace CyvoMex
{
    /// <summary>
    /// Also serves as the menu-item click listener and as the pager's page-change listener; the
    /// page callbacks at the end have empty bodies.
    /// </summary>
    public class FragmentUpdateCliente : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener, ViewPager.IOnPageChangeListener
    {
        Android.Views.View rootView;
        public const string TAG = "FragmentUpdateCliente";
        /// <summary>
        /// Contact being shown; it is null when the parameterless constructor is used, and
        /// GuardarContacto replaces its Direccion after a save.
        /// </summary>
        public ContactoDto _contacto;
        /// <summary>
        /// Edit-mode flag; photo taps do nothing while it is false, and the menu item, cancel
        /// button and a successful save each flip it.
        /// </summary>
        bool _editable;
        LinearLayout btn_container;
        /// <summary>
        /// Local path of the contact's photo, set from the stored photo map in OnCreateView or by
        /// ShowImage after a pick, and written back by SaveImage on save.
        /// </summary>
        string _path;
        FragmentOperacionesClientes fragmentOperaciones;
        FragmentDireccionCliente fragmentoDireccion;
        /// <summary>
        /// Request code passed to StartActivityForResult for both the gallery and camera choices,
        /// and matched again in OnActivityResult.
        /// </summary>
        const int SELECT_PICTURE = 2;
        SquareImageView img_photo;
        EditText _tel, _email, _nombre;
        TabLayout tabLayout;
        AdministradorContactos administradorContactos;
        bool isInAfterTextChanged = false;
        /// <summary>
        /// Created with the fragment, so posts from GetImage's background continuation run on the
        /// looper of the thread that built the fragment.
        /// </summary>
        private Handler handler = new Handler();

        public FragmentUpdateCliente() { }

        /// <summary>
        /// Stores the contact for OnCreateView; nothing else is read from it at construction.
        /// </summary>
        public FragmentUpdateCliente(ContactoDto contacto)
        {
            this._contacto = contacto;
        }

        /// <summary>
        /// Turns on the options menu so OnCreateOptionsMenu runs, sets the analytics screen name
        /// and caches the contacts manager singleton used by the load and save paths.
        /// </summary>
        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);

            HasOptionsMenu = true;


            Android.Gms.Analytics.Tracker t = (Android.App.Application.Context as ZalvazoApp).AppTracker;
            t.SetScreenName("contactos:detalle_contacto");
            administradorContactos = AdministradorContactos.Instance;
            new Android.Gms.Analytics.HitBuilders.AppViewBuilder();
        }

        /// <summary>
        /// Inflates the layout, fills the fields from _contacto, wires photo, save and cancel
        /// handlers, starts with all fields disabled and the buttons hidden, and builds the
        /// two-page pager with its tab strip.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);


            // Inflated without a parent, so the layout's root layout parameters are not applied
            // from container.
            rootView = inflater.Inflate(Resource.Layout.popup_detalle_cliente, null);
            _nombre = rootView.FindViewById<EditText>(Resource.Id.edt_nombre);
            _tel = rootView.FindViewById<EditText>(Resource.Id.edt_telefono);
            _email = rootView.FindViewById<EditText>(Resource.Id.edt_email);
            // The null-coalescing guards ApplyPhoneMask, which reads Length on its argument.
            _tel.Text = ApplyPhoneMask(_contacto?.Telefono ?? "");
            // 15 characters leaves room for the masked form, e.g. "(551) 234 5678" is 14
            // characters.
            _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });



            // Each edit re-caps the length: 14 while the text still has a parenthesis, which fits
            // the mask, and 10 once the user types plain digits.
            _tel.TextChanged += (sender, e) =>
            {
                if (_tel.Text.Contains("(") || _tel.Text.Contains(")"))
                {
                    _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(14) });

                }
                else {
                    _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                }

            };



            img_photo = rootView.FindViewById<SquareImageView>(Resource.Id.img);


            // Only with a contact are the fields and photo filled; without one the fields stay at
            // their layout defaults.
            if (_contacto != null)
            {
                _nombre.Text = _contacto.Nombre;
                _tel.Text = ApplyPhoneMask(_contacto.Telefono);
                _email.Text = _contacto.Email;
                String foto = null;

                Dictionary<string, string> fotos = administradorContactos.FotosContactos;
                Dictionary<string, string> estrella = AdministradorUsuarios.Instance.FotosEstrella;

                // Key 0 is treated as the current user's own entry, so its photo comes from the
                // star-photo map keyed by the user's ClaveCliente; _path stays null on this
                // branch.
                if (_contacto.ClaveContacto == 0)
                {
                    String claveUsuarioActual = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                    if (estrella.ContainsKey(claveUsuarioActual))
                    {
                        foto = estrella[claveUsuarioActual];
                    }
                }
                else
                {
                    // Other contacts look up the photo map by the contact key as a string, and the
                    // stored path also becomes _path so a save without a new photo keeps it.
                    if (fotos != null)
                    {
                        if (fotos.ContainsKey(_contacto.ClaveContacto.ToString()))
                        {
                            _path = fotos[_contacto.ClaveContacto.ToString()];

                            foto = _path;
                        }
                    }
                }

                if (foto != null)
                {
                    foto = "file://" + ImagesUtilities.ImagePath(foto);
                    ImageLoader.Instance.DisplayImage(foto, img_photo, ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.ic_person_white_48dp, false), new ImagesUtilities.LoadListener());
                }

            }

            // Tapping the photo only works in edit mode and only when the device reports a camera
            // and photo support; otherwise the tap is ignored.
            img_photo.Click += (sender, e) =>
            {
                if (!_editable)
                    return;

                MediaPicker picker = new MediaPicker(Activity);
                if (picker.IsCameraAvailable && picker.PhotosSupported)
                {
                    Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(Activity);





                    Intent cameraIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);

                    // Asks the package manager which apps answer the capture intent; the loop
                    // overwrites the icon each time, so the last app's icon is kept.
                    var camaraApps = (Activity ?? ZalvazoApp.ActividadActual).PackageManager.QueryIntentActivities(cameraIntent, PackageInfoFlags.IntentFilters);
                    Drawable appIconCamara = null;
                    foreach (var resInfo in camaraApps) // You can loop result list until your requirement.
                    {
                        Android.Util.Log.Verbose("ny", resInfo.ActivityInfo.PackageName ?? "");
                        appIconCamara = (Activity ?? ZalvazoApp.ActividadActual).PackageManager.GetApplicationIcon(resInfo.ActivityInfo.PackageName);
                    }



                    Intent galeryIntent = new Intent(Intent.ActionPick);
                    galeryIntent.SetType("image/*");
                    var galeryApps = (Activity ?? ZalvazoApp.ActividadActual).PackageManager.QueryIntentActivities(galeryIntent, PackageInfoFlags.IntentFilters);
                    Drawable appIconGalery = null;
                    // For the gallery the first app's icon is taken and the loop stops.
                    foreach (var resInfo in galeryApps) // You can loop result list until your requirement.
                    {
                        Android.Util.Log.Verbose("ny", resInfo.ActivityInfo.PackageName ?? "");
                        appIconGalery = (Activity ?? ZalvazoApp.ActividadActual).PackageManager.GetApplicationIcon(resInfo.ActivityInfo.PackageName);
                        break;
                    }





                    // Item order matters: position 0 is the gallery and position 1 the camera,
                    // matching the switch cases below.
                    IntentsAdapter adapter = new IntentsAdapter(
                       Activity,
                        new IntentsAdapter.IntentItem { Label = Resources.GetString(Resource.String.choosephotoUI), Icon = appIconGalery },
                        new IntentsAdapter.IntentItem { Label = Resources.GetString(Resource.String.takePhotoUI), Icon = appIconCamara }
                    );

                    builder.SetTitle(Resources.GetString(Resource.String.title_add_image)).SetAdapter(adapter, (ss, ee) =>
                    {
                        Intent intent = null;
                        // The camera choice saves into a "Photos" directory under a GUID-based
                        // name, so each shot gets a distinct file.
                        switch (ee.Which)
                        {
                            case 0:
                                intent = picker.GetPickPhotoUI();    
                                break;
                            case 1:
                                intent = picker.GetTakePhotoUI(new StoreCameraMediaOptions
                                {
                                    Name = String.Format("photo_{0}.jpg", Guid.NewGuid()),
                                    Directory = "Photos"

                                });
                                break;
                            default:
                                break;
                        }
                       
                        // Both choices return under SELECT_PICTURE, so OnActivityResult handles
                        // them the same way through GetImage.
                        StartActivityForResult(intent, SELECT_PICTURE);
                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                }
            };

            btn_container = rootView.FindViewById<LinearLayout>(Resource.Id.btn_container);
            Button btn_save = rootView.FindViewById<Button>(Resource.Id.btn_guardar_producto);
            // Shows the progress indicator before saving; GuardarContacto hides it again in its
            // finally block.
            btn_save.Click += (sender, e) =>
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                GuardarContacto();
            };
            Button btn_cancel = rootView.FindViewById<Button>(Resource.Id.btn_cancel);
            // Leaves edit mode, clears field errors, restores the 15-character cap and the masked
            // stored phone, then pops the back stack at once.
            btn_cancel.Click += (sender, e) =>
            {


                MakeEditable(false);
                btn_container.Visibility = ViewStates.Invisible;
                _nombre.SetError(null, null);
                _tel.SetError(null, null);
                _email.SetError(null, null);
                this._editable = !this._editable;
                _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });
                _tel.Text = ApplyPhoneMask(_contacto.Telefono);
                this.FragmentManager.PopBackStackImmediate();
            };

            // Fields start read-only and the save/cancel bar is Gone, not just invisible, so it
            // takes no space until edit mode.
            _nombre.Enabled = false;
            _tel.Enabled = false;
            _email.Enabled = false;
            btn_container.Visibility = ViewStates.Gone;
            // The address page gets an empty DireccionDto when there is no contact or address, so
            // it always has an object to bind.
            fragmentOperaciones = new FragmentOperacionesClientes(_contacto);
            fragmentoDireccion = new FragmentDireccionCliente(_contacto?.Direccion ?? new DireccionDto());

            ViewPager viewPager = rootView.FindViewById<ViewPager>(Resource.Id.view_pager);
            viewPager.Adapter = new FragmentPagerAdapterClientes(
                ChildFragmentManager, _contacto?.Direccion,
                _contacto, fragmentOperaciones,
                fragmentoDireccion);


            // The 4 dp page margin is converted to pixels for the current screen, e.g. 8 px at
            // density 2.0.
            int pageMarginPx = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics);

            viewPager.PageMargin = pageMarginPx;
            viewPager.AddOnPageChangeListener(this);
            viewPager.CurrentItem = 0;
            tabLayout = rootView.FindViewById<TabLayout>(Resource.Id.sliding_tab_layout);

            // Links the tabs to the pager pages and adds a handler that repaints tab backgrounds
            // on selection.
            tabLayout.SetupWithViewPager(viewPager);
            tabLayout.TabSelected += TabLayout_TabSelected;

            // The tab layout's first child is the strip holding one view per tab; each is cast to
            // LinearLayout, all get the inactive background and the first gets the active one,
            // since the pager starts on page 0.
            LinearLayout linearLayout = (LinearLayout)tabLayout.GetChildAt(0);
            for (int i = 0; i < linearLayout.ChildCount; i++)
            {
                var viewGroup = (LinearLayout)linearLayout.GetChildAt(i);
                viewGroup.SetBackgroundResource(Resource.Drawable.bg_tabs_inactive);
            }
            var firstTab = (LinearLayout)linearLayout.GetChildAt(0);
            firstTab.SetBackgroundResource(Resource.Drawable.bg_tabs_active);
            Console.WriteLine("Pager Height: " + viewPager.Height);

            return rootView;
        }

        /// <summary>
        /// Repaints every tab inactive and then the selected position active, so exactly one tab
        /// shows the active background.
        /// </summary>
        private void TabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            LinearLayout linearLayout = (LinearLayout)tabLayout.GetChildAt(0);
            for (int i = 0; i < linearLayout.ChildCount; i++)
            {
                var viewGroup = (LinearLayout)linearLayout.GetChildAt(i);
                viewGroup.SetBackgroundResource(Resource.Drawable.bg_tabs_inactive);
            }
            var selectedTab = (LinearLayout)linearLayout.GetChildAt(e.Tab.Position);
            selectedTab.SetBackgroundResource(Resource.Drawable.bg_tabs_active);
        }

        /// <summary>
        /// Inflates the menu and registers this fragment as the edit item's click listener, which
        /// routes back into OnOptionsItemSelected.
        /// </summary>
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_detalle_productos_clientes, menu);
            Android.Views.IMenuItem item = menu.FindItem(Resource.Id.action_edit_producto);
            item.SetOnMenuItemClickListener(this);


            Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        /// <summary>
        /// The edit item toggles mode: leaving it resets errors, the 15-character cap and the
        /// masked stored phone; entering it sets a 10-character cap. Both branches call
        /// MakeEditable.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case (Resource.Id.action_edit_producto):
                    if (_editable)
                    {


                        MakeEditable(false);
                        btn_container.Visibility = ViewStates.Invisible;
                        _nombre.SetError(null, null);
                        _tel.SetError(null, null);
                        _email.SetError(null, null);
                        this._editable = !this._editable;
                        _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });
                        _tel.Text = ApplyPhoneMask(_contacto.Telefono);
                    }
                    else
                    {
                        this._editable = !this._editable;
                        _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(10) });
                        MakeEditable(true);
                    }

                    break;
                default:
                    break;
            }
            // Returns true for every item, so no item selection is passed on after this fragment.
            return true;
        }

        /// <summary>
        /// Checks fields in order and stops at the first failure, setting its error and focus: name
        /// required, phone or email required, phone characters, exactly 10 digits, email format,
        /// and the address fields when home delivery is checked.
        /// </summary>
        protected bool Validar()
        {
            bool retorno = true;
            if (_nombre.Text.Length == 0)
            {
                _nombre.SetError(this.Resources.GetString(Resource.String.ERROR_NOMBRE), null);
                _nombre.RequestFocus();
                return false;

            }
            // Either contact channel is enough; both empty fails on the phone field.
            if (_tel.Text.Length == 0 && _email.Text.Length == 0)
            {
                _tel.SetError(this.Resources.GetString(Resource.String.ERROR_VACIO_TEL_EMAIL), null);
                _tel.RequestFocus();
                return false;
            }
            String pattern = "([a-z ]+$)";
            // The phone pattern is not anchored at the start, so it only needs the text to end in
            // digits, parentheses or hyphens; "(551) 234 5678" passes because it ends in "5678".
            String patternTel = "([0-9()-]+$)";

            Regex r = new Regex(patternTel);
            Match m = r.Match(_tel.Text);

            if (_tel.Text.Length != 0 && !m.Success)
            {
                _tel.SetError(this.Resources.GetString(Resource.String.ERROR_TEL_US), null);
                _tel.RequestFocus();
                return false;
            }

            // Counts single digits anywhere in the phone, so the masked "(551) 234 5678" counts 10
            // and passes.
            Regex r2 = new Regex(@"(\d)");
            MatchCollection m2 = r2.Matches(_tel.Text);
            if (_tel.Text.Length != 0 && m2.Count != 10)
            {
                _tel.SetError(this.Resources.GetString(Resource.String.ERROR_LONG_TEL), null);
                _tel.RequestFocus();
                return false;
            }


            if (_email.Text.Length != 0 && !ViewsUtils.IsValidMail(_email.Text))
            {
                _email.SetError(this.Resources.GetString(Resource.String.ERROR_EMAIL), null);
                _email.RequestFocus();
                return false;
            }

            // With home delivery checked, postal code, state, city, colony, street and number on
            // the address page must all be non-empty, or a dialog is shown instead of a field
            // error.
            if (this.fragmentoDireccion.chbPermitirEdicionEnvioDomicilio.Checked)
            {
                if (string.IsNullOrEmpty(this.fragmentoDireccion.edtClienteCodigoPostal.Text)
                    || string.IsNullOrEmpty(this.fragmentoDireccion.txtClienteEstado.Text)
                    || string.IsNullOrEmpty(this.fragmentoDireccion.txtClienteCiudad.Text)
                    || string.IsNullOrEmpty(this.fragmentoDireccion.txtTextColonia.Text)
                    || string.IsNullOrEmpty(this.fragmentoDireccion.edtClienteCalle.Text)
                    || string.IsNullOrEmpty(this.fragmentoDireccion.edtClienteNumero.Text)
                    )
                {

                    string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_guarda_contacto_exito);
                    string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_edit_contacto_direccion);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, msg, null);
                    return false;
                }
            }

            _nombre.SetError(null, null);
            _tel.SetError(null, null);
            _email.SetError(null, null);




            return retorno;
        }

        /// <summary>
        /// Saves the contact: validates, sends name, email, digits-only phone and optional address,
        /// updates the local contact and address page, reloads contacts and photo map, and leaves
        /// edit mode. async void, so every failure is caught below and shown as a dialog.
        /// </summary>
        protected async void GuardarContacto()
        {
            try
            {
                bool isValidToSend = true;
                if (!ViewsUtils.IsValidMail(_email.Text))
                {
                    _email.RequestFocus();
                }
                if (_tel.Text.Length == 0)
                {
                    _tel.RequestFocus();
                }

                // Restores the 15-character cap before the phone may be re-masked further down.
                _tel.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });

                //Verifico que la longitud se igual a 10 y sino no dejo editar
                Regex r2 = new Regex(@"(\d)");

                MatchCollection m2 = r2.Matches(_tel.Text);
                // More than 10 digits marks the phone field here; Validar then rejects any count
                // other than 10.
                if (m2.Count > 10)
                {
                    this._tel.SetError(this.Resources.GetString(Resource.String.ERROR_LONG_TEL), null);
                    this._tel.RequestFocus();
                    isValidToSend = false;

                }

                // Joins the digits alone, e.g. "(551) 234 5678" becomes "5512345678", which is the
                // phone value sent to the server.
                string[] arr = m2.Cast<Match>()
                    .Select(m => m.Value)
                    .ToArray();



                string valorTel = String.Join("", arr.ToArray());
                // Validation runs after the digits are read, so valorTel reflects the text as
                // typed.
                if (!Validar())
                    return;

                // Text already 14 characters long is returned unchanged by ApplyPhoneMask, so only
                // shorter raw input is reformatted.
                if (!_tel.Text.Equals(""))
                {
                    _tel.Text = ApplyPhoneMask(_tel.Text);
                }

                // Without connectivity an info dialog is shown, only while the fragment is
                // attached, and nothing is sent.
                bool haveConnection = ValidateConexionInternet.internet;
                if (!haveConnection)
                {

                    if (this.Activity != null)
                    {
                        string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_mensaje_info);
                        string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_conexion);
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, msg, null);

                    }
                    return;
                }

                // The address is sent only when home delivery is checked; otherwise null goes with
                // the false flag.
                DtoRespuesta respuesta = await administradorContactos.ActualizarContacto(this._contacto.ClaveContacto, _nombre.Text, _email.Text, valorTel, this.fragmentoDireccion.chbPermitirEdicionEnvioDomicilio.Checked, (this.fragmentoDireccion.chbPermitirEdicionEnvioDomicilio.Checked) ? this.fragmentoDireccion.direccion : null);


                // When delivery is unchecked the local contact gets an address with every field
                // blank or zero.
                DireccionDto direccionSend = (this.fragmentoDireccion.chbPermitirEdicionEnvioDomicilio.Checked) ? this.fragmentoDireccion.direccion : new DireccionDto
                {
                    Calle = "",
                    Ciudad = "",
                    ClaveCiudad = 0,
                    ClaveColonia = 0,
                    ClaveEstado = 0,
                    ClavePais = 0,
                    CodigoPostal = "",
                    Colonia = "",
                    Estado = "",
                    EstadoAlias = "",
                    IsDireccionDefault = false,
                    Numero = "",
                    NumeroInterior = "",
                    Referencia = ""
                };
                this._contacto.Direccion = direccionSend;
                
                this._contacto.Direccion = direccionSend;
                // The address page is given the updated contact and address and reloads so it
                // shows what was saved.
                this.fragmentoDireccion._contacto = this._contacto;
                this.fragmentoDireccion.direccion = direccionSend;
                this.fragmentoDireccion.reloadInfo();

                if (respuesta != null && respuesta.MensajeProceso != null && respuesta.MensajeProceso != "")
                {
                    Log.Verbose("Resp:", respuesta.MensajeProceso ?? "");
                }
                Log.Verbose("Resp:", respuesta?.ToString() ?? "");

                // The success path depends on this reload: a non-null result replaces the cached
                // list, stores the photo and shows the saved dialog, and the update response above
                // is only logged.
                ConsultarContactosRespuestaDto contactos = await administradorContactos.ConsultarContactosPorEstrella();

                if (contactos != null)
                {

                    administradorContactos.ListaContactos = contactos.Contactos;
                    // Records _path under this contact's key, which may be the path loaded at
                    // start or a newly picked image.
                    SaveImage(this._path);
                    System.Console.WriteLine("PATH CONTACTO ===================>"+this._path);
                    string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_guarda_contacto_exito);
                    string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_cambios_guardados);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, msg, null);
                   
                    btn_container.Visibility = ViewStates.Invisible;
                    _tel.SetError(null, null);
                    _email.SetError(null, null);
                    this._editable = !this._editable;
                    MakeEditable(false);

                    // Clears the list held by AdministradorBolsa so its next use does not work
                    // from the list it held before this save.
                    AdministradorBolsa.Instance.ListaContactos = null;
                    return;
                }
                else
                {
                    // A failed reload with a stored error message surfaces that message; otherwise
                    // a generic exception leads to the generic save-error dialog.
                    if (!string.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
                    {
                        throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                // Known errors show their own message under the contact dialog title.
                String titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_guarda_contacto_exito);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, ex.Message, null);

            }
            catch (Exception ex)
            {
                // Any other error is written to the console and the user sees the generic
                // save-failed message.
                System.Console.WriteLine("Error en FragmentUpdateCliente -> GuardarContacto: " + ex.Message);
                string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_guarda_contacto_exito);
                string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_al_guardar_cliente);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, msg, null);

            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Replaces any existing entry for this contact's key, then assigns the map back through
        /// the FotosContactos property.
        /// </summary>
        protected void SaveImage(string path)
        {
            Dictionary<string, string> fotos = administradorContactos.FotosContactos;
            if (fotos.ContainsKey(_contacto.ClaveContacto.ToString()))
            {
                fotos.Remove(_contacto.ClaveContacto.ToString());
            }
            fotos.Add(_contacto.ClaveContacto.ToString(), path);
            administradorContactos.FotosContactos = fotos;
        }

        /// <summary>
        /// Reads the picked or captured file from the result intent, scales it and shows it. The
        /// display work is posted through handler so it runs on that thread.
        /// </summary>
        protected async void GetImage(Intent data)
        {
            DateTime fechaInicio = DateTime.Now;
            Log.Verbose("task", "aguanta");
            await data.GetMediaFileExtraAsync(Activity).ContinueWith(t => handler.Post(() =>
            {
                // A faulted, cancelled or empty result leaves the current photo unchanged.
                if (t.IsFaulted || t.IsCanceled || t.Result == null)
                    return;
                string path = t.Result.Path;
                string pathFinal = ImagesUtilities.ScaleImage(path);
                ShowImage(pathFinal);
            }));
            // The await ends once the display work is queued, so the logged time covers getting
            // the file, not scaling or showing it.
            DateTime fechaTerminacion = DateTime.Now;
            TimeSpan duracionProceso = fechaTerminacion - fechaInicio;
            Log.Verbose("task", "duró:" + duracionProceso.Milliseconds.ToString());
        }

        protected void ShowImage(string path)
        {
            _path = path;
            path = "file://" + ImagesUtilities.ImagePath(path);
            DisplayImageOptions opt = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.ic_contact_white, false);

            ImageLoader.Instance.DisplayImage(path, img_photo, opt, new ImagesUtilities.LoadListener());
        }

        /// <summary>
        /// Cancelled results are ignored; only SELECT_PICTURE results are read, covering both
        /// gallery and camera.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == (int)Result.Canceled)
                return;
            if (requestCode == SELECT_PICTURE)
                GetImage(data);

        }


        /// <summary>
        /// Each call, with either argument, opens a non-cancelable DialogAgregarContacto for the
        /// contact on the current activity. Dismissing it makes the host activity show the client
        /// list.
        /// </summary>
        public void MakeEditable(bool editable)
        {
            DialogAgregarContacto fragment = new DialogAgregarContacto(_contacto);
            fragment.Cancelable = false;
            fragment.Show((ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager, DialogAgregarContacto.TAG);
            fragment.Dismissed += (a, b) =>
            {
                (Activity as CatalogoActivity).MostrarClientes();
            };
        }

        /// <summary>
        /// Aplicar máscara a un string
        /// 
        /// </summary>
        /// <param name="text">Teléfono a aplicar la máscara(sin paréntesis ni espacios entre palabras)</param>
        public string ApplyPhoneMask(string text)//Para aplicar mascaras a los telefonos
        {
            // Pads non-empty text with spaces to 10 characters and masks it. "5512345678" gives
            // "(551) 234 5678" and "12345" keeps its trailing spaces in the groups. Text longer
            // than 10 comes back unchanged, and empty input gives "".
            if (text.Length != 0)
            {
                // The loop only lengthens short text; text already longer than 10 skips the mask.
                for (; text.Length < 10; text += " ") ;

                if (text.Length == 10)
                {
                    // Keeps only word and whitespace characters; if one is dropped, e.g. a hyphen,
                    // fewer than 10 remain, the anchored pattern fails and its groups are empty,
                    // giving "() ".
                    Regex rg = new Regex(@"([\w\s])");
                    MatchCollection mc = rg.Matches(text);
                    string valorTel = "";
                    foreach (var m in mc)
                    {
                        valorTel += m;
                    }



                    // Splits the 10 characters into groups of 3, 3 and 4 for the "(xxx) xxx xxxx"
                    // form.
                    Regex r = new Regex(@"^([\w\s]{3})([\w\s]{3})([\w\s]{4})$");
                    GroupCollection g = r.Match(valorTel).Groups;
                    return (("(" + g[1]) + ") " + g[2] + " " + g[3]);
                }
                else
                    return text;

            }
            else
            {

                return "";
            }
        }

        /// <summary>
        /// Menu item clicks go through the same handler as the options menu, so both entry points
        /// behave alike.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return this.OnOptionsItemSelected(item);
        }

        public void OnPageScrollStateChanged(int state)
        {

        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        public void OnPageSelected(int position)
        {

        }
    }
}
