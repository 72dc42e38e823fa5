/*
 * Binds one row of the credit payment-period list and keeps at most one option selected. A row's
 * checkbox click clears the Seleccionado flag on every option in the shared
 * AdministradorPagoCredito list, sets it on the option with the row's NumeroPagos, and passes the
 * list to FragmentPagoCredito.ChangedData to redraw. MyListener separately records checked
 * positions in a dictionary supplied by its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvaTor.Core.BL.FormasPago.Credito;
using NorvaTor.Core.Negocio;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Credito.Adaptadores
{
    public class CreditoAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Periodo { get; private set; }
        public TextView NombrePeriodo { get; private set; }
        public TextView MontoPeriodo { get; private set; }
        public TextView FechaInicia { get; private set; }
        public TextView FechaFinaliza { get; private set; }
        public CheckBox Check { get; private set; }

        /// <summary>
        /// Option shown by this row; it must be set before the checkbox is clicked, because the
        /// click handler finds the matching list entry through its NumeroPagos.
        /// </summary>
        public OpcionPagoCredito item { get; set; }
        public CreditoAdapterViewHolder(View itemView, PagoCreditoAdapter pagoCreditoAdapter) : base(itemView)
        {
            Periodo = itemView.FindViewById<TextView>(Resource.Id.tv_periodo_credito);
            NombrePeriodo = itemView.FindViewById<TextView>(Resource.Id.tv_periodo_credito_title);
            MontoPeriodo = itemView.FindViewById<TextView>(Resource.Id.txtMontoCredito);
            FechaInicia = itemView.FindViewById<TextView>(Resource.Id.tvFechaInicio);
            FechaFinaliza = itemView.FindViewById<TextView>(Resource.Id.tvFechaFin);
            Check = itemView.FindViewById<CheckBox>(Resource.Id.cbDiasSeleccionados);

            // Example: with options of 3, 6 and 12 payments and 6 selected, tapping the 12 row
            // clears 6 and sets 12 to Checked, which is true. Tapping the row that is already
            // checked sets its flag to false, so none is selected.
            Check.Click += (s, e) =>
            {
                foreach (var item in AdministradorPagoCredito.Instance.listaOpcionesPago)
                {
                    if (item.Seleccionado == true)
                    {
                        item.Seleccionado = false;
                    }
                }
                // The first list entry with the same payment count is the one changed.
                var changeItem = AdministradorPagoCredito.Instance.listaOpcionesPago.Where(x => x.NumeroPagos == item.NumeroPagos).FirstOrDefault();
                changeItem.Seleccionado = Check.Checked;
                CyvoMex.BolsaCompra.Pedido.Pago.Credito.Contenedores.FragmentPagoCredito.ChangedData(AdministradorPagoCredito.Instance.listaOpcionesPago);
            };

        }
    }

    class MyListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
    {
        public Dictionary<int, bool> map;
        public int mPosotion;

        public MyListener(Dictionary<int,bool> map,int position)
        {
            this.map = map;
            this.mPosotion = position;
        }

        /// <summary>
        /// The map holds only true values, and an unchecked position is shown by its absence. A
        /// position already present is skipped, so Dictionary.Add does not throw on a duplicate
        /// key.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // Called when the checked state of a compound button has changed.
            if (isChecked)
            { //add in map
                if (!map.ContainsKey(mPosotion))
                {
                    map.Add(mPosotion, true);
                }
            }
            else
            {//remove from map
                map.Remove(mPosotion);
            }
        }
    }
}
