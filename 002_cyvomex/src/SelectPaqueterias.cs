/*
 * Shows a non-cancelable dialog listing the carriers stored on the current payment and passes the
 * tapped carrier back through AdministradorPedidos.SeleccionarPaqueteria. The constructor captures
 * the list and an activity, OnCreateView binds them to a RecyclerView, and OnItemClick maps the
 * clicked position back into the same list before dismissing.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using CyvoMex.BolsaCompra.Pedido.Paqueteria.ListaDePaqueterias.Adaptadores;

namespace CyvoMex
{
    [Activity(Label = "FragmentDialogSelectPaqueterias")]
    public class SelectPaqueterias : AndroidX.Fragment.App.DialogFragment
    {
        private Android.App.Activity actividad;
        private List<PaqueteriaDto> listPaqueterias;

        public SelectPaqueterias()
        {
            // A fragment has no Activity during construction, so this in practice stores
            // ZalvazoApp.ActividadActual.
            actividad = (this.Activity ?? ZalvazoApp.ActividadActual);
            // Reads PagoActual.Paqueteria directly, so a current payment with carriers must exist
            // before this dialog is created.
            listPaqueterias = AdministradorPedidos.Instance.PagoActual.Paqueteria.Paqueterias;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCancelable(false);
            View rootView = inflater.Inflate(Resource.Layout.fragment_select_paqueteria, container, false);
            Button btnCerrar = rootView.FindViewById<Button>(Resource.Id.btnCerrar);
            RecyclerView RvPaqueterias = rootView.FindViewById<RecyclerView>(Resource.Id.rvPaqueterias);
            
            // The adapter receives the same list reference that OnItemClick indexes, so adapter
            // positions map directly to list entries.
            var paqueteriasAdapter = new AdapterRecyclerPaqueterias(listPaqueterias, this.Activity);
            paqueteriasAdapter.ItemClick += OnItemClick;
            var mLayoutManager = new LinearLayoutManager(actividad);
            RvPaqueterias.SetLayoutManager(mLayoutManager);
            RvPaqueterias.SetAdapter(paqueteriasAdapter);

            btnCerrar.Touch += ViewsUtils.ContainerTint;
            btnCerrar.Click += (sender, e) =>
            {
                Dismiss();
            };
            return rootView;
        }

        public void OnItemClick(object sender, int position)
        {
            // When no handler is set, the selection is dropped, but the dialog still closes.
            AdministradorPedidos.Instance.SeleccionarPaqueteria?.Invoke(listPaqueterias[position]);
            Dismiss();
        }
    }
}
