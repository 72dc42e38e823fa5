/*
 * Dialog shown once a return has been registered: it inflates its layout, picks the confirmation
 * text by the current country code, and wires a close link that hides the progress indicator,
 * clears the activity's back stack and shows the banners. The progress indicator is turned on
 * while the view is built and off again before it is returned. On resume the action bar title is
 * set to the return-product title.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core.Negocio;
using Plugin.CurrentActivity;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace CyvoMex
{
    public class LayoutDialogoFinalDevolucion : DialogFragment
    {
        public const string TAG = "LayoutDialogoFinalDevolucion";
        TextView tvCerrar;
        TextView tvDialogoFinal;
        private Activity Actividad;
        private CatalogoActivity catalogoActivity;

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            // Enables the options-menu callbacks below for this fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.layout_dialogo_final_devolucion, null);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            // Prefers the activity this fragment is attached to and falls back to the app's
            // current activity; catalogoActivity is null when that activity is not a
            // CatalogoActivity, and the close handler dereferences it.
            Actividad= Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;

            tvCerrar = view.FindViewById<TextView>(Resource.Id.tvCerrar);
            tvDialogoFinal = view.FindViewById<TextView>(Resource.Id.tvDialogoFinal);

            // Country code 1 selects the default message; every other value selects the _CO
            // variant.
            if (AdministradorComun.Instance.PaisActualNumerico == 1)
                tvDialogoFinal.Text = Resources.GetString(Resource.String.IDS_MENSAJE_CAMBIO_AUTORIZADO);
            else
                tvDialogoFinal.Text = Resources.GetString(Resource.String.IDS_MENSAJE_CAMBIO_AUTORIZADO_CO);

            // Closing works through the current activity, which clears its back stack and shows
            // the banners.
            tvCerrar.Click += (a, b) =>
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);

                FragmentTransaction transaccTabla = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                transaccTabla.SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_down);

                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBanners();

            };
            


            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Always returns false, so menu selections are left to other handlers.
            base.OnOptionsItemSelected(item);
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The title is set only when the current activity is a BaseDrawerActivity.
            if (ZalvazoApp.ActividadActual is BaseDrawerActivity baseDrawerActivity)
            {
                baseDrawerActivity.SetActionBarTitle(Resource.String.TituloDevolverProducto);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
