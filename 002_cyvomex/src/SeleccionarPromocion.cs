/*
 * A dialog fragment that offers monthly-installment options, built from a MensualidadBancoDto list
 * as localized text. Picking an option passes that text to
 * AdministradorPedidos.AccionSeleccionarPromocion and closes the dialog, while Cancel only closes
 * it. The dialog is not cancelable, so those two buttons are the only exits. A null list dismisses
 * the dialog before any view is built.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;

namespace CyvoMex
{
    public class SeleccionarPromocion: DialogFragment
    {
        public static readonly string TAG = "SeleccionarPromocion";
        List<MensualidadBancoDto> ListMensualidades;
        private ListView listaOpciones;
        List<string> listMensualidades;
        AdministradorPedidos administradorPedidos;

        /// <summary>
        /// The parameterless constructor reads ListaMensualidades from the AdministradorPedidos
        /// singleton when the fragment is constructed.
        /// </summary>
        public SeleccionarPromocion() : this(AdministradorPedidos.Instance.ListaMensualidades)
        {
        }

        public SeleccionarPromocion(List<MensualidadBancoDto> listMensualidades)
        {
            ListMensualidades = listMensualidades;
            administradorPedidos = AdministradorPedidos.Instance;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // DismissAllowingStateLoss closes the dialog even after its state has been saved, and
            // returning null leaves it with no content view.
            if (ListMensualidades == null)
            {
                DismissAllowingStateLoss();
                return null;
            }

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCancelable(false);

            var view = inflater.Inflate(Resource.Layout.opcionSeleccionar, container, false);

            Button cancelar = view.FindViewById<Button>(Resource.Id.cancelaBoton);

            listMensualidades = new List<string>();

            foreach(var mensualidad in ListMensualidades)
            {
                // An entry with Mensualidad 1, or with bank key 0, shows the texto10 string. Any
                // other entry uses texto103 as a format with the month count, so 6 fills the
                // placeholder with 6.
                if(mensualidad.Mensualidad == 1 || mensualidad.ClaveBanco == 0)
                {
                    // Uses the attached Activity for resources and falls back to
                    // ZalvazoApp.ActividadActual when the fragment has none.
                    listMensualidades.Add((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.texto10));
                }
                else
                {
                    listMensualidades.Add(string.Format((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.texto103), mensualidad.Mensualidad));
                }
            }
            
            ArrayAdapter adapterOpciones = new ArrayAdapter(ZalvazoApp.ActividadActual, Android.Resource.Layout.SimpleListItem1, listMensualidades);

            listaOpciones = view.FindViewById<ListView>(Resource.Id.listaOpciones);
            listaOpciones.Adapter = adapterOpciones;

            listaOpciones.ItemClick += (sender, e) =>
            {
                // The callback gets the displayed text, not the DTO or its month count.
                var Promocion = listaOpciones.GetItemAtPosition(e.Position);
                administradorPedidos.AccionSeleccionarPromocion?.Invoke(Promocion.ToString());                       
                Dismiss();
            };

            cancelar.Click += (sender, e) => {
                Dismiss();
            };

            return view;
        }

        private void OnItemClick(object sender, string Promocion)
        {
            string promocionSeleccionada = Promocion;
        }
    }
}
