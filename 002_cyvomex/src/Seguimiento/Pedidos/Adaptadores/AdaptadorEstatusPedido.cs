/*
 * Shows one row per order status, each with a looping Lottie animation, a localized status name, a
 * piece count and a total amount. Status keys map to text and to animation files through two
 * switches. A tap on a row goes back through the adapter to the hosting FragmentConsultasPedidos.
 * The fragment opens the detail for that status or, when a guide number has been assigned, the
 * guide list. Each holder keeps a reference to its adapter so it can reach the list, the user
 * manager and the fragment.
 */
using Activity = Android.App.Activity;
using System;
using System.Collections.Generic;
using System.Text;
using NorvaTor.Core.Negocio;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using static Android.Views.View;
using Com.Airbnb.Lottie;
using Android.Graphics;
using Android.Widget;
using NorvaTor.Core.Utilerias;
using Android.Content;

namespace CyvoMex.Seguimiento.Pedidos.Adaptadores
{
    public class AdaptadorEstatusPedido : RecyclerView.Adapter
    {
        /// <summary>
        /// Rows in display order; a row's position indexes this list directly.
        /// </summary>
        private List<ItemEstatusPedido> estatusPedidos;
        private Activity activity;
        /// <summary>
        /// Its flags are read when a row is named or tapped, not here. So call-center and Estrella
        /// status reflect their values at that moment.
        /// </summary>
        private AdministradorUsuarios administradorUsuarios;
        /// <summary>
        /// Receives the navigation calls made from row taps.
        /// </summary>
        private FragmentConsultasPedidos mFragment;

        public AdaptadorEstatusPedido(List<ItemEstatusPedido> lista, Activity activity, FragmentConsultasPedidos fragment)
        {
            estatusPedidos = lista;
            this.activity = activity;
            administradorUsuarios = AdministradorUsuarios.Instance;
            this.mFragment = fragment;
        }

        public override int ItemCount
        {
            get
            {

                return estatusPedidos.Count;
            }
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ItemEstatusPedido itemActual = ObtenerEstatusActual(position);
            var vholder = holder as RecyclerViewHolder;

            // The animation named by ObtenerAnimacionEstatus is loaded before looping is set and
            // playback starts. A recycled holder therefore restarts with the new row's animation.
            vholder.Imagen.SetAnimation(ObtenerAnimacionEstatus(itemActual.ClaveEstatusPedido));
            vholder.NombreEstatus.Text = ObtenerNombreEstatus(itemActual.ClaveEstatusPedido);
            // The count is converted to text and placed into the CantidadPiezas resource format.
            vholder.CantidadProductos.Text = string.Format(this.activity.Resources.GetString(Resource.String.CantidadPiezas),itemActual.CantidadTotalProductos.ToString());
            // The total is passed to the shared price formatter as its string form.
            vholder.PrecioEstatus.Text = UtileriasDeTexto.FormatoDePrecio(itemActual.ImporteTotalProductos.ToString());

            vholder.Imagen.Loop(true);
            vholder.Imagen.PlayAnimation();

        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var layoutInflater = LayoutInflater.From(parent.Context);
            var view = layoutInflater.Inflate(Resource.Layout.item_estatus_pedidos, null, false);

            // Passing the adapter lets the holder look up its status and reach the fragment when
            // it is tapped.
            return new RecyclerViewHolder(view, this);


        }

