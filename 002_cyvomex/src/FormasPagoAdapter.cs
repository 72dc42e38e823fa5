/*
 * Shows payment options in a RecyclerView, one row per ItemFormaPago with its name, an image and,
 * for OxxoPay rows only, a payment-limit text. OnCreateViewHolder gives each view holder the
 * adapter's OnClick. A row click builds a partial ItemFormaPago from the shown name and the row's
 * position. OnClick then copies the payment type from the list entry at that position and raises
 * ItemClick.
 */
using System;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Negocio.Entidades;
using NorvaTor.Core.Utilerias;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;

namespace CyvoMex
{
    public class AdapterRecyclerFormaPago : RecyclerView.Adapter
    {
        #region Constructor
        public event EventHandler<ItemFormaPago> ItemClick;

        List<ItemFormaPago> listFormasPagos;

        public AdapterRecyclerFormaPago(List<ItemFormaPago> listFormaPago)
        {
            listFormasPagos = listFormaPago;
        }
        #endregion

        #region Propiedades
        public override int ItemCount => listFormasPagos.Count;
        #endregion


        #region Metodos Publicos
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ItemFormaPago mModelForma = listFormasPagos[position];

            FormasPagoAdapterViewHolder FormaPago = holder as FormasPagoAdapterViewHolder;

            FormaPago.Nombreforma.Text = mModelForma.Nombre;

            if (mModelForma.TipoFormaPago == TipoPago.OxxoPay)
            {
                // The limit comes from the "LimitePagoOxxoPay" parameter. When it is null or
                // empty, "10000" is passed to FormatoDePrecio instead, and the result replaces
                // "{0}" in the string resource.
                FormaPago.MontoPago.Text = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.texto_limite_monto_OxxoPayBS).Replace("{0}", UtileriasDeTexto.FormatoDePrecio(string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("LimitePagoOxxoPay")) ? "10000" : AdministradorComun.Instance.ObtenerValorDeParametros("LimitePagoOxxoPay")));
                FormaPago.MontoPago.Visibility = ViewStates.Visible;
                FormaPago.MontoPago.TextSize = 14;
            }
            else
            {
                // Holders are recycled, so an OxxoPay holder reused for another payment type must
                // hide this text again.
                FormaPago.MontoPago.Visibility = ViewStates.Gone;
            }

            // A non-empty ImagenIOS is loaded by Glide as an image source; otherwise Imagen is
            // used as a local drawable resource id.
            if (!String.IsNullOrEmpty(mModelForma.ImagenIOS))
            {
                // The loading drawable serves as both placeholder and error image, and disk
                // caching is turned off.
                RequestOptions cropOptions = new RequestOptions().OptionalCenterInside().Placeholder(Resource.Drawable.img_products_loading).Error(Resource.Drawable.img_products_loading).InvokeDiskCacheStrategy(DiskCacheStrategy.None).FitCenter();
                Glide.With(ZalvazoApp.ActividadActual as CatalogoActivity).Load(mModelForma.ImagenIOS).Apply(cropOptions).Into(FormaPago.Image);
            }
            else
                FormaPago.Image.SetImageResource(mModelForma.Imagen);
        }

        /// <summary>
        /// The holder only knows the shown name, so the payment type is taken from the list entry
        /// at pos. Nothing is raised when no handler is attached.
        /// </summary>
        void OnClick(ItemFormaPago position,int pos)
        {
            if (ItemClick != null)
            {
                var forma = listFormasPagos[pos];
                position.TipoFormaPago = forma.TipoFormaPago;
                ItemClick(this, position);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.formapagorecycle_row, parent, false);
            var cartasAdapterRecyclerViewHolder = new FormasPagoAdapterViewHolder(itemView, OnClick);

            return cartasAdapterRecyclerViewHolder;
        }
        #endregion
    }

    public class FormasPagoAdapterViewHolder : RecyclerView.ViewHolder
    {
        #region Propiedades
        public ImageView Image { get; private set; }

        public TextView Nombreforma { get; private set; }

        public TextView MontoPago { get; private set; }

        public LinearLayout linear { get; private set; }
        #endregion

        #region Constructor
        public FormasPagoAdapterViewHolder(View itemView, System.Action<ItemFormaPago, int> listener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.iv_FPagos);
            Nombreforma = itemView.FindViewById<TextView>(Resource.Id.tv_FPagos);
            MontoPago = itemView.FindViewById<TextView>(Resource.Id.tv_monto_Formapago);
            linear = itemView.FindViewById<LinearLayout>(Resource.Id.linearPedido);
            linear.Touch += ViewsUtils.ContainerTintRecycler;
            // AdapterPosition is read at click time, so a rebound holder reports the row it
            // currently shows.
            linear.Click += (sender, e) => listener(new ItemFormaPago { Imagen = Resource.Id.iv_FPagos, Nombre = Nombreforma.Text }, AdapterPosition);
        }
        #endregion
    }
}
