/*
 * Shows step two of an order in a RecyclerView: either the items still being searched for, or the
 * unavailable and already-existing items. Alongside the list runs a countdown kept in the shared
 * AdministradorPedidos.Instance.ContadorTiempo. OnCreate seeds or restores the counter and lists,
 * and OnCreateView builds the list, the two-tab selector and the continue button. OnResume
 * subtracts time spent away and starts callbacks to actualizarContadorNoDisp, each taking one
 * second off; OnPause and OnStop stop them. At zero the activity's SesionBolsaTerminada is called.
 * The button cancels the order, asks before cancelling, or moves on to FragmentConfirmarPedido
 * when online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using Newtonsoft.Json;
using CyvoMex.Utilerias.Clases;
using Android.Content.Res;
using Android.Graphics;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BaseDrawerActivity = CyvoMex.BaseDrawerActivity;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using FragmentActivity = AndroidX.Fragment.App.FragmentActivity;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Android.Graphics.Drawables;
using System.Security.Principal;

namespace CyvoMex
{
    public class FragmentEstadosPedidos2 : Fragment
    {
        public const string TAG = "FragmentEstadosPedidos2";
        private View layout;
        private RecyclerView listView;
        private AdapterRecyclerBusquedaNoDisponible _adapter;
        private ImageView _starImage;
        private TextView _minutes;
        private TextView _seconds;
        private ProgressBar _progress;
        private Button btnB;
        /// <summary>
        /// Static, so it is shared by every instance of this fragment and outlives any one of them.
        /// The continue button overwrites it with the selected Reservados items, and it is saved to
        /// and restored from the instance-state bundle.
        /// </summary>
        public static List<ItemProductoPedido> reservadoSeleccionados = new List<ItemProductoPedido>();
        TextView textbotonCont;
        AdministradorPedidos pedidos;
        FragmentEstadosPedidos fragmentEstadosPedidos;
        int tiempoTranscurrido;
        object fragmentEstados;
        private bool inicioContador = true;
        private List<ItemProductoPedido> itemProductoPedidoSimilars;
        private List<ItemProductoPedido> itemProductoTallas;
        /// <summary>
        /// Holds the list shown when the view was first built. It is what OnSaveInstanceState
        /// writes out, so a recreated fragment restores this list rather than whatever a tab click
        /// displayed later.
        /// </summary>
        private List<ItemProductoPedido> _productos = new List<ItemProductoPedido>();
        private List<ItemProductoPedido> ModelosDisponibles;

        /// <summary>
        /// The same settings are used to save and to restore, so the JSON round-trips.
        /// TypeNameHandling.All writes $type so derived item types come back as themselves.
        /// PreserveReferencesHandling.Objects writes $id/$ref so an object shared between entries
        /// is restored once and shared again. ObjectCreationHandling.Replace makes deserialized
        /// collections replace, not merge into, defaults.
        /// </summary>
        JsonSerializerSettings serializationSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTime,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver()
        };

        enum EstadosPedido
        {
            EnBusqueda = 1,
            NoDisponible = 2
        }

        public FragmentEstadosPedidos2() { }

        /// <summary>
        /// Creates the fragment with the shared order manager already attached. inicioContador
        /// decides whether OnCreate resets the countdown. itemProductoTallas is filled from the
        /// current order's Similares list, not from the argument of the same name.
        /// </summary>
        public FragmentEstadosPedidos2(bool inicioContador, List<ItemProductoPedido> itemProductoPedidoSimilars = null, List<TallasDisponiblesDto> itemProductoTallas = null)
        {
            pedidos = AdministradorPedidos.Instance;
            this.inicioContador = inicioContador;
            this.itemProductoPedidoSimilars = itemProductoPedidoSimilars;
            this.itemProductoTallas = AdministradorPedidos.Instance.PedidoActual.Similares;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // Cleared here and again in OnCreateView, so the flag is false whichever lifecycle
            // step runs first.
            ZalvazoApp.CambiarFragmentReservado = false;

            // The counter is reset only on a fresh start that asked for it. A recreated fragment
            // keeps the saved value, and a fragment built with inicioContador false keeps whatever
            // the shared manager already holds.
            if (inicioContador && savedInstanceState == null)
            {
                // The value is in seconds, as actualizarContadorNoDisp reads it through
                // TimeSpan.FromSeconds: 1200 displays as 20:00.
                AdministradorPedidos.Instance.ContadorTiempo = 1200;
            }

            ((ZalvazoApp.ActividadActual as CatalogoActivity)).FuncionesGenerales.PararContadorDiferencia();

            // Recreation path. The default constructor leaves pedidos unset, so it is taken from
            // the singleton before the saved time is read.
            if (savedInstanceState != null)
            {
                //Es recreado
                pedidos = AdministradorPedidos.Instance;
                // Falls back to the current shared value if the bundle has no "tiempo" key.
                pedidos.ContadorTiempo = savedInstanceState.GetInt("tiempo", pedidos.ContadorTiempo);
                _productos = JsonConvert.DeserializeObject<List<ItemProductoPedido>>(savedInstanceState.GetString("productos"), this.serializationSettings);
                reservadoSeleccionados = JsonConvert.DeserializeObject<List<ItemProductoPedido>>(savedInstanceState.GetString("reservados"), this.serializationSettings);
            }
        }

        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
            savedInstanceState.PutString("productos", JsonConvert.SerializeObject(_productos, this.serializationSettings));
            savedInstanceState.PutString("reservados", JsonConvert.SerializeObject(reservadoSeleccionados, this.serializationSettings));
            // Saved after the lists so the restore in OnCreate finds all three keys together.
            savedInstanceState.PutInt("tiempo", pedidos.ContadorTiempo);
        }

        /// <summary>
        /// Receives a "mm:ss" string and shows each part through int.Parse, which drops leading
        /// zeros: "07:05" shows as 7 and 5. A string without a colon or with non-numbers is logged
        /// and the labels keep their previous text.
        /// </summary>
        void cambiarTiempo(string tiempo)
        {
            try
            {
                _minutes.Text = int.Parse(tiempo.Split(':')[0]) + "";
                _seconds.Text = int.Parse(tiempo.Split(':')[1]) + "";
            }
            catch (Exception err)
            {
                Console.WriteLine("Error en FragmentEstadosPedidos -> cambiarTiempo: " + err.Message);
            }
        }

        /// <summary>
        /// Called once per timer event, possibly off the UI thread, so all view work is marshalled
        /// onto the current activity's UI thread. Each call takes one second from the shared
        /// counter and redraws the labels.
        /// </summary>
        private void actualizarContadorNoDisp(object sender, EventArgs e)
        {
            try
            {
                ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                {
                    try
                    {
                        pedidos.ContadorTiempo--;

                        // Math.Max keeps a counter that has gone negative (for example after
                        // OnResume subtracted a long absence) showing 00:00 instead of a negative
                        // span. Example: 61 becomes 60 after the decrement, then "01:00", minutes
                        // 1, seconds 0.
                        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, pedidos.ContadorTiempo));
                        string timeString = t.ToString("mm\\:ss");

                        int minutos = Int32.Parse(timeString.Split(':')[0]);
                        int segundos = Int32.Parse(timeString.Split(':')[1]);

                        // Unlike cambiarTiempo, the labels keep the two-digit text with leading
                        // zeros.
                        _minutes.Text = timeString.Split(':')[0];
                        _seconds.Text = timeString.Split(':')[1];
                        // Both parts are zero only when the clamped counter is 0. The session-end
                        // call therefore fires on the first tick that reaches or passes zero, and
                        // the timer is stopped right after so it does not fire again.
                        if (minutos <= 0 && segundos <= 0)
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SesionBolsaTerminada();
                            AdministradorPedidos.Instance.PararContador();
                        }
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine("Error en FragmentEstadosPedidos -> actualizarContador: " + err.Message);
                    }
                });

            }
            catch (Exception err)
            {
                Console.WriteLine("Error en FragmentEstadosPedidos -> actualizarContador: " + err.Message);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            ZalvazoApp.CambiarFragmentReservado = false;

            // The views found below all live in this inflated layout. InitSelector and
            // crearListaProductos depend on layout and listView being set first.
            layout = inflater.Inflate(Resource.Layout.Fragment_Estado_Pedido2, null);
            listView = layout.FindViewById<RecyclerView>(Resource.Id.listViewPedidos);
            _progress = layout.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progress.Visibility = ViewStates.Gone;
            StepView stepView = new StepView();
            stepView.CambiarPaso(2, layout);
            bool mostrarCheck;

            // The null-conditional chain makes the comparison false when PedidoActual or
            // EnBusqueda is null, so that case falls to the unavailable list. Items in search get
            // checkboxes; the unavailable/existing list does not.
            if (pedidos.PedidoActual?.EnBusqueda?.Count > 0)
            {
                _productos = pedidos.PedidoActual.EnBusqueda;
                mostrarCheck = true;
            }
            else
            {
                // Unavailable items come first, then already-existing ones. See
                // crearListaNoDisponible.
                _productos = crearListaNoDisponible(pedidos.PedidoActual.NoDisponible, pedidos.PedidoActual.YaExistentes);
                mostrarCheck = false;
            }

            crearListaProductos(_productos, mostrarCheck);

            // The handler is subscribed only when the fragmentEstadosPedidos field has been set.
            if (fragmentEstadosPedidos != null)
            {
                fragmentEstadosPedidos.ActualizarTiempo += cambiarTiempo;
            }

            InitSelector();

            // These labels are assigned after the list is built but before OnResume starts the
            // ticks, so actualizarContadorNoDisp always finds them.
            _minutes = layout.FindViewById<TextView>(Resource.Id.tBoxMinutesRes);
            _seconds = layout.FindViewById<TextView>(Resource.Id.tBoxSecondsRes);

            btnB = layout.FindViewById<Button>(Resource.Id.btnSearch);
            // The click handler captures this order object, so it works on the order that was
            // current when the view was created.
            var productosPedido = AdministradorPedidos.Instance.PedidoActual;


            btnB.Click += (sender, e) =>
            {
                // Disabled at once to stop repeated taps. It is re-enabled only on the paths that
                // stay on this screen: the confirmation dialog and the offline message.
                btnB.Enabled = false;
                var reservadoSeleccionadosEnBusqueda = productosPedido.EnBusqueda.Where(x => x.Seleccionado).ToList();
                // Similar items count if either Seleccionado or UltimoSeleccionado is set.
                var reservadoSeleccionadosNoDisp = productosPedido.Similares.Where(x => x.Seleccionado || x.UltimoSeleccionado).ToList();
                reservadoSeleccionados = productosPedido.Reservados.Where(x => x.Seleccionado).ToList();

                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                // Nothing is being searched for or reserved, but something is unavailable. The
                // order is cancelled without asking, and the user is sent back to the client list.
                if (productosPedido.EnBusqueda.Count == 0 && productosPedido.Reservados.Count == 0 && productosPedido.NoDisponible.Count > 0)
                {
                    // ContinueWith runs when CancelarPedido completes in any way, including a
                    // fault. The continuation runs off the UI thread, so the navigation is posted
                    // back with RunOnUiThread.
                    Task cancelResponse =
                         ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido()
                         .ContinueWith(x =>
                         {
                             (this.Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                             {
                                 (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                                 Fragment tempFragment = new FragmentListadeClientes();
                                 FragmentManager fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                                 FragmentTransaction fragAuxTransaction = fragmentManager.BeginTransaction();
                                 fragAuxTransaction.Replace(Resource.Id.content_frame, tempFragment, "FragmentListadeClientes");
                                 // CommitAllowingStateLoss lets the replacement go through even if
                                 // the activity has already saved its state while the cancel call
                                 // was pending.
                                 fragAuxTransaction.CommitAllowingStateLoss();
                                 ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                             });
                         });
                }
                else if (reservadoSeleccionadosEnBusqueda.Count == 0 && reservadoSeleccionados.Count == 0 && reservadoSeleccionadosNoDisp.Count == 0)
                {
                    // this.Activity is null once the fragment is detached, so the globally tracked
                    // activity is used instead.
                    Activity actividadActual = this.Activity ?? ZalvazoApp.ActividadActual;
                    CatalogoActivity cat = actividadActual as CatalogoActivity;
                    string title = actividadActual.Resources.GetString(Resource.String.AcercaGenerarPedidoText);
                    string message = actividadActual.Resources.GetString(Resource.String.AcercaGenerarPedidoMessageCancel);
                    string cancel = actividadActual.Resources.GetString(Resource.String.AcercaGenerarPedidoCancelar);
                    // Runs only if the user confirms. It shows the spinner, waits for the
                    // cancellation, then clears the back stack and hides the spinner.
                    EventHandler<DialogClickEventArgs> eventHandlerOk = async (senderAlerta, eAlerta) =>
                    {
                        cat.SetProgressVisibility(ViewStates.Visible);
                        await cat.CancelarPedido();
                        (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    };
                    // The spinner shown above is hidden and the button re-enabled before the
                    // dialog appears, so dismissing the dialog leaves the screen usable.
                    cat.SetProgressVisibility(ViewStates.Gone);
                    btnB.Enabled = true;
                    cat.MostrarDialogoGenerico(title, message, eventHandlerOk, null, null, cancel); ;

                }
                else if (reservadoSeleccionadosEnBusqueda.Count > 0 || reservadoSeleccionados.Count > 0 || reservadoSeleccionadosNoDisp.Count > 0)
                {
                    // This condition is the exact complement of the previous one, so it is reached
                    // whenever at least one item in any of the three lists is selected.
                    IsConnected();
                }
            };

            return layout;
        }

        /// <summary>
        /// Each item's NombreContacto is filled from the contact store by ClaveContacto. When no
        /// contact is found and the key is 0, the current user's Nombre and ApellidoPaterno are
        /// used instead. Each item is then passed through CompletarInformacionProductos, and the
        /// object it returns is marked Seleccionado. A new layout manager and adapter replace the
        /// previous ones on every call, which is how the tab clicks switch lists.
        /// </summary>
        private void crearListaProductos(List<ItemProductoPedido> productosLista, bool mostrarCheck = true)
        {
            try
            {
                string zonaPrecios = AdministradorComun.Instance.ZonaPreciosActual;
                productosLista.ForEach(x =>
                {
                    var response = AdministradorContactos.Instance.ObtenerContacto((x.ClaveContacto).ToString());

                    if (response != null)
                    {
                        x.NombreContacto = response.Nombre;
                    }
                    else
                    {
                        // A missing contact with any non-zero key leaves NombreContacto unchanged.
                        if (x.ClaveContacto == 0)
                        {
                            var personal = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente;
                            x.NombreContacto = personal.Nombre + " " + personal.ApellidoPaterno;
                        }
                    }

                    x = AdministradorProductos.Instance.CompletarInformacionProductos(x, false);
                    x.Seleccionado = true;
                });
                
                var metodoScroll = new LayoutSmooth(ZalvazoApp.ActividadActual);
                var mLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                _adapter = new AdapterRecyclerBusquedaNoDisponible(productosLista, mostrarCheck,mLayoutManager, metodoScroll, this.Activity);
                listView.SetLayoutManager(mLayoutManager);
                listView.SetAdapter(_adapter);
            }
            catch (Exception err)
            {
                // On any failure the RecyclerView keeps its previous adapter and the error is only
                // logged.
                Console.WriteLine("Error en FragmentEstadosPedidos2 -> crearListaProductos: " + err.Message);
            }
        }

        /// <summary>
        /// Runs after OnCreateView, every time the fragment returns to the foreground.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            pedidos = AdministradorPedidos.Instance;

            // Time counted by the activity while this fragment was away is taken off the shared
            // counter. Example: 900 left and 30 elapsed gives 870.
            tiempoTranscurrido = (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.TiempoTranscurrido;
            if (tiempoTranscurrido > 0)
            {
                // TiempoTranscurrido is zeroed just after this, so the same interval is not
                // subtracted twice on the next resume.
                pedidos.ContadorTiempo = pedidos.ContadorTiempo - tiempoTranscurrido;
            }

            (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.TiempoTranscurrido = 0;
            (base.Activity as BaseDrawerActivity).SetActionBarTitle(base.Resources.GetString(Resource.String.TituloPedido));
            (base.Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;

            (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.PararContadorDiferencia();

            // Restarts the per-second callbacks. OnPause stops them, so each resume starts exactly
            // one running timer from this fragment.
            AdministradorPedidos.Instance.IniciarContador(actualizarContadorNoDisp);
        }

        /// <summary>
        /// Stops this fragment's ticks. If the fragment is still visible (for example the activity
        /// went to the background), the activity's own counter is started. OnResume later reads its
        /// TiempoTranscurrido and subtracts it.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            pedidos.PararContador();

            if (IsVisible)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.IniciarContador();

            }
        }

        /// <summary>
        /// When the fragment is no longer visible, both the order timer and the activity's
        /// difference counter are stopped. Neither keeps running after this screen has been left.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            if (!IsVisible)
            {
                pedidos.PararContador();
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.PararContadorDiferencia();
            }
        }

        /// <summary>
        /// Sets up two tabs: "in search" (background) and "not available" (background_nodisp).
        /// Clicking a tab rebuilds the list and paints the chosen tab white and the other light
        /// grey. Each tab is shown or hidden, and its labels aligned, from the summed
        /// CantidadSolicitada of each list.
        /// </summary>
        public void InitSelector()
        {
            var _textBusqueda = layout.FindViewById<TextView>(Resource.Id.txtBusqueda);
            var contBusqueda = layout.FindViewById<TextView>(Resource.Id.txtContBusqueda);
            var background = layout.FindViewById<LinearLayout>(Resource.Id.background);
            _textBusqueda.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            contBusqueda.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);

            var textoNoDisp = layout.FindViewById<TextView>(Resource.Id.txtNoDisponibleSelector);
            var txtcontnodis = layout.FindViewById<TextView>(Resource.Id.txtCountNoDisponible);
            var background_nodisp = layout.FindViewById<LinearLayout>(Resource.Id.background_nodisp);
            textoNoDisp.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            txtcontnodis.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);

            background.Click += delegate
            {
                // The in-search tab uses the default mostrarCheck of true, so its rows show
                // checkboxes.
                crearListaProductos(AdministradorPedidos.Instance.PedidoActual.EnBusqueda);
                background.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                background_nodisp.SetBackgroundColor(Android.Graphics.Color.ParseColor("#F2F2F2"));
            };
            background_nodisp.Click += delegate
            {
                List<ItemProductoPedido> listaNoDisponible = crearListaNoDisponible(AdministradorPedidos.Instance.PedidoActual.NoDisponible, AdministradorPedidos.Instance.PedidoActual.YaExistentes);
                // The merged unavailable and already-existing list is shown without checkboxes.
                crearListaProductos(listaNoDisponible, false);
                background_nodisp.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                background.SetBackgroundColor(Android.Graphics.Color.ParseColor("#F2F2F2"));
            };

            // These are quantity sums, not item counts. Example: items with quantities 1 and 3
            // give 4.
            int cantidadEnBusqueda = 0, cantidadNoDisponible = 0, cantidadYaExistente = 0;
            pedidos.PedidoActual.EnBusqueda.ForEach(x =>
            {
                cantidadEnBusqueda += x.CantidadSolicitada;
            });
            pedidos.PedidoActual.NoDisponible.ForEach(x =>
            {
                cantidadNoDisponible += x.CantidadSolicitada;
            });
            pedidos.PedidoActual.YaExistentes.ForEach(x =>
            {
                cantidadYaExistente += x.CantidadSolicitada;
            });


            // With any quantity in search, both tabs are shown centred and the in-search tab
            // starts highlighted. The count labels are drawn in red.
            if (cantidadEnBusqueda >= 1)
            {
                if (cantidadEnBusqueda >= 1 || cantidadYaExistente >= 1)
                {
                    background_nodisp.Visibility = ViewStates.Visible;
                    background.Visibility = ViewStates.Visible;
                    _textBusqueda.Gravity = GravityFlags.Center;
                    contBusqueda.Gravity = GravityFlags.Center;
                    textoNoDisp.Gravity = GravityFlags.Center;
                    txtcontnodis.Gravity = GravityFlags.Center;
                    background.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    background_nodisp.SetBackgroundColor(Android.Graphics.Color.ParseColor("#F2F2F2"));

                    txtcontnodis.SetTextColor(Android.Graphics.Color.ParseColor("#a71818"));
                    contBusqueda.SetTextColor(Android.Graphics.Color.ParseColor("#a71818"));
                }
                
            }

            // Only in-search quantities: the second tab is hidden and the first tab's labels move
            // to the left.
            if (cantidadNoDisponible == 0 && cantidadYaExistente == 0 && cantidadEnBusqueda >= 1)
            {
                background_nodisp.Visibility = ViewStates.Gone;
                _textBusqueda.Gravity = GravityFlags.Left;
                contBusqueda.Gravity = GravityFlags.Left;

            }
            // Nothing in search but something unavailable or existing: the first tab is hidden and
            // the second tab's labels move left. When all three sums are 0, neither branch here
            // changes visibility.
            if (cantidadEnBusqueda == 0)
            {
                if (cantidadNoDisponible >= 1 || cantidadYaExistente >= 1)
                {
                    background.Visibility = ViewStates.Gone;
                    textoNoDisp.Gravity = GravityFlags.Left;
                    txtcontnodis.Gravity = GravityFlags.Left;
                }
            }
            
            contBusqueda.Text = "(" + string.Format("{0}", cantidadEnBusqueda) + ")";
            // The second tab shows unavailable and already-existing quantities together. Example:
            // 2 and 1 display as "(3)".
            txtcontnodis.Text = "(" + string.Format("{0}", (cantidadNoDisponible + cantidadYaExistente)) + ")";
        }

        /// <summary>
        /// Builds a new list holding every unavailable item followed by every already-existing one,
        /// in their original order. A null input is skipped, so two nulls give an empty list. The
        /// items themselves are the same objects, not copies. null is returned only if an exception
        /// is caught.
        /// </summary>
        private List<ItemProductoPedido> crearListaNoDisponible(List<ItemProductoPedido> listaNoDisponible, List<ItemProductoPedido> listaYaExiste)
        {
            try
            {
                List<ItemProductoPedido> listaFinal = new List<ItemProductoPedido>();
                if (listaNoDisponible != null)
                {
                    foreach (var item in listaNoDisponible)
                    {
                        listaFinal.Add(item);
                    }
                }
                if (listaYaExiste != null)
                {
                    foreach (var item in listaYaExiste)
                    {
                        listaFinal.Add(item);
                    }
                }

                return listaFinal;

            }
            catch (Exception err)
            {
                System.Console.WriteLine("Error en FragmentEstadosPedidos2: " + err.Message);
            }
            return null;
        }

        protected async void IsConnected()
        {
            // The connection check reads a static flag rather than probing the network here.
            bool IsConnected = NorvaTor.Core.Utilerias.ValidateConexionInternet.internet;

            if (!IsConnected)
            {
                if (ZalvazoApp.ActividadActual != null)
                {
                    String title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.CatalogoErrorValidadTitulo);
                    String message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.CatalogoErrorValidadMessageTitulo);
                    String stringOk = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Ok);

                    // The OK handler does nothing, so dismissing the dialog just leaves the user
                    // on this screen.
                    EventHandler<DialogClickEventArgs> eventHandlerOk = (sender, e) =>
                    {
                        return;
                    };

                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(title, message, eventHandlerOk, null, null, stringOk);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    // The button was disabled by the click handler. It is re-enabled and repainted
                    // white here so the user can retry; textbotonCont is repainted only when it is
                    // set.
                    btnB.Enabled = true;
                    btnB.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    textbotonCont?.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                }
            }
            else
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
               
                // Online path: the confirmation screen replaces the content frame. It is added to
                // the back stack, so Back returns to this fragment and its OnResume restarts the
                // countdown.
                Fragment tempFragment = new FragmentConfirmarPedido();
                FragmentManager fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                FragmentTransaction fragAuxTransaction = fragmentManager.BeginTransaction();
                fragAuxTransaction.Replace(Resource.Id.content_frame, tempFragment, "FragmentConfirmarPedido");
                fragAuxTransaction.AddToBackStack(null);
                fragAuxTransaction.Commit();
            }
        }
    }
}
