/*
 * Feeds a RecyclerView with a flat list of balance items in which rows flagged as Encabezado act
 * as date headers and the rest as document rows. GetItemViewType turns that flag into view type 1
 * or 0. OnCreateViewHolder inflates the header or detail layout and wraps it in the matching
 * holder, and OnBindViewHolder fills that holder from the item at the same position. The status
 * string given to the constructor is read on every bind, and the value "PROMO" hides the offer and
 * total fields of detail rows.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CyvoMex.Widget.RecyclerView.Extensions;
using AndroidX.RecyclerView.Widget;
using Refractored.Fab;

using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using AlertDialog = Android.App.AlertDialog;
using LayoutInflater = Android.Views.LayoutInflater;
using Android.Graphics.Drawables;
using Java.Lang;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    public class AdapterRecyclerSaldos : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// Flat list in display order, with headers and their detail rows interleaved, so each
        /// adapter position maps directly onto one item.
        /// </summary>
        private List<ItemProductoSaldos> saldos;
        private Android.Content.Context contexto;
        /// <summary>
        /// Status code of the list being shown; binding only checks it for the value "PROMO".
        /// </summary>
        private string _estatus;

        /// <summary>
        /// Reports zero for a null or empty list, so the RecyclerView shows no rows instead of
        /// reading Count on null.
        /// </summary>
        public override int ItemCount
        {
            get
            {

                if (saldos == null || saldos.Count == 0)
                    return 0;

                return saldos.Count;

            }
        }

        public AdapterRecyclerSaldos(List<ItemProductoSaldos> saldos, Android.Content.Context contexto, string _estatus)
        {
            this.saldos = saldos;
            this.contexto = contexto;
            this._estatus = _estatus;
        }

        /// <summary>
        /// Returns 1 for header items and 0 for detail items; OnCreateViewHolder picks the layout
        /// from these same two values, so the two methods must change together.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            base.GetItemViewType(position);

            if (saldos[position].Encabezado)
            {
                return 1;
            }

            else
            {
                return 0;
            }

        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {

            // The holder type decides the branch: anything that is not a detail holder is cast to
            // the header holder, which matches the two kinds OnCreateViewHolder creates.
            if(holder is RecyclerViewHolder)
            {
                RecyclerViewHolder view = (RecyclerViewHolder)holder;

                view.view.Tag = position;

                ItemProductoSaldos saldo = saldos[position];

                view.Folio.Text = saldo.Folio;
                view.Documento.Text = saldo.Documento;

                // Picks the label resource, the regular string unless the item is offer-only, and
                // it is then read from the context's resources and upper-cased.
                int t = Resource.String.txt_regular;
                if (saldo.SoloOferta)
                { t = Resource.String.txt_oferta; }

                view.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(saldo.Fecha);
                view.Oferta.Text = contexto.Resources.GetString(t).ToUpper();
                // Importe is turned into text with its default ToString before the shared price
                // formatter is applied.
                view.Total.Text = UtileriasDeTexto.FormatoDePrecio(saldo.Importe.ToString());

                // For the promotions list the caption, the offer label and the total are made
                // Invisible, so they keep their space in the layout; for other statuses this
                // branch sets no visibility at all.
                if (_estatus.Equals("PROMO"))
                {
                    view.lblSoloOferta.Visibility = ViewStates.Invisible;
                    view.Oferta.Visibility = ViewStates.Invisible;
                    view.Total.Visibility = ViewStates.Invisible;
                }

            }
            else
            {
                RecyclerViewHolderHeader view = (RecyclerViewHolderHeader)holder;

                view.view.Tag = position;

                ItemProductoSaldos saldo = saldos[position];

                // Header rows show only the date, formatted with the same helper the detail rows
                // use.
                view.Fecha.Text = UtileriasDeTexto.FormatoFechaEstandar(saldo.Fecha);
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == 1)
            {
                // Inflated without a parent, so the layout parameters on the XML root are not
                // resolved against the RecyclerView.
                View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.itemHeaderSaldo, null, false);
                return new RecyclerViewHolderHeader(view);
            }
            else
            {
                View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.itemSaldos, null, false);
                return new RecyclerViewHolder(view);
            }

        }


        /// <summary>
        /// Detail-row holder that looks up each TextView once, when it is created, so binding only
        /// sets text and visibility.
        /// </summary>
        public class RecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            // Campos con la información del item
            public TextView Folio;
            public TextView Documento;
            public TextView Oferta;
            public TextView Total;

            public TextView Fecha;
            public TextView lblSoloOferta;

            public View view;

            public RecyclerViewHolder(View view) : base(view)
            {
                this.view = view;
                Folio = view.FindViewById<TextView>(Resource.Id.lblFolioS);
                Documento = view.FindViewById<TextView>(Resource.Id.lblDocumentoS);
                Oferta = view.FindViewById<TextView>(Resource.Id.lblOfertaS);
                Total = view.FindViewById<TextView>(Resource.Id.lbltotalS);
                Fecha = view.FindViewById<TextView>(Resource.Id.lblFechaS);
                // The offer caption comes from the view with id tipo; binding hides it for the
                // promotions list.
                lblSoloOferta = view.FindViewById<TextView>(Resource.Id.tipo);


            }
        }

        /// <summary>
        /// Header-row holder; it reuses the lblFechaS id, which must also exist in the header
        /// layout.
        /// </summary>
        public class RecyclerViewHolderHeader : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            // Campos con la información del item
            public TextView Fecha;

            public View view;

            public RecyclerViewHolderHeader(View view) : base(view)
            {
                this.view = view;

                Fecha = view.FindViewById<TextView>(Resource.Id.lblFechaS);
            }
        }

    }

}
