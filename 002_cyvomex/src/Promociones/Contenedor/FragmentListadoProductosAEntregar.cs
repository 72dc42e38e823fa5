/*
 * Shows one contact's sales in a RecyclerView, with swipe gestures and a search box in the action
 * bar. OnCreateView loads the sales asynchronously. irAVentas and InitListView then build the
 * adapter from the ventas field. ventasCompletas holds the full set for FlitroClientes, which
 * filters it as the user types, replaces ventas with the matches and calls NotifyDataSetChanged,
 * which rebuilds the list. Collapsing the search item filters with an empty string, which brings
 * every sale back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using CyvoMex.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace CyvoMex.Promociones.Contenedor
{
    /// <summary>
    /// Serves as the IFilterable given to SearchViewExpandListener and as the click listener of the
    /// search menu item.
    /// </summary>
    public class FragmentListadoProductosAEntregar : Fragment, Android.Views.IMenuItemOnMenuItemClickListener, IFilterable
    {
        View view;
        public static string TAG = "FragmentListadoProductosAEntregar";
        /// <summary>
        /// ventas is what the adapter shows. ventasCompletas is what the filter searches. The
        /// filter replaces only ventas, so later searches still see every sale.
        /// </summary>
        public List<ConsultaVentasPorContactoDto> ventas, ventasCompletas;
        private RecyclerView _listView;
        ContactoDto Contacto;

        // Adapta la lista de productos a entregar a las vista
        // Obtiene la informacion del producto transformandola a valores que el SO android entienda
        private AdapterVentas _adapter;

        private EditText nombreCliente;

        // Variables para la funcionlaidad de busqueda en esta lista
        // El elemento del menu de busqueda
        private IMenuItem _searchItem;
        // Para filtrar resultados
        public Android.Widget.Filter Filter { get; private set; }
        private SearchView searchView;
        private ItemTouchHelper itemTouchHelperDelete;
        private ItemTouchHelper itemTouchHelperUnread;

        // para comparar si los datos del filtro han cambiado
        string lastquery = "";

        DocumentoPromociones promo;

        /// <summary>
        /// The filter is created here, so it exists before any menu or search event can call it.
        /// </summary>
        public FragmentListadoProductosAEntregar(ContactoDto Contacto)
        {
            this.Contacto = Contacto;
            Filter = new FlitroClientes(this);
        }

        /// <summary>
        /// Evento del ciclo de vida de fragmento
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
        }




        /// <summary>
        /// Evento del ciclo de vida de fragmento
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="saved"></param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);

            view = inflater.Inflate(Resource.Layout.activity_listado_productos, null);
            nombreCliente = view.FindViewById<EditText>(Resource.Id.txtNombreCliente);
            // The contact's name is shown read-only, as a header for the list.
            nombreCliente.Text = Contacto.Nombre;
            nombreCliente.Enabled = false;

            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // The lambda is async, so RunOnUiThread returns at its first await. The code after
                // the await resumes on the UI thread and can touch views.
                ZalvazoApp.ActividadActual.RunOnUiThread(async () =>
                {
                    // Sales are looked up by the contact's key, converted to a string.
                    ConsultaVentasPorContactoRespuestaDto ventasPorContactoRespuesta = await AdministradorContactos.Instance.ConsultarVentasPorContacto(Contacto.ClaveContacto.ToString());
                    if (ventasPorContactoRespuesta != null && ventasPorContactoRespuesta.VentasContacto != null)
                    {
                        ventas = ventasPorContactoRespuesta.VentasContacto;
                        // Both fields refer to the same list until the first published filter
                        // result replaces ventas.
                        ventasCompletas = ventas;
                        irAVentas();
                    }
                    else
                    {
                        // An empty list keeps later null checks on ventas passing, even though no
                        // adapter is built on this path.
                        ventas = new List<ConsultaVentasPorContactoDto>();
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txt_reservations);
                        // Prefers the manager's last error message and falls back to the reply's
                        // process message. The message is null if both are missing.
                        string mensaje = !string.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError) ? AdministradorContactos.UltimoMensajeError : ventasPorContactoRespuesta?.MensajeProceso;
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                    }
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                });
            }
            catch (Exception err)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Android.Util.Log.Error("Zalvazo Móvil", "Error en OnCreate: " + err.Message);
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.txt_reservations);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.failObtenerProducto);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }

            return view;
        }


        /// <summary>
        /// Guarda todos los datos de la actividad y del fragmento previo a la eliminacion de la actividad.
        /// </summary>
        /// <param name="save">Bundle que contiene datos salvados</param>
        public override void OnSaveInstanceState(Bundle save)
        {
            base.OnSaveInstanceState(save);
        }

        /// <summary>
        /// Cambiar el título del fragmento
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.txt_reservations));
        }

        /// <summary>
        /// Delegado para la creacion del menú de la actividad
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="inflater"></param>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);


            // Inflate the menu; this adds items to the action bar if it is present.
            inflater.Inflate(Resource.Menu.menu_buscar_catalogo, menu);

            var menuSearchItem = menu.FindItem(Resource.Id.menu_buscar_catalogo);
            menuSearchItem.SetOnMenuItemClickListener(this);

            // The SearchView comes from the item's action view. The handlers below are attached to
            // it each time the menu is created.
            searchView = (menu.FindItem(Resource.Id.menu_buscar_catalogo).ActionView) as AndroidX.AppCompat.Widget.SearchView;

            searchView.QueryTextChange += (s, e) =>
            {
                // Filters only when the text really changed, e.g. a repeated "ab" after "ab" is
                // skipped.
                if (lastquery != e.NewText)
                {
                    Filter.InvokeFilter(e.NewText);
                }
                lastquery = e.NewText;
            };

            searchView.QueryTextSubmit += (object sender, SearchView.QueryTextSubmitEventArgs e) =>
            {
                // Submitting only hides the keyboard, since typing has already filtered the list.
                ViewsUtils.HideKeyboard(Activity ?? ZalvazoApp.ActividadActual);
            };

            menuSearchItem.SetActionView(searchView);
            // Passes this fragment as the IFilterable, so collapsing the item resets its filter.
            menuSearchItem.SetOnActionExpandListener(new SearchViewExpandListener(this));
        }

        /// <summary>
        /// Delegado para arranque de la actividad antes de mostrar el menú
        /// </summary>
        /// <param name="menu"></param>

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            // Each time the menu is prepared, the query is cleared without submitting it and focus
            // is dropped.
            _searchItem = menu.FindItem(Resource.Id.menu_buscar_catalogo);
            var _searchView = _searchItem.ActionView as AndroidX.AppCompat.Widget.SearchView;
            _searchView.SetQuery("", false);
            _searchView.ClearFocus();
        }

        /// <summary>
        /// Evento que se manda a llamar cuando se elige una opcion del actionbar
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        private void irAVentas()
        {
            // Checks ventas on a worker thread, then builds the list on the UI thread through
            // Activity.
            _ = Task.Run(() =>
            {
                try
                {
                    if (ventas != null)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            InitListView();
                        });
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error en ListaSucursales -> irASucursales: " + e.Message);
                }
            });

        }

        protected void InitListView()
        {
            try
            {
                _listView = view.FindViewById<RecyclerView>(Resource.Id.rv_productosAEntregar);
                var lm = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                // The adapter receives the current ventas reference, which is either the full list
                // or the last filter result.
                var lista = ventas;

                _adapter = new AdapterVentas(lista);
                _listView.SetLayoutManager(lm);
                _listView.SetAdapter(_adapter);


                // Old helpers are detached before new ones are attached, so repeated rebuilds do
                // not stack swipe handlers on the same RecyclerView.
                if (itemTouchHelperDelete != null)
                {
                    itemTouchHelperDelete.AttachToRecyclerView(null);
                }
                if (itemTouchHelperUnread != null)
                {
                    itemTouchHelperUnread.AttachToRecyclerView(null);
                }

                // Handles left swipes on the shared adapter.
                SwipeEventsVentasCallback swipeHelperDelete = new SwipeEventsVentasCallback(0, ItemTouchHelper.Left, Context, _adapter, 100, 100);

                itemTouchHelperDelete = new ItemTouchHelper(swipeHelperDelete);
                itemTouchHelperDelete.AttachToRecyclerView(_listView);

                // A second helper handles right swipes. Each direction has its own
                // ItemTouchHelper.
                SwipeEventsVentasCallback swipeHelperUnread = new SwipeEventsVentasCallback(0, ItemTouchHelper.Right, Context, _adapter, 100, 100);

                itemTouchHelperUnread = new ItemTouchHelper(swipeHelperUnread);
                itemTouchHelperUnread.AttachToRecyclerView(_listView);
            }
            catch (Exception err)
            {

                System.Console.WriteLine(err.Message);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Delegates to OnOptionsItemSelected, which returns false, so the click is not
            // consumed and the search item still expands.
            return OnOptionsItemSelected(item);
        }

        public new void NotifyItemInserted(int posicion)
        {
            // These forwarders dereference _adapter, so InitListView must have run before they are
            // called.
            _adapter.NotifyItemInserted(posicion);
        }

        public void NotifyItemRangeInserted(int posicion, int limite)
        {
            _adapter.NotifyItemRangeInserted(posicion, limite);
        }

        public new void NotifyDataSetChanged()
        {
            _adapter?.NotifyDataSetChanged();
            // Rebuilds the adapter from the current ventas. This is how a published filter result
            // reaches the screen.
            InitListView();
        }

        public new void NotifyItemRangeChanged(int posicion, int limite)
        {
            _adapter.NotifyItemRangeChanged(posicion, limite);
        }

        public new void NotifyItemRemoved(int posicion)
        {
            _adapter.NotifyItemRemoved(posicion);
        }
    }
}
