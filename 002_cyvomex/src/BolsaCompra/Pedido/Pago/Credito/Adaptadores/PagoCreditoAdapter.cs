/*
 * Shows credit payment options in a RecyclerView, one item_pago_credito row each, with the number
 * of payments, the period name given to the constructor, the amount per payment and the first and
 * last payment dates. The rows start from the list exposed by the AdministradorPagoCredito
 * singleton, and each check box is read back from that singleton list by NumeroPagos. RefreshItems
 * swaps in a new list and redraws every row.
 */
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.BL.FormasPago.Credito;
using CyvoMex;
using CyvoMex.Utilerias.Clases;
using AndroidX.RecyclerView.Widget;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Credito.Adaptadores
{
    public class PagoCreditoAdapter : RecyclerView.Adapter
    {
      
        public static int checkedPosition = -1;
        public int CheckedPosition = -1;

        public Action seleccionarTodos;
        List<OpcionPagoCredito> list;
        string nombrePeriodo;

        public PagoCreditoAdapter(string nombrePeriodo)
        {
            // The adapter holds the same list reference the singleton exposes, until RefreshItems
            // replaces it.
            list = NorvaTor.Core.BL.FormasPago.Credito.AdministradorPagoCredito.Instance.listaOpcionesPago;
            this.nombrePeriodo = nombrePeriodo;
        }

        public override int ItemCount => list.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder  holder, int position)
        {
            OpcionPagoCredito item = list[position];
           
            var view = holder as CreditoAdapterViewHolder;

            view.item = item;

            view.Periodo.Text = item.NumeroPagos.ToString();
            view.NombrePeriodo.Text = nombrePeriodo;
            
            view.MontoPeriodo.Text = UtileriasDeTexto.FormatoDePrecioNumero(item.ImportePorPago.ToString());
            view.FechaInicia.Text = UtileriasDeTexto.FormatoFechaEstandar(item.FechaPrimerPago.ToString());
            view.FechaFinaliza.Text = UtileriasDeTexto.FormatoFechaEstandar(item.FechaUltimoPago.ToString());

            // The check state comes from the first option in the singleton's list with the same
            // NumeroPagos, so it follows the singleton even after RefreshItems has pointed this
            // adapter at another list.
            view.Check.Checked = AdministradorPagoCredito.Instance.listaOpcionesPago.Where(x => x.NumeroPagos == item.NumeroPagos).FirstOrDefault().Seleccionado;

        }
      
        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            var view = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_pago_credito, parent, false);
            
            // The adapter passes itself to each new holder along with the inflated row.
            return new CreditoAdapterViewHolder(view, this);
           
        }

        internal void RefreshItems(List<OpcionPagoCredito> listaOpcionesPago)
        {
            this.list = listaOpcionesPago;
            // NotifyDataSetChanged rebinds every visible row, so OnBindViewHolder reads each check
            // state again.
            NotifyDataSetChanged();
        }
    }

}
