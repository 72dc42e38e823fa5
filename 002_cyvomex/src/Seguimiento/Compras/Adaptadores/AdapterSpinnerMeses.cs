/*
 * Spinner adapter over a list of HistoricoMes entries that shows each entry's Mes text. It
 * inflates a row layout when no recycled view is given, and it records the last position whose id
 * was requested.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio.Enumerados;

namespace CyvoMex.Seguimiento.Compras.Adaptadores
{
    public class AdapterSpinnerMeses : BaseAdapter<HistoricoMes>
    {
        public List<HistoricoMes> Historicos { get; set; }
        /// <summary>
        /// Updated only as a side effect of GetItemId, so it holds the last position the spinner
        /// asked an id for, not necessarily the selected one.
        /// </summary>
        public int Index { get; set; }
        Context Context { get; set; }

        public AdapterSpinnerMeses(List<HistoricoMes> historicos, Context context)
        {
            Historicos = historicos;
            Context = context;
        }

        public override HistoricoMes this[int position] => Historicos[position];

        public override int Count => Historicos.Count;

        /// <summary>
        /// The id is the position itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            Index = position;
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Always passes false, so this path uses the closed-spinner layout.
            return GetCustomView(position, convertView, parent, false);
        }

        View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            var historicoMes = Historicos[position];
            var inflater = LayoutInflater.From(Context);
            var view = convertView;
            if (convertView == null)
            {
                // The dropdown flag picks between the two row layouts.
                int layout = dropdown ? Resource.Layout.item_spinner_historico_meses_dropdown
                                      : Resource.Layout.item_spinner_historico_meses;
                view = inflater.Inflate(layout, parent, false);
            }
            var view1 = view;
            var txtMes = view1.FindViewById<TextView>(Resource.Id.txtMes);
            // Layouts without a txtMes view are returned unchanged.
            if (txtMes != null)
            {
                txtMes.Text = historicoMes.Mes;
            }
            return view1;
        }
    }
    /// <summary>
    /// One spinner row: the text shown and the enum value it stands for.
    /// </summary>
    public class HistoricoMes
    {
        public string Mes { get; set; }
        public EnumHistoricoMes EnumHistorico { get; set; }
    }
}