        /// <summary>
        /// Returns null instead of throwing when pos is outside the list, for example -1
        /// (NO_POSITION) from a holder that is being removed. The tap handler relies on this null
        /// to ignore the tap.
        /// </summary>
        public ItemEstatusPedido ObtenerEstatusActual(int pos)
        {
            try
            {
                return estatusPedidos[pos];
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ProductoActual: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// A key with no matching case falls through the switch and yields an empty string.
        /// Reservado is the only key whose text depends on the user: call-center users see
        /// Pendientes and everyone else sees ReservadosParaTiParaTi.
        /// </summary>
        public string ObtenerNombreEstatus(int clave)
        {
            var texto = string.Empty;
            switch (clave)
            {
                case (int)EstatusPedidoEnum.EnPedidoDigital:
                    texto = this.activity.Resources.GetString(Resource.String.PedidoDesdeCCDigital);
                    break;
                case (int)EstatusPedidoEnum.EnBúsqueda:
                    texto = this.activity.Resources.GetString(Resource.String.EnBusqueda);
                    break;
                case (int)EstatusPedidoEnum.EnCamino:
                    texto = this.activity.Resources.GetString(Resource.String.ParaEnvio);
                    break;
                case (int)EstatusPedidoEnum.PorComprar:
                     texto = this.activity.Resources.GetString(Resource.String.PublicadosEnCatalogo);
                    break;
                case (int)EstatusPedidoEnum.PendientePago:
                    texto = this.activity.Resources.GetString(Resource.String.PendientesDePago);
                    break;
                case (int)EstatusPedidoEnum.Pagado:
                    texto = this.activity.Resources.GetString(Resource.String.Pagado);
                    break;
                case (int)EstatusPedidoEnum.Reservado:
                    if (administradorUsuarios.EsCallCenter)
                    {
                        texto = this.activity.Resources.GetString(Resource.String.Pendientes);
                    }
                    else
                    {
                        texto = this.activity.Resources.GetString(Resource.String.ReservadosParaTiParaTi);
                    }
                    break;
                case (int)EstatusPedidoEnum.Open2:
                    texto = this.activity.Resources.GetString(Resource.String.PaqueteEmpaquetado);
                    break;
                case (int)EstatusPedidoEnum.NumeroGuiaAsignado:
                    texto = this.activity.Resources.GetString(Resource.String.AbreTuPaquete);
                    break;
            }
            return texto;
        }

        /// <summary>
        /// Returns the name of a Lottie asset; an unknown key gives an empty string. Some keys
        /// share files: EnPedidoDigital reuses EnCamino.json, and PorComprar reuses pagados.json.
        /// </summary>
        public string ObtenerAnimacionEstatus(int clave)
        {
            var animacion = string.Empty;
            switch (clave)
            {
                case (int)EstatusPedidoEnum.EnPedidoDigital:
                    animacion = "EnCamino.json";
                    break;
                case (int)EstatusPedidoEnum.EnBúsqueda:
                    animacion = "EnBusqueda.json";
                    break;
                case (int)EstatusPedidoEnum.EnCamino:
                    animacion = "EnCamino.json";
                    break;
                case (int)EstatusPedidoEnum.PorComprar:
                    animacion = "pagados.json";
                    break;
                case (int)EstatusPedidoEnum.PendientePago:
                    animacion = "PendientePago.json";
                    break;
                case (int)EstatusPedidoEnum.Pagado:
                    animacion = "pagados.json";
                    break;
                case (int)EstatusPedidoEnum.Reservado:
                    animacion = "reservados.json";
                    break;
                case (int)EstatusPedidoEnum.Open2:
                    animacion = "box.json";
                    break;
                case (int)EstatusPedidoEnum.NumeroGuiaAsignado:
                    animacion = "guias.json";
                    break;
                default:
                    break;

            }
            return animacion;
        }
        /// <summary>
        /// The holder handles its own clicks as the row's View.IOnClickListener, not through a C#
        /// event.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder, IOnClickListener
        {
            public View view;
            public LottieAnimationView Imagen;
            public TextView NombreEstatus;
            public TextView CantidadProductos;
            public TextView PrecioEstatus;

            public AdaptadorEstatusPedido adapter;
            public RecyclerViewHolder(View view, AdaptadorEstatusPedido adapter) : base(view)
            {
                this.view = view;
                Imagen = view.FindViewById<LottieAnimationView>(Resource.Id.img_estatus);
                NombreEstatus = view.FindViewById<TextView>(Resource.Id.lbl_nombre_estatus);
                CantidadProductos = view.FindViewById<TextView>(Resource.Id.lbl_productos_cantidad);
                PrecioEstatus = view.FindViewById<TextView>(Resource.Id.lbl_precio_estatus);
                this.adapter = adapter;
                // Clicks on the whole row land in OnClick below.
                this.view.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                // The status is resolved from AdapterPosition at tap time, so a holder reused for
                // another row routes by that row's status.
                var estatus=adapter.ObtenerEstatusActual(AdapterPosition);
                if (estatus == null)
                {
                    return;
                }

                switch (estatus.ClaveEstatusPedido)
                {
                    case (int)EstatusPedidoEnum.EnPedidoDigital:
                        
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.EnPedidoDigital);
                        break;
                    case (int)EstatusPedidoEnum.EnBúsqueda:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.EnBúsqueda);
                        break;
                    case (int)EstatusPedidoEnum.EnCamino:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.EnCamino);
                        break;
                    // Only users who are both Estrella and call center get the PorComprar detail;
                    // every other user gets the Pagado detail. For example, an Estrella user
                    // without call-center rights who taps this row opens Pagado.
                    case (int)EstatusPedidoEnum.PorComprar:
                        if (!adapter.administradorUsuarios.EsEstrella)
                        {
                            adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.Pagado);
                        }
                        else
                        {
                            if (adapter.administradorUsuarios.EsCallCenter)
                            {
                                adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.PorComprar);
                            }
                            else
                            {
                                adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.Pagado);
                            }

                        }
                        break;
                    case (int)EstatusPedidoEnum.PendientePago:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.PendientePago);
                        break;
                    case (int)EstatusPedidoEnum.Pagado:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.Pagado);
                        break;
                    case (int)EstatusPedidoEnum.Reservado:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.Reservado);
                        break;
                    case (int)EstatusPedidoEnum.Open2:
                        adapter.mFragment.verDetallePedidos((int)EstatusPedidoEnum.Open2);
                        break;
                   
                    // In C# the order of case labels does not matter, so NumeroGuiaAsignado below
                    // is still matched. Keys with no case do nothing.
                    default:
                        break;
                    // An assigned guide number opens the guide list instead of a status detail.
                    case (int)EstatusPedidoEnum.NumeroGuiaAsignado:
                        adapter.mFragment.MostrarGuias();
                        break;

                }
            }
        }
    }
}
