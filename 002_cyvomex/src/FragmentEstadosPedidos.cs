/*
 * Shows the reserved products of the current order as a sectioned list, runs a countdown while the
 * screen is in front, and moves the user on to the next order step. OnCreateView reads
 * AdministradorPedidos.Instance.PedidoActual, fills contact names on the reserved items and builds
 * the adapter, or replaces itself with FragmentEstadosPedidos2 when nothing fits this screen. The
 * countdown is kept in the shared pedidos.ContadorTiempo: OnResume subtracts the seconds that
 * FuncionesGenerales counted while away and starts the order timer with actualizarContador, and
 * OnPause and OnStop stop it again. Continuar checks the selection and picks the next fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;
using Android.App;
using Android.Widget;
using Android.Views;
using AndroidX.Core.View;
using Android.Util;
using AndroidX.Core.Content;
using System.Timers;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;
using Newtonsoft.Json;
using Android.Content.Res;
using SectionedRecyclerview.Droid;
using NorvaTor.Core;
using Android.Content;
using AndroidX.Fragment.App;
using CyvoMex.Utilerias.Clases;
using NorvaTor.Core.Datos;
using CyvoMex.Utilerias;

namespace CyvoMex
{
    /// <summary>
    /// Step-two screen of the order flow; it is created with no arguments and reads its data from
    /// the order manager singleton rather than from a Bundle.
    /// </summary>
    public class FragmentEstadosPedidos : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentEstadosPedidos";
        private View layout;
        public PedidoGlobal Respuesta { get; set; }

        private RecyclerView listView;
        private AdapterRecyclerProductosReservados _adapter;

        private TextView _minutes;
        private TextView _seconds;

        private FuncionesGenerales FuncionesGenerales;

        private List<ItemProductoPedido> _productos = new List<ItemProductoPedido>();
        /// <summary>
        /// The same settings serialize and deserialize _productos, so both sides must stay
        /// identical. TypeNameHandling.All writes type names so derived item types come back as
        /// themselves, PreserveReferencesHandling keeps shared objects shared, and RoundtripKind
        /// keeps each date's kind.
        /// </summary>
        private JsonSerializerSettings serializationSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver()
        };
        

        /// <summary>
        /// Clears the reserved-fragment flag and stops the activity's difference counter before
        /// this screen takes over timing, then restores the product list saved under "productos"
        /// when the fragment is being recreated.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            ZalvazoApp.CambiarFragmentReservado = false;
            ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.PararContadorDiferencia();
            if (savedInstanceState != null)
            {
                _productos = JsonConvert.DeserializeObject<List<ItemProductoPedido>>(savedInstanceState.GetString("productos"), serializationSettings);
            }

        }


        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
            // The key must match the one read in OnCreate.
            savedInstanceState.PutString("productos", JsonConvert.SerializeObject(_productos, serializationSettings));
            // Stores the seconds left on the order countdown next to the product list.
            savedInstanceState.PutInt("tiempo", pedidos.ContadorTiempo);
        }

        /// <summary>
        /// Bound to the singleton when the fragment is constructed; OnResume binds it again before
        /// the timer is started.
        /// </summary>
        private AdministradorPedidos pedidos = AdministradorPedidos.Instance;







        /// <summary>
        /// Tick handler given to IniciarContador, called once per tick. A count at zero or below is
        /// reset to 1200 seconds before the decrement, so a fresh count first shows 19:59.
        /// </summary>
        private void actualizarContador(object sender, EventArgs e)
        {
            if (pedidos.ContadorTiempo <= 0)
            {
                pedidos.ContadorTiempo = 1200;
                
            }

            // Work is posted with RunOnUiThread because it writes to TextViews and the tick may
            // arrive on another thread; errors are only logged so one failed tick does not break
            // later ones.
            try
            {
                ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                {

                    try
                    {
                        pedidos.ContadorTiempo -= 1;
                        TimeSpan t = TimeSpan.FromSeconds(pedidos.ContadorTiempo);

                        // The "mm" format only shows the minutes part of the TimeSpan, so 65
                        // seconds becomes "01:05" (d = 1, ss = 5); whole hours are not shown.
                        var timer = t.ToString(@"mm\:ss");
                        // Subscribers get the same "mm:ss" text that the labels show; the
                        // null-conditional call allows having none.
                        ActualizarTiempo?.Invoke(timer);
                        var d = int.Parse(timer.Split(':')[0]);
                        var ss = int.Parse(timer.Split(':')[1]);

                        _minutes.Text = timer.Split(':')[0];
                        _seconds.Text = timer.Split(':')[1];

                        // The decrement runs before this check, so a count of 1 becomes "00:00" on
                        // the next tick, which ends the bag session and stops the timer.
                        if (d <= 0 && ss <= 0)
                        {
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SesionBolsaTerminada();
                            AdministradorPedidos.Instance.PararContador();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error en FragmentEstadosPedidos -> actualizarContador: " + ex.Message);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentEstadosPedidos -> actualizarContador: " + ex.Message);
            }
        }

        /// <summary>
        /// Optional listener that receives the formatted remaining time on each tick.
        /// </summary>
        public Action<string> ActualizarTiempo;
        /// <summary>
        /// Seconds that FuncionesGenerales reports as passed while this screen was not running;
        /// read in OnResume.
        /// </summary>
        private int tiempoTranscurrido;
   

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ZalvazoApp.CambiarFragmentReservado = false;

            // Inflated with no parent, so the layout is returned to the fragment manager and not
            // attached here.
            layout = inflater.Inflate(Resource.Layout.fragment_productos_reservados, null);
            textoContador = layout.FindViewById<TextView>(Resource.Id.txtSeconds);
            _minutes = layout.FindViewById<TextView>(Resource.Id.txtMinutes);
            _seconds = layout.FindViewById<TextView>(Resource.Id.txtSeconds);

            // set up adapter
            listView = layout.FindViewById<RecyclerView>(Resource.Id.rvResultados);
            // Marks step 2 in the step indicator of the inflated layout.
            new StepView().CambiarPaso(2, layout);
            _progress = layout.FindViewById<ProgressBar>(Resource.Id.progressMain);
            _progress.Visibility = ViewStates.Gone;
            if (pedidos?.PedidoActual != null)
            {
                var datos = pedidos?.PedidoActual;

                // Stays here when there are reserved items, or similar items together with items
                // still in search or not available; any other order state is handed straight to
                // FragmentEstadosPedidos2.
                if ((datos?.Reservados?.Count > 0) ||
                ((datos?.Similares?.Count > 0) && (datos?.EnBusqueda.Count > 0 || datos?.NoDisponible.Count > 0)))
                {
                    string zonaPrecios = AdministradorComun.Instance.ZonaPreciosActual;

                    datos.Reservados.ForEach(x =>
                    {
                        // Contacts are looked up by the key's string form. When none is found and
                        // the key is 0, the current user's name and paternal surname are shown.
                        var contacto = AdministradorContactos.Instance.ObtenerContacto(x.ClaveContacto.ToString());
                        if (contacto != null)
                        {
                            x.NombreContacto = contacto.Nombre;
                        }
                        else if (x.ClaveContacto == 0)
                        {
                            var c = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente;
                            x.NombreContacto = c.Nombre + " " + c.ApellidoPaterno;
                        }

                        x = AdministradorProductos.Instance.CompletarInformacionProductos(x, true);
                    });

                    LinearLayoutManager llm = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                    LayoutSmooth lms = new LayoutSmooth(ZalvazoApp.ActividadActual);


                    // Only similar items marked UltimoSeleccionado are passed to the adapter, next
                    // to all reserved items.
                    var similaresSeleccionados = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.UltimoSeleccionado).ToList();
                    var elementos = new AdapterProductosReservados(datos?.Reservados, similaresSeleccionados, this, llm, lms);
                    listView.SetLayoutManager(llm);
                    // Empty sections get no header, and no section shows a footer.
                    elementos.ShouldShowHeadersForEmptySections(false);
                    elementos.ShouldShowFooters(false);
                    listView.SetAdapter(elementos);
                    InitSelector();

                    btn = layout.FindViewById<Button>(Resource.Id.btnOrderFooter);

                    // The button is disabled and the progress bar shown before Continuar; only
                    // Continuar's empty-selection path turns them back.
                    btn.Click += (object sender, EventArgs e) =>
                    {
                        ((Button)sender).Enabled = false;
                        _progress.Visibility = ViewStates.Visible;
                        Continuar();
                    };
                }
                else
                {
                    // This replacement is not added to the back stack, so going back skips this
                    // screen.
                    var hijo = new FragmentEstadosPedidos2(false);
                    var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    var fragmentTransaction = fragmentManager.BeginTransaction();
                    fragmentTransaction.Replace(Resource.Id.content_frame, hijo, "FragmentEstadosPedidos2");
                    fragmentTransaction.Commit();
                }
            }

            // Hidden here as well so that every path returns the layout with the progress bar
            // gone.
            _progress.Visibility = ViewStates.Gone;
            return layout;
        }
        public override void OnResume()
        {
            base.OnResume();
            pedidos = AdministradorPedidos.Instance;
            tiempoTranscurrido = ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.TiempoTranscurrido;
            // Example: 300 seconds left and 120 away gives 180; 400 away gives Math.Max(1, -100) =
            // 1, so the next tick reaches 00:00 and ends the session instead of hitting the reset
            // to 1200.
            if(tiempoTranscurrido > 0) {
                pedidos.ContadorTiempo = Math.Max(1, pedidos.ContadorTiempo - tiempoTranscurrido);
            }
            ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.TiempoTranscurrido = 0;
            ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.actividad_productos_reservados));
            ((BaseDrawerActivity)Activity).toolbar.Subtitle = ((CatalogoActivity)ZalvazoApp.ActividadActual).nombreSucursal;

            ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.PararContadorDiferencia();
            AdministradorPedidos.Instance.IniciarContador(actualizarContador);
        }

        /// <summary>
        /// Stops the order timer; when the fragment is still visible the activity's own counter is
        /// started instead, so time keeps being measured.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            pedidos.PararContador();
            if (IsVisible)
            {
                ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.IniciarContador();
            }
        }

        /// <summary>
        /// Once the fragment is no longer visible, both the order timer and the activity's
        /// difference counter are stopped.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            if (!IsVisible)
            {
                pedidos.PararContador();
                ((CatalogoActivity)ZalvazoApp.ActividadActual).FuncionesGenerales.PararContadorDiferencia();
                
            }
        }


        /// <summary>
        /// count and total are written by UpdateCounters; showStarPrice chooses which price it
        /// adds.
        /// </summary>
        int count;
        double total;
        ProgressBar _progress;
        private Button btn;
        const int _undoHideDelay = 5000;

        bool showStarPrice;
        private TextView textoContador;
        private TextView textboton;


        public void InitSelector()
        {
        }

        public void NotifyDataSetChanged()
        {
        }
        /// <summary>
        /// Sums the quantities and prices of the selected reserved items in Respuesta. Example:
        /// quantities 2 and 3 at prices 10 and 4 give count 5 and total 2×10 + 3×4 = 32. Each price
        /// is the zone price of the product found through the Lucene lookup.
        /// </summary>
        public void UpdateCounters()
        {
            var _selectedItems = Respuesta.Reservados.Where(x => x.Seleccionado).ToList();

            count = _selectedItems.Sum(x => x.CantidadSolicitada);

            total = 0;

            foreach (var producto in _selectedItems)
            {
                Producto auxProducto = NorvaTor.Core.Negocio.AdministradorProductos.Instance.ObtenerProductoLucene(producto.ClaveProducto);
                Producto.ZonaDto precios = AdministradorProductos.Instance.ObtenerPreciosPorZona(auxProducto);
                if (showStarPrice)
                {
                    total += Convert.ToDouble(precios.PrecioEsctrella) * producto.CantidadSolicitada;
                }
                else
                {
                    total += Convert.ToDouble(precios.PrecioConsumidor) * producto.CantidadSolicitada;
                }
                
            }
        }

        /// <summary>
        /// Runs after the footer button is pressed. It needs at least one selected reserved item,
        /// or failing that one similar item marked UltimoSeleccionado, before leaving this screen.
        /// </summary>
        protected void Continuar()
        {
            var _selectedItems = pedidos.PedidoActual.Reservados.Where(x => x.Seleccionado).ToList();
            var enBusqueda = pedidos.PedidoActual.EnBusqueda;
            var sinExistencia = pedidos.PedidoActual.NoDisponible;
            var yaExistentes = pedidos.PedidoActual.YaExistentes;


            if (!_selectedItems.Any())
            {
                _selectedItems = pedidos?.PedidoActual?.Similares?.Where(x => x.UltimoSeleccionado)?.ToList();
            }

            if (!_selectedItems.Any())
            {
                var alert2 = ((CatalogoActivity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.lbl_alerta_pedido);
                var msg2 = ((CatalogoActivity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.lbl_seleccione_productos);
                var aceptar2 = ((CatalogoActivity)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.lbl_aceptar);
                // The accept handler does nothing more, so the user stays on this screen with the
                // button enabled again.
                EventHandler<DialogClickEventArgs> aceptarlistener2 = (sender, e) => { return; };

                ((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarDialogoGenerico(alert2, msg2, aceptarlistener2, null, null, aceptar2, null);
                btn.Enabled = true;
                _progress.Visibility = ViewStates.Gone;
                return;
            }

            _progress.Visibility = ViewStates.Gone;

            // Every item still in search is marked as selected before moving on.
            pedidos.PedidoActual?.EnBusqueda.ForEach(x => { x.Seleccionado = true;});

            // Goes to FragmentEstadosPedidos2 while any item is in search or not available, and
            // otherwise to order confirmation. Both are put on the back stack, and
            // CommitAllowingStateLoss lets the commit go through even after the activity's state
            // has been saved.
            if (pedidos.PedidoActual.EnBusqueda.Count >= 1 || pedidos.PedidoActual.NoDisponible.Count >= 1)
            {
                var hijo = new FragmentEstadosPedidos2(false);
                var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                var fragmentTransaction = fragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.content_frame, hijo, "FragmentEstadosPedidos2");
                fragmentTransaction.AddToBackStack(null);
                fragmentTransaction.CommitAllowingStateLoss();
            }
            else
            {
                var hijo = new FragmentConfirmarPedido();
                var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                var fragmentTransaction = fragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.content_frame, hijo, "FragmentConfirmarPedido");
                fragmentTransaction.AddToBackStack(null);
                fragmentTransaction.CommitAllowingStateLoss();
            }
        }

        bool Selected(int id)
        {
            return false;
        }
    }
}
