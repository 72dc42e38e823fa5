/*
 * Lists applied promotions, each row showing a code, a unit count and a nested vertical list of
 * that promotion's details. OnCreateViewHolder inflates row_promocion into a
 * PromocionAdapterViewHolder, and OnBindViewHolder fills the two texts and hands the promotion's
 * detail list to a new PromocionDetalleAdapter on the row's inner RecyclerView.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores
{
    public class PromocionAdapter : RecyclerView.Adapter
    {
        private List<PromocionAplicadaDto> lista;

        public PromocionAdapter(List<PromocionAplicadaDto> lista)
        {
            this.lista = lista;
        }

        public override int ItemCount => lista.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dto = lista[position];
            var vh = holder as PromocionAdapterViewHolder;


            vh.Code.Text = dto.Code;
            // Prefixed with an x, so 2 units display as "x2".
            vh.Count.Text = "x" + dto.Unidades;

            // A fresh adapter and layout manager are attached on every bind, so a recycled row
            // never keeps the details of the promotion it showed before.
            var adapter = new PromocionDetalleAdapter(dto.ListaDetallePromociones);
            // Built from the app's current activity rather than from the parent view's context.
            LinearLayoutManager linearLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
            vh.ListaDetalle.SetLayoutManager(linearLayoutManager);
            vh.ListaDetalle.SetAdapter(adapter);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.row_promocion, parent, false);
            PromocionAdapterViewHolder vh = new PromocionAdapterViewHolder(itemView);
            return vh;
        }
    }

    public class PromocionAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Code { get; private set; }
        public TextView Count { get; private set; }
        public RecyclerView ListaDetalle { get; private set; }

        public PromocionAdapterViewHolder(View itemView) : base(itemView)
        {
            this.Code = itemView.FindViewById<TextView>(Resource.Id.txtCodigoPromocion);
            this.Count = itemView.FindViewById<TextView>(Resource.Id.txtCantidadPromocion);
            this.ListaDetalle = itemView.FindViewById<RecyclerView>(Resource.Id.listaDetalle);
        }
    }
}
