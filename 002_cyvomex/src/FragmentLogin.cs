/*
 * Runs the login screen, offering sign-in either by email and password or by affiliation number,
 * each in its own panel reached from the main panel by a cross-fade. Pressing an accept button
 * sets EsLoginCorreo and calls IniciarSesionPrincipal, which makes sure a token exists before
 * running Login on the UI thread. Login validates the fields, looks up the client's UDNs and picks
 * one, then LogUDN authenticates against it, stores location and state in preferences, and
 * finishes through Logged and either a delivery-method dialog or a default client configuration.
 * Number logins add a welcome dialog and a birth-date check, and a failed check logs the user out.
 * Login must run before LogUDN because it assigns prefs, which LogUDN then writes to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Net.Wifi;
using System.Net;
using Android.Animation;
using CyvoMex.Inicio;
using NorvaTor.Core;
using NorvaTor.Core.Negocio;
using CyvoMex.Afiliacion.Contenedores;
using Android.Preferences;
using NorvaTor.Core.Datos;
using CyvoMex.Utilerias;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex.Inicio.Acceso.Contenedores;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Content.PM;
using ZXing;
using System.Linq;
using NorvaTor.Core.Utilerias;
using ZXing.Common;
using Android.Graphics;
using NorvaTor.Core.BL.Comun.Dto;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using CyvoMex.Bolsa;
using Newtonsoft.Json;
using Android.Text;
using CyvoMex.Utilerias.Clases;
using Android.Util;
using AndroidApp = Android.App;
using Android.Views.InputMethods;

namespace CyvoMex
{
    /// <summary>
    /// Fragment shown inside a CatalogoActivity: most paths cast Activity, or
    /// ZalvazoApp.ActividadActual when Activity is null, to CatalogoActivity to show progress and
    /// dialogs.
    /// </summary>
    public class FragmentLogin : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "LoginFragment";

        /// <summary>
        /// Created with the parameterless constructor, so it posts to the looper of the thread that
        /// builds the fragment; LogUDN uses it to queue the progress-dialog dismissal.
        /// </summary>
        Handler messageHandler = new Handler();
        Android.App.ProgressDialog dialog;
        TextView recupera_password;
        TextView registrarse;
        EditText EditTextNumeroAfiliacion;
        EditText EditTextMail;
        EditText EditTextPass;
        ImageView imgLoginFondo;
        /// <summary>
        /// Chosen by which accept button was pressed (true for the email panel, false for the
        /// number panel). Login and LogUDN both branch on it, so it must be set before
        /// IniciarSesionPrincipal runs.
        /// </summary>
        bool EsLoginCorreo;

        /// <summary>
        /// Set to true by Logged in the cases where PostLogin is not run directly, and passed with
        /// executePost to FragmentActualizarMetodoEntrega.
        /// </summary>
        bool mostrarConsultas;
        

        Button BtnLoginCorreo;
        Button BtnLoginNumero;
        Button BtnLoginAfiliar;

        View VistaPrincipal;

        TextView BtnCorreoRegresar, BtnNumeroRegresar;
        LinearLayout LinearNumero, LinearCorreo, LinearPrincipal;
        ImageButton BtnAceptarCorreo, BtnAceptarNumero;

        /// <summary>
        /// The shared user manager; every constructor takes it from AdministradorUsuarios.Instance,
        /// so all login fragments work on the same current user.
        /// </summary>
        private NorvaTor.Core.Negocio.AdministradorUsuarios administradorUsuarios;
        /// <summary>
        /// Assigned in Login right before LogUDN is awaited, and written to in LogUDN (coordinates
        /// and current state), so LogUDN depends on Login having run first.
        /// </summary>
        AppPreferences prefs;

        public string _user;
        public string _key;
        /// <summary>
        /// Restored from the saved bundle; when true, OnResume leaves the action bar title alone.
        /// </summary>
        private bool fromDetailTablet;
        private bool detallle;
        /// <summary>
        /// Only saved and restored across recreation; nothing else in this class reads it.
        /// </summary>
        private bool session;
        private bool executePost;
        private bool reachable;
        
        /// <summary>
        /// Static, so one alert is shared by every instance; OnSaveInstanceState dismisses it if it
        /// is showing.
        /// </summary>
        public static Android.App.AlertDialog alertnotification;
        /// <summary>
        /// Defaults to Phone. The int constructor can change it, and OnCreateView overwrites it
        /// with the process-wide SavedInstance value once the Type setter has stored one.
        /// </summary>
        private LoginType _type = LoginType.Phone;
        /// <summary>
        /// None is the first member and so the default of SavedInstance.LoginType; OnCreateView
        /// treats it as "no type stored yet".
        /// </summary>
        public enum LoginType
        {
            None,
            Phone,
            TabletBolsa,
            TabletConfig
        }

        /// <summary>
        /// Lazy singleton that keeps the last login type set through the Type property, so it
        /// outlives any single fragment; the protected constructor keeps other code from creating
        /// more instances.
        /// </summary>
        private class SavedInstance
        {
            /// <summary>
            /// Created on first access to Instance, with no locking.
            /// </summary>
            private static SavedInstance _instance;
            public static SavedInstance Instance
            {
                get { if (_instance == null) { _instance = new SavedInstance(); } return _instance; }
            }

            protected SavedInstance() { }
            /// <summary>
            /// Starts as None and changes only through FragmentLogin.Type's setter.
            /// </summary>
            public LoginType LoginType { get; set; }
        }

        /// <summary>
        /// Leaves _type at Phone and detallle false.
        /// </summary>
        public FragmentLogin() 
        {
            administradorUsuarios = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance;
        }

        /// <summary>
        /// detalle controls what Logged does with PostLogin: when true it may pop the back stack
        /// instead of flagging the post-login action.
        /// </summary>
        public FragmentLogin(bool detalle)
        {
            detallle = detalle;
            administradorUsuarios = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance;
        }

        /// <summary>
        /// type maps 0 to Phone, 1 to TabletBolsa and 2 to TabletConfig; any other value keeps the
        /// default Phone. _type is assigned directly, so SavedInstance is not updated here.
        /// </summary>
        public FragmentLogin(int type, bool fromDetailTablet = false)
        {
            administradorUsuarios = NorvaTor.Core.Negocio.AdministradorUsuarios.Instance;
            this.fromDetailTablet = fromDetailTablet;
            // For example, type 2 gives TabletConfig, and OnResume then skips setting the action
            // bar title.
            switch (type)
            {
                case 0:
                    _type = LoginType.Phone;
                    break;
                case 1:
                    _type = LoginType.TabletBolsa;
                    break;
                case 2:
                    _type = LoginType.TabletConfig;
                    break;
            }
        }

        /// <summary>
        /// The setter also stores the value in the SavedInstance singleton, so a later OnCreateView
        /// in any instance restores it.
        /// </summary>
        public LoginType Type
        {
            get { return _type; }
            set { _type = value; SavedInstance.Instance.LoginType = value; }
        }

        /// <summary>
        /// Not raised here; Logged checks whether it has subscribers, and it is passed as is to
        /// FragmentActualizarMetodoEntrega.
        /// </summary>
        public event EventHandler PostLogin;

        /// <summary>
        /// Inflates the layout, restores the flags from a saved bundle, wires the panel buttons and
        /// accept buttons, and builds the progress dialog. The email and number panels start
        /// according to the layout, and LoginCorreo or LoginNumero swap them in.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null root, so layout parameters from the container are not applied
            // to the root view.
            VistaPrincipal = inflater.Inflate(Resource.Layout.FragmentLogin, null);

            // Only these three flags are read back, even though OnSaveInstanceState can also write
            // "alertnotification".
            if (savedInstanceState != null)
            {
                fromDetailTablet = savedInstanceState.GetBoolean("fromDetailTablet");
                detallle = savedInstanceState.GetBoolean("detallle");
                session = savedInstanceState.GetBoolean("session");
            }

            // Once any instance has set Type, this value replaces the one chosen in the
            // constructor. For example, a fragment built with type 1 after an earlier Type =
            // TabletConfig ends up as TabletConfig.
            if (SavedInstance.Instance.LoginType != LoginType.None)
            {
                Type = SavedInstance.Instance.LoginType;
            }

            BtnLoginCorreo = VistaPrincipal.FindViewById<Button>(Resource.Id.BtnLoginCorreo);
            BtnLoginNumero = VistaPrincipal.FindViewById<Button>(Resource.Id.BtnLoginNumero);
            BtnLoginAfiliar = VistaPrincipal.FindViewById<Button>(Resource.Id.BtnLoginAfiliar);

            BtnCorreoRegresar = VistaPrincipal.FindViewById<TextView>(Resource.Id.BtnLoginCorreoRegresar);
            BtnNumeroRegresar = VistaPrincipal.FindViewById<TextView>(Resource.Id.BtnLoginNumeroRegresar);
            LinearNumero = VistaPrincipal.FindViewById<LinearLayout>(Resource.Id.LinearLayoutLoginNumero);
            LinearCorreo = VistaPrincipal.FindViewById<LinearLayout>(Resource.Id.LinearLayoutLoginCorreo);
            LinearPrincipal = VistaPrincipal.FindViewById<LinearLayout>(Resource.Id.LinearLayoutLoginPrincipal);
            BtnAceptarCorreo = VistaPrincipal.FindViewById<ImageButton>(Resource.Id.BtnLoginCorreoAceptar);
            BtnAceptarNumero = VistaPrincipal.FindViewById<ImageButton>(Resource.Id.BtnLoginNumeroAceptar);
            EditTextMail = VistaPrincipal.FindViewById<EditText>(Resource.Id.editTextMail);
            EditTextPass = VistaPrincipal.FindViewById<EditText>(Resource.Id.editTextcontrasena);
            EditTextNumeroAfiliacion = VistaPrincipal.FindViewById<EditText>(Resource.Id.EditTextNumeroAfiliacion);

            // Named handlers are detached again in OnDestroy; the accept-button lambdas and
            // LoginAfiliar are not in that list.
            BtnLoginCorreo.Click += LoginCorreo;
            BtnLoginNumero.Click += LoginNumero;
            BtnLoginAfiliar.Click += LoginAfiliar;
            BtnCorreoRegresar.Click += RegresarLoginCorreo;
            BtnNumeroRegresar.Click += RegresarLoginNumero;
            // Gives the password field the same typeface as the mail field.
            EditTextPass.Typeface = EditTextMail.Typeface;

            // The background image URL is the configured login base URL with "login.jpg" appended;
            // logo_2x is passed as the placeholder or fallback drawable.
            string img = NorvaTor.Core.Negocio.AdministradorComun.Instance.urlLogin + "login.jpg";

            imgLoginFondo = VistaPrincipal.FindViewById<ImageView>(Resource.Id.ImageViewLogin);
            ImagesUtilities.DisplayImage(imgLoginFondo, img, 0, Resource.Drawable.logo_2x, false, null);

            registrarse = VistaPrincipal.FindViewById<TextView>(Resource.Id.TextViewLoginRegistrarse);
            registrarse.Click += Registrarse;
            // The sign-up link is wired but hidden (Invisible still takes up its layout space).
            registrarse.Visibility = ViewStates.Invisible;

            // Non-cancelable, indeterminate dialog; CerrarDialogoProgreso dismisses it.
            dialog = new Android.App.ProgressDialog(Activity);
            dialog.SetTitle(Resources.GetString(Resource.String.dialog_nm_title));
            dialog.SetMessage(Resources.GetString(Resource.String.dialog_nm_text));
            dialog.SetCancelable(false);
            dialog.Indeterminate = true;

            recupera_password = VistaPrincipal.FindViewById<TextView>(Resource.Id.TextViewLoginRecupera_Password);
            recupera_password.Click += recuperarPassword;



            // Both accept buttons share IniciarSesionPrincipal and differ only in the
            // EsLoginCorreo value they set first.
            BtnAceptarNumero.Click += (object sender, EventArgs e) =>
            {
                EsLoginCorreo = false;
                IniciarSesionPrincipal();
            };

            BtnAceptarCorreo.Click += (object sender, EventArgs e) =>
            {
                EsLoginCorreo = true;
                IniciarSesionPrincipal();
            };

            



            return VistaPrincipal;
        }

        /// <summary>
        /// Makes sure a token exists before calling Login on the UI thread. With a token, Login
        /// runs at once. Without one and with internet, a token is requested first. Without either,
        /// only a toast is shown. Exceptions are logged and not shown to the user.
        /// </summary>
        public void IniciarSesionPrincipal()
        {
            try
            {
                // Only ever sets the shared flag to true; a missing connection leaves whatever
                // value the flag already had.
                var network = Xamarin.Essentials.Connectivity.NetworkAccess;
                if (network == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    ValidateConexionInternet.internet = true;
                }

                // The log line is printed whether or not a token already exists.
                Token t = NorvaTor.Core.Negocio.AdministradorComun.Instance.TokenActual;
                Console.WriteLine("ESPERA HASTA QUE OBTENGA TOKEN EN LOGIN");

                if (t != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Login();
                    });
                }
                else if (ValidateConexionInternet.internet)
                {
                    // The installed app version name is sent with the token request.
                    string version = ZalvazoApp.ActividadActual.PackageManager.GetPackageInfo(ZalvazoApp.ActividadActual.PackageName, 0).VersionName;
                    Task<DtoTokenRespuesta> tokenTask = NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerToken(NorvaTor.Core.Negocio.Enumerados.PlataformaMovil.Android, version);
                    // ContinueWith runs once the task ends, faulted or not, so Login runs even if
                    // the token request failed and then uses its own checks to report errors.
                    tokenTask.ContinueWith((x) =>
                    {
                        ((AndroidApp.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                        {
                            Login();
                        });
                    });
                }
                else
                {
                    // The toast is centred on screen and uses the application context, so it does
                    // not depend on this fragment's activity.
                    Toast toast = Toast.MakeText(AndroidApp.Application.Context, Resources.GetString(Resource.String.txt_checa_conexion_internet), ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en IniciarSesionPrincipal: " + ex.Message);
            }
        }

        //METODO NUMERO
        void LoginNumero(object Sender, EventArgs Ev)
        {
            // Back is disabled until the animation ends (FinDeAnimacionPrincipalNumero turns it
            // back on), which stops a second transition from starting mid-fade.
            try
            {
                BtnNumeroRegresar.Enabled = false;
                BtnLoginAfiliar.Visibility = ViewStates.Invisible;

                
                // Cross-fades the main panel out and the number panel in by animating the alpha
                // property.
                Android.Animation.Animator LoginPrincipal = Android.Animation.ObjectAnimator.OfFloat(LinearPrincipal, "alpha", 1f, 0f);
                Android.Animation.Animator LoginNumero = Android.Animation.ObjectAnimator.OfFloat(LinearNumero, "alpha", 0f, 1f);
                var animatorSet = new Android.Animation.AnimatorSet();
                // Play(x).After(y) starts x when y ends, so the number panel fades in first and
                // the main panel then fades out.
                animatorSet.Play(LoginPrincipal).After(LoginNumero);
                // The duration applies to each child animation, so the whole sequence takes about
                // 800 + 800 = 1600 ms.
                animatorSet.SetDuration(800);
                animatorSet.Start();

                // Attached after Start(), but the end callback still fires because the set runs
                // asynchronously on the UI thread.
                animatorSet.AnimationEnd += FinDeAnimacionPrincipalNumero;
                // Visibility switches at once, so the main panel is Gone while its fade-out is
                // still running.
                LinearPrincipal.Visibility = ViewStates.Gone;
                LinearNumero.Visibility = ViewStates.Visible;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en LoginCorreo: " + ex.Message);
            }
        }
        /// <summary>
        /// End handler for the main-to-number transition; it re-enables the number panel's back
        /// control.
        /// </summary>
        public void FinDeAnimacionPrincipalNumero(object Sender, EventArgs Ea)
        {
            try
            {
                BtnNumeroRegresar.Enabled = true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en FinDeAnimacion: " + ex.Message);
            }
        }
        /// <summary>
        /// End handler for the email-to-main transition; it re-enables the email entry button.
        /// </summary>
        public void FinDeAnimacionCorreoPrincipal(object Sender, EventArgs Ea)
        {
            try
            {
                BtnLoginCorreo.Enabled = true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en FinDeAnimacion: " + ex.Message);
            }
        }
        /// <summary>
        /// End handler for the number-to-main transition; it re-enables the number entry button.
        /// </summary>
        public void FinDeAnimacionNumeroPrincipal(object Sender, EventArgs Ea)
        {
            try
            {
                BtnLoginNumero.Enabled = true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en FinDeAnimacion: " + ex.Message);
            }
        }
        /// <summary>
        /// End handler for the main-to-email transition; it re-enables the email panel's back
        /// control.
        /// </summary>
        public void FinDeAnimacionPrincipalCorreo(object Sender, EventArgs Ea)
        {
            try
            {
                BtnCorreoRegresar.Enabled = true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en FinDeAnimacion: " + ex.Message);
            }
        }

        /// <summary>
        /// Hides the soft keyboard of whatever view currently has focus in the current activity;
        /// with no focused view it does nothing.
        /// </summary>
        private void CerrarTeclado()
        {
            try
            {
                InputMethodManager im = (InputMethodManager)ZalvazoApp.ActividadActual.GetSystemService(Context.InputMethodService);
                View view = ZalvazoApp.ActividadActual.CurrentFocus;

                if (view != null)
                {
                    im.HideSoftInputFromWindow(view.WindowToken, 0);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en Cerrar Teclado: " + ex.Message);
            }
        }
        /// <summary>
        /// Reverse of LoginNumero: it restores the affiliate button, shows the main panel again and
        /// closes the keyboard.
        /// </summary>
        void RegresarLoginNumero(object Sender, EventArgs Ev)
        {
            try
            {
                // The number entry button stays disabled until FinDeAnimacionNumeroPrincipal runs,
                // so the panel cannot be reopened mid-animation.
                BtnLoginNumero.Enabled = false;
                BtnLoginAfiliar.Visibility = ViewStates.Visible;

                Android.Animation.Animator LoginNumero = Android.Animation.ObjectAnimator.OfFloat(LinearNumero, "alpha", 1f, 0f);
                Android.Animation.Animator LoginPrincipal = Android.Animation.ObjectAnimator.OfFloat(LinearPrincipal, "alpha", 0f, 1f);
                var animatorSet = new Android.Animation.AnimatorSet();
                // Main panel fades in first, then the number panel fades out, at 800 ms each.
                animatorSet.Play(LoginNumero).After(LoginPrincipal);
                animatorSet.SetDuration(800);
                animatorSet.Start();

                animatorSet.AnimationEnd += FinDeAnimacionNumeroPrincipal;
                LinearPrincipal.Visibility = ViewStates.Visible;
                LinearNumero.Visibility = ViewStates.Gone;
                CerrarTeclado();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en LoginCorreo: " + ex.Message);
            }
        }
        /// <summary>
        /// Reverse of LoginCorreo: the email entry button is disabled until
        /// FinDeAnimacionCorreoPrincipal runs.
        /// </summary>
        void RegresarLoginCorreo(object Sender, EventArgs Ev)
        {
            try
            {
                BtnLoginCorreo.Enabled = false;
                BtnLoginAfiliar.Visibility = ViewStates.Visible;

                Android.Animation.Animator LoginCorreo = Android.Animation.ObjectAnimator.OfFloat(LinearCorreo, "alpha", 1f, 0f);
                Android.Animation.Animator LoginPrincipal = Android.Animation.ObjectAnimator.OfFloat(LinearPrincipal, "alpha", 0f, 1f);
                var animatorSet = new Android.Animation.AnimatorSet();
                animatorSet.Play(LoginCorreo).After(LoginPrincipal);
                animatorSet.SetDuration(800);
                animatorSet.Start();

                animatorSet.AnimationEnd += FinDeAnimacionCorreoPrincipal;
                LinearPrincipal.Visibility = ViewStates.Visible;
                LinearCorreo.Visibility = ViewStates.Gone;
                CerrarTeclado();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en LoginCorreo: " + ex.Message);
            }
        }
        /// <summary>
        /// Opens the email panel the same way LoginNumero opens the number panel; back is
        /// re-enabled by FinDeAnimacionPrincipalCorreo.
        /// </summary>
        void LoginCorreo(object Sender, EventArgs Ev)
        {
            try
            {
                BtnCorreoRegresar.Enabled = false;
                BtnLoginAfiliar.Visibility = ViewStates.Invisible;

                Android.Animation.Animator LoginPrincipal = Android.Animation.ObjectAnimator.OfFloat(LinearPrincipal, "alpha", 1f, 0f);
                Android.Animation.Animator LoginCorreo = Android.Animation.ObjectAnimator.OfFloat(LinearCorreo, "alpha", 0f, 1f);
                var animatorSet = new Android.Animation.AnimatorSet();
                // The email panel fades in, then the main panel fades out, at 800 ms each.
                animatorSet.Play(LoginPrincipal).After(LoginCorreo);
                animatorSet.SetDuration(800);
                animatorSet.Start();

                animatorSet.AnimationEnd += FinDeAnimacionPrincipalCorreo;
                LinearPrincipal.Visibility = ViewStates.Gone;
                LinearCorreo.Visibility = ViewStates.Visible;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en LoginCorreo: " + ex.Message);
            }
        }

        /// <summary>
        /// Swaps this fragment out of content_frame for the affiliation screen, with a slide-right
        /// animation. It is not added to the back stack.
        /// </summary>
        void LoginAfiliar(object sender, EventArgs e)
        {
            try
            {
                FragmentAfiliacionPrincipal siguiente = new FragmentAfiliacionPrincipal();
                AndroidX.Fragment.App.FragmentManager fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction fragmentTransaction = fragmentManager.BeginTransaction();
                fragmentTransaction.SetCustomAnimations(Resource.Animation.slide_right_in, Resource.Animation.slide_right_out);
                fragmentTransaction.Replace(Resource.Id.content_frame, siguiente, "FragmentAfiliacionPrincipal");
                fragmentTransaction.Commit();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en LoginAfiliar: " + ex.Message);
            }
        }

        /// <summary>
        /// Dismisses a showing shared alert before the state is saved and records that it was
        /// showing, then saves the three flags that OnCreateView restores.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (alertnotification != null && alertnotification.IsShowing)
            {
                alertnotification?.Dismiss();
                outState.PutBoolean("alertnotification", true);
            }
            outState.PutBoolean("fromDetailTablet", this.fromDetailTablet);
            outState.PutBoolean("detallle", this.detallle);
            outState.PutBoolean("session", this.session);
        }

        public bool ShowLogOut { get; set; }

        /// <summary>
        /// Hides the keyboard whenever the fragment pauses.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            ViewsUtils.HideKeyboard(Activity);
        }

        /// <summary>
        /// Validates the chosen login mode, then looks up the client's UDNs and hands one of them
        /// to LogUDN. All field errors are set before a single early return, so the user sees every
        /// problem at once. The progress indicator is shown here and hidden in the finally block,
        /// whichever way the method ends.
        /// </summary>
        protected async void Login()
        {
            String user = "";
            String pass = "";
            String cliente = "";

            // Only the fields of the active mode are read; the others stay empty strings, which is
            // why the checks below also test EsLoginCorreo.
            if (EsLoginCorreo)
            {
                user = EditTextMail.Text;
                pass = EditTextPass.Text;
            }
            else
            {
                cliente = EditTextNumeroAfiliacion.Text;
            }
            
            // Collects the outcome of every check so that several fields can be flagged in one
            // pass.
            bool todoValido = true;

            // Blank mail and malformed mail are mutually exclusive errors, while the password
            // check below runs on its own, so an empty form flags both fields.
            if (user.Length < 1 && EsLoginCorreo)
            {
                EditTextMail.SetError(Resources.GetString(Resource.String.ErrorCampoEnBlanco), null);
                EditTextMail.RequestFocus();
                todoValido = false;
            }
            else if (!ViewsUtils.IsValidMail(user) && EsLoginCorreo)
            {
                EditTextMail.SetError(Resources.GetString(Resource.String.ErrorCampoMale), null);
                EditTextMail.RequestFocus();
                todoValido = false;
            }
            if (pass.Length < 1 && EsLoginCorreo)
            {
                EditTextPass.SetError(Resources.GetString(Resource.String.ErrorCampoPass), null);
                todoValido = false;
            }

            //Verificamos que no este vacio el textbox del numero de afiliacion y tenga mas de 10 numeros
            if (cliente.Length < 10)
            {
                // In email mode cliente is always empty and lands here, so the EsLoginCorreo test
                // keeps the number error from showing.
                if (!EsLoginCorreo)
                {
                    EditTextNumeroAfiliacion.SetError(Resources.GetString(Resource.String.ErrorCampoNumeroAfiliacion), null);
                    EditTextNumeroAfiliacion.RequestFocus();
                    todoValido = false;
                }
            }
            else
            {
                // Ten or more characters must still parse as an unsigned 64-bit integer.
                // "123456789a" fails, and so does any 21-digit value, because the largest UInt64
                // has 20 digits.
                if (!UInt64.TryParse(cliente, out _) && !EsLoginCorreo)
                {
                    EditTextNumeroAfiliacion.SetError(Resources.GetString(Resource.String.ErrorCampoNumeroAfiliacion), null);
                    EditTextNumeroAfiliacion.RequestFocus();
                    todoValido = false;
                }
            }

            // Nothing reaches the network when any field is invalid.
            if (!todoValido)
            {
                return;
            }

            // Reads the shared flag that IniciarSesionPrincipal may have set; it is not re-checked
            // here.
            reachable = ValidateConexionInternet.internet;
            if (!reachable)
            {
                // The dialog is only shown while the fragment is attached, though it is built from
                // ZalvazoApp.ActividadActual.
                if (Activity != null)
                {
                    string titulo = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_lbl_titulo_error);
                    string mensaje = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.ErrorEnInternet);
                    ((AndroidApp.Activity)ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                }
                return;
            }

            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            // Cleared so that a message left over from an earlier call is not mistaken for a
            // failure of this lookup.
            NorvaTor.Core.Negocio.AdministradorUsuarios.UltimoMensajeError = "";

            try
            {
                string dato = "";

                if (EsLoginCorreo)
                {
                    dato = user;
                }
                else
                {
                    dato = cliente;
                }

                // The lookup key is the mail in email mode and the affiliation number otherwise.
                ViewsUtils.HideKeyboard(Activity);
                // A null result means the lookup failed; the else branch turns it into an
                // exception.
                var udns = await administradorUsuarios.ObtenerUdnsPorCliente(dato);

                if (udns != null)
                {
                    // Must be set before LogUDN is awaited, since LogUDN writes coordinates and
                    // state to it.
                    prefs = new AppPreferences(Activity);
                    // The configuration is looked up with the client key of the first UDN.
                    var config = await administradorUsuarios.ConsultarConfiguracionPorCliente(udns[0].ClaveCliente);
                    if (config != null && config.Parametros.Count > 0)
                    {
                        // A UDN is picked from the stored configuration only when it has both
                        // TipoEnvioId and UnidadDeNegocioId. For example, with UnidadDeNegocioId
                        // "X" and UDNs [A, X], X is used; if no UDN matches, udns[0] is used.
                        if (config.Parametros.Any(x => x.Nombre == "TipoEnvioId"))
                        {
                            var unidadNegocio = config.Parametros.FirstOrDefault(x => x.Nombre == "UnidadDeNegocioId");
                            if (unidadNegocio != null)
                            {
                                // Matches the configured business-unit value against each UDN
                                // code.
                                var udnSelected = udns.FirstOrDefault(x => x.UDN == unidadNegocio.Valor);
                                if (udnSelected != null)
                                {
                                    await LogUDN(udnSelected, pass);
                                    return;
                                }
                                else
                                {
                                    await LogUDN(udns[0], pass);
                                    return;
                                }
                            }
                            else
                            {
                                await LogUDN(udns[0], pass);
                                return;
                            }
                        }
                        else
                        {
                            // Without TipoEnvioId, the first UDN is used.
                            await LogUDN(udns[0], pass);
                        }
                    }
                    else
                    {
                        // With no configuration, or one with an empty parameter list, the first
                        // UDN is used.
                        var n = udns[0];
                        await LogUDN(n, pass);
                    }
                }
                else
                {
                    // Dismisses the progress dialog if it is still visible before the error is
                    // raised.
                    if (dialog != null && dialog.IsShowing)
                    {
                        dialog.Dismiss();
                    }
                    if (udns == null)
                    {
                        // If the manager left a message, it becomes an ExcepcionLocal and is shown
                        // verbatim. Otherwise a plain Exception falls through to the generic error
                        // dialog.
                        throw !string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ?
                            new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError) :
                            new Exception("Error");
                    }
                }
            }
            catch (ExcepcionLocal mge)
            {
                // ExcepcionLocal carries a text meant for the user, so its message is shown as is.
                string titulo = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_lbl_titulo_error);
                ((AndroidApp.Activity)ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mge.Message);
            }
            catch (Exception ex)
            {
                // Any other failure is logged to the console and shown only as the generic error
                // text.
                Console.WriteLine("Error en FragmentLogin -> Login: " + ex.Message);
                string titulo = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_lbl_titulo_error);
                string mensaje = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.ErrorGenerico);
                ((AndroidApp.Activity)ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Returns the current token, requesting one first with the app version when none exists.
        /// Any exception returns null. The awaited result is ignored, and TokenActual is read again
        /// after the request.
        /// </summary>
        public async Task<Token> Token()
        {
            try
            {
                if (NorvaTor.Core.Negocio.AdministradorComun.Instance.TokenActual == null)
                {
                    var version = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0).VersionName;
                    var a = await NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerToken(NorvaTor.Core.Negocio.Enumerados.PlataformaMovil.Android, version);
                    return NorvaTor.Core.Negocio.AdministradorComun.Instance.TokenActual;
                }
                else
                {
                    return NorvaTor.Core.Negocio.AdministradorComun.Instance.TokenActual;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Turns a 32-bit IPv4 value stored low byte first into dotted text. For example,
        /// 0x0100A8C0 gives 192.168.0.1.
        /// </summary>
        public string intToIp(int i)
        {
            // Masking each shifted value with 0xFF keeps every part between 0 and 255, even for
            // negative input; -1 gives 255.255.255.255.
            return ((i & 0xFF) + "." +
            ((i >> 8) & 0xFF) + "." +
            ((i >> 16) & 0xFF) + "." +
            ((i >> 24) & 0xFF));
        }

        /// <summary>
        /// Detaches the named click handlers. The try block covers the case where OnCreateView
        /// never ran and the view fields are still null.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                BtnLoginCorreo.Click -= LoginCorreo;
                BtnLoginNumero.Click -= LoginNumero;
                BtnCorreoRegresar.Click -= RegresarLoginCorreo;
                BtnNumeroRegresar.Click -= RegresarLoginNumero;

                if (recupera_password != null)
                {
                    recupera_password.Click -= recuperarPassword;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Authenticates against the chosen UDN and then finishes the session. Number logins go
        /// through a welcome dialog and a birth-date check before that work runs. Email logins run
        /// it at once. ExcepcionLocal messages are shown verbatim and other errors as the generic
        /// message, and the progress dialog is dismissed through messageHandler afterwards.
        /// </summary>
        protected async Task LogUDN(ClaveClientePorUDNDto udn, string pass)
        {
            FragmentActivity activity = Activity ?? ZalvazoApp.ActividadActual;
            (activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            try
            {
                // The password is empty for number logins, because Login only reads it in email
                // mode.
                var response = await administradorUsuarios.AutenticarEncrypt(udn.ClaveCliente, pass, udn.UDN);

                // A null response with no error message does not throw here, and the code goes on
                // to read UsuarioActual.
                if (response == null && !string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError))
                {
                    throw new ExcepcionLocal(AdministradorUsuarios.UltimoMensajeError);
                }

                // The country and state ids are read here and captured by the date-check handler,
                // so they reflect the user just authenticated.
                int idpais = administradorUsuarios.UsuarioActual.Datos.DomicilioCliente.ClavePais;
                int idzona = administradorUsuarios.UsuarioActual.Datos.DomicilioCliente.ClaveEstado;
                
                var administrador = AdministradorComun.Instance;
                // The price zone is captured before it is updated, so later comparisons can tell
                // whether the zone changed.
                string zonaAnterior = AdministradorComun.Instance.ZonaPreciosActual;
                bool zonaDiferente = false;

                var packageInfo = AndroidApp.Application.Context.PackageManager.GetPackageInfo(AndroidApp.Application.Context.PackageName, 0);
                // packageInfo is not used further in this method.
                string lat = udn.Latitud.ToString();
                string lon = udn.Longitud.ToString();
                // Replacing commas makes the stored value use a dot even where the culture uses a
                // comma as decimal separator. For example, "19,4326" is stored as "19.4326".
                prefs.LatitudDNCliente = lat.Replace(",", ".");
                prefs.LongitudUDNCliente = lon.Replace(",", ".");

                // The state id is stored as the current state in preferences.
                prefs.SetCurrentState(idzona.ToString());
                // Null-conditional reads make a missing part come out as empty text, so the
                // greeting can be "  " with only spaces.
                var datosPersonales = administradorUsuarios?.UsuarioActual?.Datos?.DatosCliente;                
                String nombre = datosPersonales?.Nombre + " " + datosPersonales?.ApellidoPaterno + " " + datosPersonales?.ApellidoMaterno;
                // Records the chosen UDN on the current user before either branch runs.
                administradorUsuarios.UsuarioActual.UdnCliente = udn.UDN;
                // For number logins, nothing below runs until the user accepts the welcome dialog
                // and enters a valid birth date.
                if (!EsLoginCorreo)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    FragmentActivity activityZalvazoApp = Activity ?? ZalvazoApp.ActividadActual;

                    CatalogoActivity catalogoActivity = activityZalvazoApp as CatalogoActivity;

                    // Runs when the birth-date dialog is confirmed. On a valid date it does the
                    // same post-login work as the email branch, plus the country and price-zone
                    // updates. On an invalid date it logs out and sets the preference so the date
                    // check is shown on the next login.
                    EventHandler okEvent2 = async (object sender, EventArgs e) =>
                    {
                        // The day, month and year come from the text fields of the shared dialog
                        // that ZalvazoApp holds.
                        bool cumpleFecha = AdministradorComun.Instance.ChecarFecha(ZalvazoApp.dia.Text, ZalvazoApp.mes.Text, ZalvazoApp.anio.Text);
                        ZalvazoApp.dialogoFecha.Dismiss();

                        // The dialog is dismissed before this test, so both outcomes start with it
                        // closed.
                        if (cumpleFecha)
                        {
                            catalogoActivity.SetProgressVisibility(ViewStates.Visible);

                            //Descargamos datos de ese pais si cambio
                            if (idpais != administrador.PaisActualNumerico)
                            {
                                // A country change updates the current country and then waits for
                                // the document of type MenuLateral formatted with the new country
                                // id.
                                administrador.PaisActual = idpais.ToString();

                                await administrador.GuardarDocumentos<DocumentoMenuLateral>(string.Format(TiposDocumentos.MenuLateral, idpais), 1, true);
                            }
                            // The price-zone update happens only in this number-login path; the
                            // email branch only compares the zones.
                            administrador.ZonaPreciosActual = administradorUsuarios.UsuarioActual.Datos.ZonaPrecios;

                            // consulto la zona de precios... si es diferente actualzo de cero el cache de los catalogos.
                            if (zonaAnterior != administrador.ZonaPreciosActual)
                            {
                                zonaDiferente = true;
                            }

                            // Logged finishes in a continuation after the contacts update, so the
                            // flags it sets may not be set yet when the lines below run.
                            Logged(zonaDiferente);

                            // A change of price zone is announced only when no product-detail
                            // fragment is present.
                            AndroidX.Fragment.App.Fragment fragmentProductDetail = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag("FragmentDetalleProducto");


                            if (zonaAnterior != administradorUsuarios?.UsuarioActual?.Datos?.ZonaPrecios && fragmentProductDetail == null)
                            {
                                MostrarMensajeCambioPrecios();
                            }

                            // Records that the date check passed, so it is not forced on the next
                            // login.
                            var appPreferences = new AppPreferences(ZalvazoApp.ActividadActual);
                            appPreferences.MostrarLoginFecha = false;

                            // The UDN refresh is started but not awaited, while the bag request
                            // below is awaited.
                            _ = (Activity as CatalogoActivity).ObtenerUDNSAsync();

                            // After the bag request, the UDN list is read from the current user,
                            // not from the list Login fetched.
                            await NorvaTor.Core.Negocio.AdministradorBolsa.Instance.ObtenerBolsaUdn();
                            var udns = administradorUsuarios.UsuarioActual.ListaUdns;


                            // Keeps every UDN whose code is neither 0375 nor 0413.
                            var listaFiltrada = new List<ClaveClientePorUDNDto>();
                            foreach (var item in udns)
                            {
                                if (item.UDN != "0375" && item.UDN != "0413")
                                {
                                    listaFiltrada.Add(item);
                                }
                            }

                            // With at least one remaining UDN, the delivery-method dialog takes
                            // over. Otherwise the first UDN is used directly, and a default
                            // configuration is registered if none exists.
                            if (listaFiltrada.Count > 0)
                            {
                                FragmentManager fragmentManager2 = ZalvazoApp.ActividadActual.SupportFragmentManager;
                                FragmentTransaction fragmentTransaction2 = fragmentManager2.BeginTransaction();
                                // mostrarConsultas and executePost are passed at their current
                                // values, which are whatever Logged's continuation has set by this
                                // point.
                                FragmentActualizarMetodoEntrega dialogosLogin = new FragmentActualizarMetodoEntrega(mostrarConsultas, executePost, PostLogin);

                                dialogosLogin.Show(fragmentTransaction2, "dialog");
                            }
                            else
                            {
                                // Looked up by ClaveUnicaCliente, while a new configuration is
                                // stored under ClaveCliente.
                                var configUsuario = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(administradorUsuarios.UsuarioActual.ClaveUnicaCliente);

                                if (configUsuario == null)
                                {
                                    ClienteConfiguracionDto config = new ClienteConfiguracionDto()
                                    {
                                        ClienteId = administradorUsuarios.UsuarioActual.ClaveCliente,
                                        Parametros = new List<ParametrosDto>()
                                        {
                                            new ParametrosDto
                                            {
                                                // TipoEnvioId is "1" when the first UDN is 0375 or
                                                // 0413, and "2" for any other code.
                                                Nombre = "TipoEnvioId",
                                                Valor = udns[0].UDN == "0375" || udns[0].UDN == "0413" ? "1" : "2"
                                            },
                                            new ParametrosDto
                                            {
                                                Nombre = "UnidadDeNegocioId",
                                                Valor = udns[0].UDN
                                            }
                                        }
                                    };
                                    // The label shows the UDN code for other UDNs, or the pickup
                                    // text for those two codes.
                                    catalogoActivity.lblPreferenciaEnvio.Text = udns[0].UDN != "0375" && udns[0].UDN != "0413" ?
                                    udns[0].UDN : Resources.GetString(Resource.String.metodo_recibir_pedidos_recoger);

                                    await AdministradorUsuarios.Instance.RegistrarConfiguracion(config);
                                }

                                var primerUdn = udns[0];

                                // The coordinates are passed with only their digits, so sign, dot
                                // and comma are dropped. For example, -99.1332 becomes "991332".
                                await new LoginUDNs(ZalvazoApp.ActividadActual as CatalogoActivity).LogUDN(primerUdn.UDN,
                                administradorUsuarios.UsuarioActual.ClaveCliente,
                                string.Join("", primerUdn.Latitud.ToString().Where(char.IsDigit)),
                                string.Join("", primerUdn.Longitud.ToString().Where(char.IsDigit)),
                                string.Empty);
                                (Activity as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);
                            }

                            // Clears the local list reference; the user's own list is not changed.
                            udns = null;
                        }
                        else
                        {
                            // The dialog was already dismissed above; the error dialog then
                            // explains the wrong date before logout.
                            ZalvazoApp.dialogoFecha.Dismiss();
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.tit_fecha_incorrecta), ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.mens_fecha_incorrecta));
                            // The session is closed, the user is logged out and the number field
                            // is cleared.
                            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CerrarSesion(false);
                            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LogOut();
                            EditTextNumeroAfiliacion.Text = "";

                            var appPreferences = new AppPreferences(ZalvazoApp.ActividadActual);
                            appPreferences.MostrarLoginFecha = true;
                        }
                    };

                    // Positive button of the welcome dialog: it opens the birth-date dialog with
                    // okEvent2 and CancelarFechaNacimiento as its handlers, and hides the dialog's
                    // login button row.
                    EventHandler<DialogClickEventArgs> ok = async (object sender, DialogClickEventArgs e) =>
                    {
                        try
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).CrearDialogoFechaNacimiento(okEvent2, CancelarFechaNacimiento);
                            LinearLayout linearBotonesLogin = ZalvazoApp.dialogoFecha.FindViewById<LinearLayout>(Resource.Id.linear_botones_login);
                            linearBotonesLogin.Visibility = ViewStates.Gone;
                        }
                        catch (Exception ex)
                        {
                            Console.Write(ex.Message);
                        }
                    };

                    // The welcome dialog uses the error-title string as its title and formats the
                    // greeting with the full name built above.
                    string titulo = activityZalvazoApp.Resources.GetString(Resource.String.txt_lbl_titulo_error);
                    string mensaje = string.Format(activityZalvazoApp.Resources.GetString(Resource.String.bienvenida_mensaje), nombre);
                    string botonIzquierdo = activityZalvazoApp.GetString(Resource.String.action_si);
                    string botonDerecho = activityZalvazoApp.GetString(Resource.String.action_no);
                    // The positive button leads to the date check; the negative one,
                    // CerrarSesionAlRechazar, logs out.
                    catalogoActivity.MostrarDialogoGenerico(titulo, mensaje, ok, CerrarSesionAlRechazar, null, botonIzquierdo, botonDerecho);
                }
                else
                {
                    // Email logins skip the welcome and birth-date dialogs and go straight to the
                    // post-login work.
                    FragmentActivity activityZalvazoApp = Activity ?? ZalvazoApp.ActividadActual;

                    CatalogoActivity catalogoActivity = activityZalvazoApp as CatalogoActivity;

                    // The zone has not been updated in this branch, so zonaDiferente is always
                    // false here.
                    Logged(zonaDiferente);

                    // Unlike the number branch, this reads Activity directly, without falling back
                    // to ZalvazoApp.ActividadActual.
                    AndroidX.Fragment.App.Fragment fragmentProductDetail = Activity.SupportFragmentManager.FindFragmentByTag("FragmentDetalleProducto");

                    if (zonaAnterior != administradorUsuarios.UsuarioActual.Datos.ZonaPrecios && fragmentProductDetail == null)
                    {
                        MostrarMensajeCambioPrecios();
                    }

                    var appPreferences = new AppPreferences(ZalvazoApp.ActividadActual);
                    appPreferences.MostrarLoginFecha = false;

                    // Only this branch refreshes the client data before the UDN refresh.
                    await AdministradorUsuarios.Instance.ConsultarDatosCliente();

                    _ = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ObtenerUDNSAsync();

                    await NorvaTor.Core.Negocio.AdministradorBolsa.Instance.ObtenerBolsaUdn();
                    var udns = administradorUsuarios.UsuarioActual.ListaUdns;


                    // Same filter as in the number branch: every UDN except 0375 and 0413 is kept.
                    var listaFiltrada = new List<ClaveClientePorUDNDto>();
                    foreach (var item in udns)
                    {
                        if (item.UDN != "0375" && item.UDN != "0413")
                        {
                            listaFiltrada.Add(item);
                        }
                    }

                    if (listaFiltrada.Count > 0)
                    {
                        FragmentManager fragmentManager2 = ZalvazoApp.ActividadActual.SupportFragmentManager;
                        FragmentTransaction fragmentTransaction2 = fragmentManager2.BeginTransaction();
                        // The same delivery-method dialog as the number branch, with the same
                        // flags and PostLogin.
                        FragmentActualizarMetodoEntrega dialogosLogin = new FragmentActualizarMetodoEntrega(mostrarConsultas, executePost, PostLogin);

                        dialogosLogin.Show(fragmentTransaction2, "dialog");
                    }
                    else
                    {
                        //Verificamos que existe la configuracion en el usuario

                        var configUsuario = await AdministradorUsuarios.Instance.ConsultarConfiguracionPorCliente(administradorUsuarios.UsuarioActual.ClaveUnicaCliente);

                        // A default configuration is registered only when none exists, with the
                        // same values as in the number branch.
                        if (configUsuario == null)
                        {
                            ClienteConfiguracionDto config = new ClienteConfiguracionDto()
                            {
                                ClienteId = administradorUsuarios.UsuarioActual.ClaveCliente,
                                Parametros = new List<ParametrosDto>()
                                {
                                    new ParametrosDto
                                    {
                                        Nombre = "TipoEnvioId",
                                        Valor = udns[0].UDN == "0375" || udns[0].UDN == "0413" ? "1" : "2"
                                    },
                                    new ParametrosDto
                                    {
                                        Nombre = "UnidadDeNegocioId",
                                        Valor = udns[0].UDN
                                    }
                                }
                            };

                            catalogoActivity.lblPreferenciaEnvio.Text = udns[0].UDN != "0375" && udns[0].UDN != "0413" ?
                            udns[0].UDN : Resources.GetString(Resource.String.metodo_recibir_pedidos_recoger);

                            await AdministradorUsuarios.Instance.RegistrarConfiguracion(config);
                        }


                        // The first UDN of the user's list is used for the follow-up UDN login.
                        var primerUdn = udns[0];

                        // As in the number branch, only the digits of the coordinates are passed.
                        await new LoginUDNs(ZalvazoApp.ActividadActual as CatalogoActivity).LogUDN(primerUdn.UDN,
                            administradorUsuarios.UsuarioActual.ClaveCliente,
                            string.Join("", primerUdn.Latitud.ToString().Where(char.IsDigit)),
                            string.Join("", primerUdn.Longitud.ToString().Where(char.IsDigit)),
                            string.Empty);
                        (Activity as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);
                    }

                    // Clears the local references; the activity itself is unaffected.
                    catalogoActivity = null;
                    udns = null;
                }
            }
            catch (ExcepcionLocal mge)
            {
                // Covers the throw after a failed authentication that came with a message.
                string titulo = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_lbl_titulo_error);
                ((AndroidApp.Activity)ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mge.Message);
            }
            catch (Exception ex)
            {
                // Other failures, including any thrown from the first part of the number branch,
                // end here.
                Console.WriteLine("Error en FragmentLogin -> LogUDN: " + ex.Message);
                string titulo = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_lbl_titulo_error);
                string mensaje = ((AndroidApp.Activity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.ErrorGenerico);
                ((AndroidApp.Activity)ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            // Runs after the finally block on both success and handled error, queuing dismissal of
            // the progress dialog.
            messageHandler.Post(CerrarDialogoProgreso);
        }

        /// <summary>
        /// Tells the user about a price-zone change with an untitled dialog on the current
        /// activity. Failures only go to the console.
        /// </summary>
        public void MostrarMensajeCambioPrecios()
        {
            try
            {
                string titulo = "";
                string mensaje = Resources.GetString(Resource.String.mens_cambioZonaPrecios);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// After the contacts list update finishes, and only if the user is authenticated, it hides
        /// the progress indicator and refreshes the drawer on the UI thread. It then decides
        /// between running PostLogin and showing the queries, and records that choice in
        /// executePost or mostrarConsultas.
        /// </summary>
        public void Logged(bool zonaDiferente)
        {
            // The continuation runs whether or not the update succeeded, and is queued to the UI
            // thread before touching any views.
            ZalvazoApp.ActualizarListaContactos().ContinueWith(x =>
            {
                NorvaTor.Core.Datos.Usuario usuario = administradorUsuarios.UsuarioActual;
                // With no authenticated user nothing is done, and neither flag changes.
                if (administradorUsuarios.Autenticado)
                {
                    ((AndroidApp.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                        // The drawer list is rebuilt only when the host is a BaseDrawerActivity.
                        if (Activity is BaseDrawerActivity)
                        {
                            (Activity as BaseDrawerActivity).InitDrawerListView();
                        }

                        // With PostLogin subscribers, a changed price zone first empties the wish
                        // list.
                        if (PostLogin != null)
                        {
                            if (zonaDiferente)
                            {
                                AdministradorListaDeseos.Instance.ProductosListaDeseos = new List<ItemListaDeseos>();
                            }

                            // In detail mode with an unchanged zone, the top back-stack entry is
                            // popped synchronously and PostLogin is flagged. With a changed zone,
                            // the queries are shown instead.
                            if (detallle)
                            {
                                if (!zonaDiferente)
                                {
                                    FragmentManager.PopBackStackImmediate();
                                    executePost = true;
                                }
                                else
                                {
                                    mostrarConsultas = true;
                                }
                            }
                            else
                            {
                                // Outside detail mode, PostLogin is always flagged.
                                executePost = true;
                            }
                        }
                        else
                        {
                            // With no PostLogin subscribers, the queries view is flagged instead.
                            mostrarConsultas = true;
                        }
                    });
                }
                return;
            });
        }

        /// <summary>
        /// Sets the main-menu title and clears the subtitle, unless the fragment came from the
        /// tablet detail view or is in TabletConfig mode.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!fromDetailTablet)
            {
                if (Type != LoginType.TabletConfig)
                {
                    if (Activity is BaseDrawerActivity)
                    {
                        var prefs = new AppPreferences(Activity);
                        string title = Resources.GetString(Resource.String.action_menu_principal);
                        (Activity as BaseDrawerActivity).SetActionBarTitle(title);
                        (Activity as BaseDrawerActivity).toolbar.Subtitle = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the password-recovery URL, read from the configured parameters, in the activity's
        /// web view.
        /// </summary>
        private void recuperarPassword(Object sender, EventArgs e)
        {
            var act = Activity as CatalogoActivity;
            string url = NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("UrlRecuperacionContraseña");
            act.MostrarWeb(url, Resources.GetText(Resource.String.lnk_recupera_Password), false, false);
        }

        /// <summary>
        /// Opens the sign-up page; the link is hidden in OnCreateView, so this runs only if
        /// something makes it visible.
        /// </summary>
        private void Registrarse(object sender, EventArgs e)
        {
            var act = Activity as CatalogoActivity;
            // Country id 1 selects the URLRegistroMX parameter; any other id selects
            // URLRegistroUSA.
            bool isMexico = AdministradorComun.Instance.PaisActualNumerico == 1;
            // "{0}" is passed as the format argument, so a {0} placeholder in the stored URL comes
            // out as {0} unchanged.
            string url = string.Format(NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros(
                isMexico ? "URLRegistroMX" : "URLRegistroUSA"), "{0}");
            act?.MostrarWeb(url, Resources.GetText(Resource.String.FragmentLogin_lblRegistrate), false, false);
        }

        /// <summary>
        /// Cancel handler of the birth-date dialog: it clears the number field, closes the session
        /// and logs out, and only then dismisses the dialog.
        /// </summary>
        private async void CancelarFechaNacimiento(object sen, EventArgs even)
        {
            EditTextNumeroAfiliacion.Text = "";
            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CerrarSesion(false);
            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LogOut();
            ZalvazoApp.dialogoFecha.Dismiss();
        }

        /// <summary>
        /// Negative button of the welcome dialog: it closes the session, logs out and clears the
        /// number field.
        /// </summary>
        private async void CerrarSesionAlRechazar(object sender, DialogClickEventArgs e)
        {
            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CerrarSesion(false);
            await ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LogOut();
            EditTextNumeroAfiliacion.Text = "";
        }

        /// <summary>
        /// Posted through messageHandler at the end of LogUDN.
        /// </summary>
        private  void CerrarDialogoProgreso()
        {
            dialog.Dismiss();
        }
    }
}
