/*
 * Shows an entry screen of three image buttons, each asking the hosting CatalogoActivity to open
 * monthly purchases in one mode: chart, list or returns. The returns section and its button are
 * hidden unless the current user is a call-center user. Creating the view also hides the
 * activity's progress indicator, and each resume resets the action bar title.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;
using NorvaTor.Core;
using NorvaTor.Core.Negocio;
using CyvoMex.Seguimiento.Compras.Adaptadores;
using Java.Interop;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.BL.Dto;
using AndroidX.Fragment.App;

namespace CyvoMex
{
    public class FragmentConsultaCompras : Fragment
    {
        public const string TAG = "FragmentConsultasSaldos";

        public FragmentConsultaCompras()
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.fragment_consulta_compras, null);
            LinearLayout _devoluciones =  view.FindViewById<LinearLayout>(Resource.Id.layoutDevoluciones);
            ImageView btnGrafica = view.FindViewById<ImageView>(Resource.Id.btnGrafica);
            btnGrafica.Touch += ViewsUtils.ImageViewTint;
            btnGrafica.Click += (sender, e) =>
            {
                // When the fragment is detached Activity is null, the type check fails and the
                // click does nothing.
                if (Activity is CatalogoActivity)
                {
                    CatalogoActivity activity = Activity as CatalogoActivity;
                    // CompraMensual.Grafica picks the chart mode; the two handlers below differ
                    // only in the mode passed.
                    activity?.MostrarComprasMensuales(CompraMensual.Grafica);
                }
            };

            ImageView btnDetalles = view.FindViewById<ImageView>(Resource.Id.btnDetalles);
            btnDetalles.Touch += ViewsUtils.ImageViewTint;
            btnDetalles.Click += (sender, e) =>
            {
                if (Activity is CatalogoActivity)
                {
                    CatalogoActivity activity = Activity as CatalogoActivity;
                    activity?.MostrarComprasMensuales(CompraMensual.Lista);
                }
            };

            ImageView btnDevolucion = view.FindViewById<ImageView>(Resource.Id.btnDevolucion);
            btnDevolucion.Touch += ViewsUtils.ImageViewTint;
            btnDevolucion.Click += (sender, e) =>
            {
                if (Activity is CatalogoActivity)
                {
                    CatalogoActivity activity = Activity as CatalogoActivity;
                    activity?.MostrarComprasMensuales(CompraMensual.Devolucion);

                }
            };

            // Read once while the view is built, so a change of user role only shows up when the
            // view is created again.
            var esCallCenter = AdministradorUsuarios.Instance.EsCallCenter;
            if (!esCallCenter)
            {
                // Both the section layout and the button are hidden, so no returns entry point
                // remains for other users.
                _devoluciones.Visibility = ViewStates.Gone;
                btnDevolucion.Visibility = ViewStates.Gone;
            }

            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Runs on every resume, so returning from a child screen restores this title.
            if (Activity is BaseDrawerActivity activity)
            {
                activity.SetActionBarTitle(CyvoMex.Resource.String.about_mi_cuenta);
            }
        }
    }
}
