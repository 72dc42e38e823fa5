/*
 * Shows the information and settings screen: app version, current language and country, and links
 * to terms, privacy and help pages, plus a button that opens the voice-comment dialog. Views and
 * handlers are wired once when the view is created, while the language and country labels are
 * refreshed on each resume. Help links pick their URL from server parameters by login state and
 * user type, and a parameter decides whether they open in an external browser or the activity's
 * web view. Language changes replace the main container with a language fragment unless the
 * current country is Mexico.
 */
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using System;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Modelos.Respuestas;
using NorvaTor.Core.Ayudantes;
using Google.Android.Material.Snackbar;
using System.Globalization;

namespace CyvoMex
{
    /// <summary>
    /// Fragment hosted by CatalogoActivity; most handlers cast the host to it to show dialogs and
    /// web pages.
    /// </summary>
    public class FragmentConfiguracion : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentConfiguracion";
        /// <summary>
        /// Same value as the request code the voice dialog uses when it asks for microphone and
        /// storage permission.
        /// </summary>
        const int RequestLocationId = 0;

        ImageView btnLocation;
        ImageView btnAyuda;
        ImageView btn_idioma;

        Android.Widget.TextView condiciones;
        Android.Widget.TextView privacidad;
        Android.Widget.TextView ayuda;
        Android.Widget.TextView ubicacion, idioma, txtversion;
        LayoutInflater _inflater;

        Handler _handler = new Handler();

        public bool Syncing;

        /// <summary>
        /// Voice-comment trigger, also used as the Snackbar anchor by the dialog and by the
        /// permission result handler.
        /// </summary>
        Com.Airbnb.Lottie.LottieAnimationView btnVoz;
        
        public FragmentConfiguracion()
        {
        }

        /// <summary>
        /// Inflates the info layout and connects each tappable image and text to its tint-on-touch
        /// effect and its click action.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.fragment_info, null);
            _inflater = inflater;
            ubicacion = view.FindViewById<TextView>(Resource.Id.txt_block_title);
            idioma = view.FindViewById<TextView>(Resource.Id.txt_block);
            txtversion = view.FindViewById<TextView>(Resource.Id.txtversion);
			string version = ZalvazoApp.version;
			txtversion.Text = "v" + version;
            btnLocation = view.FindViewById<ImageView>(Resource.Id.imgb_location);
            btnAyuda = view.FindViewById<ImageView>(Resource.Id.btnayuda);
            btnAyuda.Touch += ViewsUtils.ImageViewTint;
            btnAyuda.Click += Ayuda;

            btn_idioma = view.FindViewById<ImageView>(Resource.Id.imgb_block);
            btn_idioma.Touch += ViewsUtils.ImageViewTint;
            btn_idioma.Click += ChangeLanguage;

            condiciones = view.FindViewById<TextView>(Resource.Id.txttermino);
            condiciones.Touch += ViewsUtils.TextViewTint;
            condiciones.Click += Condiciones;

            privacidad = view.FindViewById<TextView>(Resource.Id.txtprivacidad);
            privacidad.Touch += ViewsUtils.TextViewTint;
            privacidad.Click += Privacidad;

