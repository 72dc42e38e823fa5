/*
 * Lists branches for picking up an order, drawn from one of two lists: Sucursales, or
 * SucursalesPickUp when IsSeleccionPickUp is set. The flag drives both ItemCount and
 * OnBindViewHolder, so a position always indexes the list currently in use. The row container in
 * each holder forwards taps, with the holder's current position, to the adapter's OnClick. OnClick
 * then raises ItemClick with that position.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.BL.Usuarios.Dto;
using System;
using System.Collections.Generic;
using static Android.Views.View;
using static Android.Widget.ImageButton;

namespace CyvoMex.BolsaCompra.Pedido.Adaptadores
{
    public class AdapterRecyclerSucursalesOcurre : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        public List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto> Sucursales { get; set; }
        public List<SucursalesPorCiudadDto> SucursalesPickUp { get; set;}
        /// <summary>
        /// This flag chooses which list backs the rows. Count and binding both read it, so after
        /// changing it the RecyclerView must be told the data set changed.
        /// </summary>
        public bool IsSeleccionPickUp { get; set; }
        public Context Context { get; set; }
        public AdapterRecyclerSucursalesOcurre(List<NorvaTor.Core.BL.Pedidos.Dto.SucursalOcurreDto> sucursales, 
            Context context, bool isSeleccionPickUp, List<SucursalesPorCiudadDto> sucursalesPickUp)
        {
            this.Sucursales = sucursales;
            Context = context;
            IsSeleccionPickUp = isSeleccionPickUp;
            SucursalesPickUp = sucursalesPickUp;
           }
        public override int ItemCount
        {
            get
            {
                // Only the list selected by the flag is read here, so only that one has to be
                // non-null.
                if (IsSeleccionPickUp) return SucursalesPickUp.Count;
                else return Sucursales.Count;

            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SucursalOcurreAdapterViewHolder vHolder = holder as SucursalOcurreAdapterViewHolder;
            if (IsSeleccionPickUp)
            {
                vHolder.SucursalOcurreNombre.Text = SucursalesPickUp[position].Nombre;
                vHolder.SucursalOcurreDireccion.Text = SucursalesPickUp[position].DireccionDescripcion;
                // Pick-up entries have no city. The field is blanked so that a recycled holder
                // does not keep the city left by an earlier ocurre row.
                vHolder.SucursalOcurreCiudad.Text = "";
            }
            else
            {
                vHolder.SucursalOcurreNombre.Text = Sucursales[position].Nombre;
                vHolder.SucursalOcurreDireccion.Text = Sucursales[position].Calle;
                // City and state are joined with a comma; for example, city X and state Y show as
                // "X, Y".
                vHolder.SucursalOcurreCiudad.Text = Sucursales[position].Ciudad + ", " + Sucursales[position].Estado;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_sucursales_ocurre, parent, false);
            // OnClick is handed to the holder, which calls it from the container's click handler.
            var vh = new SucursalOcurreAdapterViewHolder(itemView, OnClick);
            return vh;
        }

        void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }

    public class SucursalOcurreAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView SucursalOcurreNombre { get; set; }
        public TextView SucursalOcurreDireccion { get; set; }
        public TextView SucursalOcurreCiudad { get; set; }
        public LinearLayout linear { get; private set; }
        public SucursalOcurreAdapterViewHolder(View itemView, Action<int> listener)
            : base(itemView)
        {
            SucursalOcurreNombre = itemView.FindViewById<TextView>(Resource.Id.lblSucursalNombre);
            SucursalOcurreDireccion = itemView.FindViewById<TextView>(Resource.Id.lblSucursalDomicio);
            SucursalOcurreCiudad = itemView.FindViewById<TextView>(Resource.Id.lblSucursalCiudad);
            linear = itemView.FindViewById<LinearLayout>(Resource.Id.item_sucursal_recicler);
            linear.Touch += ViewsUtils.ContainerTintRecycler;
            // The position is read when the tap happens rather than when the holder is built,
            // because the same holder is reused for different positions.
            this.linear.Click += (sender, e) => listener(base.AdapterPosition);
        }
    }
}
