/*
 * Binds an order's shipment guides to rows that show the payment folio, the guide number and the
 * carrier. The adapter inflates each row and hands it to GuiaPedidoAdapterViewHolder, which wires
 * its own tap handlers. Tapping the guide number copies it to the clipboard and shows it in a
 * toast. Tapping the carrier opens a country-dependent tracking text in the browser. Both handlers
 * read the text the holder currently shows, so they act on whatever row was last bound to it.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.Negocio;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Essentials;
using static Android.Views.View;

namespace CyvoMex.BolsaCompra.Pedido.Adaptadores
{
    public class AdapterRecyclerGuiasPedido: RecyclerView.Adapter
    {
        /// <summary>
        /// Raised with a row position by OnClick, which the adapter passes to every holder it
        /// creates.
        /// </summary>
        public event EventHandler<int> ItemClick;
        public List<GuiaPorPedidoDto> Guias { get; set; }
        public Context Context { get; set; }
        public AdapterRecyclerGuiasPedido(List<GuiaPorPedidoDto> guias, Context context)
        {
            Guias = guias;
            Context = context;
        }
        /// <summary>
        /// The count comes straight from Guias, so the list must be assigned before the
        /// RecyclerView asks for rows.
        /// </summary>
        public override int ItemCount => Guias.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast relies on OnCreateViewHolder, which only ever creates
            // GuiaPedidoAdapterViewHolder instances.
            GuiaPedidoAdapterViewHolder vHolder = holder as GuiaPedidoAdapterViewHolder;
            vHolder.GuiaPedido.Text = Guias[position].FolioPago;
            vHolder.GuiaNumero.Text = Guias[position].Guia;
            vHolder.GuiaPaqueteria.Text = Guias[position].Paqueteria;
        }
        

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The row is inflated against the parent for its layout params but not attached
            // (false), because RecyclerView attaches rows itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_guia_pedido, parent, false);
            var vh = new GuiaPedidoAdapterViewHolder(itemView, OnClick);
            return vh;
        }

        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }

    public class GuiaPedidoAdapterViewHolder : RecyclerView.ViewHolder
    {
        public View view;
        public TextView GuiaPedido { get; set; }
        public TextView GuiaNumero { get; set; }
        public TextView GuiaPaqueteria { get; set; }

        public GuiaPedidoAdapterViewHolder(View itemView, Action<int> listener)
            : base(itemView)
        {
            view = itemView;
            GuiaPedido = itemView.FindViewById<TextView>(Resource.Id.lblGuiaPedido);
            GuiaNumero = itemView.FindViewById<TextView>(Resource.Id.lblGuiaNumero);
            GuiaNumero.Click += CopiarGuia;
            GuiaPaqueteria = itemView.FindViewById<TextView>(Resource.Id.lblGuiaPaqueteria);
            GuiaPaqueteria.Click += AbrirGuia;
        }

        /// <summary>
        /// When the guide number is empty this does nothing. Otherwise the clipboard write sits in
        /// a try, so a failure is only logged and the toast with the number still appears
        /// afterwards.
        /// </summary>
        async void CopiarGuia(object o, EventArgs e)
        {
            if (! String.IsNullOrEmpty(GuiaNumero.Text))
            {
                var seguimientoTexto = AdministradorComun.Instance.PaisActualNumerico == 1 ? view.Resources.GetString(Resource.String.RastreaTuPaquete) : view.Resources.GetString(Resource.String.RastreaTuPaqueteBrgy);
                try
                {
                    await Clipboard.SetTextAsync(GuiaNumero.Text);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en GuiaPedidoAdapterViewHolder -> OnClick:" + ex.Message);
                }
                Android.Widget.Toast.MakeText(view.Context, GuiaNumero.Text, Android.Widget.ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Nothing happens while the guide number is empty. A country code of 1 selects the
        /// RastreaTuPaquete text and any other value selects RastreaTuPaqueteBrgy; that text is
        /// opened in the system-preferred browser. A launch failure is only logged to the console.
        /// </summary>
        async void AbrirGuia(object o, EventArgs e)
        {
            if (!String.IsNullOrEmpty(GuiaNumero.Text))
            {
                var seguimientoTexto = AdministradorComun.Instance.PaisActualNumerico == 1 ? view.Resources.GetString(Resource.String.RastreaTuPaquete) : view.Resources.GetString(Resource.String.RastreaTuPaqueteBrgy);
                try
                {
                    await Browser.OpenAsync(seguimientoTexto, BrowserLaunchMode.SystemPreferred);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en GuiaPedidoAdapterViewHolder -> OnClick:" + ex.Message);
                }
            }
        }
    }
}
