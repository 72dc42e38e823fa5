/*
 * Shows one contact's screen with two buttons, each replacing the catalog activity's container
 * content with a listing for that same contact. The contact travels as JSON in the fragment
 * arguments, so OnCreate can restore it when Android recreates the fragment through the
 * parameterless constructor. OnCreate also reports a screen name to the analytics tracker.
 * OnCreateView inflates the layout and wires the click handlers, which clear the back stack before
 * pushing the new fragment.
 */
using System;
using Android.Gms.Analytics;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CyvoMex.Promociones.Contenedor;

using Android.OS;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    public class FragmentOperacionesClientes : Fragment
    {
        private View rootView;
        public const String TAG = "FragmentOperacionesClientes";
        /// <summary>
        /// Set by the contact constructor, or rebuilt in OnCreate from the "contacto" argument when
        /// still null.
        /// </summary>
        public ContactoDto _contacto;

        public Button btnOperaciones;
        public Button btnRegistroVentas;
        private AdministradorContactos administradorContactos;

        private bool isInAfterTextChanged = false;

        /// <summary>
        /// Used by Android when recreating the fragment; the contact then comes only from
        /// Arguments.
        /// </summary>
        public FragmentOperacionesClientes () {
        }

        public FragmentOperacionesClientes (ContactoDto contacto) {
            _contacto = contacto;
            Bundle args = new Bundle();
            // Bundle stores strings rather than arbitrary objects, so the contact is serialized
            // here and deserialized in OnCreate.
            args.PutString("contacto", Newtonsoft.Json.JsonConvert.SerializeObject(contacto));
            Arguments = args;
        }

        public override void OnCreate (Bundle savedState)
        {
            base.OnCreate(savedState);
            // Deserializing is skipped when the constructor already set the contact. If there is
            // no argument, _contacto stays null and is passed on as null.
            if (_contacto == null && Arguments != null && Arguments.GetString("contacto") != null)
                _contacto = Newtonsoft.Json.JsonConvert.DeserializeObject<ContactoDto>(Arguments.GetString("contacto"));

            HasOptionsMenu = true;
            // The cast throws if the application context is not a ZalvazoApp.
            Tracker tracker = ((ZalvazoApp)ZalvazoApp.Context).AppTracker;
            string nombrePantalla = "contactos:detalle_contacto";
            tracker.SetScreenName(nombrePantalla);
            // Aquí establecemos el administrador de contactos...
            administradorContactos = AdministradorContactos.Instance;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            rootView = inflater.Inflate(Resource.Layout.FragmentOperacionesClientes, null);

            btnOperaciones = rootView.FindViewById<Button>(Resource.Id.btnOperaciones);
            btnRegistroVentas = rootView.FindViewById<Button>(Resource.Id.btnRegistroVentas);


            btnOperaciones.Click += BtnOperaciones_Click;
            btnRegistroVentas.Click += BtnRegistroVentas_Click;

            return rootView;
        }

        private void BtnRegistroVentas_Click(object sender, EventArgs e)
        {
            // The cast throws if the current activity is not a CatalogoActivity.
            var menuAct = (CatalogoActivity)ZalvazoApp.ActividadActual;
            menuAct.ClearBackStack();

            var ft = ((CatalogoActivity)ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
            ft.SetCustomAnimations(Resource.Animation.left_in, Resource.Animation.left_out, Resource.Animation.right_in, Resource.Animation.right_out);
            // Recording the transaction lets Back undo the replace, animated with right_in and
            // right_out as the pop animations.
            ft.AddToBackStack(null);
            var fragmentProducto = new FragmentListadoVentas(_contacto);
            ft.Replace(Resource.Id.container, fragmentProducto, ConfirmacionTarjetaFragment.TAG);
            ft.Commit();
        }

        /// <summary>
        /// Same steps as BtnRegistroVentas_Click, differing only in the fragment it opens.
        /// </summary>
        private void BtnOperaciones_Click(object sender, EventArgs e)
        {
            var menuAct = (CatalogoActivity)ZalvazoApp.ActividadActual;
            menuAct.ClearBackStack();

            var ft = ((CatalogoActivity)ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
            ft.SetCustomAnimations(Resource.Animation.left_in, Resource.Animation.left_out, Resource.Animation.right_in, Resource.Animation.right_out);
            ft.AddToBackStack(null);
            var fragmentProducto = new FragmentListadoProductosAEntregar(_contacto);
            ft.Replace(Resource.Id.container, fragmentProducto, ConfirmacionTarjetaFragment.TAG);
            ft.Commit();
        }

        /// <summary>
        /// Adds no menu items of its own.
        /// </summary>
        public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
        {
        }
    }
}
