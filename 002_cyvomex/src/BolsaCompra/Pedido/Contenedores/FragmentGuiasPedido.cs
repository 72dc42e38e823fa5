/*
 * Loads the shipping guides of the current order and shows them in a vertical list. The
 * constructor takes the shared AdministradorConsultaPedidos instance. OnCreateView inflates the
 * layout, resolves the host activity and gives the RecyclerView a linear layout manager, then
 * starts ConsultarGuiasPedido through RunOnUiThread. That method shows the catalog activity's
 * progress indicator and awaits the order summary. If guides come back, it binds them through a
 * new adapter; if not, it shows an accept-only dialog with the last error message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Calidad.Dto;
using NorvaTor.Core.Entidades;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex;
using CyvoMex.Recursos.Graficos;
//using static NorvaTor.Core.Negocio.AdministradorStock;
using CyvoMex.BolsaCompra.Pedido.Adaptadores;
using NorvaTor.Core.Compartidos;
using Android.Graphics;
using System.Threading.Tasks;

namespace CyvoMex.BolsaCompra.Pedido.Contenedores
{
    public class FragmentGuiasPedido : AndroidX.Fragment.App.Fragment
    {
        #region variables

        View Vista;
        AndroidX.RecyclerView.Widget.RecyclerView RecyclerGuiasPedido;

        /// <summary>
        /// Unset until the query returns guides, so the adapter built in OnCreateView receives
        /// whatever value it holds at that moment.
        /// </summary>
        List<NorvaTor.Core.BL.Pedidos.Dto.GuiaPorPedidoDto> Guias { get; set; }

        NorvaTor.Core.Negocio.AdministradorConsultaPedidos administradorConsultaPedidos;
        AdapterRecyclerGuiasPedido adapter;
        AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager mLayoutManager;

        Activity Actividad;
        CatalogoActivity catalogoActivity;


        #endregion

        #region costructores
        public FragmentGuiasPedido()
        {
            administradorConsultaPedidos = NorvaTor.Core.Negocio.AdministradorConsultaPedidos.Instance;
        }
        #endregion

        #region Métodos Heredados
        //Oncreate de de Android
        public override void OnCreate(Bundle savedInstanceState)
        {
            //llamado al onCreate de la clase padre
            base.OnCreate(savedInstanceState);
        }

        //on create ,para inflar el layout y vincular las variables con las propiedades del .xml
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflating with a null root means the container's layout parameters are not applied
            // to the root view.
            Vista = inflater.Inflate(Resource.Layout.fragment_guias_pedido, null);

            RecyclerGuiasPedido = Vista.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recycler_guias_pedido);

            // Activity is null when the fragment is not attached, so the app's current activity is
            // used instead.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            // ConsultarGuiasPedido calls this reference directly, so the host must be a
            // CatalogoActivity.
            catalogoActivity = Actividad as CatalogoActivity;
            adapter = new AdapterRecyclerGuiasPedido(Guias, Actividad);

            mLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(Actividad);
            RecyclerGuiasPedido.SetLayoutManager(mLayoutManager);

            // The view is returned without waiting for the query; the list fills in once the
            // summary arrives.
            Actividad.RunOnUiThread(async () =>
            {
                await ConsultarGuiasPedido();
            });

            return Vista;
        }

        private async Task ConsultarGuiasPedido()
        {
            try
            {
                catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                var respuesta = await administradorConsultaPedidos.ConsultarResumenPedidoMovil();

                // When respuesta is non-null, Guias must also be non-null; otherwise the exception
                // lands in the catch below.
                if (respuesta != null && respuesta.Guias.Count > 0)
                {
                    Guias = respuesta.Guias;
                    // A fresh adapter is attached rather than updating the earlier one, which was
                    // built before any guides existed.
                    adapter = new AdapterRecyclerGuiasPedido(Guias, Actividad);
                    RecyclerGuiasPedido.SetAdapter(adapter);
                }
                else
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    string tituloGuias = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.titulo_busqueda_de_direccion);
                    catalogoActivity.MostrarDialogoSoloAceptar(tituloGuias, AdministradorConsultaPedidos.UltimoMensajeError);
                }

                catalogoActivity.SetProgressVisibility(ViewStates.Gone);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentGuiasPedido -> ConsultarGuiasPedido" + ex.Message);
            }
            finally
            {
                // Runs on success, on an empty result and after an exception, so the progress
                // indicator is always hidden at the end.
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            }


        }


        #endregion

    }
}
