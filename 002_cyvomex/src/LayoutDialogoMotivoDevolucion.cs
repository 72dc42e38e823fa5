/*
 * Dialog listing the reasons for a return: it fetches them from AdministradorPedidos and adds one
 * centred TextView per reason to a vertical list. Tapping a reason stores its id in
 * AdministradorPedidos.Instance.motivoDevolucionId, which LayoutDialogoPoliticaDevolucion reads
 * later, and opens that policy dialog as a child of this one. The view is returned before the list
 * is filled, and the close button dismisses the dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.Seguimiento.Compras.Contenedores;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace CyvoMex
{
    public class LayoutDialogoMotivoDevolucion : DialogFragment
    {
        public const string TAG = "LayoutDialogoMotivoDevolucion";
        Button btCerrar;

        private LinearLayout listMotivos;

        private List<TextView> motivosCambio = new List<TextView>();
       

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.layout_dialogo_motivos_devolucion, null);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);           

            listMotivos = view.FindViewById<LinearLayout>(Resource.Id.linearlayoutListMotivos);
            btCerrar = view.FindViewById<Button>(Resource.Id.btCerrar);           

            btCerrar.Click += (a, b) =>
            {
                this.Dismiss();
            };
          
          
            // The load runs asynchronously and its continuation runs whether it returned true,
            // returned false or threw, so the indicator is hidden after success or failure;
            // RunOnUiThread moves that call onto the UI thread.
            cargarMotivosCambio(view).ContinueWith((x) =>
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(() =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                });
          

                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);


            });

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
            base.OnOptionsItemSelected(item);
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (ZalvazoApp.ActividadActual is BaseDrawerActivity baseDrawerActivity)
            {
                baseDrawerActivity.SetActionBarTitle(Resource.String.TituloDevolverProducto);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Returns false when the service gives no response and true otherwise, even if the reason
        /// list is empty; a service exception or a null Motivos list faults the returned task
        /// instead.
        /// </summary>
        private async Task<bool> cargarMotivosCambio(View view)
        {
            //Consultar los servicios de motivos de cambio
            ConsultarMotivosCambioRespuestaDto respuestaCambio = await AdministradorPedidos.Instance.ConsultarMotivosCambio();

            if (respuestaCambio != null)
            {
                           
                foreach (ConsultarMotivosCambioDto motivo in respuestaCambio.Motivos)
                {

                    TextView tvMotivo = new TextView(this.Context);                


                    // The tag keeps the reason id as a string; Id 7, for example, becomes "7".
                    tvMotivo.Tag = motivo.Id.ToString();
                    tvMotivo.Gravity = GravityFlags.Center;
                    tvMotivo.Text = motivo.Nombre;

                    LinearLayout.LayoutParams layoutmotivo = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    // Margins are in pixels: 15 above and 10 below each reason.
                    layoutmotivo.SetMargins(0, 15, 0, 10);
                    tvMotivo.LayoutParameters = layoutmotivo;


                    //Al darle click al motivo, se guarda y se muestran las políticas de devolución
                    tvMotivo.Click += (a, b) =>
                    {
                        // Each foreach iteration has its own motivo variable, so every handler
                        // stores the id of the reason it was created for.
                        AdministradorPedidos.Instance.motivoDevolucionId = motivo.Id.ToString();

                        LayoutDialogoPoliticaDevolucion dialogo = new LayoutDialogoPoliticaDevolucion();
                        // Shown through ChildFragmentManager, so the policy dialog is nested in
                        // this one; Cancelable is set after Show and blocks dismissal by back
                        // press or outside taps.
                        dialogo.Show(this.ChildFragmentManager, "Politicas");
                        dialogo.Cancelable = false;
                    };


                    listMotivos.AddView(tvMotivo);
                    motivosCambio.Add(tvMotivo);
                }



                return true;
            }

            return false;

        }

    }
}
