/*
 * A dialog fragment that lists the bank names from a list of BancoDto. Tapping a name passes that
 * name string to AdministradorPedidos.AccionSeleccionarBanco and closes the dialog, while Cancel
 * closes it without calling the callback. The dialog is not cancelable, so the back button and
 * outside taps do not close it, and those two buttons are its only exits.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using static NorvaTor.Core.Datos.DocumentoBancosDto;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using System.Collections.Generic;

namespace CyvoMex
{
    public class SeleccionarBanco: DialogFragment
    {
        public static readonly string TAG = "SeleccionarBanco";
        List<BancoDto> listaBancos;
        private ListView listaOpciones;
        AdministradorPedidos administradorPedidos;

        /// <summary>
        /// The parameterless constructor reads the bank list from the AdministradorPedidos
        /// singleton when the fragment is constructed.
        /// </summary>
        public SeleccionarBanco() : this(AdministradorPedidos.Instance.ListaDeBancosDisponibles)
        {
        }

        public SeleccionarBanco(List<BancoDto> bancos)
        {
            this.listaBancos = bancos;
            administradorPedidos = AdministradorPedidos.Instance;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCancelable(false);

            var view = inflater.Inflate(Resource.Layout.opcionSeleccionar, container, false);

            Button cancelar = view.FindViewById<Button>(Resource.Id.cancelaBoton);

            List<string> nombresBancos = new List<string>();

            // The names keep the list order, so a ListView position matches the same index in
            // listaBancos.
            foreach(var banco in listaBancos)
            {
                nombresBancos.Add(banco.NombreBanco);
            }

            string[] nombresOpciones = nombresBancos.ToArray();

            ArrayAdapter adapterOpciones = new ArrayAdapter(ZalvazoApp.ActividadActual, Android.Resource.Layout.SimpleListItem1, nombresBancos);

            listaOpciones = view.FindViewById<ListView>(Resource.Id.listaOpciones);
            listaOpciones.Adapter = adapterOpciones;

            listaOpciones.ItemClick += (sender, e) =>
            {
                // The ListView item is the name string, so the callback gets the bank's name and
                // not the BancoDto.
                var Banco = listaOpciones.GetItemAtPosition(e.Position);
                administradorPedidos.AccionSeleccionarBanco?.Invoke(Banco.ToString());
                Dismiss();
            };

            cancelar.Click += (sender, e) => { 
                Dismiss();
            };

            return view;
        }   

        private void OnItemClick(object sender, string Banco)
        {
            string bancoSeleccionado = Banco;
        }
    }
}
