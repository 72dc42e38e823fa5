/*
 * Lists delivery carriers in a RecyclerView, one row per PaqueteriaDto showing its name and
 * delivery days. Each row's view holder calls the adapter's OnClick with the row's current adapter
 * position. The adapter passes that index on through ItemClick, and subscribers look up the
 * carrier themselves.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex
{
    public class AdapterRecyclerPaqueterias : RecyclerView.Adapter
    {
        #region Constructor

        public event EventHandler<int> ItemClick;
        List<PaqueteriaDto> paqueteria;
        Context mContext;

        public AdapterRecyclerPaqueterias(List<PaqueteriaDto> paqueteria, Context context)
        {
            mContext = context;
            this.paqueteria = paqueteria;
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Read from the list passed to the constructor, which the adapter keeps by reference
        /// rather than copying.
        /// </summary>
        public override int ItemCount => paqueteria.Count;

        #endregion



        #region Metodos Publicos
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PaqueteriaDto mModelPaqueteria = paqueteria[position];
            RecyclerPaqueteriasAdapterViewHolder paqueterias = holder as RecyclerPaqueteriasAdapterViewHolder;
            paqueterias.paqueterias.Text = mModelPaqueteria.Nombre;
            paqueterias.diasPaqueteria.Text = mModelPaqueteria.DiasEntrega;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflating with attachToRoot false lets RecyclerView attach the row itself while
            // still applying the parent's layout parameters.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recyclepaqueteria_row, parent, false);
            var cartasAdapterRecyclerViewHolder = new RecyclerPaqueteriasAdapterViewHolder(itemView,OnClick);

            return cartasAdapterRecyclerViewHolder;
        }

        /// <summary>
        /// ItemClick is raised only when a handler is attached; the int is an index into the
        /// constructor's list.
        /// </summary>
        void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }

        #endregion
    }

    public class RecyclerPaqueteriasAdapterViewHolder : RecyclerView.ViewHolder
    {
        #region Propiedades
        public TextView paqueterias { get; private set; }

        public TextView diasPaqueteria { get; private set; }

        public LinearLayout linear { get; private set; }
        #endregion

        #region Constructor
        public RecyclerPaqueteriasAdapterViewHolder(View itemView, System.Action<int> listener) : base(itemView)
        {
            paqueterias = itemView.FindViewById<TextView>(Resource.Id.tvPaqueterias);
            diasPaqueteria = itemView.FindViewById<TextView>(Resource.Id.tvdiasPaqueterias);
            linear = itemView.FindViewById<LinearLayout>(Resource.Id.linearPaqueterias);
            linear.Touch += ViewsUtils.ContainerTintRecycler;
            // AdapterPosition is read when the click happens, not when the holder is created, so a
            // recycled holder reports the row it currently shows.
            linear.Click += (sender, e) => listener(AdapterPosition);
        }
        #endregion
    }
}
