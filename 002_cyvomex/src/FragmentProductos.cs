/*
 * Shows a product catalogue in one of three RecyclerView layouts: a two-column grid, a
 * three-column grid or a vertical list. The user switches layout from a menu or with a pinch
 * gesture. Most state lives in the shared AdministradorProductos singleton: its flags say whether
 * a main, secondary or detail search is running, and its lists hold the products to show.
 * mostrarProductos turns that state into the visible view, adapter and event subscriptions, then
 * starts a background load whose batches arrive through actualizarAdapter. Layout-manager state
 * and the clicked position are parked in static ZalvazoApp fields and the static posicion, so a
 * recreated fragment can scroll back. The layout managers from OnCreateView and the menu items
 * from OnCreateOptionsMenu must exist before mostrarProductos and cambiarVista touch them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Presentacion;
using NorvaTor.Core.Utilerias;
using CyvoMex.UI.Consumo;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Snackbar;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;
using Math = System.Math;
using String = System.String;
using Uri = Android.Net.Uri;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace CyvoMex
{
    /// <summary>
    /// Implements IMenuItemOnMenuItemClickListener so the three layout submenu items can be routed
    /// through OnMenuItemClick to the same switch as the options menu.
    /// </summary>
    public class FragmentProductos : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        public const string TAG = "FragmentProductos";
        private string title;
        private View layout;
        /// <summary>
        /// Static running zoom value shared with the nested ScaleListener. It is reset to 2.5 at
        /// the start of each pinch and clamped to the range 1 to 4.
        /// </summary>
        private static float mScaleFactor = 1f;
        /// <summary>
        /// Fed every touch on the three recycler views by Viewtouch; built in OnCreateView with a
        /// ScaleListener bound to this fragment.
        /// </summary>
        private ScaleGestureDetector mScaleDetector;
        private RecyclerView _listView;
        private AdapterListaProductosRecycler _adapterLista;
        private GridRecyclerView _gridView_detailed;
        private GridBigAdapterRecycler _gridBigAdapter;
        private GridRecyclerView _gridView_small;
        /// <summary>
        /// Layout mode that mostrarProductos last wired up. A branch there runs only when the
        /// requested mode differs from this one, so setting it to Vacia forces a full rebuild on
        /// the next call.
        /// </summary>
        private TipoListaMostrar listaAnterior = TipoListaMostrar.Vacia;
        private GridSmallAdapterRecycler _gridSmallAdapter;
        /// <summary>
        /// Shared singleton holding the search flags, product lists, current layout mode and the
        /// PublicarProductos event; it is reassigned from Instance in several places.
        /// </summary>
        public AdministradorProductos administrador;
        /// <summary>
        /// Static, so every instance shares it. It is replaced in each OnCreateView and cancelled
        /// in OnDestroyView, which stops loads started by agregarProductoLista for the old view.
        /// </summary>
        public  static CancellationTokenSource tokenCancelacion;
        private CancellationTokenSource tokenCancelacionBorrarBusqueda;
        public CatalogoActivity catalogoActivity;
        private RelativeLayout contenedor;
        /// <summary>
        /// Serves both as the action-bar title and, for a global search, as the search text copied
        /// into UltimaBusqueda.
        /// </summary>
        private string cate_id = "";
        private bool EsBusquedaGlobal;
        public static string criterioGlobal = "";
        public SearchView searchView;
        public IMenuItem itemBusqueda;
        public IMenuItem itemLista;
        public IMenuItem itemGridChico;
        public IMenuItem itemGridGrande;
        /// <summary>
        /// Subcategory key passed to each background load; configuracionInicial takes the item's
        /// ItemId, or its Id when ItemId is null.
        /// </summary>
        private string ItemSubcategoria;
        private bool YaConsultoLuceneProductos;
        /// <summary>
        /// Section key passed to BusquedaProductos. It stays null unless the item's Id splits into
        /// exactly five underscore-separated parts.
        /// </summary>
        private string EstructuraSeccion;
        /// <summary>
        /// Set in OnCreateView just after inflation; until then mostrarProductos returns without
        /// doing anything.
        /// </summary>
        private bool vistaCreada;
        private EstructuraItem item;
        private List<Producto> productos;
        public bool busquedaNueva = false;
        private bool segundaBusqueda;
        /// <summary>
        /// Layout managers are fields rather than locals because OnStop, OnSaveInstanceState and
        /// ClickProducto read their scroll state after they have been attached.
        /// </summary>
        GridLayoutManager gridSmall;
        GridLayoutManager gridBig;
        LinearLayoutManager listNormal;
        string tipoLista;
        int positionScroll;
        /// <summary>
        /// Adapter position of the last clicked product. It is static so it survives fragment
        /// recreation, and every layout branch of mostrarProductos scrolls to it.
        /// </summary>
        public static int posicion;
        /// <summary>
        /// True after construction or restore, so the first empty-text event from the search box
        /// only clears the flag instead of resetting the search state.
        /// </summary>
        private bool bloquearBusqueda;
        private bool _lockClick;
        /// <summary>
        /// Posts the delayed reset scheduled by LockClick; start_click holds the pending runnable
        /// so a newer lock can cancel it.
        /// </summary>
        private Handler hanlder_click = new Handler();
        private Java.Lang.Runnable start_click;

        // Serializar
        private JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTimeOffset,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
            DefaultValueHandling= Newtonsoft.Json.DefaultValueHandling.Populate,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling= Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        /// <summary>
        /// Constructor used when the platform recreates the fragment. It only binds the singleton;
        /// cate_id, item and the search flag come back later from the bundle in OnCreate.
        /// </summary>
        public FragmentProductos()
        {
            administrador = AdministradorProductos.Instance;
        }
        /// <summary>
        /// Constructor used when the catalogue opens the fragment. It stores the category or search
        /// text, the structure item and optionally a preloaded product list, then runs
        /// configuracionInicial before any view exists.
        /// </summary>
        public FragmentProductos(string cate_id = "", bool esBusquedaGlobal = false,EstructuraItem item = null, List<Producto> productos = null)
        {

            // Stored before configuracionInicial runs because that method reads cate_id,
            // EsBusquedaGlobal, item and productos.
            this.cate_id = cate_id;
            this.EsBusquedaGlobal = esBusquedaGlobal;
            this.item = item;
            this.productos = productos;
            // Blocks the first empty QueryTextChange; see the handler in OnCreateOptionsMenu.
            bloquearBusqueda = true;
            configuracionInicial(false);

        }

        #region Métodos Override
        /// <summary>
        /// Restores the values written by OnSaveInstanceState, using the same keys and serializer
        /// settings. The product list itself is not restored here.
        /// </summary>
        public override async void OnCreate(Bundle savedState)
        {
            // Captured before base.OnCreate. The rest of the class mostly uses
            // ZalvazoApp.ActividadActual or Activity directly rather than this field.
            catalogoActivity = ZalvazoApp.ActividadActual as CatalogoActivity;
            base.OnCreate(savedState);
            

            // Without this, OnCreateOptionsMenu and OnPrepareOptionsMenu are never called, so the
            // layout menu and search box would not be built.
            HasOptionsMenu = true;
            // Asks the framework to keep this instance across activity recreation, so the fields
            // survive in addition to the bundle values.
            RetainInstance = true;

            if (savedState != null)
            {
                cate_id = savedState.GetString("cate_id");
                EsBusquedaGlobal = savedState.GetBoolean("esBusquedaGlobal");
                // The item round-trips as JSON because the bundle only stores primitives and
                // strings; reading it with the same settings used for writing keeps type and
                // reference information consistent.
                this.item = JsonConvert.DeserializeObject<EstructuraItem>(savedState.GetString("item"), serializationSettings);
                bloquearBusqueda = true;
                positionScroll = savedState.GetInt("positionScroll");

            }

        }

        /// <summary>
        /// Saves the active layout manager's state and flags RestaurarLista so the next
        /// OnCreateView restores it. The tags "gridBig", "gridSmall" and "list" must match the
        /// switch in OnCreateView exactly.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            ZalvazoApp.RestaurarLista = true;
            if (administrador.ListaMostrar == TipoListaMostrar.Grid)
            {
                ZalvazoApp.EstadoLista = gridBig.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "gridBig";
            }

            if (administrador.ListaMostrar == TipoListaMostrar.GridSmall)
            {
                ZalvazoApp.EstadoLista = gridSmall.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "gridSmall";
            }

            if (administrador.ListaMostrar == TipoListaMostrar.lista)
            {
                ZalvazoApp.EstadoLista = listNormal.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "list";

            }

        }

        public override void OnActivityCreated(Bundle savedState)
        {
            base.OnActivityCreated(savedState);
        }

        /// <summary>
        /// Writes the keys read back by OnCreate and OnCreateView; the scroll value is the adapter
        /// position of the first visible row.
        /// </summary>
        public override void OnSaveInstanceState(Bundle save)
        {
            base.OnSaveInstanceState(save);

            save.PutString("cate_id", cate_id);
            save.PutBoolean("esBusquedaGlobal", EsBusquedaGlobal);
            save.PutString("item", JsonConvert.SerializeObject(item, serializationSettings));
            save.PutString("estructura", EstructuraSeccion);
            int positionScrol = 0;

            switch (((AdministradorProductos)administrador).ListaMostrar)
            {

                // GridLayoutManager derives from LinearLayoutManager, so the cast exposes
                // FindFirstVisibleItemPosition for both grids.
                case TipoListaMostrar.Grid:
                    positionScrol = ((LinearLayoutManager)gridBig).FindFirstVisibleItemPosition();
                    break;
                case TipoListaMostrar.GridSmall:
                    positionScrol = ((LinearLayoutManager)gridSmall).FindFirstVisibleItemPosition();
                    break;
                case TipoListaMostrar.lista:
                    positionScrol = listNormal.FindFirstVisibleItemPosition();
                    break;
            }

            // Stays 0 if the layout mode is Vacia, because no case matches.
            save.PutInt("positionScroll", positionScrol);


        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Se libera el adapter para que no conserve el contexto    
        /// </summary>
        public override void OnDestroyView()
        {
            // Runs when the view goes away but the retained instance stays. Everything tied to the
            // old views is undone here so a later OnCreateView can rebuild from scratch.
            base.OnDestroyView();
            // Resetting to Vacia makes the next mostrarProductos rebuild the adapter, layout
            // manager and listeners against the new views.
            listaAnterior = TipoListaMostrar.Vacia;
            _gridView_detailed.Touch -= Viewtouch;
            _listView.Touch -= Viewtouch;
            _gridView_small.Touch -= Viewtouch;
            // Unsubscribes so product batches published later do not reach adapters bound to the
            // destroyed views.
            administrador.PublicarProductos -= actualizarAdapter;
            // Cancels the static token guarding agregarProductoLista loads, then the
            // administrator's own token, skipping either one that is null or already cancelled.
            if (tokenCancelacion != null && !tokenCancelacion.IsCancellationRequested)
            {
                tokenCancelacion.Cancel();
            }
            if ( administrador.TokenCancelacion != null && !administrador.TokenCancelacion.IsCancellationRequested)
            {
                administrador.TokenCancelacion.Cancel();
            }

            // Adapters are dropped so mostrarProductos creates fresh ones instead of reusing them
            // through its null-coalescing checks.
            _gridBigAdapter = null;
            _gridSmallAdapter = null;
            _adapterLista = null;
        }
        #endregion

        #region Constructores  
        /// <summary>
        /// Starts a full product load for the subcategory on the thread pool. int.MaxValue is
        /// passed as the count, together with the static cancellation token. Nothing here touches
        /// views; the fragment receives published product lists only through actualizarAdapter.
        /// </summary>
        private void agregarProductoLista(string idSubCategoria)
        {
           
            try
            {              
                // The token is passed to Task.Run as well, so a source that is already cancelled
                // prevents the work from starting at all.
                Task.Run(() =>
                {

                    try
                    {
                        
                        YaConsultoLuceneProductos = true;
                        administrador.CrearBusquedaProductos(idSubCategoria, int.MaxValue, tokenCancelacion.Token, true);

                    }
                    catch (OperationCanceledException e)
                    {
                        System.Console.WriteLine($"Error en FragmentProductos -> agregarProductoLista: {e.Message}");
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine($"Error en FragmentProductos -> agregarProductoLista: {e.Message}");
                    }
                   
                }, tokenCancelacion.Token);
            }
            catch (Exception e)
            {
                System.Console.WriteLine($"Error en FragmentProductos -> agregarProductoLista: {e.Message}");
            }           
        }

        #endregion

        /// <summary>
        /// Builds the view for each attach. Order matters here: the cancellation token and the
        /// layout managers must exist before mostrarProductos, which starts loads and assigns the
        /// managers to the recycler views.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A new source per view, because OnDestroyView cancelled the previous one.
            tokenCancelacion = new CancellationTokenSource();
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            string ultimaBuqueda = AdministradorProductos.Instance.UltimaBusqueda;

            layout = inflater.Inflate(Resource.Layout.fragment_productos, container, false);
            contenedor = layout.FindViewById<RelativeLayout>(Resource.Id.lytFragmentProductos);
            // The listener keeps a reference to this fragment so a pinch can call SiguienteVista.
            var scaleListener = new ScaleListener(this);
            mScaleDetector = new ScaleGestureDetector(Activity, scaleListener);

            _gridView_small = (GridRecyclerView)layout.FindViewById<GridRecyclerView>(Resource.Id.gridView1);
            _gridView_detailed = (GridRecyclerView)layout.FindViewById<GridRecyclerView>(Resource.Id.gridView2);
            _listView = (RecyclerView)layout.FindViewById<RecyclerView>(Resource.Id.list);

            vistaCreada = true;
            // Two columns for the large grid and three for the small grid; the list scrolls
            // vertically and is not reversed.
            gridBig = new GridLayoutManager(ZalvazoApp.ActividadActual, 2);
            gridSmall = new GridLayoutManager(ZalvazoApp.ActividadActual, 3);
            listNormal = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);

            // RestaurarLista is set by OnStop and ClickProducto. The saved state is applied only
            // to the manager whose tag matches, and any other tag leaves all three fresh.
            if (ZalvazoApp.RestaurarLista)
            {
                switch (ZalvazoApp.TipoLista)
                {
                    case "gridBig":
                        gridBig.OnRestoreInstanceState(ZalvazoApp.EstadoLista);
                        gridBig.ScrollToPosition(posicion);
                        break;

                    case "gridSmall":
                        gridSmall.OnRestoreInstanceState(ZalvazoApp.EstadoLista);
                        gridSmall.ScrollToPosition(posicion);
                        break;

                    case "list":
                        listNormal.OnRestoreInstanceState(ZalvazoApp.EstadoLista);
                        listNormal.ScrollToPosition(posicion);
                        break;

                    default:
                        {

                        }
                        break;
                }


            }
            else
            {

                gridBig = new GridLayoutManager(ZalvazoApp.ActividadActual, 2);
                gridSmall = new GridLayoutManager(ZalvazoApp.ActividadActual, 3);
                listNormal = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
            }


            // After a restore, scrolls the active manager to the position saved in
            // OnSaveInstanceState, then re-derives the title and search fields from the restored
            // cate_id and item.
            if (savedInstanceState != null)
            {

                var positionScrol = savedInstanceState.GetInt("positionScroll");

                switch (administrador.ListaMostrar)
                {

                    case TipoListaMostrar.Grid:
                        gridBig.ScrollToPosition(positionScrol);
                        break;
                    case TipoListaMostrar.GridSmall:
                        gridSmall.ScrollToPosition(positionScrol);
                        break;
                    case TipoListaMostrar.lista:
                        listNormal.ScrollToPosition(positionScrol);
                        break;
                }
                // Called with false, so busquedaNueva is set and ProductosAnteriores is cleared,
                // or set from the productos field in a global search.
                configuracionInicial(false);

            }


            mostrarProductos();
            AsignarTitulo();

            // Only warns; the products are still shown from whatever the administrator already
            // holds.
            if (!ValidateConexionInternet.internet)
            {
                Toast t = Toast.MakeText(Android.App.Application.Context, Resources.GetString(Resource.String.error_conexion), ToastLength.Long);
                t.SetGravity(GravityFlags.Center, 0, 0);
                t.Show();                
            }
           
            return layout;
        }

        /// <summary>
        /// Derives per-fragment values from cate_id and item and resets the administrator's product
        /// list. With restauracion false it also marks a new search.
        /// </summary>
        private void configuracionInicial(bool restauracion)
        {
            ItemSubcategoria = item?.ItemId ?? item?.Id;
            administrador = AdministradorProductos.Instance;
            // Cleared first; only a global search or a restore puts the caller-supplied list back.
            administrador.ProductosAnteriores = null;

            //se resteauro, sino los productos detinados a busquedas secundarias no existe
            if (!restauracion)
            {
                busquedaNueva = true;
            }

            //si viene de una busqueda global, inicializo los campos en el adminstrador
            if (EsBusquedaGlobal || restauracion)
            {
                // A global search makes cate_id the active search text, so the search box and
                // EjecutarBusqueda see it as the last query.
                administrador.UltimaBusqueda = this.cate_id;

                title = this.cate_id;
                administrador.ProductosAnteriores = productos;
            }
            else
            {
                title = this.cate_id;
            }

            // Example: an Id of "a_b_c_d_e" splits into five parts and yields "b_c_d". Any other
            // part count leaves EstructuraSeccion unchanged.
            string[] seccion = item?.Id?.Split('_');
            if (seccion != null && seccion?.Length == 5)
            {
                EstructuraSeccion = seccion[1] + '_' + seccion[2] + '_' + seccion[3];
            }
        }

        /// <summary>
        /// Trims ProductosAnteriores to the pages loaded so far. For example, page 2 with 20
        /// products per page keeps the first 40. If GetRange fails, for instance on a null list or
        /// a count that is too large, the error is logged and the list is returned unchanged.
        /// </summary>
        private List<Producto> removerProductosRestantes()
        {

            try
            {
                var n = administrador.PaginaActualBusquedaPrincipal * administrador.ProductosPorPagina;
                var list = administrador.ProductosAnteriores.GetRange(0, n);
                return list;
            }
            catch (Exception e)
            {
                System.Console.WriteLine($"Error en Fragmentproductos -> removerProductosRestantes: {e.Message}");
            }
            return administrador.ProductosAnteriores;



        }

        /// <summary>
        /// Central display routine. It trims the main-search list, looks up any missing views, and
        /// wires the layout given by administrador.ListaMostrar if it differs from listaAnterior.
        /// On failure it drops the adapters and retries once after 3 seconds if the fragment is
        /// still attached.
        /// </summary>
        private void mostrarProductos()
        {

          
            administrador = AdministradorProductos.Instance;

            var a = AdministradorProductos.Instance.UltimaBusqueda;
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);

            try
            {

                // Guards against calls from the search box or constructor before OnCreateView has
                // inflated the layout.
                if (layout == null || !vistaCreada)
                {
                    return;
                }


                // Only a main search trims the list. The flag is cleared at the end of this
                // method, so trimming happens at most once per flag set.
                if (administrador.EsBusquedaPrincipal)
                {

                    administrador.ProductosAnteriores = administrador.ProductosAnteriores ?? new List<Producto>();

                    if (administrador.ProductosAnteriores.Count > administrador.PaginaActualBusquedaPrincipal * administrador.ProductosPorPagina)
                    {
                        administrador.ProductosAnteriores = removerProductosRestantes();
                    }
                }


                if (_gridView_small == null)
                {
                    _gridView_small = (GridRecyclerView)layout.FindViewById<GridRecyclerView>(Resource.Id.gridView1);
                }

                if (_gridView_detailed == null)
                {
                    _gridView_detailed = (GridRecyclerView)layout.FindViewById<GridRecyclerView>(Resource.Id.gridView2);
                }

                if (_listView == null)
                {
                    _listView = (RecyclerView)layout.FindViewById<RecyclerView>(Resource.Id.list);

                }



                // The grid branches and the list branch follow the same order: unsubscribe first
                // so the later += does not add a second handler, show only the target view, reuse
                // or build the adapter, start loading, then attach manager, scroll listener,
                // adapter and touch handler.
                if (administrador.ListaMostrar == TipoListaMostrar.Grid && listaAnterior != TipoListaMostrar.Grid)
                {

                    administrador.PublicarProductos -= actualizarAdapter;
                    _gridView_detailed.Touch -= Viewtouch;

                    _gridView_small.Visibility = ViewStates.Gone;
                    _listView.Visibility = ViewStates.Gone;
                    _gridView_detailed.Visibility = ViewStates.Visible;

                    // Unlike the small grid and the list, this adapter is built directly with the
                    // secondary results during a secondary search.
                    _gridBigAdapter = _gridBigAdapter ?? new GridBigAdapterRecycler(administrador.EsBusquedaSecundaria ? administrador.ProductosBusquedaSecundaria : administrador.ProductosAnteriores, this);

                    // Runs on every rebuild, so switching layouts also starts a new background
                    // load for the subcategory.
                    agregarProductoLista(ItemSubcategoria);

                    _gridView_detailed.SetLayoutManager(gridBig);

                    // The paging scroll listener is added only during a search. Clearing first
                    // keeps a single listener after repeated rebuilds.
                    if (administrador.EsBusquedaPrincipal || administrador.EsBusquedaSecundaria)
                    {
                        EscuchaScrollRecyclerBusqueda escuchaRecyclerBusqueda = new EscuchaScrollRecyclerBusqueda(_gridBigAdapter);
                        _gridView_detailed.ClearOnScrollListeners();
                        _gridView_detailed.AddOnScrollListener(escuchaRecyclerBusqueda);
                    }
                    _gridView_detailed.SetAdapter(_gridBigAdapter);

                    _gridView_detailed.Touch += Viewtouch;
                    // Recorded before subscribing, so a second call with the same mode skips this
                    // whole branch.
                    listaAnterior = TipoListaMostrar.Grid;

                    administrador.PublicarProductos += actualizarAdapter;

                    // Secondary-search results replace whatever the reused adapter held, and the
                    // adapter is told to redraw everything.
                    if (administrador.EsBusquedaSecundaria)
                    {
                        _gridBigAdapter.Productos = administrador.ProductosBusquedaSecundaria;
                        _gridBigAdapter.NotifyDataSetChanged();
                    }

                    // Scrolls back to the last clicked product, or to 0 if none has been recorded
                    // since process start.
                    gridBig.ScrollToPosition(posicion);
                }
                else if (administrador.ListaMostrar == TipoListaMostrar.GridSmall && listaAnterior != TipoListaMostrar.GridSmall)
                {
                    administrador.PublicarProductos -= actualizarAdapter;
                    _gridView_small.Touch -= Viewtouch;
                    _gridView_detailed.Visibility = ViewStates.Gone;
                    _listView.Visibility = ViewStates.Gone;
                    _gridView_small.Visibility = ViewStates.Visible;

                    // During a secondary search the adapter starts with no list; the Productos
                    // assignment below supplies the results.
                    _gridSmallAdapter = _gridSmallAdapter ?? new GridSmallAdapterRecycler(administrador.EsBusquedaSecundaria ? null : administrador.ProductosAnteriores, this);

                    agregarProductoLista(ItemSubcategoria);

                    _gridView_small.SetLayoutManager(gridSmall);
                    if (administrador.EsBusquedaPrincipal || administrador.EsBusquedaSecundaria)
                    {
                        EscuchaScrollRecyclerBusqueda escuchaRecyclerBusqueda = new EscuchaScrollRecyclerBusqueda(_gridSmallAdapter);
                        _gridView_small.ClearOnScrollListeners();
                        _gridView_small.AddOnScrollListener(escuchaRecyclerBusqueda);
                    }
                    _gridView_small.SetAdapter(_gridSmallAdapter);

                    _gridView_small.Touch += Viewtouch;
                    listaAnterior = TipoListaMostrar.GridSmall;
                    administrador.PublicarProductos += actualizarAdapter;

                    if (administrador.EsBusquedaSecundaria)
                    {
                        _gridSmallAdapter.Productos = administrador.ProductosBusquedaSecundaria;
                        _gridSmallAdapter.NotifyDataSetChanged();
                    }
                    gridSmall.ScrollToPosition(posicion);
                }
                else if (administrador.ListaMostrar == TipoListaMostrar.lista && listaAnterior != TipoListaMostrar.lista)
                {
                    administrador.PublicarProductos -= actualizarAdapter;
                    _listView.Touch -= Viewtouch;
                    _gridView_small.Visibility = ViewStates.Gone;
                    _listView.Visibility = ViewStates.Visible;
                    _gridView_detailed.Visibility = ViewStates.Gone;


                    // Same as the small grid: no initial list in a secondary search, then filled
                    // with ProductosBusquedaSecundaria below.
                    _adapterLista = _adapterLista ?? new AdapterListaProductosRecycler(administrador.EsBusquedaSecundaria ? null : administrador.ProductosAnteriores, this);


                    agregarProductoLista(ItemSubcategoria);

                    _listView.SetLayoutManager(listNormal);

                    if (administrador.EsBusquedaPrincipal || administrador.EsBusquedaSecundaria)
                    {
                        EscuchaScrollRecyclerBusqueda escuchaRecyclerBusqueda = new EscuchaScrollRecyclerBusqueda(_adapterLista);
                        _listView.ClearOnScrollListeners();
                        _listView.AddOnScrollListener(escuchaRecyclerBusqueda);
                    }
                    _listView.SetAdapter(_adapterLista);

                    _listView.Touch += Viewtouch;


                    listaAnterior = TipoListaMostrar.lista;
                    administrador.PublicarProductos += actualizarAdapter;

                    if (administrador.EsBusquedaSecundaria)
                    {
                        _adapterLista.Productos = administrador.ProductosBusquedaSecundaria;
                        _adapterLista.NotifyDataSetChanged();
                    }

                    listNormal.ScrollToPosition(posicion);
                }

                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);

                // A global search opened without a preloaded product list clears the back stack
                // and shows the activity's banners.
                if (EsBusquedaGlobal && productos == null)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBanners();
                }


            }
            catch (Exception e)
            {
                // Dropping the adapters makes the retry build new ones. The retry is skipped if
                // the fragment has lost its activity within the 3 seconds.
                _adapterLista = null;
                _gridBigAdapter = null;
                _gridSmallAdapter = null;
                new Handler().PostDelayed(() =>
                {
                    if (this.Activity != null)
                    {
                        mostrarProductos();
                    }
                }, 3000);

                System.Console.WriteLine($"Error en FragmentProductos -> mostrarProductos: {e}");
            }

            // Cleared on both success and failure, so the main-search trimming above applies only
            // once.
            AdministradorProductos.Instance.EsBusquedaPrincipal = false;
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
        }

        /// <summary>
        /// Sets the action-bar title only when the host is a BaseDrawerActivity, and assumes that
        /// host is also a CatalogoActivity for the progress call.
        /// </summary>
        private void AsignarTitulo()
        {
            if (Activity is BaseDrawerActivity)
            {
                (Activity as BaseDrawerActivity).SetActionBarTitle(title);
                (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
            }
        }

        /// <summary>
        /// Falls back to the catalogo string when no category or search text set a title, and
        /// applies it on every resume.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (string.IsNullOrEmpty(title))
            {
                title = Activity.Resources.GetString(Resource.String.catalogo);
            }
            (Activity as BaseDrawerActivity).SetActionBarTitle(title);
            (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
        }
        /// <summary>
        /// Builds the menu. The submenu under vistaGridLista must hold, in order, the large grid,
        /// the small grid and the list entries, because they are taken by index 0, 1 and 2.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {

            base.OnCreateOptionsMenu(menu, inflater);

            inflater.Inflate(Resource.Menu.products, menu);

            IMenuItem item1 = menu.FindItem(Resource.Id.vistaGridLista);
            ISubMenu xy = item1.SubMenu;
            itemGridGrande = xy.GetItem(0);
            itemGridChico = xy.GetItem(1);
            itemLista = xy.GetItem(2);

            itemGridGrande.SetOnMenuItemClickListener(this);
            itemGridChico.SetOnMenuItemClickListener(this);
            itemLista.SetOnMenuItemClickListener(this);

            // Must follow the item lookups, since cambiarVista sets icons on these items before
            // redisplaying with the current mode.
            this.cambiarVista(administrador.ListaMostrar);

            itemBusqueda = menu.FindItem(Resource.Id.action_search);
            searchView = (SearchView)menu.FindItem(Resource.Id.action_search).ActionView;
            searchView.QueryHint = Resources.GetString(Resource.String.buscar);

            // Searches only when online and when the trimmed query differs from the last one, so
            // resubmitting the same text does nothing. When offline, a dialog is shown instead.
            searchView.QueryTextSubmit += (object sender, SearchView.QueryTextSubmitEventArgs e) =>
            {
                if (ValidateConexionInternet.internet)
                {
                    if (administrador?.UltimaBusqueda?.Trim() != e.Query.Trim())
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                        administrador.UltimaBusqueda = e.Query;
                        this.EjecutarBusqueda();

                        ViewsUtils.HideKeyboard(Activity);
                    }
                }
                else
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.error_conexion_negocio_titulo), Resources.GetString(Resource.String.error_conexion), null);
                }
            };

            // Reacts only when the text becomes empty. During a detail search it just flags
            // SegundaBusquedaDetalle. Otherwise the first empty event after creation only clears
            // bloquearBusqueda; later ones reset the search state and adapters. Every case outside
            // a detail search ends with mostrarProductos.
            searchView.QueryTextChange += (s, e) =>
            {
                if (e.NewText.Length <= 0)
                {
                    if (!administrador.EsBusquedaDetalle)
                    {
                        if (!bloquearBusqueda)
                        {
                            var ultimaBuqueda = administrador.UltimaBusqueda;
                            // In a main or secondary search the last query is kept, or taken from
                            // the toolbar title if empty; outside a search the query is cleared.
                            if (administrador.EsBusquedaPrincipal || administrador.EsBusquedaSecundaria)
                            {
                                if (string.IsNullOrEmpty(administrador.UltimaBusqueda))
                                {
                                    administrador.UltimaBusqueda = (ZalvazoApp.ActividadActual as CatalogoActivity).toolbar.Title;
                                }
                                else
                                {
                                    administrador.UltimaBusqueda = administrador.UltimaBusqueda;
                                }
                            }
                            else
                            {
                                administrador.UltimaBusqueda = "";
                            }

                            if (administrador.UltimaBusqueda != "")
                            {
                                // A pending second detail search turns secondary mode back on once
                                // and consumes the flag; otherwise secondary mode ends.
                                if (!administrador.SegundaBusquedaDetalle)
                                {
                                    administrador.EsBusquedaSecundaria = false;
                                }
                                else
                                {
                                    administrador.EsBusquedaSecundaria = true;
                                    administrador.SegundaBusquedaDetalle = false;
                                }


                                if (EsBusquedaGlobal)
                                {
                                    administrador.EsBusquedaPrincipal = true;
                                }

                                // Resetting listaAnterior and the adapters forces mostrarProductos
                                // to build new adapters from the administrator's current lists.
                                listaAnterior = TipoListaMostrar.Vacia;
                                _gridBigAdapter = null;
                                _gridSmallAdapter = null;
                                _adapterLista = null;

                                if (administrador.EsBusquedaSecundaria)
                                {
                                    mostrarProductos();
                                    administrador.SegundaBusquedaDetalle = false;
                                }
                            }
                            else
                            {
                                mostrarProductos();
                            }
                        }
                        else
                        {
                            bloquearBusqueda = false;
                        }
                        mostrarProductos();

                    }
                    else
                    {
                        administrador.SegundaBusquedaDetalle = true;
                    }

                }
            };


            // Runs when the menu is rebuilt after a product detail opened from a secondary search.
            // It restores secondary mode and redisplays, and clears EsBusquedaDetalle only once
            // SegundaBusquedaDetalle is set.
            if (administrador.EsBusquedaDetalle)
            {
                administrador.EsBusquedaSecundaria = true;
                mostrarProductos();
                if (administrador.SegundaBusquedaDetalle)
                {
                    administrador.EsBusquedaDetalle = false;
                }
            }

            // Re-attaches the same SearchView and installs the collapse handler that clears the
            // last query.
            itemBusqueda.SetActionView(searchView);
            itemBusqueda.SetOnActionExpandListener(new SearchViewExpandListener(this));
        }

        /// <summary>
        /// Llama al servicio de busqueda 
        /// </summary>
        private async void EjecutarBusqueda()
        {


            // Runs a secondary search for UltimaBusqueda on page 1. Because the method is async
            // void, every failure must be caught here, including a language code that int.Parse
            // cannot read.
            try
            {
                var zona = AdministradorComun.Instance.ZonaPreciosActual;
                var pais = AdministradorComun.Instance.PaisActualNumerico;
                var idioma = int.Parse(AdministradorComun.Instance.CodigoLenguajeActual);
                // Set before the call, so mostrarProductos, the text-change handler and
                // OnPrepareOptionsMenu treat the results as secondary.
                administrador.EsBusquedaSecundaria = true;
                administrador.EsBusquedaPrincipal = false;
                administrador.PaginaActualBusquedaSecundaria = 1;
                var resultados = await administrador.BusquedaProductos(administrador.UltimaBusqueda, zona, pais, idioma, administrador.PaginaActualBusquedaSecundaria, null, EstructuraSeccion);

                if (resultados?.Count > 0)
                {
                    // Forces mostrarProductos to rebuild even though the layout mode has not
                    // changed, then each view scrolls to the top of the new results.
                    listaAnterior = TipoListaMostrar.Vacia;
                    administrador.ProductosBusquedaSecundaria = resultados;
                    mostrarProductos();

                    if (administrador.ListaMostrar == TipoListaMostrar.Grid)
                    {
                        _gridView_detailed.ScrollToPosition(0);
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.GridSmall)
                    {
                        _gridView_small.ScrollToPosition(0);
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.lista)
                    {
                        _listView.ScrollToPosition(0);
                    }

                }
                else
                {
                    // Picks the message source. A null result with a stored error message becomes
                    // ExcepcionLocal and shows that message; an empty list shows
                    // no_se_encontraron_productos; anything else becomes "Error", which the
                    // generic catch replaces with error_no_manejado.
                    throw resultados == null && !string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError) ? new ExcepcionLocal(AdministradorProductos.UltimoMensajeError) :
                          resultados?.Count == 0 ? new Exception(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.no_se_encontraron_productos)) : new Exception("Error");

                }
            }
            catch (ExcepcionLocal excepcion)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);

                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_name);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, excepcion.Message, null);


            }
            catch (Exception ex)
            {

                string mensaje;

                // The no-results case is recognised by comparing the message text with the same
                // resource string used when throwing it.
                if (ex.Message == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.no_se_encontraron_productos))
                {
                    mensaje = ex.Message;
                }
                else
                {
                    mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_no_manejado);
                }
                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_name);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                searchView?.ClearFocus();
                ZalvazoApp.PaginacionBusquedaPrincipal = true; //para que al declicar el boton continuar solo busque en lucene
            }

        }

        /// <summary>
        /// During a secondary search, reopens the search box and puts the last query back. The
        /// false argument fills the text without submitting it again.
        /// </summary>
        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            if (administrador.EsBusquedaSecundaria)
            {
                IMenuItem item = menu.FindItem(Resource.Id.action_search);
                searchView = (item.ActionView) as SearchView;

                if (administrador.UltimaBusqueda != "")
                {
                    item.ExpandActionView();
                    searchView.SetQuery(administrador.UltimaBusqueda, false);
                }
                searchView?.ClearFocus();
            }


        }
        /// <summary>
        /// Maps the three layout entries to modes; Home is listed but does nothing. It always
        /// returns false, so the selection is not marked as consumed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.item_lista_view:
                    this.cambiarVista(TipoListaMostrar.lista);
                    break;

                case Resource.Id.item_grid2_view:
                    this.cambiarVista(TipoListaMostrar.GridSmall);
                    break;

                case Resource.Id.item_grid4_view:
                    this.cambiarVista(TipoListaMostrar.Grid);
                    break;

                case global::Android.Resource.Id.Home:
                    break;
            }
            return false;
        }

        #region Metodos Eventos

        /// <summary>
        /// Submenu clicks share the options-menu mapping.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return this.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Cambia la vista de la lista de productos, de lista o grilla dependiento de si el boolean adelante es true o false 
        /// </summary>
        /// <param name="adelante"></param>
        public void SiguienteVista(bool adelante)
        {
            // Cycles layouts for the pinch gesture. Forward goes Grid to GridSmall to lista and
            // back to Grid; backward goes the reverse way. Vacia keeps the current mode.
            try
            {
                TipoListaMostrar tipoListaMostrar = TipoListaMostrar.Vacia;
                switch (administrador.ListaMostrar)
                {
                    case TipoListaMostrar.GridSmall:
                        if (adelante)
                            tipoListaMostrar = TipoListaMostrar.lista;
                        else
                            tipoListaMostrar = TipoListaMostrar.Grid;
                        break;
                    case TipoListaMostrar.Grid:
                        if (adelante)
                            tipoListaMostrar = TipoListaMostrar.GridSmall;
                        else
                            tipoListaMostrar = TipoListaMostrar.lista;
                        break;
                    case TipoListaMostrar.lista:
                        if (adelante)
                            tipoListaMostrar = TipoListaMostrar.Grid;
                        else
                            tipoListaMostrar = TipoListaMostrar.GridSmall;
                        break;
                    default:
                        tipoListaMostrar = administrador.ListaMostrar;
                        break;
                }
                this.cambiarVista(tipoListaMostrar);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error en FragmentProductos -> SiguienteVista: {ex.Message}");
            }
        }

        /// <summary>
        /// Cambia la vista de lista para mostrar los items segun el parametro enviado, dependientendo este del ImageButton que fue seleccionado previamente
        /// </summary>
        /// <param name="listaMostrar"></param>
        private void cambiarVista(TipoListaMostrar listaMostrar)
        {
            // During a global search that is no longer the main search, keeps the products the
            // current adapter holds in ProductosBusquedaSecundaria. mostrarProductos hands that
            // list to the next adapter when EsBusquedaSecundaria is set.
            try
            {
                if (EsBusquedaGlobal && !administrador.EsBusquedaPrincipal)
                {
                    if (administrador.ListaMostrar == TipoListaMostrar.Grid)
                    {
                        administrador.ProductosBusquedaSecundaria = _gridBigAdapter?.Productos;
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.GridSmall)
                    {
                        administrador.ProductosBusquedaSecundaria = _gridSmallAdapter?.Productos;
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.lista)
                    {
                        administrador.ProductosBusquedaSecundaria = _adapterLista?.Productos;
                    }
                }

                // The active layout gets the black icon variant. If the menu has not been created
                // yet, SetIcon throws, the error is logged and ListaMostrar is left unchanged.
                if (listaMostrar == TipoListaMostrar.GridSmall)
                {
                    itemLista.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFLista));
                    itemGridGrande.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGrid));
                    itemGridChico.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGrid2Black));
                }
                else if (listaMostrar == TipoListaMostrar.Grid)
                {
                    itemLista.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFLista));
                    itemGridGrande.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGridBlack));
                    itemGridChico.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGrid2));
                }
                else if (listaMostrar == TipoListaMostrar.lista)
                {
                    itemLista.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFListaBlack));
                    itemGridGrande.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGrid));
                    itemGridChico.SetIcon(ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.BFGrid2));
                }
                // Set before mostrarProductos, which compares it with listaAnterior to decide
                // whether to rebuild.
                administrador.ListaMostrar = listaMostrar;
               
                this.mostrarProductos();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error en FragmentProductos -> cambiarVista: {ex.Message}");
            }

        }
        public override void OnPause()
        {
            base.OnPause();      
        }
        

        /// <summary>
        /// Handles a tap in the list layout. The view's Tag holds the adapter position, and the
        /// adapter item must wrap a Producto. The progress bar is shown before the detail opens.
        /// </summary>
        public void ClicItemRecyclerLista(View v)
        {
            try
            {
                AdapterListaProductosRecycler adapter = (AdapterListaProductosRecycler)_listView.GetAdapter();
                JavaObjectHandler handler = adapter.GetItem((int)v.Tag) as JavaObjectHandler;
                if (handler != null && handler.Instance is Producto)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var item = (Producto)handler.Instance;
                    this.ClickProducto(item, null, (int)v.Tag);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en ClicItemRecyclerLista: " + ex.Message);

            }
        }

        /// <summary>
        /// Handler for PublicarProductos. Because the event may fire from a background load, the
        /// append runs on the UI thread. It goes only to the adapter of the current layout, and a
        /// null adapter is skipped.
        /// </summary>
        private void actualizarAdapter(List<Producto> productos)
        {
            try
            {


                ((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                {

                    if (administrador.ListaMostrar == TipoListaMostrar.Grid)
                    {
                        // Both grids get the fall-down layout animation before new items are
                        // appended; the list appends without one.
                        int resId = Resource.Animation.layout_grid_fall_down;
                        GridLayoutAnimationController animation = (GridLayoutAnimationController)AnimationUtils.LoadLayoutAnimation(Activity, resId);
                        _gridView_detailed.LayoutAnimation = animation;

                        _gridBigAdapter?.AgregarProductoBigAdapter(productos);
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.GridSmall)
                    {
                        int resId = Resource.Animation.layout_grid_fall_down;
                        GridLayoutAnimationController animation = (GridLayoutAnimationController)AnimationUtils.LoadLayoutAnimation(Activity, resId);
                        _gridView_small.LayoutAnimation = animation;



                        _gridSmallAdapter?.AgregarProductoSmallAdapter(productos);
                    }
                    else if (administrador.ListaMostrar == TipoListaMostrar.lista)
                    {
                        _adapterLista?.AgregarProducto(productos);
                    }


                });

                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);


            }
            catch (Exception e)
            {
                System.Console.WriteLine($"Error en Fragmentproductos -> actualizarAdapter: {e.Message}");
            }

        }

        /// <summary>
        /// Handles a tap in the large grid. The Tag supplies the lookup index, but the pos argument
        /// is what gets recorded as the return position. Failures hide the progress bar again.
        /// </summary>
        public void ClicItemRecycler(View view, ImageView img = null, int pos = 0)
        {
            try
            {
                GridBigAdapterRecycler adapter = (GridBigAdapterRecycler)_gridView_detailed.GetAdapter();
                JavaObjectHandler handler = adapter.GetItem((int)view.Tag) as JavaObjectHandler;
                if (handler != null && handler.Instance is Producto)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var item = (Producto)handler.Instance;
                    this.ClickProducto(item, img, pos);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en ClicItemrecycler: " + ex.Message);
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Small-grid counterpart of the list handler; the Tag is used both to look up the item and
        /// as the saved position.
        /// </summary>
        public void ClicItemRecyclerChico(View view)
        {
            try
            {
                GridSmallAdapterRecycler adapter = (GridSmallAdapterRecycler)_gridView_small.GetAdapter();
                JavaObjectHandler handler = adapter.GetItem((int)view.Tag) as JavaObjectHandler;
                if (handler != null && handler.Instance is Producto)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var item = (Producto)handler.Instance;
                    this.ClickProducto(item, null, (int)view.Tag);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en ClicItemRecyclerChico: " + ex.Message);
            }
        }
        /// <summary>
        /// El metodo maneja el movimiento del gridview lo que hace agrupar los items en grupo de 3 , 2 , 1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Viewtouch(object sender, View.TouchEventArgs e)
        {

            // Every touch goes to the scale detector first. While a pinch is in progress the event
            // is marked handled so the recycler does not also scroll; otherwise normal handling
            // continues.
            mScaleDetector.OnTouchEvent(e.Event);

            if (mScaleDetector.IsInProgress)
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
            }

        }



        /// <summary>
        /// Opens the product detail. It also records the view state needed to come back: detail
        /// mode follows secondary mode so OnCreateOptionsMenu can restore it, and the active
        /// manager's state and position go to the same static fields OnStop uses.
        /// </summary>
        public void ClickProducto(Producto item, View view = null, int pos = 0)
        {

            if (!administrador.EsBusquedaSecundaria)
            {
                administrador.EsBusquedaDetalle = false;
            }
            else
            {
                administrador.EsBusquedaDetalle = true;
            }
           ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarProducto(item, item.Id);
            administrador.UltimoProductoConsultado = item;
            ZalvazoApp.RestaurarLista = true;
            if (administrador.ListaMostrar == TipoListaMostrar.Grid)
            {
                ZalvazoApp.EstadoLista = gridBig.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "gridBig";
                posicion = pos;
                
            }
            if(administrador.ListaMostrar == TipoListaMostrar.GridSmall)
            {
                ZalvazoApp.EstadoLista = gridSmall.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "gridSmall";
                posicion = pos; 
            }
            if(administrador.ListaMostrar == TipoListaMostrar.lista)
            {
                ZalvazoApp.EstadoLista = listNormal.OnSaveInstanceState();
                ZalvazoApp.TipoLista = "list";
                posicion = pos;
            }
        }
        #endregion

        #region Inner Classes

        /// <summary>
        /// Converts a pinch into at most one layout change per gesture. Each scale step is cubed to
        /// make it more sensitive, multiplied into mScaleFactor and clamped to 1 to 4; crossing 3.5
        /// moves forward and dropping under 1.5 moves back.
        /// </summary>
        class ScaleListener : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener
        {
            private bool handled;
            private FragmentProductos fragment;


            public ScaleListener(FragmentProductos fragmentProductos)
            {
                this.fragment = fragmentProductos;
            }
            public ScaleListener()
            {

            }

            public bool OnScale(ScaleGestureDetector detector)
            {
                float scaleFactor = detector.ScaleFactor;
                // Example: starting from 2.5, a detector factor of 1.2 gives 2.5 × 1.728 = 4.32,
                // clamped to 4, so the view moves forward. A factor of 0.8 gives 2.5 × 0.512 =
                // 1.28, so it moves back.
                float holdit = mScaleFactor * (float)System.Math.Pow(scaleFactor, 3);

                holdit = Math.Max(1f, Math.Min(holdit, 4f));

                // handled stops further switches until OnScaleBegin resets it, even if the value
                // keeps crossing thresholds.
                if (!handled)
                {
                    if (holdit > 3.5f)
                    {
                        fragment.SiguienteVista(true);
                        handled = true;
                    }
                    else if (holdit < 1.5f)
                    {
                        fragment.SiguienteVista(false);
                        handled = true;
                    }
                }

                mScaleFactor = holdit;
                return true;
            }

            public bool OnScaleBegin(ScaleGestureDetector detector)
            {
                Log.Verbose("Onscale", "******BEGIN");
                // Every gesture starts midway, so it needs a clear stretch in either direction to
                // reach a threshold.
                mScaleFactor = 2.5f;
                handled = false;
                return true;
            }

            public void OnScaleEnd(ScaleGestureDetector detector)
            {            
                    // Holds clicks for the default 200 ms after a pinch, so lifting the fingers is
                    // not taken as a product tap.
                    fragment.LockClick();
                Log.Verbose("Onscale", "------END");
                handled = false;

            }
        }

        /// <summary>
        /// Manejador de eventos del SearchView para el evento de ExpandListener 
        /// </summary>
        class SearchViewExpandListener : Java.Lang.Object, IMenuItemOnActionExpandListener
        {
            public FragmentProductos fragment;

            public SearchViewExpandListener() { }

            public SearchViewExpandListener(FragmentProductos f)
            {
                fragment = f;
            }

            /// <summary>
            /// Collapsing the search box ends an active search. It clears UltimaBusqueda before
            /// setting empty text, which raises the empty-text handler, then clears
            /// bloquearBusqueda so later empty events take the full reset path.
            /// </summary>
            public bool OnMenuItemActionCollapse(IMenuItem item)
            {

                if (fragment.administrador.UltimaBusqueda != "")
                {
                    fragment.administrador.UltimaBusqueda = "";
                    fragment.searchView.SetQuery("", true);
                    fragment.bloquearBusqueda = false;
                }
               

                // Returning true lets the menu item collapse; OnMenuItemActionExpand likewise
                // allows expanding.
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                return true;
            }
        }

        #endregion


        /// <summary>
        /// Sets _lockClick and schedules its reset after millis milliseconds. Any pending reset is
        /// removed first, so repeated calls extend the lock instead of ending it early.
        /// </summary>
        public void LockClick(int millis = 200)
        {
            _lockClick = true;

            if (start_click != null)
                hanlder_click.RemoveCallbacks(start_click);

            start_click = new Java.Lang.Runnable(() =>
            {
                _lockClick = false;                
            });

            hanlder_click.PostDelayed(start_click, millis);
        }

        /// <summary>
        /// Requests both a managed and a Java garbage collection once the fragment leaves its
        /// activity.
        /// </summary>
        public override void OnDetach()
        {
            base.OnDetach();
            System.GC.Collect();
            Java.Lang.JavaSystem.Gc();
        }
    }
}
