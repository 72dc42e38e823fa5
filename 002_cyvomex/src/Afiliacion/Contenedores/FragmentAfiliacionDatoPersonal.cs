/*
 * Collects a person's name, surnames, email, password with confirmation, and date of birth for an
 * affiliation form. OnCreateView inflates the layout, looks up the inputs and fills the year and
 * month spinners. The three spinner handlers keep the chosen day, month and year in the Dia, Mes
 * and Año properties. The day spinner has no list until a month is selected; each month selection
 * rebuilds it from the number of days in that month of the current Año.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.And.ViewModels;
using System.Linq;
using System;
using System.Collections.Generic;
using NorvaTor.Core.And.Entities;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Afiliacion.Contenedores
{
    public class FragmentAfiliacionDatoPersonal : Fragment
    {
        public EditText EdtAfiliacionNombre;
        public EditText EdtAfiliacionPrimerApellido;
        public EditText EdtAfiliacionSegundoApellido;
        public EditText EdtAfiliacionEmail;
        public EditText EdtAfiliacionPassword;
        public EditText EdtAfiliacionConfirmarPassword;
        public Spinner SpnAfiliacionDia;
        public Spinner SpnAfiliacionMes;
        public Spinner SpnAfiliacionAnio;

        private TextView txtDia;
        private TextView txtMes;
        private TextView txtAnio;

        public const string TAG = "FragmentAfiliacionDatoPersonal";
        public View Vista;
        /// <summary>
        /// The selected birth date parts. Mes runs from 1 to 12, and Dia stays 0 until a day item
        /// is selected.
        /// </summary>
        public int Dia { get; set; }
        public int Mes { get; set; }
        public int Año { get; set; }
        public List<int> Años { get; set; }
        public List<string> Meses { get; set; }
        public List<int> Dias { get; set; }
        public FragmentAfiliacionDatoPersonal()
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // These removals match the subscriptions in OnCreateView, which run again each time
            // the view is created.
            SpnAfiliacionAnio.ItemSelected -= SpnAfiliacionAnio_ItemSelected;
            SpnAfiliacionMes.ItemSelected -= SpnAfiliacionMes_ItemSelected;
            SpnAfiliacionDia.ItemSelected -= SpnAfiliacionDia_ItemSelected;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Vista = inflater.Inflate(Resource.Layout.fragmentAfiliacionDatoPersonal, null);

            EdtAfiliacionNombre                 = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionNombre);
            EdtAfiliacionPrimerApellido         = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionPrimerApellido);
            EdtAfiliacionSegundoApellido        = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionSegundoApellido);
            EdtAfiliacionEmail                  = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionMail);
            EdtAfiliacionPassword               = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionPassword);
            EdtAfiliacionConfirmarPassword      = Vista.FindViewById<EditText>(Resource.Id.edtAfiliacionConformarPassword);
            SpnAfiliacionDia                    = Vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionDia);
            SpnAfiliacionMes                    = Vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionMes);
            SpnAfiliacionAnio                   = Vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionAnio);

            txtDia                              = Vista.FindViewById<TextView>(Resource.Id.txtDAy);
            txtMes                              = Vista.FindViewById<TextView>(Resource.Id.txtMonth);
            txtAnio                             = Vista.FindViewById<TextView>(Resource.Id.txtYear);

            // Both labels are given the same LayoutParams instance as the year label, so all three
            // share one size setting, and a later change to that object affects all of them.
            ViewGroup.LayoutParams LY = txtAnio.LayoutParameters;
            txtDia.LayoutParameters = LY;
            txtMes.LayoutParameters = LY;
            
            Años = GetAñosList();

            Meses = Resources.GetStringArray(Resource.Array.arrayMeses).ToList();
            Dias = new List<int>();

            // Años is sorted in descending order, so its first entry is the most recent allowed
            // year. This gives DaysInMonth a valid year even if the month selection event fires
            // before the year one.
            Año = Años.First();

            SpnAfiliacionAnio.ItemSelected += SpnAfiliacionAnio_ItemSelected;
            SpnAfiliacionMes.ItemSelected += SpnAfiliacionMes_ItemSelected;
            SpnAfiliacionDia.ItemSelected += SpnAfiliacionDia_ItemSelected;

            var adaptadorAnio = new ArrayAdapter<int>(Activity, Resource.Layout.support_simple_spinner_dropdown_item, Años);
            adaptadorAnio.SetDropDownViewResource(Resource.Layout.SpinnerCenter);
            SpnAfiliacionAnio.Adapter = adaptadorAnio;
            SpnAfiliacionAnio.TextAlignment = TextAlignment.Center;

            var adaptadorMes = new ArrayAdapter<string>(Activity, Resource.Layout.support_simple_spinner_dropdown_item, Meses);
            adaptadorMes.SetDropDownViewResource(Resource.Layout.SpinnerCenter);
            SpnAfiliacionMes.Adapter = adaptadorMes;
            SpnAfiliacionMes.TextAlignment = TextAlignment.Center;

            return Vista;
        }

        private void SpnAfiliacionDia_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
           Dia = Convert.ToInt32(SpnAfiliacionDia.GetItemAtPosition(e.Position));
        }

        private void SpnAfiliacionMes_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner position is 0-based, and DaysInMonth needs a month from 1 to 12, so
            // position 0 becomes month 1.
            Mes = e.Position + 1;
            // For example, if Mes is 2 and Año is a leap year, the list is 1 through 29. Otherwise
            // it is 1 through 28.
            Dias = Enumerable.Range(1, DateTime.DaysInMonth(Año, Mes)).ToList();

            var adaptador = new ArrayAdapter<int>(Activity, Resource.Layout.support_simple_spinner_dropdown_item, Dias);
            adaptador.SetDropDownViewResource(Resource.Layout.SpinnerCenter);
            // The index is looked up before the adapter is replaced. If the new list still holds
            // the previous Dia, the same day stays selected after the list is rebuilt.
            int SeleccionDia = Dias.IndexOf(Dia);
            SpnAfiliacionDia.Adapter = adaptador;
            SpnAfiliacionDia.TextAlignment = TextAlignment.Center;
            SpnAfiliacionDia.SetSelection(SeleccionDia);
        }

        private void SpnAfiliacionAnio_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A new year only updates Año. The day list is rebuilt from it at the next month
            // selection.
            Año = Convert.ToInt32(SpnAfiliacionAnio.GetItemAtPosition(e.Position));
        }

        private List<int> GetAñosList()
        {
            // Allowed ages run from 18 to 75 years, counted by calendar year only. If the current
            // year is Y, the list runs from Y-18 down to Y-75, which is 58 entries, newest first.
            int ini = DateTime.Now.Year - 75;
            int fin = DateTime.Now.Year - 18;

            return Enumerable.Range(ini, fin - ini + 1).ToList().OrderByDescending(x => x).ToList();
        }
    }
}
