/*
 * Runs a three-step sign-up wizard inside one host fragment: personal data, then address, then
 * branch. The host keeps the Next and Back buttons, tracks the current step in AfiliacionView, and
 * swaps the step fragments into DetailsFrame through the current activity's fragment manager. Each
 * forward step copies its validated values into one shared Bundle, which is passed as Arguments to
 * the next step. After the personal-data step, the data is checked with the server before moving
 * on. The final step builds the registration DTO from that Bundle, registers the client, logs into
 * the client's first UDN, and replaces the whole wizard with a welcome fragment. Going back from
 * the first step returns to the login screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content;
using NorvaTor.Core.BL.Afiliaciones.Dto;
using NorvaTor.Core.BL.DTO;
using NorvaTor.Core.Negocio;
using Android.Graphics.Drawables;
using NorvaTor.Core;
using NorvaTor.Core.Servicios;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.BL.Sesion;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex.Afiliacion.Contenedores
{
    /// <summary>
    /// Step fragments are placed with ZalvazoApp.ActividadActual.SupportFragmentManager, not a
    /// child fragment manager, so they belong to the activity's back stack and container lookup.
    /// </summary>
    public class FragmentAfiliacionPrincipal : AndroidX.Fragment.App.Fragment
    {

        /// <summary>
        /// Root view inflated in OnCreateView; the two navigation buttons are looked up from it.
        /// </summary>
        Android.Views.View VistaPrincipal;
        /// <summary>
        /// Created in OnCreateView and kept in a field, so going back re-shows the same instance
        /// instead of a fresh one.
        /// </summary>
        public FragmentAfiliacionDatoPersonal FragmentAfiliacionDatoPersonal;
        /// <summary>
        /// Created lazily the first time Next passes step one; it is null until then, and the Back
        /// handler for the branch step relies on it being set by that point.
        /// </summary>
        public FragmentAfiliacionDireccion FragmentAfiliacionDireccion;
        /// <summary>
        /// Created lazily when the address step passes validation, and reused on later visits.
        /// </summary>
        public FragmentAfiliacionSucursal FragmentAfiliacionSucursal;
        private Button BtnSiguiente, BtnRegresar;
        /// <summary>
        /// One Bundle gathers the values of every step under fixed keys. The same object becomes
        /// Arguments for the address, branch and welcome fragments, and the final DTO is read from
        /// it. It is recreated in OnCreateView, so rebuilding the view discards gathered values.
        /// </summary>
        private Bundle Bundle;
        /// <summary>
        /// Wizard steps in order; both RegresarVista and BtnSiguiente_Click switch on this value.
        /// </summary>
        public enum AfiliacionViewType
        {
            DatosPersonales,
            Direccion,
            Sucursal
        }
        /// <summary>
        /// Current step. It is updated before each fragment replacement, so a second tap acts on
        /// the new step.
        /// </summary>
        public AfiliacionViewType AfiliacionView { get; set; }
        public const string TAG = "FragmentAfiliacionPrincipal";
        /// <summary>
        /// Android recreates fragments through a public parameterless constructor, so this one must
        /// stay.
        /// </summary>
        public FragmentAfiliacionPrincipal()
        {


        }
        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
        }
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates the host layout without attaching it to the container; the framework
            // attaches the returned view. The toolbar title line casts the host with as, so a host
            // that is not CatalogoActivity gives null and the title assignment throws.
            VistaPrincipal = inflater.Inflate(Resource.Layout.FragmentAfiliacionPrincipal, null);
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).toolbar.Title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Afiliate);

            BtnSiguiente = VistaPrincipal.FindViewById<Button>(Resource.Id.FramentAfiliacionBtnSiguiente);
            BtnRegresar = VistaPrincipal.FindViewById<Button>(Resource.Id.FramentAfiliacionBtnRegresar);

            BtnSiguiente.Click += BtnSiguiente_Click;
            BtnRegresar.Click += BtnRegresar_Click;
            // Starting a new view starts a new Bundle, so values from an earlier pass through the
            // wizard are not carried over.
            Bundle = new Bundle();
            var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
            var fTransaccion = manager.BeginTransaction();
            // Every time the view is built, the wizard restarts at a new personal-data fragment,
            // and AfiliacionView is reset to match.
            FragmentAfiliacionDatoPersonal = new FragmentAfiliacionDatoPersonal();
            fTransaccion.Replace(Resource.Id.DetailsFrame, FragmentAfiliacionDatoPersonal, "FragmentAfiliacionDatoPersonal");
            fTransaccion.Commit();
            AfiliacionView = AfiliacionViewType.DatosPersonales;
            return VistaPrincipal;
        }
        private void BtnRegresar_Click(object sender, EventArgs e)
        {
            RegresarVista();
        }
        /// <summary>
        /// Moves one step backward. It first restores the Next label, because the branch step
        /// changes it to Finalizar. From DatosPersonales it leaves the wizard for login. From
        /// Direccion it shows step one, and from Sucursal it shows the address step.
        /// </summary>
        public void RegresarVista()
        {

            BtnSiguiente.Text = base.Resources.GetString(Resource.String.Next);
            switch (AfiliacionView)
            {
                case AfiliacionViewType.DatosPersonales:
                    RegresarLogin();
                    break;
                case AfiliacionViewType.Direccion:
                    RegresarDatosPersonales();
                    break;
                case AfiliacionViewType.Sucursal:
                    RegresarRegistroDireccion();
                    break;
            }

        }
        /// <summary>
        /// Hides the soft keyboard, then replaces the whole FrameContenedor with a new
        /// FragmentLogin. The slide-in-left animation marks this as a backward move. The wizard
        /// fragments are not kept after this.
        /// </summary>
        private void RegresarLogin()
        {
            var currentActivity = ZalvazoApp.ActividadActual;
            var inputMethodManager = currentActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && currentActivity != null)
            {
                var activity = currentActivity;
                // When no view has focus the token is null; the hide request is still made with
                // that token.
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                // Clearing focus on the decor view keeps a stale field from holding focus after
                // its fragment is swapped out.
                activity.Window.DecorView.ClearFocus();
            }
            var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
            var fTransaccion = manager.BeginTransaction();
            fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            fTransaccion.Replace(Resource.Id.FrameContenedor, new FragmentLogin(), "LoginFragment");
            fTransaccion.Commit();
        }
        /// <summary>
        /// Re-shows the retained personal-data instance, so fields typed earlier are still there.
        /// The Bundle keeps the values it already stored; the next forward pass overwrites the same
        /// keys.
        /// </summary>
        private void RegresarDatosPersonales()
        {
            var currentActivity = ZalvazoApp.ActividadActual;
            var inputMethodManager = currentActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && currentActivity != null)
            {
                var activity = currentActivity;
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
            var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
            var fTransaccion = manager.BeginTransaction();
            fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            AfiliacionView = AfiliacionViewType.DatosPersonales;
            fTransaccion.Replace(Resource.Id.DetailsFrame, FragmentAfiliacionDatoPersonal, "FragmentAfiliacionDatoPersonal");
            fTransaccion.Commit();

        }
        /// <summary>
        /// Returns to the retained address instance. AllowLoadData is set to false, the same value
        /// Next uses when this instance already exists; only its first creation sets it to true.
        /// </summary>
        private void RegresarRegistroDireccion()
        {
            var currentActivity = ZalvazoApp.ActividadActual;
            var inputMethodManager = currentActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && currentActivity != null)
            {
                var activity = currentActivity;
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
            var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
            var fTransaccion = manager.BeginTransaction();
            fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            AfiliacionView = AfiliacionViewType.Direccion;
            FragmentAfiliacionDireccion.AllowLoadData = false;
            fTransaccion.Replace(Resource.Id.DetailsFrame, FragmentAfiliacionDireccion, "FragmentAfiliacionDireccion");
            fTransaccion.Commit();
        }

        /// <summary>
        /// The handler for the Next button does one of three things, depending on AfiliacionView.
        /// It validates the current step, then either shows the first error or advances. The
        /// transaction is begun before validation but committed only on a success branch; on
        /// failure it is discarded. Because this is async void, the catch is the only handler for
        /// its exceptions, and it only logs them.
        /// </summary>
        async void BtnSiguiente_Click(object sender, EventArgs e)
        {
            try
            {
                var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                var fTransaccion = manager.BeginTransaction();
                var currentActivity = ZalvazoApp.ActividadActual;
                // Hides the keyboard before validating, so error popups and toasts are not
                // covered.
                var inputMethodManager = currentActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                if (inputMethodManager != null && currentActivity != null)
                {
                    var activity = currentActivity;
                    var token = activity.CurrentFocus?.WindowToken;
                    inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                    activity.Window.DecorView.ClearFocus();
                }
                switch (AfiliacionView)
                {
                    case AfiliacionViewType.DatosPersonales:
                        var fragmentDatoPersonal = FragmentAfiliacionDatoPersonal;
                        // The name must be non-empty and contain only letters and whitespace. For
                        // example, "Ana María" passes because accented letters count as letters,
                        // "Ana2" fails, and all-space input such as "  " passes. Only the first
                        // failing field gets an error and focus, since this is an else-if chain.
                        if (string.IsNullOrEmpty(FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.Text)
                            || !FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.Text.All(c => char.IsLetter(c) || char.IsWhiteSpace(c)))
                        {
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.SetError(base.Resources.GetString(Resource.String.NombreInvalido), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.RequestFocus();

                        }
                        else if (string.IsNullOrEmpty(FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.Text)
                            || !FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.Text.All(c => char.IsLetter(c) || char.IsWhiteSpace(c)))
                        {
                            // The first surname uses the same letters-and-whitespace rule as the
                            // name.
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.SetError(base.Resources.GetString(Resource.String.ApellidoInvalido), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.RequestFocus();

                        }
                       
                       
                        else if (!string.IsNullOrEmpty(FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.Text)
                            && !FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.Text.All(c => char.IsLetter(c) || char.IsWhiteSpace(c)))
                        {
                            // The second surname is optional: an empty value skips the check, and
                            // a filled one must follow the letter rule.
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.SetError(base.Resources.GetString(Resource.String.ApellidoInvalido), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.RequestFocus();

                        }
                        else if (!ViewsUtils.IsValidDate(FragmentAfiliacionDatoPersonal.Año, FragmentAfiliacionDatoPersonal.Mes, FragmentAfiliacionDatoPersonal.Dia))
                        {
                            // The date is checked from the fragment's Año, Mes and Dia through
                            // ViewsUtils.IsValidDate. A failure shows only a toast, since no
                            // single field carries the date.
                            Toast.MakeText(Activity, base.Resources.GetString(Resource.String.FechaInvalida), ToastLength.Short).Show();
                        }
                        else if (!ViewsUtils.IsValidMail(FragmentAfiliacionDatoPersonal.EdtAfiliacionEmail.Text))
                        {
                            // Email and password format rules live in ViewsUtils; this chain only
                            // reports the first failure.
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionEmail.SetError(base.Resources.GetString(Resource.String.EmailInvalido), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionEmail.RequestFocus();

                        }
                        else if (!ViewsUtils.IsValidPassword(FragmentAfiliacionDatoPersonal.EdtAfiliacionPassword.Text))
                        {
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionPassword.SetError(base.Resources.GetString(Resource.String.PasswordInvalido), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionPassword.RequestFocus();

                        }
                        else if (FragmentAfiliacionDatoPersonal.EdtAfiliacionConfirmarPassword.Text != FragmentAfiliacionDatoPersonal.EdtAfiliacionPassword.Text)
                        {
                            // The confirmation must equal the password exactly (ordinal string
                            // comparison), so case or trailing spaces make it fail.
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionConfirmarPassword.SetError(base.Resources.GetString(Resource.String.PasswordNoCoincide), null);
                            FragmentAfiliacionDatoPersonal.EdtAfiliacionConfirmarPassword.RequestFocus();

                        }
                        else
                        {
                            // The pre-check DTO has only identity fields: name, surnames, email,
                            // birth date and country. It has no password or address. The date is
                            // built with DateTime and formatted yyyy-MM-dd; for example Año 1990,
                            // Mes 3, Dia 7 gives "1990-03-07".
                            var afiliacionDto = new ClienteAfiliacionDto
                            {
                                Nombre = FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.Text,
                                ApellidoPaterno = FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.Text,
                                ApellidoMaterno = FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.Text,
                                Correo = FragmentAfiliacionDatoPersonal.EdtAfiliacionEmail.Text,
                                FechaNacimiento = new DateTime(FragmentAfiliacionDatoPersonal.Año, FragmentAfiliacionDatoPersonal.Mes, FragmentAfiliacionDatoPersonal.Dia).ToString("yyyy-MM-dd"),
                                PaisId = AdministradorComun.Instance.PaisActualNumerico
                            };
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                            // The progress indicator is shown around the server call. A null
                            // response means the data was rejected or the call failed. The alert
                            // then shows AdministradorAfiliaciones.UltimoMensajeError when
                            // non-empty, otherwise the generic registration error, and the step
                            // does not change.
                            AfiliacionMediosDigitalesRespuestaDto respuesta = await AdministradorAfiliaciones.Instance.ValidarAfilicacion(afiliacionDto);
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            if (respuesta == null)
                            {
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                var tituloAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.LabelAlerta);                                                             
                                var mensajeAlerta = string.IsNullOrEmpty(AdministradorAfiliaciones.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ErrorRegistroAfiliacion) : AdministradorAfiliaciones.UltimoMensajeError;
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(tituloAlerta, mensajeAlerta);
                                return;
                            }
                            // The step advances only after the server accepts the data.
                            AfiliacionView = AfiliacionViewType.Direccion;
                            // The first forward pass creates the address fragment with
                            // AllowLoadData true. Returning forward again after a Back reuses it
                            // with AllowLoadData false.
                            if (FragmentAfiliacionDireccion == null)
                            {
                                FragmentAfiliacionDireccion = new FragmentAfiliacionDireccion();
                                FragmentAfiliacionDireccion.AllowLoadData = true;
                            }
                            else
                            {
                                FragmentAfiliacionDireccion.AllowLoadData = false;
                            }

                            // Step-one values, including the password, go into the shared Bundle.
                            // The final step reads them from there rather than from the
                            // personal-data fragment.
                            Bundle.PutString("Nombre", FragmentAfiliacionDatoPersonal.EdtAfiliacionNombre.Text);
                            Bundle.PutString("PrimerApellido", FragmentAfiliacionDatoPersonal.EdtAfiliacionPrimerApellido.Text);
                            Bundle.PutString("SegundoApellido", FragmentAfiliacionDatoPersonal.EdtAfiliacionSegundoApellido.Text);
                            Bundle.PutString("CorreoElectronico", FragmentAfiliacionDatoPersonal.EdtAfiliacionEmail.Text);
                            Bundle.PutString("Password", FragmentAfiliacionDatoPersonal.EdtAfiliacionPassword.Text);
                            Bundle.PutInt("Dia", FragmentAfiliacionDatoPersonal.Dia);
                            Bundle.PutInt("Mes", FragmentAfiliacionDatoPersonal.Mes);
                            Bundle.PutInt("Año", FragmentAfiliacionDatoPersonal.Año);
                            // Slide-in-right animations mark a forward move, the mirror of the
                            // Back transitions.
                            fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                            fTransaccion.Replace(Resource.Id.DetailsFrame, FragmentAfiliacionDireccion, "FragmentAfiliacionDireccion");
                            fTransaccion.Commit();
                            // Arguments is assigned after Commit. Commit only schedules the
                            // transaction, so the fragment's lifecycle runs later and sees this
                            // Bundle.
                            FragmentAfiliacionDireccion.Arguments = Bundle;




                        }
                        break;
                    case AfiliacionViewType.Direccion:
                        // Address checks run in this order: state, city and neighborhood, each
                        // needing a non-null selection with a non-zero Id, then street and number
                        // being non-empty. Postal code and phone are checked by length only. For
                        // example, "12345" passes, "1234" fails, and a phone must be exactly 10
                        // characters. Selection errors use toasts; text errors mark the field.
                        var fragmentDireccion = FragmentAfiliacionDireccion;

                        if (fragmentDireccion.Estado == null || fragmentDireccion.Estado.Id == 0)
                        {
                            Toast.MakeText(Activity, base.Resources.GetString(Resource.String.SelecciionarEstado), ToastLength.Short).Show();
                        }
                        else if (fragmentDireccion.Ciudad == null || fragmentDireccion.Ciudad.Id == 0)
                        {
                            Toast.MakeText(Activity, base.Resources.GetString(Resource.String.SeleccionarCiudad), ToastLength.Short).Show();
                        }
                        else if (fragmentDireccion.Colonia == null || fragmentDireccion.Colonia.Id == 0)
                        {
                            Toast.MakeText(Activity, base.Resources.GetString(Resource.String.SeleccionarColonia), ToastLength.Short).Show();
                        }
                        else if (string.IsNullOrEmpty(fragmentDireccion.edtAfiliacionCalle.Text))
                        {
                            FragmentAfiliacionDireccion.edtAfiliacionCalle.SetError(base.Resources.GetString(Resource.String.CampoCalle), null);
                            FragmentAfiliacionDireccion.edtAfiliacionCalle.RequestFocus();

                        }
                        else if (string.IsNullOrEmpty(fragmentDireccion.edtAfiliacionNumero.Text))
                        {
                            FragmentAfiliacionDireccion.edtAfiliacionNumero.SetError(base.Resources.GetString(Resource.String.Numero), null);
                            FragmentAfiliacionDireccion.edtAfiliacionNumero.RequestFocus();

                        }
                        
                        else if (string.IsNullOrEmpty(fragmentDireccion.edtAfiliacionCodigoPostal.Text) || fragmentDireccion.edtAfiliacionCodigoPostal.Text.Length != 5)
                        {
                            FragmentAfiliacionDireccion.edtAfiliacionCodigoPostal.SetError(base.Resources.GetString(Resource.String.CodigoPostalInvalido), null);
                            FragmentAfiliacionDireccion.edtAfiliacionCodigoPostal.RequestFocus();

                        }
                        
                        else if (string.IsNullOrEmpty(fragmentDireccion.edtAfiliacionTelefono.Text) || fragmentDireccion.edtAfiliacionTelefono.Text.Length != 10)
                        {
                            FragmentAfiliacionDireccion.edtAfiliacionTelefono.SetError(base.Resources.GetString(Resource.String.TelefonoInvalido), null);
                            FragmentAfiliacionDireccion.edtAfiliacionTelefono.RequestFocus();

                        }
                       

                        else
                        {
                            // Entering the last step relabels Next as Finalizar; RegresarVista
                            // puts the Next label back.
                            AfiliacionView = AfiliacionViewType.Sucursal;
                            BtnSiguiente.Text = base.Resources.GetString(Resource.String.Finalizar);
                            if (FragmentAfiliacionSucursal == null)
                                FragmentAfiliacionSucursal = new FragmentAfiliacionSucursal();


                            // The address ids and texts are added to the same Bundle, which now
                            // holds both steps' data for the branch fragment and the final DTO.
                            Bundle.PutInt("EstadoId", FragmentAfiliacionDireccion.Estado.Id);
                            Bundle.PutInt("CiudadId", FragmentAfiliacionDireccion.Ciudad.Id);
                            Bundle.PutInt("ColoniaId", FragmentAfiliacionDireccion.Colonia.Id);
                            Bundle.PutString("Calle", FragmentAfiliacionDireccion.edtAfiliacionCalle.Text);
                            Bundle.PutString("Numero", FragmentAfiliacionDireccion.edtAfiliacionNumero.Text);
                            Bundle.PutString("CodigoPostal", FragmentAfiliacionDireccion.edtAfiliacionCodigoPostal.Text);
                            Bundle.PutString("Telefono", FragmentAfiliacionDireccion.edtAfiliacionTelefono.Text);
                            fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);

                            fTransaccion.Replace(Resource.Id.DetailsFrame, FragmentAfiliacionSucursal, "FragmentAfiliacionSucursal");

                            fTransaccion.Commit();
                            FragmentAfiliacionSucursal.Arguments = Bundle;
                        }
                        break;
                    // Default covers Sucursal, the only remaining step.
                    default:
                        var fragmentSucursal = FragmentAfiliacionSucursal;
                        // Registration is blocked until the terms checkbox is checked.
                        if (!fragmentSucursal.ChkBoxTerminos.Checked)
                        {
                            Toast.MakeText(Activity, base.Resources.GetString(Resource.String.AceptarTerminos), ToastLength.Short).Show();
                        }
                        else
                        {
                            // The DTO is assembled from the Bundle plus the branch fragment's
                            // checkboxes. AplicacionId comes from int.Parse on a stored parameter;
                            // a non-numeric value throws FormatException, which the outer catch
                            // only logs. SucursalId is the branch Id padded to four digits, for
                            // example 27 gives "0027". With no branch, or Id 0, it is an empty
                            // string.
                            var afiliacionDto = new ClienteAfiliacionDto
                            {
                                ApellidoMaterno = Bundle.GetString("SegundoApellido"),
                                ApellidoPaterno = Bundle.GetString("PrimerApellido"),
                                AplicacionId = int.Parse(AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaAplicacionNorvaTor")),
                                Calle = Bundle.GetString("Calle"),
                                ColoniaId = Bundle.GetInt("ColoniaId"),
                                Contrasena = Bundle.GetString("Password"),
                                Correo = Bundle.GetString("CorreoElectronico"),
                                EnviarNotificaciones = fragmentSucursal.ChkBoxPromocion.Checked,
                                FechaNacimiento = new DateTime(Bundle.GetInt("Año"), Bundle.GetInt("Mes"), Bundle.GetInt("Dia")).ToString("yyyy-MM-dd"),
                                Nombre = Bundle.GetString("Nombre"),
                                Numero = Bundle.GetString("Numero"),
                                PaisId = AdministradorComun.Instance.PaisActualNumerico,
                                SucursalId = fragmentSucursal.Sucursal == null || fragmentSucursal.Sucursal.Id == 0 ? string.Empty : fragmentSucursal.Sucursal.Id.ToString("D4"),
                                Telefono = Bundle.GetString("Telefono"),
                            };

                            // Registration is posted to the UI thread and not awaited here. The
                            // handler returns at once, and exceptions from RegistrarAfiliacion are
                            // handled by that method's own catches, not this one.
                            ZalvazoApp.ActividadActual.RunOnUiThread(async () => await RegistrarAfiliacion(afiliacionDto));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in validation, DTO building or transactions ends here and is written
                // to the console only; the user gets no message.
                Console.WriteLine("Error en FragmentAfiliacionPrincipal -> BtnSiguiente_Click" + ex.Message);
            }
        }

        /// <summary>
        /// Sends the full registration. It succeeds only on a non-null response with a non-empty
        /// ClienteId. On success it fetches the client's UDNs and logs into the first one. It then
        /// replaces the whole FrameContenedor with the welcome fragment, passing the client key in
        /// the shared Bundle. The finally block hides the progress indicator on every exit.
        /// </summary>
        private async Task RegistrarAfiliacion(ClienteAfiliacionDto afiliacionDto)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                AfiliacionMediosDigitalesRespuestaDto respuesta = await AdministradorAfiliaciones.Instance.RegistrarAfiliacion(afiliacionDto);
                if (respuesta != null && !string.IsNullOrEmpty(respuesta.ClienteId))
                {
                    // With a null or empty UDN list, the UDN login is skipped, but the welcome
                    // screen is still shown.
                    var udns = await AdministradorUsuarios.Instance.ObtenerUdnsPorCliente(respuesta.ClienteId);
                    if (udns != null && udns.Count > 0)
                    {
                        var udn = udns[0];
                        // Only the first UDN is used. Its latitude and longitude are passed as
                        // strings, and the last argument is empty.
                        await new LoginUDNs(Activity).LogUDN(udn.UDN, respuesta.ClienteId, udn.Latitud.ToString(), udn.Longitud.ToString(), string.Empty);
                    }

                    var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    var fTransaccion = manager.BeginTransaction();
                    var fragment = new FragmentAfiliacionBienvenida();
                    fTransaccion.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                    // No tag is given for the welcome fragment. It replaces the host fragment in
                    // FrameContenedor, ending the wizard.
                    fTransaccion.Replace(Resource.Id.FrameContenedor, fragment);
                    // ClaveCliente is added to the same Bundle, so the welcome fragment also
                    // receives every value gathered by the wizard.
                    Bundle.PutString("ClaveCliente", respuesta.ClienteId);
                    fragment.Arguments = Bundle;
                    fTransaccion.Commit();
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    // Same fallback as the pre-check: use the manager's last error message when
                    // present, otherwise the generic registration error.
                    var tituloAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.LabelAlerta);
                    var mensajeAlerta = string.IsNullOrEmpty(AdministradorAfiliaciones.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ErrorRegistroAfiliacion) : AdministradorAfiliaciones.UltimoMensajeError;
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(tituloAlerta, mensajeAlerta);
                }
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (ExcepcionLocal ex)
            {
                // An ExcepcionLocal shows its own message under the information title. Any other
                // exception is logged and replaced by the generic registration error.
                var tituloAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Transferencias_lblInformacion);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloAlerta, ex.Message);
            }
            catch (Exception ex)
            {
                // The user sees only the generic message; the exception text goes to the console.
                Console.WriteLine("Error en FragmentAfiliacion -> Registro: " + ex.Message);
                var tituloAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Transferencias_lblInformacion);
                var mensajeAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ErrorRegistroAfiliacion);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloAlerta, mensajeAlerta);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

    }
}