            ayuda = view.FindViewById<TextView>(Resource.Id.txtayuda);
            ayuda.Touch += ViewsUtils.TextViewTint;
            ayuda.Click += Ayuda;
            // Below API level 21 the voice container is hidden and btnVoz is never assigned;
            // otherwise the same id is used as the voice animation button.
            if ((int)Android.OS.Build.VERSION.SdkInt < 21)
            {
				Android.Widget.LinearLayout namespaceV = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.btnvoz);
                namespaceV.Visibility = ViewStates.Gone;
            }
            else
            {
				//Empezamos llamar al audio
				btnVoz = view.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.btnvoz);
				btnVoz.Click += MostrarDialogoVoz;
            }


            return view;
        }

        /// <summary>
        /// Refreshes labels each time the screen returns, so a language or country change made
        /// elsewhere shows up here.
        /// </summary>
        public override void OnResume() {
            base.OnResume();
            // The title is set only when the host is exactly CatalogoActivity; Activity is null
            // while detached, hence the fallback to the app's current activity.
            if ((Activity ?? ZalvazoApp.ActividadActual).GetType() == typeof(CatalogoActivity)) {
                ((Activity ?? ZalvazoApp.ActividadActual) as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.BtnInfo));
            }

            // NativeName is the language's own name, capitalized for display, e.g. "español"
            // becomes "Español".
            idioma.Text = UppercaseFirst(ViewsUtils.CultureInfo.NativeName);

            ubicacion.Text = AdministradorComun.Instance.PaisActual;
        }

        public override void OnPause() {
            base.OnPause();
        }

        /// <summary>
        /// Uppercases only the first character and keeps the rest unchanged; null or empty input
        /// yields an empty string.
        /// </summary>
        public string UppercaseFirst(string s) {
            // Check for empty string.
            if (string.IsNullOrEmpty(s)) {
                return string.Empty;
            }
            // Return char and concat substring.
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Outside Mexico opens the language fragment in the main container on the back stack so
        /// Back returns here; for Mexico shows an alert instead.
        /// </summary>
        void ChangeLanguage(object sender, EventArgs e) {
            if (AdministradorComun.Instance.PaisActualNumerico != (int) PaisesPorcentajes.Mexico)
            {
                if ((Activity ?? ZalvazoApp.ActividadActual) is CatalogoActivity)
                {
                    var trans = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                    FragmentConfigurarIdioma fragmentConfigurar = new FragmentConfigurarIdioma();
                    trans.AddToBackStack(null);
                    trans.Replace(Resource.Id.frame_container, fragmentConfigurar, "FragmentConfigurarIdioma");
                    trans.Commit();
                }
            }
            else
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar
                    ((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.AlertaCambiarIdioma),
                    (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.TextoAlertaCambiarIdioma),
                    null);

            }
        }

        /// <summary>
        /// Opens the terms-and-conditions URL from server parameters in the host's web view.
        /// </summary>
        void Condiciones(object sender, EventArgs e)
        {
            var a = Activity as CatalogoActivity;
            string texto = AdministradorComun.Instance.ObtenerValorDeParametros("URLTerminosCondicionesNorvaTor");

            a.MostrarWeb(texto, Resources.GetText(Resource.String.Btn_Condiciones));
        }

        /// <summary>
        /// Opens the privacy-notice URL from server parameters in the host's web view.
        /// </summary>
        void Privacidad(object sender, EventArgs e)
        {
            var a = Activity as CatalogoActivity;
            string texto = AdministradorComun.Instance.ObtenerValorDeParametros("URLAvisoPrivacidad");

            a.MostrarWeb(texto, Resources.GetText(Resource.String.Btn_Privacidad));
        }

        /// <summary>
        /// Chooses the help URL: public page when logged out, one page for regular users and
        /// another for users flagged EsEstrella.
        /// </summary>
        void Ayuda(object sender, EventArgs e)
        {
            var a = Activity as CatalogoActivity;
            AdministradorUsuarios administradorUsuarios = AdministradorUsuarios.Instance;
            // The server parameter must parse as a boolean; true sends the link to an external
            // browser, false to the in-app web view.
            bool paginaWeb = bool.Parse(AdministradorComun.Instance.ObtenerValorDeParametros("AbrirUrlEnNavegador"));

            if (!administradorUsuarios.Autenticado)
            {
                string texto = AdministradorComun.Instance.ObtenerValorDeParametros("URLAyudaPublico");

                if (paginaWeb)
                {
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(texto));
                    ZalvazoApp.ActividadActual.StartActivity(intent);
                }
                else
                {
                    a.MostrarWeb(texto, Resources.GetText(Resource.String.BtnAyuda));
                }
            }
            else
            {
                if (!AdministradorUsuarios.Instance.EsEstrella)
                {
                    string texto = AdministradorComun.Instance.ObtenerValorDeParametros("URLAyudaConsumidorFinal");

                    if (paginaWeb)
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(texto));
                        ZalvazoApp.ActividadActual.StartActivity(intent);
                    }
                    else
                    {
                        a.MostrarWeb(texto, Resources.GetText(Resource.String.BtnAyuda));
                    }
                }
                else
                {
                    string texto = AdministradorComun.Instance.ObtenerValorDeParametros("URLAyudaEstrellas");

                    if (paginaWeb)
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(texto));
                        ZalvazoApp.ActividadActual.StartActivity(intent);
                    }
                    else
                    {
                        a.MostrarWeb(texto, Resources.GetText(Resource.String.BtnAyuda));
                    }
                }
            }
        }

        /// <summary>
        /// Only logged-in users can record a comment; others get an alert asking them to sign in.
        /// </summary>
        public void MostrarDialogoVoz(object sender, EventArgs ev)
        {
			if (AdministradorUsuarios.Instance.Autenticado)
			{
				// Help mode is on, so the dialog's delete-and-dismiss button is hidden; btnVoz
				// anchors its permission Snackbar.
				DialogoMensajeVoz dialogoVoz = new DialogoMensajeVoz(Activity, btnVoz, true, _inflater) ;
				// The returned task finishes once the dialog is built; the rest runs later in the
				// dialog's handlers.
				dialogoVoz.MostrarMensajeVoz();
			}
			else
			{
              	(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar
                      (Activity.GetString(Resource.String.Atencion), //"Atencion"
                       Activity.GetString(Resource.String.Mensaje_Acceso_Pedido), null);
			}
        }

        /// <summary>
        /// Confirms the outcome of the permission request by checking the granted state again
        /// rather than reading grantResults.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions,
                                                          [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == RequestLocationId)
            {
                if (Activity.CheckSelfPermission(Android.Manifest.Permission.RecordAudio) == Android.Content.PM.Permission.Granted &&
                    Activity.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted &&
                    Activity.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted)
                {
                    var snackbar = Snackbar.Make(btnVoz, "Permiso para usar el micrófono aceptado", Snackbar.LengthShort);
                    snackbar.Show();
                }
                else
                {
                    var snackbar = Snackbar.Make(btnVoz, "Permiso negado", Snackbar.LengthShort);
                    snackbar.Show();
                }
            }
        }
    }
}
