/*
 * Shows a language picker screen. OnCreate sets an analytics screen name. OnCreateView loads
 * locale codes from a resource array, turns each into a display label, and builds a number picker
 * whose index points into both arrays. Moving the picker stores the matching locale code; OK
 * reduces it to "es" or "en", applies it to the app and shared state, refreshes the drawer,
 * reloads data and pops the back stack, while Cancel only pops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Java.Util;
using NorvaTor.Core.Negocio;
using Android.Gms.Analytics.HitBuilders;
using Android;
using System.Globalization;
using Android.Content.PM;
using Com.Android.DeskClock.Timer;

namespace CyvoMex
{
    public class FragmentConfigurarIdioma : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Filled by GetLanguaes; the key is the capitalized native culture name and the value is
        /// the hyphen-joined locale code.
        /// </summary>
        private Dictionary<string, string> localeByName = new Dictionary<string, string>();
        public const string TAG = "FragmentConfigurarIdioma";
        Android.Views.View rootView;
        /// <summary>
        /// Locales and Languages run in parallel: picker value i shows Languages[i] and selects
        /// Locales[i].
        /// </summary>
        string[] Locales;
        string[] Languages;
        /// <summary>
        /// Starts as the shared current language and is replaced by a raw locale code each time the
        /// picker moves; OK only checks whether it contains "es".
        /// </summary>
        string CurrentLocale;
        ExtendedNumberPicker picker_language;
        TextView LabelLanguage;
        AppPreferences preferences;
        Button ButtnOk;
        Button ButtonCancel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var tracker = (Application.Context as ZalvazoApp).AppTracker;
            string screenName = "configuracion:idioma";

            //** Tracker
            tracker.SetScreenName(screenName);
            new AppViewBuilder();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            rootView = inflater.Inflate(Resource.Layout.layout_configuracion_idioma, null);
            ButtnOk = rootView.FindViewById<Button>(Resource.Id.buttonAceptarIdioma);
            ButtonCancel = rootView.FindViewById<Button>(Resource.Id.buttonCancelarIdioma);
            LabelLanguage = rootView.FindViewById<TextView>(Resource.Id.labelLanguage);
            preferences = new AppPreferences(Activity);
            // Locales must be loaded before GetLanguaes, which iterates it, and Languages must be
            // set before InitPickers, which sizes the picker from it.
            Locales = Resources.GetTextArray(Resource.Array.languages_array);
            Languages = GetLanguaes();
            CurrentLocale = NorvaTor.Core.Negocio.AdministradorComun.Instance.CurrentLanguage;
            InitPickers();


            ButtnOk.Click += async (sender, e) => {

                // Any code that contains "es" in any case, such as "es-MX", becomes "es"; every
                // other code, such as "en-US", becomes "en".
                if (CurrentLocale.ToLower().Contains("es"))
                {
                    AdministradorComun.Instance.CurrentLanguage = "es";
                }
                else
                {
                    AdministradorComun.Instance.CurrentLanguage = "en";
                }

                (Activity as CatalogoActivity).progressdialog = null;
                (Application.Context as ZalvazoApp).ChangeLang(AdministradorComun.Instance.CurrentLanguage);

                (Activity as BaseDrawerActivity).guardaridioma();
                (Activity as BaseDrawerActivity).InitDrawerListView();
                (ZalvazoApp.ActividadActual as CatalogoActivity).ObtenerUDNSAsync();
                (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.PopBackStack();
            };

            ButtonCancel.Click += (sender, e) => {
                (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.PopBackStack();
            };

            return rootView;
        }

        protected string[] GetLanguaes()
        {
            List<string> result = new List<string>();

            foreach (var locale in Locales)
            {

                // Accepts both forms, so "es_MX" splits to ["es","MX"] and becomes "es-MX". Every
                // entry needs a region part, because index 1 is read unconditionally.
                var tmpLocale = locale.Contains("-") ? locale.Split('-') : locale.Split('_');
                var nameLocale = tmpLocale[0] +  "-" + tmpLocale[1];

                // NativeName is the culture's name written in its own language; only its first
                // letter is then capitalized.
                var tmpLanguage = CultureInfo.GetCultureInfo(nameLocale).NativeName;
                tmpLanguage = UppercaseFirst(tmpLanguage);
                localeByName[tmpLanguage] = nameLocale;

                // Labels collapse to two choices. Only the exact native name "Español (México)"
                // counts as Spanish, and every other locale is labeled English, written in Spanish
                // or English depending on the current language.
                if (AdministradorComun.Instance.CurrentLanguage.ToLower().Contains("es"))
                {
                    if (tmpLanguage.Equals("Español (México)"))
                    {
                        tmpLanguage = "Español";
                    }
                    else
                    {
                        tmpLanguage = "Inglés";
                    }
                }
                else
                {

					if (tmpLanguage.Equals("Español (México)")) 
					{
						tmpLanguage = "Spanish";
					}
					else 
					{
						tmpLanguage = "English";
					}
                }

                result.Add(tmpLanguage);
                  
            }

            return result.ToArray();
        }

        /// <summary>
        /// Capitalizes only the first character, so null or empty input yields an empty string.
        /// </summary>
        public string UppercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.
            return char.ToUpper(s[0]) + s.Substring(1);
        }


        public override void OnResume()
        {
            base.OnResume();
            // Rebuilds preferences for whichever activity hosts the fragment on resume.
            preferences = new AppPreferences(Activity);
        
            var actividadPadre = Activity as CatalogoActivity;

            if (actividadPadre != null)
            {
                actividadPadre.SetActionBarTitle(Resource.String.idioma);
            }
                

        }

        protected void InitPickers()
        {

            LinearLayout layoutPicker = rootView.FindViewById<LinearLayout>(Resource.Id.layout_picker);

            picker_language = new ExtendedNumberPicker(Activity);

            LinearLayout.LayoutParams layoutPicker_language = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            picker_language.LayoutParameters = layoutPicker_language;
            // With values 0 to Length-1, each picker value indexes both Languages and Locales
            // directly.
            picker_language.MaxValue = Languages.Length - 1;
            picker_language.MinValue = 0;
            picker_language.SetDisplayedValues(Languages);

            if (NorvaTor.Core.Negocio.AdministradorComun.Instance.CurrentLanguage != null)
            {

                var idiomas = NorvaTor.Core.Negocio.AdministradorComun.Instance.ListaDeIdiomas;

                // The continuation may run off the UI thread, so the computed position is applied
                // through RunOnUiThread. Array.IndexOf gives the index of the current language
                // code among the list's ids, and that index is used as the picker position.
                idiomas.ContinueWith((x) =>
                {

                    var idiomasObject = x.Result.Idiomas;

                    var pos = Array.IndexOf(idiomasObject.Select(y => y.IdIdioma.ToString()).ToArray(), NorvaTor.Core.Negocio.AdministradorComun.Instance.CodigoLenguajeActual);

                    (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                    {
                        picker_language.Value = pos;
                    });
                });


            }


            picker_language.ValueChanged += (sender, e) =>
            {
                
                // e.NewVal is the picker index, used directly as an index into the locale array.
                CurrentLocale = Locales[e.NewVal];
            };

            // Blocks focus to the picker's child views, such as its inner text field.
            picker_language.DescendantFocusability = DescendantFocusability.BlockDescendants;

            layoutPicker.AddView(picker_language);

        }


    }
}
