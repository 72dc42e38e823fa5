/*
 * Fills a RecyclerView with one row per PagoCredito in the given list, inflating
 * periodo_pago_credito for each. OnCreateViewHolder builds a CreditoAdapterViewHolder that caches
 * the row's views, shows the payment-date section and hides the date-selection section.
 * OnBindViewHolder then writes the payment number, the shared period name, the formatted amount
 * and the formatted date into it.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores
{
    public class OpcionPagoAdapter : RecyclerView.Adapter
    {
        public static int checkedPosition = -1;
        public int CheckedPosition = -1;
        List<PagoCredito> list;
        /// <summary>
        /// Same label for every row; with nombrePeriodo "Quincena", each row shows that text next
        /// to its own payment number.
        /// </summary>
        string nombrePeriodo;

        public Action seleccionarTodos;

        public OpcionPagoAdapter(string nombrePeriodo, List<PagoCredito> list)
        {
            this.list = list;
            this.nombrePeriodo = nombrePeriodo;
        }

        /// <summary>
        /// The row count follows the list passed in; later changes to that list appear only after a
        /// notify call on the adapter.
        /// </summary>
        public override int ItemCount
        {
            get { return list.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            PagoCredito temp = list[position];

            // The cast holds because OnCreateViewHolder only creates CreditoAdapterViewHolder.
            CreditoAdapterViewHolder item = viewHolder as CreditoAdapterViewHolder;

            item.Periodo.Text = temp.NumeroDePago.ToString();
            item.NombrePeriodo.Text = nombrePeriodo;
            // The amount and the date are passed as strings through their ToString form to the
            // UtileriasDeTexto formatters.
            item.MontoPeriodo.Text = UtileriasDeTexto.FormatoDePrecioNumero(temp.ImportePago.ToString());
            item.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(temp.FechaDePago.ToString());
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView adds the row to the parent itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.periodo_pago_credito, parent, false);

            var vh = new CreditoAdapterViewHolder(itemView);

            return vh;
        }
    }

    public class CreditoAdapterViewHolder : RecyclerView.ViewHolder
    {
        // Campos para referenciar el control en el layout del item
        public TextView Periodo { get; private set; }
        public TextView NombrePeriodo { get; private set; }
        public TextView MontoPeriodo { get; private set; }
        public TextView Fecha { get; private set; }
        public LinearLayout FechaOpciones { get; private set; }
        public LinearLayout FechaPago { get; private set; }

        public CreditoAdapterViewHolder(View itemView) : base(itemView)
        {
            // Busca y guarda referencia a los controles del layout
            Periodo = itemView.FindViewById<TextView>(Resource.Id.periodo);
            NombrePeriodo = itemView.FindViewById<TextView>(Resource.Id.nombrePeriodo);
            MontoPeriodo = itemView.FindViewById<TextView>(Resource.Id.montoPeriodo);
            Fecha = itemView.FindViewById<TextView>(Resource.Id.fecha);
            FechaOpciones = itemView.FindViewById<LinearLayout>(Resource.Id.fechaSeleccion);
            FechaPago = itemView.FindViewById<LinearLayout>(Resource.Id.fechaPago);

            // Rows from this adapter show the fixed payment date and never the date-selection
            // controls.
            FechaOpciones.Visibility = ViewStates.Gone;
            FechaPago.Visibility = ViewStates.Visible;
        }
    }
}
