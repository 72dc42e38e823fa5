/*
 * Shows the signed-in customer's profile and lets the user edit the phone number and profile
 * photo. The profile includes name, client key, address, email, phone, discount level, a barcode
 * of the client key and a share link. The options menu and the save and cancel buttons switch the
 * screen between a read-only mode and an edit mode through MakeEditable, which keeps the editable
 * flag, the button row and the enabled state of every EditText in step. Saving validates the phone
 * and email, sends the digits-only phone to the server through AdministradorUsuarios, and stores
 * the chosen photo path in its FotosEstrella dictionary under the client key. The static _path
 * holds the last photo path shown, so a recreated instance can restore the photo.
 * OnSaveInstanceState writes the edit flag and the visible texts, and OnCreateView reads them back
 * to decide between a fresh load and a restored edit session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Com.Nostra13.Universalimageloader.Core;
using CyvoMex.Perfil.Contenedores;
using CyvoMex.Utilerias.Clases;
using Java.Util;
using Xamarin.Media;
using ZXing;
using ZXing.Common;

namespace CyvoMex
{
    /// <summary>
    /// Fragment for the profile screen; it also implements the menu item click listener so the edit
    /// and delete-account items are routed through OnMenuItemClick to OnOptionsItemSelected.
    /// </summary>
    public class FragmentDatosPersonales : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        /// <summary>
        /// Inflated layout, kept so EnableDisableView can walk the whole view tree when edit mode
        /// changes.
        /// </summary>
        private View rootView;
        public const string TAG = "FragmentDatosPersonales";
        public string telefonotext = "";
        public string emailtext = "";
        public string imagepath = "";
        /// <summary>
        /// True while the screen is in edit mode. MakeEditable sets it, the cancel button and
        /// GuardarContacto flip it, and OnSaveInstanceState stores it under the "edicion_datos"
        /// key.
        /// </summary>
        public bool editable;
        ImageView img_photo;
        TextView nivelDescuento;
        TextView nombre;
        TextView clave_cliente;
        TextView domicilio;
        TextView email;
        EditText telefono;
        Android.App.Dialog dialog;
        LinearLayout btn_container;
        Button btnCompartir;
        int mostrarEditar;
        /// <summary>
        /// Request code for the pre-API-24 picker and camera intents; OnActivityResult only handles
        /// results carrying this code.
        /// </summary>
        private int SELECT_PICTURE = 2;
        /// <summary>
        /// Set to true when a picture comes back through OnActivityResult and reset by save and
        /// cancel. The bundle key of the same name stores editable, not this field.
        /// </summary>
        bool edicion_datos = false;
        Handler handler = new Handler();
        /// <summary>
        /// Static, so every instance of this fragment shares it and it outlives recreation.
        /// ShowImage writes it, SaveImage persists it on save, and MakeEditable and the restore
        /// branch of OnCreateView read it.
        /// </summary>
        private static string _path = null;
        private ChecarPermisos verificadorPermiso;
        /// <summary>
        /// Singleton user manager, assigned in OnCreate and therefore available before OnCreateView
        /// runs.
        /// </summary>
        private AdministradorUsuarios administradorUsuarios;

        public FragmentDatosPersonales()
        {

        }
        /// <summary>
        /// HasOptionsMenu must be true for OnCreateOptionsMenu to be called. The user manager is
        /// cached here because OnCreateView dereferences it right away.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            this.administradorUsuarios = AdministradorUsuarios.Instance;
        }

        /// <summary>
        /// Builds the view, wires every click handler, and then fills the fields. The Bundle
        /// parameter is the saved state: when it is null or not in edit mode, the data is loaded
        /// fresh; when it is in edit mode, the saved texts are restored and edit mode is entered
        /// again.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                          Bundle outState)
        {
            base.OnCreateView(inflater, container, outState);
            // Inflated without a parent, so the view is not attached here and is returned to the
            // fragment manager at the end of the method.
            rootView = inflater.Inflate(Resource.Layout.FragmentMyAccount_ContentFrame, null);
            verificadorPermiso = new ChecarPermisos();
            nombre = rootView.FindViewById<TextView>(Resource.Id.nombre);
            clave_cliente = rootView.FindViewById<TextView>(Resource.Id.cve_cliente);
            domicilio = rootView.FindViewById<TextView>(Resource.Id.direccion);
            email = rootView.FindViewById<TextView>(Resource.Id.Email);
            telefono = rootView.FindViewById<EditText>(Resource.Id.telefono);
            nivelDescuento = rootView.FindViewById<TextView>(Resource.Id.nivelDescuento);

            // Captured once. The cancel handler below reads the phone from this object, not from
            // whatever UsuarioActual becomes later.
            var datos = this.administradorUsuarios.UsuarioActual;

            btn_container = rootView.FindViewById<LinearLayout>(Resource.Id.action);
            // The save/cancel row stays hidden until MakeEditable(true) shows it.
            btn_container.Visibility = ViewStates.Invisible;
            btnCompartir = rootView.FindViewById<Button>(Resource.Id.btnCompartir);

            img_photo = rootView.FindViewById<ImageView>(Resource.Id.icon_camera);
            TextView tvLinkCompartir = rootView.FindViewById<TextView>(Resource.Id.tvLinkCompartir);

            Button guardar = rootView.FindViewById<Button>(Resource.Id.btn_guardar);
            Button cancelar = rootView.FindViewById<Button>(Resource.Id.btn_cancelar);
            ImageView barcode = rootView.FindViewById<ImageView>(Resource.Id.barcode_image);
            // The barcode is generated first and the calendar permission request waits for it, so
            // both permission prompts appear one after the other, not at the same time.
            Activity.RunOnUiThread(async () =>
            {
                barcode.SetImageBitmap(await GetBarcode());
                await getCalendarPermission();
            });

            var administradorComun = AdministradorComun.Instance;

            // A numeric country of 1 selects the MX share URL parameter; any other value selects
            // the USA one.
            var urlPais = administradorComun.PaisActualNumerico == 1 ? "UrlCompartirEstrellaMX" : "UrlCompartirEstrellaUSA";
            // "{0}" is appended so the next line can place the client key at the end. Example: a
            // parameter value B and client key K1 give B{0}, then BK1. A null client key formats
            // as an empty string.
            var urlFromDB = administradorComun.ObtenerValorDeParametros(urlPais) + "{0}";
            var urlBaseCompartir = string.Format(urlFromDB, administradorUsuarios?.UsuarioActual?.ClaveCliente);

            tvLinkCompartir.Text = urlBaseCompartir;
            tvLinkCompartir.PaintFlags |= Android.Graphics.PaintFlags.UnderlineText;
            // Opens the share link in whatever app handles ACTION_VIEW. The Activity falls back to
            // the app's current activity when the fragment is detached.
            tvLinkCompartir.Click += (sender, e) =>
            {
                var uri = Android.Net.Uri.Parse(urlBaseCompartir);
                var browserIntent = new Intent(Intent.ActionView, uri);
                (Activity ?? ZalvazoApp.ActividadActual).StartActivity(browserIntent);
            };

            // The share row and share button are only for star customers. A customer is hidden
            // when the manager says it is not a star user or when the stored customer type is
            // NoEstrella.
            if (!administradorUsuarios.EsEstrella || administradorUsuarios?.UsuarioActual?.Datos?.TipoCliente == TipoCliente.NoEstrella)
            {
                LinearLayout linearLayoutSharedLink = rootView.FindViewById<LinearLayout>(Resource.Id.sharedLinearLayout);
                linearLayoutSharedLink.Visibility = ViewStates.Gone;
                btnCompartir.Visibility = ViewStates.Gone;
            }

            btnCompartir.Click += (sender, e) =>
            {
                // Disabled while sharing so repeated taps cannot start several shares.
                // ContinueWith re-enables it on the UI thread once the share task finishes,
                // whether it succeeded or failed.
                btnCompartir.Enabled = false;
                CompartirEnRedesSociales compartirLink = new CompartirEnRedesSociales(tvLinkCompartir.Text, (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.text_share_app), false, null, ZalvazoApp.ActividadActual as CatalogoActivity);
                compartirLink.CompartirImagen().ContinueWith(x => (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() => btnCompartir.Enabled = true));
            };

            guardar.Click += (sender, e) =>
            {
                // Clears old error marks before GuardarContacto validates again.
                this.telefono.SetError((Java.Lang.ICharSequence)null, null);
                this.email.SetError((Java.Lang.ICharSequence)null, null);

                // GuardarContacto is async void, so the next line runs as soon as it reaches its
                // first await, not after the save finishes.
                GuardarContacto();

                edicion_datos = false;
            };

            // Discards edits: it reloads the fields from the stored user, hides the save/cancel
            // row, clears errors, reformats the stored phone and leaves edit mode.
            cancelar.Click += (sender, e) =>
            {
                IniciarDatosPersona();
                this.btn_container.Visibility = ViewStates.Invisible;
                telefono.SetError((Java.Lang.ICharSequence)null, null);
                email.SetError((Java.Lang.ICharSequence)null, null);
                // The toggle is overwritten by MakeEditable(false) below, which always ends with
                // editable false.
                this.editable = !this.editable;
                this.telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(15) });
                // The phone is re-masked from the stored number so any typed text is dropped.
                // Example: 5512345678 becomes (551) 234 5678.
                telefono.Text = ApplyPhoneMask(datos.Datos.DatosCliente.Telefono.Numero);
                this.MakeEditable(false);

                edicion_datos = false;
            };

            // Photo selection only works in edit mode and only when the device reports a camera
            // and photo support; otherwise the tap does nothing.
            img_photo.Click += (sender, e) =>
            {
                if (editable)
                {
                    var picker = new MediaPicker(this.Activity);

                    if (picker.IsCameraAvailable && picker.PhotosSupported)
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
                        var picIntent = new Intent(MediaStore.ActionImageCapture);
                        // Queried only to find an icon for the dialog entries, not to launch
                        // anything.
                        IList<ResolveInfo> IcameraApps = this.Activity.PackageManager.QueryIntentActivities(picIntent, PackageInfoFlags.Activities);

                        IList<ResolveInfo> galleryApps;
                        var intent = new Intent(Intent.ActionPick);
                        intent.SetType("image/*");
                        galleryApps = this.Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.Activities);

                        Android.Graphics.Drawables.Drawable IcameraApplicationIcon = null, IgaleryApplicationIcon = null;

                        // No break, so the camera icon ends up as the icon of the last app
                        // returned; with no camera apps it stays null.
                        foreach (ResolveInfo app in IcameraApps)
                        {
                            Log.Verbose("ny", app.ActivityInfo.PackageName ?? "");
                            IcameraApplicationIcon = this.Activity.PackageManager.GetApplicationIcon(app.ActivityInfo.PackageName);
                        }
                        // The break keeps the icon of the first gallery app returned.
                        foreach (ResolveInfo app in galleryApps)
                        {
                            Log.Verbose("ny", app.ActivityInfo.PackageName ?? "");
                            IgaleryApplicationIcon = this.Activity.PackageManager.GetApplicationIcon(app.ActivityInfo.PackageName);
                            break;
                        }

                        // Entry order matters: index 0 is the gallery and index 1 is the camera,
                        // matching the ee.Which cases in DialogMenu_Click.
                        var adaptador = new IntentsAdapter(Activity, new IntentsAdapter.IntentItem[]
                        {
                            new IntentsAdapter.IntentItem{ Label = Resources.GetString(Resource.String.galeria), Icon = IgaleryApplicationIcon },
                            new IntentsAdapter.IntentItem{ Label = Resources.GetString(Resource.String.tomar_foto), Icon = IcameraApplicationIcon }
                        });

                        // Handles the choice in the dialog. Each branch first asks for permissions
                        // and does nothing if they are refused. On API 24 and above the media
                        // plugin returns a file path that goes straight to GetImage. Below that,
                        // an intent is started and the result arrives in OnActivityResult.
                        async void DialogMenu_Click(object ss, DialogClickEventArgs ee)
                        {
                            Intent intentRufi = null;
                            switch (ee.Which)
                            {
                                case 0:
                                    if (await verificadorPermiso.VerificarPermiso(new[] { Plugin.Permissions.Abstractions.Permission.Storage }))
                                    {
                                        if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                                        {
                                            // Medium size limits the picked photo before
                                            // ImagesUtilities.ScaleImage processes it in GetImage.
                                            var photo = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                                            {
                                                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
                                            });
                                            // A cancelled pick returns null or an empty path, and
                                            // nothing changes.
                                            if (!string.IsNullOrEmpty(photo?.Path))
                                            {
                                                await GetImage(null, photo.Path);
                                            }

                                        }
                                        else
                                        {
                                            intentRufi = picker.GetPickPhotoUI();
                                            StartActivityForResult(intentRufi, this.SELECT_PICTURE);
                                        }
                                    }
                                    break;
                                case 1:
                                    // Taking a photo needs both the camera and storage
                                    // permissions, because the capture is saved as a file.
                                    if (await verificadorPermiso.VerificarPermiso(new[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage }))
                                    {

                                        if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                                        {
                                            // A GUID in the file name gives each capture its own
                                            // file inside the Photos directory.
                                            var photo = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                                            {
                                                Name = $"photo_{Guid.NewGuid()}.jpg",
                                                Directory = "Photos"
                                            });
                                            if (!string.IsNullOrEmpty(photo?.Path))
                                            {
                                                await GetImage(null, photo.Path);
                                            }

                                        }
                                        else
                                        {
                                            intentRufi = picker.GetTakePhotoUI(new Xamarin.Media.StoreCameraMediaOptions()
                                            {
                                                Name = $"photo_{Guid.NewGuid()}.jpg",
                                                Directory = "Photos"
                                            });
                                            StartActivityForResult(intentRufi, this.SELECT_PICTURE);
                                        }
                                    }
                                    break;
                            }
                        }
                        var dialog = builder.SetTitle(Resources.GetString(Resource.String.camara))
                         .SetAdapter(adaptador, DialogMenu_Click).Create();
                        dialog.Show();
                    }
                }
            };

            // No saved state means a first creation. IniciarDatosPersona shows the cached user at
            // once, and ConsultInfo, which is async, calls IniciarDatosPersona again when the
            // server data arrives.
            if (outState == null)
            {
                ConsultInfo();
                IniciarDatosPersona();
            }
            else
            {
                // Saved state that was not in edit mode is handled like a first creation,
                // reloading from the server.
                if (outState.GetBoolean("edicion_datos") == false)
                {
                    ConsultInfo();
                    IniciarDatosPersona();
                }
                else
                {
                    // Restores an edit session. The photo comes from the static _path, because a
                    // newly picked photo is only stored in FotosEstrella on save.
                    if (datos != null)
                    {
                        if (_path != null)
                        {
                            this.imagepath = _path;
                            var rutaImagen = $"file://{ImagesUtilities.ImagePath(_path)}";
                            ImageLoader.Instance.DisplayImage(rutaImagen, this.img_photo, ImagesUtilities.DefaultImageOptions(), new ImagesUtilities.LoadListener());
                        }
                    }

                    nombre.Text = outState.GetString("Nombre");
                    clave_cliente.Text = outState.GetString("Numero");
                    domicilio.Text = outState.GetString("Direccion");
                    email.Text = outState.GetString("Email");
                    // The new instance starts with editable false, so editarContacto flips it to
                    // true and re-enters edit mode.
                    this.editarContacto();
                }
            }

            /*------------ Escalera de Descuentos ---------------*/
            if (!AdministradorPedidos.Instance.EscaleraDescuentosActiva)
            {
                // With the discount ladder inactive, the level field is hidden but keeps its space
                // in the layout.
                nivelDescuento.Visibility = ViewStates.Invisible;
            }
            /*------------ Escalera de Descuentos ---------------*/
            return rootView;
        }

        /// <summary>
        /// The phone field is not written here; the edit flag and the four display texts are the
        /// only values OnCreateView reads back.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stores editable under the key "edicion_datos"; OnCreateView's restore branch tests
            // this value.
            outState.PutBoolean("edicion_datos", this.editable);
            outState.PutString("Nombre", nombre.Text);
            outState.PutString("Numero", clave_cliente.Text);
            outState.PutString("Direccion", domicilio.Text);
            outState.PutString("Email", email.Text);
        }
        /// <summary>
        /// Only asks for calendar permission; the result is discarded and nothing here depends on
        /// it.
        /// </summary>
        public async System.Threading.Tasks.Task getCalendarPermission()
        {
            await verificadorPermiso.VerificarPermiso(new[] { Plugin.Permissions.Abstractions.Permission.Calendar });
        }
        /// <summary>
        /// Fetches fresh customer data and redraws the fields. Offline, it shows a message and
        /// returns without redrawing. ExcepcionLocal carries a server message to a dialog, and any
        /// other exception shows a generic error.
        /// </summary>
        public async void ConsultInfo()
        {
            try
            {
                if (ValidateConexionInternet.internet == false)
                {
                    string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                    string texto_validacion = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.Internet_Required));
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, texto_validacion, null);
                    return;

                }

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // The progress indicator shown just before this call is hidden by
                // IniciarDatosPersona.
                var consultarCliente = await administradorUsuarios.ConsultarDatosCliente();

                // Only the DatosCliente part of the current user is replaced; the address and the
                // other data stay as cached.
                if (consultarCliente != null)
                {
                    administradorUsuarios.UsuarioActual.Datos.DatosCliente = consultarCliente.DatosCliente;
                }
                else if (consultarCliente == null && !string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                {
                    // A null result with a recorded error message becomes a dialog. A null result
                    // without a message falls through and shows the cached data.
                    throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                }
                IniciarDatosPersona();
            }
            catch (ExcepcionLocal ex)
            {
                string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message, null);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentDatosPersonales -> ConsultInfo: " + ex.Message);
                string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                string texto_validacion = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.label_parameterized_error_al));
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, texto_validacion, null);
            }
        }

        /// <summary>
        /// Copies the current user into the views and resets the photo and phone field to
        /// read-only. It is called on load, after ConsultInfo, and on cancel. Any exception is
        /// logged and only the progress indicator is hidden, so fields after the failing step keep
        /// their old text.
        /// </summary>
        protected void IniciarDatosPersona()
        {
            try
            {
                // FotosEstrella maps client keys to local photo paths written by SaveImage; the
                // path found here also becomes _path through ShowImage.
                var fotosEstrella = administradorUsuarios?.FotosEstrella;
                var usuario = administradorUsuarios?.UsuarioActual;
                var uKey = usuario?.ClaveCliente;
                if (fotosEstrella.ContainsKey(uKey))
                {
                    ShowImage(fotosEstrella[uKey], true);
                    this.imagepath = fotosEstrella[uKey];
                }
                else
                {
                    ShowImage(null, true);
                    this.imagepath = null;
                }
                // The length limit follows the text's format. A masked number such as (551) 234
                // 5678 is 14 characters, and a bare number is capped at 10.
                telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(14) });
                // A new handler is attached on every call to this method.
                telefono.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    if (telefono.Text.Contains("(") || telefono.Text.Contains(")"))
                    {
                        telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(14) });
                    }
                    else
                    {
                        telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(10) });
                    }


                };

                // The phone starts read-only; EnableDisableView enables it when edit mode is
                // entered.
                telefono.Enabled = false;

                var usuarioActual = administradorUsuarios.UsuarioActual;

                nombre.Text = $"{usuarioActual?.Datos?.DatosCliente?.Nombre} {usuarioActual.Datos.DatosCliente.ApellidoPaterno}";
                clave_cliente.Text = usuarioActual.ClaveCliente;
                nivelDescuento.Text = usuario.Datos.NivelDescuentoCliente;
                // The tablet layout puts street, neighbourhood, postal code and city/state on
                // separate lines, while the phone layout uses two lines with commas between the
                // parts.
                if (DeviceType.IsTablet())
                {

                    domicilio.Text = usuarioActual.Datos.DomicilioCliente.Calle + " " + usuarioActual.Datos.DomicilioCliente.Numero + ", " + System.Environment.NewLine +
                                                     usuarioActual.Datos.DomicilioCliente.Colonia + ", " + System.Environment.NewLine +
                                                     "C.P: " + usuarioActual.Datos.DomicilioCliente.CodigoPostal + System.Environment.NewLine +
                                                     usuarioActual.Datos.DomicilioCliente.Ciudad + " " +
                                                     usuarioActual.Datos.DomicilioCliente.Estado;

                }
                else
                {
                    domicilio.Text = usuarioActual.Datos.DomicilioCliente.Calle + " " + usuarioActual.Datos.DomicilioCliente.Numero + ", " +
                                                  usuarioActual.Datos.DomicilioCliente.Colonia + ", " + System.Environment.NewLine +
                                                  "C.P: " + usuarioActual.Datos.DomicilioCliente.CodigoPostal + ", " +
                                                  usuarioActual.Datos.DomicilioCliente.Ciudad + " " + usuarioActual.Datos.DomicilioCliente.Estado;
                }

                email.Text = usuarioActual.Datos.DatosCliente.Email;
                // The email is display-only; EnableDisableView also forces it disabled in edit
                // mode.
                email.Enabled = false;
                telefono.Text = this.ApplyPhoneMask(usuarioActual.Datos.DatosCliente.Telefono.Numero);

                // The title and subtitle are reset here as well as in OnResume, so a reload also
                // refreshes the toolbar.
                var userPreferences = new AppPreferences(this.Activity);
                string nombreCatalogo = Resources.GetString(Resource.String.tabbar_mydata);
                (this.Activity as BaseDrawerActivity).SetActionBarTitle(nombreCatalogo);
                (this.Activity as BaseDrawerActivity).toolbar.Subtitle = userPreferences.NombreUdnActualUsuario;
                /*------------ Escalera de Descuentos ---------------*/
                if (!AdministradorPedidos.Instance.EscaleraDescuentosActiva)
                {
                    nivelDescuento.Visibility = ViewStates.Invisible;
                }
                /*------------ Escalera de Descuentos ---------------*/
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
            catch (Exception ex)
            {
                // The progress indicator is hidden here too, so it does not stay visible after a
                // failure.
                System.Console.WriteLine("Error -> : " + ex.Message);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// The delete-account and edit items get this fragment as their click listener.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_fragment_my_account, menu);
            var mi = menu.FindItem(Resource.Id.btn_delete_acc);
            mi.SetOnMenuItemClickListener(this);
            var miEdit = menu.FindItem(Resource.Id.btn_edit);
            miEdit.SetOnMenuItemClickListener(this);
        }

        /// <summary>
        /// Forwards to OnOptionsItemSelected, so both click paths run the same code.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Always returns true, which marks the item as handled even when its id matches neither
        /// case.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btn_edit:
                    // A second tap while editing works like cancel: it reloads the stored data,
                    // shows the share button again for star customers, re-masks the phone and
                    // leaves edit mode.
                    if (editable)
                    {
                        var usuarioActual = administradorUsuarios.UsuarioActual;

                        IniciarDatosPersona();
                        this.btn_container.Visibility = ViewStates.Invisible;
                        if (administradorUsuarios.EsEstrella && administradorUsuarios.UsuarioActual.Datos.TipoCliente != TipoCliente.NoEstrella)
                        {
                            btnCompartir.Visibility = ViewStates.Visible;
                        }
                        this.editable = !this.editable;
                        telefono.Text = this.ApplyPhoneMask(usuarioActual.Datos.DatosCliente.Telefono.Numero);
                        this.MakeEditable(false);
                    }
                    else
                    {
                        // Not editing, so this enters edit mode.
                        editarContacto();
                    }
                    break;

                case Resource.Id.btn_delete_acc:
                    NavegarEliminarCuenta();
                    break;

            }
            return true;
        }

        /// <summary>
        /// Toggles edit mode. The 15-character phone limit is set first, but MakeEditable then sets
        /// it to 14.
        /// </summary>
        private void editarContacto()
        {
            bool isEditable = !this.editable;
            this.telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(15) });
            this.MakeEditable(isEditable);
        }
        /// <summary>
        /// Replaces the content frame with the delete-account screen. The transaction is added to
        /// the back stack so Back returns here. Failures, such as an Activity that is not a
        /// BaseDrawerActivity, are only logged.
        /// </summary>
        private void NavegarEliminarCuenta()
        {
            try
            {
                var transaction = (Activity as BaseDrawerActivity).SupportFragmentManager.BeginTransaction();

                transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.exit,
                                                Resource.Animation.enter, Resource.Animation.fade_out);

                transaction.AddToBackStack(null);

                var newFragment = new FragmentEliminarCuenta();
                transaction.Replace(Resource.Id.contentFrame,  (newFragment));

                transaction.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentDatosPersonales -> NavegarEliminarCuenta" + ex.Message);
            }
        }
        /// <summary>
        /// Restores the toolbar title and the subtitle saved in preferences each time the fragment
        /// becomes visible, for example after returning from the delete-account screen.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            var userPreferences = new AppPreferences(this.Activity);
            string nombreCatalogo = Resources.GetString(Resource.String.tabbar_mydata);
            (this.Activity as BaseDrawerActivity).SetActionBarTitle(nombreCatalogo);
            (this.Activity as BaseDrawerActivity).toolbar.Subtitle = userPreferences.NombreUdnActualUsuario;

        }

        /// <summary>
        /// The central switch for edit mode: it sets the flag, the photo placeholder, the
        /// visibility of the save/cancel row and the share button, and the enabled state of every
        /// EditText.
        /// </summary>
        public void MakeEditable(bool editable)
        {
            this.editable = editable;

            // Set to 14 characters, the length of a masked number such as (551) 234 5678.
            telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(14) });

            // With no photo, edit mode shows the camera icon and read mode shows the default
            // picture. With a photo, only edit mode replaces it, so leaving edit mode keeps the
            // current image.
            if (_path == null)
            {
                if (editable)
                {
                    img_photo.SetImageResource(Resource.Drawable.camera_yell);
                }
                else
                {
                    this.img_photo.SetImageResource(Resource.Drawable.DefaultProfPic);
                }
            }
            else
            {
                if (editable)
                {
                    img_photo.SetImageResource(Resource.Drawable.camera_yell);
                }
            }

            // In edit mode the save/cancel row is shown and the share button is hidden. Leaving
            // edit mode removes the row and shows the share button again, but only for star
            // customers who are not NoEstrella.
            if (editable)
            {
                btn_container.Visibility = ViewStates.Visible;
                if (administradorUsuarios.EsEstrella && administradorUsuarios.UsuarioActual.Datos.TipoCliente != TipoCliente.NoEstrella) btnCompartir.Visibility = (editable == false) ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                btn_container.Visibility = ViewStates.Gone;
                if (administradorUsuarios.EsEstrella && administradorUsuarios.UsuarioActual.Datos.TipoCliente != TipoCliente.NoEstrella) btnCompartir.Visibility = (editable == false) ? ViewStates.Visible : ViewStates.Gone;
            }


            // Starts the recursive walk from the root so every EditText in the layout follows the
            // new mode.
            EnableDisableView(rootView, editable);
        }

        /// <summary>
        /// Depth-first walk of the view tree. Each EditText gets the given enabled state, with a
        /// selector background when enabled and a transparent one when disabled. ViewGroups are
        /// recursed into.
        /// </summary>
        private void EnableDisableView(View view, bool enabled)
        {

            if (view is EditText)
            {
                var v = view as EditText;

                v.Enabled = enabled;

                if (enabled)
                {
                    v.SetBackgroundResource(Resource.Drawable.IconBackgroudSelector);
                }
                else
                {
                    v.SetBackgroundResource(Android.Resource.Color.Transparent);
                }
            }

            if (view is ViewGroup)
            {
                var group = view as ViewGroup;

                for (int i = 0; i < group.ChildCount; i++)
                {
                    EnableDisableView(group.GetChildAt(i), enabled);
                }
            }
            // Runs at every level of the recursion, so the email field always ends disabled
            // whatever enabled is.
            email.Enabled = false;
        }

        /// <summary>
        /// Saves the edited phone and the photo. It checks the connection, validates the input,
        /// masks the phone, stores the photo path, and calls the star or CF update with the
        /// digits-only number. On success it leaves edit mode; the finally block always hides the
        /// progress indicator.
        /// </summary>
        protected async void GuardarContacto()
        {
            try
            {
                if (ValidateConexionInternet.internet == false)
                {
                    string titulo = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                    string mensaje = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.internet_required_2));
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
                    return;
                }
                // Only moves focus; the empty check that stops the save is in Validar.
                if (telefono.Text.Length == 0)
                {
                    telefono.RequestFocus();
                }
               
                this.telefono.SetFilters(new Android.Text.IInputFilter[] {new Android.Text.InputFilterLengthFilter(15)}); 

                // Each match is one digit, so the count is the number of digits in the text
                // whatever the formatting. Validar repeats this count with an exact-10 rule, and
                // that check stops the save.
                var telefonoRegex = new Regex("(\\d)");
                MatchCollection matcheo=telefonoRegex.Matches(telefono.Text);
                if (matcheo.Count>10)
                {
                    telefono.SetError(Resources.GetString(Resource.String.error_10_digits_phone), null);
                    telefono.RequestFocus();
                }

                const string MatchEmailPattern =@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                if (Regex.IsMatch(this.email.Text, MatchEmailPattern) &&
                Regex.Replace(this.email.Text, MatchEmailPattern, string.Empty).Length > 0)
                { 
                    this.email.SetError(Resources.GetString(Resource.String.error_invalid_email), null);
                    this.email.RequestFocus(); 
                }

                // Validar is the only gate that stops the save; the checks above only mark fields.
                if (this.Validar() == false)
                    return;

                if (!this.telefono.Text.Equals(""))
                {
                    this.telefono.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(15) });
                    // After validation the text holds exactly 10 digits; a bare 10-digit entry is
                    // masked, and an already masked one is longer than 10 and is left as is.
                    this.telefono.Text = this.ApplyPhoneMask(this.telefono.Text);
                }
                // The photo path is stored locally before the server call, so it stays saved even
                // if the update below fails.
                this.SaveImage(_path);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // The digits matched before masking are joined into the number sent to the server.
                // Example: (551) 234 5678 gives 5512345678.
                var cleanphone = matcheo.Cast<Match>().Select(m => m.Value).ToArray();
                string phone = String.Join("", cleanphone.ToArray());
                // Star customers go through ActualizarInformacionEstrella, which takes only the
                // phone list. Other customers go through ActualizarInformacionCF, which also takes
                // the current address.
                if (this.administradorUsuarios.EsEstrella)
                {
                    // A non-zero ClaveTelefono means a stored phone record exists, so its type is
                    // kept. With zero, the number is sent as Celular.
                    if (this.administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono != 0)
                    {
                        var direccionActualizada = await administradorUsuarios.ActualizarInformacionEstrella(new System.Collections.Generic.List<TelefonoDto>
                        {
                            new TelefonoDto { ClaveTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono,
                                                EsPrincipal = true,
                                                  Numero = phone,
                                                 TipoTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.TipoTelefono }
                        });
                        // A null result with an error message becomes ExcepcionLocal, whose
                        // message is shown in the catch below. A null result without a message is
                        // treated as success.
                        if (direccionActualizada == null && !String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                        }
                    }
                    else
                    {
                        var direccionActualizada = await administradorUsuarios.ActualizarInformacionEstrella(new System.Collections.Generic.List<TelefonoDto>
                        {
                            new TelefonoDto { ClaveTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono,
                                                EsPrincipal = true,
                                                  Numero = phone,
                                                 TipoTelefono = TipoTelefono.Celular }
                        });
                        if (direccionActualizada == null && !String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                        }
                    }
                }
                else
                {
                    if (administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono != 0)
                    {
                        var direccionActualizada = await administradorUsuarios.ActualizarInformacionCF(new System.Collections.Generic.List<TelefonoDto>
                    {
                     new TelefonoDto { ClaveTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono,
                                              EsPrincipal = true,
                                               Numero = phone,
                                            TipoTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.TipoTelefono }
                     },
                 administradorUsuarios.UsuarioActual.Datos.DomicilioCliente);
                        if (direccionActualizada == null && !String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                        }
                    }
                    else
                    {
                        var direccionActualizada = await administradorUsuarios.ActualizarInformacionCF(new System.Collections.Generic.List<TelefonoDto>
                    {
                     new TelefonoDto { ClaveTelefono =administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono,
                                              EsPrincipal = true,
                                               Numero = phone,
                                            TipoTelefono = TipoTelefono.Celular }
                     },
            administradorUsuarios.UsuarioActual.Datos.DomicilioCliente);
                        if (direccionActualizada == null && !String.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                        }
                    }
                    // Only this branch updates the cached phone with the new digits; the star
                    // branch leaves the local number as it was.
                    administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono = new TelefonoDto
                    {
                        ClaveTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.ClaveTelefono,
                        EsPrincipal = true,
                        Numero = phone,
                        TipoTelefono = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Telefono.TipoTelefono
                    };
                }
                // Reached only when no update threw; the success dialog is shown before the screen
                // leaves edit mode.
                string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                string texto_validacion = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.modal_edit_success));
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, texto_validacion, null);
                this.btn_container.Visibility = ViewStates.Invisible;
                this.editable = !this.editable;
                // Forces read mode whatever the toggle above produced.
                this.MakeEditable(false);
                (((CatalogoActivity)Activity)).ObtenerUDNSAsync();
            }
            catch (ExcepcionLocal ex)
            {
                string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message, null);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentDatosPersonales -> GuardarContacto: " + ex.Message);
                string title = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tabbar_mydata));
                string texto_validacion = ((ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.label_parameterized_error_al));
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, texto_validacion, null);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
        /// <summary>
        /// Checks, in order: phone not empty, email not empty, the phone's ending characters,
        /// exactly 10 digits, then the email shape. Each phone or empty-field failure marks the
        /// field, focuses it and returns false at once.
        /// </summary>
        protected bool Validar()
        {
            bool valid = true;

            if (telefono.Text.Length == 0)
            {
                this.telefono.SetError(Resources.GetString(Resource.String.textview_error_mytelephone), null);
                this.telefono.RequestFocus();
                return false;
            }
            if (email.Text.Length == 0)
            {
                this.email.SetError(Resources.GetString(Resource.String.error_mandatory_field), null);
                this.email.RequestFocus();
                return false;
            }
            // The pattern is not anchored at the start, so it succeeds when the trimmed text ends
            // with a run of digits, parentheses or hyphens. Example: (551) 234 5678 passes because
            // it ends in 5678.
            string regex = "([0-9()-]+$)";
            Regex MatchRegex = new Regex(regex);
            Match MatchME = MatchRegex.Match(telefono.Text.Trim());

            if (telefono.Text.Length != 0 && !MatchME.Success)
            {
                this.telefono.SetError(Resources.GetString(Resource.String.textview_error_mytelephone), null);
                this.telefono.RequestFocus();
                return false;
            }

            // Exactly 10 digits are required whatever the formatting. Example: (551) 234 5678 has
            // 10, and 55 1234 has 6 and fails.
            var telefonoRegex = new Regex("(\\d)");
            MatchCollection matcheo = telefonoRegex.Matches(telefono.Text);
            if (matcheo.Count != 10)
            {
                telefono.SetError(Resources.GetString(Resource.String.error_10_digits_phone), null);
                telefono.RequestFocus();
                return false;
            }

            const string MatchEmailPattern =
            "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

            if (Regex.IsMatch(this.email.Text, MatchEmailPattern) == false ||
                Regex.Replace(this.email.Text, MatchEmailPattern, string.Empty).Length > 0)
            {

                this.email.SetError(Resources.GetString(Resource.String.error_invalid_email), null);
                this.email.RequestFocus();
            }
            return valid;
        }
        /// <summary>
        /// Draws the client key as a CODE_128 barcode. It returns null when storage permission is
        /// refused or when encoding or bitmap creation throws, and the caller passes that null
        /// straight to SetImageBitmap.
        /// </summary>
        public async Task<Android.Graphics.Bitmap> GetBarcode()
        {
            // Opaque black and opaque white in ARGB; the unsigned form lets the alpha byte be
            // written as FF.
            const uint black = 0xFF000000;
            const uint white = 0xFFFFFFFF;
            Android.Graphics.Bitmap bitmap = null;
            try
            {
                var hasPermission = await verificadorPermiso.VerificarPermiso(new[] { Plugin.Permissions.Abstractions.Permission.Storage });
                if (hasPermission)
                {
                    BitMatrix bitMatrix = null;
                    // 660 by 264 is the requested size; the encoder may return a matrix of a
                    // different size, so the real size is read from the matrix below.
                    bitMatrix = new MultiFormatWriter().encode(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente, BarcodeFormat.CODE_128, 660, 264);
                    int width = bitMatrix.Width;
                    int height = bitMatrix.Height;
                    // Row-major ARGB buffer: pixel (x, y) is at y * width + x. Example: with width
                    // 660, pixel (5, 2) is at index 1325.
                    int[] pixels = new int[width * height];
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // Converting through Int64 and then narrowing to int keeps the low 32
                            // bits in an unchecked context, so the ARGB bit pattern survives as a
                            // negative int.
                            if (bitMatrix[x, y])
                                pixels[y * width + x] = (int)Convert.ToInt64(black);
                            else pixels[y * width + x] = (int)Convert.ToInt64(white);
                        }
                    }

                    // ARGB_8888 matches the four-byte colour values written into the buffer.
                    bitmap = Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Argb8888);
                    bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(String.Format("Exception {0} ", ex));
            }
            return bitmap;
        }

        /// <summary>
        /// Stores the photo path for the current client key, replacing any earlier entry; a null
        /// path is stored as null. The dictionary is assigned back through the property so the
        /// manager's setter receives the change.
        /// </summary>
        protected void SaveImage(string path)
        {
            var fotosEstrella = administradorUsuarios.FotosEstrella;
            var usuarioActual = administradorUsuarios.UsuarioActual;
            if (usuarioActual != null)
            {
                var uKey = usuarioActual.ClaveCliente;
                if (fotosEstrella.ContainsKey(uKey))
                {
                    fotosEstrella.Remove(uKey);
                }

                fotosEstrella.Add(uKey, path);

                administradorUsuarios.FotosEstrella = fotosEstrella;
            }
        }

        /// <summary>
        /// Scales the chosen image and displays it. The path comes either from the intent's media
        /// extra (the pre-API-24 intent flow) or from ruta (the plugin flow). The elapsed time is
        /// logged.
        /// </summary>
        protected async Task GetImage(Intent data, string ruta = null)
        {

            DateTime start = DateTime.Now;
            Android.Util.Log.Verbose("task", "aguanta");
            string path = string.Empty;

            if (data != null)
            {
                MediaFile filesMedia = await data.GetMediaFileExtraAsync(Activity);
                // ScaleImage returns the path that is then displayed and later saved, not the
                // original file path.
                path = ImagesUtilities.ScaleImage(filesMedia.Path);
            }
            else
            {
                path = ImagesUtilities.ScaleImage(ruta);
            }

            // icono is false here; ShowImage also updates _path, so a later save stores this
            // scaled path.
            this.ShowImage(path, false);

            DateTime stop = DateTime.Now;

            var duracion = stop - start;

            Android.Util.Log.Verbose("task", "duró:" + duracion.Milliseconds);
        }

        /// <summary>
        /// Records the path in _path and imagepath before any check, so a null or empty path clears
        /// both. Only a non-empty path is loaded into the photo view, on the UI thread after a 500
        /// ms delay.
        /// </summary>
        protected void ShowImage(string path, bool icono)
        {
            _path = path;
            imagepath = path;
            if (!String.IsNullOrEmpty(path))
            {
                // Turns the stored path into a file URI, the form ImageLoader expects for local
                // files.
                path = $"file://{ImagesUtilities.ImagePath(_path)}";
                var options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.icnStarPhotoPlaceHold, false);
                (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(
                        async () =>
                        {
                            // The delay runs on the UI thread's async context, so the image load
                            // starts half a second after this call returns.
                            await Task.Delay(500);
                            try
                            {
                                ImageLoader.Instance.DisplayImage(path, this.img_photo, options, new ImagesUtilities.LoadListener());
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine(e.Message);
                            }
                        }
                    );
            }
        }


        /// <summary>
        /// Receives pictures from the pre-API-24 gallery and camera intents started in
        /// DialogMenu_Click.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled picker or camera returns here with nothing changed.
            if (resultCode == (int)Android.App.Result.Canceled)
            {
                return;
            }

            if (requestCode == SELECT_PICTURE)
            {
                // Not awaited, so edicion_datos is set before the image is scaled and shown.
                GetImage(data);
                edicion_datos = true;
            }
        }

        /// <summary>
        /// Method that puts the mask phone 
        /// </summary>
        /// <returns>The phone mask.</returns>
        /// <param name="text">text with the string of phone</param>
        public string ApplyPhoneMask(string text)
        {
            if (text.Length > 0)
            {
                // Pads with spaces so a short number still fills the three groups.
                for (; text.Length < 10;)
                {
                    text += " ";
                }
                // After padding the length is at least 10, so only exactly 10 characters are
                // masked.
                if (text.Length == 10)
                {
                    // Keeps only word characters and whitespace, dropping punctuation before the
                    // grouping pattern runs.
                    var telefonoRegex = new Regex("([\\w\\s])");
                    MatchCollection matcheo = telefonoRegex.Matches(text);
                    string cleanphone = "";
                    foreach (var c in matcheo) { cleanphone += c; }
                    // Anchored 3-3-4 split of the 10 characters; groups 1 to 3 become the area
                    // code, prefix and line.
                    var MatchRegex = new Regex("^([\\w\\s]{3})([\\w\\s]{3})([\\w\\s]{4})$");
                    GroupCollection groups = MatchRegex.Match(cleanphone).Groups;
                    return String.Format("({0}) {1} {2}", groups[1], groups[2], groups[3]);
                }
                // More than 10 characters: returned as typed, with no masking.
                return text;

            }
            return "";
        }
    }
}
