/*
 * Shows the user's wish list from AdministradorListaDeseos in a RecyclerView. After the view is
 * inflated, the products for the listed ids are fetched asynchronously and the adapter is built on
 * the UI thread. Selection lives in each ItemListaDeseos.seleccionado flag and is kept both in
 * productos and in the adapter's Productos, which are indexed by the same positions. The options
 * menu switches between selecting all and selecting none, and deletes the selected entries after a
 * confirmation. Tapping a row opens the add-to-bag dialog, or the login screen when nobody is
 * signed in. The static seleccionadoslista carries the selection across a visit to product detail.
 */
using NorvaTor.Core.Conectividad;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.ListaDeDeseos;
using NorvaTor.Core.Datos.Personalizacion;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace CyvoMex
{
    public class FragmentListaDeseos : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        private RecyclerView _lvProductos;
        public AdapterRecyclerListaDeseos _adapter;
        public static string TAG = "FragmentListaDeseos";

        public Filter Filter { get; set; }

        private List<ItemListaDeseos> productos = new List<ItemListaDeseos>();

        private const int _undoHideDelay = 0;
        /// <summary>
        /// This list is static, so it outlives the fragment instance. It is filled just before
        /// product detail opens, then applied and reset by the next InitList.
        /// </summary>
        public static List<ItemListaDeseos> seleccionadoslista = new List<ItemListaDeseos>();

        private TextView vistaVacia;

        private DialogAgregarBolsa dialogo;

        private View rootView;

        private IMenuItem checkItems;
        private IMenuItem deleteItems;
        private bool limpiar;
        private int position;

        public FragmentListaDeseos()
        {
            Log.Info(TAG, "Wish list open");
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this flag OnCreateOptionsMenu is never called, and checkItems stays null.
            HasOptionsMenu = true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (_adapter != null)
            {
                // Detaches the select-all handler so the adapter no longer calls into this
                // fragment once its view is gone.
                _adapter.seleccionarTodos -= cambiarIconoSeleccionar;
            }
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework attaches the returned view to
            // the container itself.
            rootView = inflater.Inflate(Resource.Layout.Fragment_ListaProductosBolsa, container, false);
            vistaVacia = rootView.FindViewById<TextView>(Resource.Id.empty_view);
 
            InitList();

            return rootView;
        }

        private bool showdialog;
        public override void OnSaveInstanceState(Bundle instance)
        {
            base.OnSaveInstanceState(instance);
        }

        bool showingDialog;
        public override void OnPause()
        {
            base.OnPause();
            // Closes any open bag dialog whenever the fragment pauses.
            if(dialogo!=null)
                dialogo.Dismiss();
        }

        /// <summary>
        /// Collects the idProducto values and asks AdministradorProductos for the matching products
        /// in one call. Any exception is logged and the method returns null.
        /// </summary>
        private async Task<List<Producto>> obtenerProductosListaDeseos(List<ItemListaDeseos> listaDeseos)
        {
            try
            {
                var idProductos = new List<string>();
                foreach (var item in listaDeseos)
                {
                    idProductos.Add(item.idProducto);
                }

                var productos = await AdministradorProductos.Instance.ObtenerProductosLuceneLista(idProductos);

                return productos;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en FragmentListaDeseos -> obtenerProductosListaDeseos: "+e.Message);
            }

            return null;
        }

        private void InitList()
        {
            // productos then refers to the same list object this property returned, not to a copy.
            var productosDeseados = AdministradorListaDeseos.Instance.ProductosListaDeseos;

            if (productosDeseados.Count > 0)
            {
                productosDeseados.RemoveAll(x => x == null);
                productos = productosDeseados;

                {
                    // Marks again the items saved before the detail visit, matched by idProducto.
                    // With saved [A] and a list of [A, B], only A becomes selected.
                    if (seleccionadoslista.Count > 0)
                    {
                        seleccionadoslista.ForEach(fila =>
                        {
                            productos.ForEach(valor =>
                            {
                                if (fila.idProducto.Equals(valor.idProducto))
                                {
                                    valor.seleccionado = true;
                                }
                            });
                        });
                    }

                    // Reset here so the saved selection is applied only once.
                    seleccionadoslista = new List<ItemListaDeseos>();
                }

                // The recycler is looked up before the fetch, so the continuation only configures
                // it.
                _lvProductos = rootView.FindViewById<RecyclerView>(Resource.Id.recycler_view);

                // ContinueWith does not run on the UI thread, so every view change is posted
                // through RunOnUiThread on the current activity.
                obtenerProductosListaDeseos(productos).ContinueWith(x =>
                {
                    ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                    {
                        _adapter = new AdapterRecyclerListaDeseos(x.Result);
                        _adapter.seleccionarTodos += cambiarIconoSeleccionar;

                        // Activity can be null when the fragment is not attached, so the app's
                        // current activity is used instead.
                        var linearLayoutManager = new LinearLayoutManager(Activity ?? (Activity)ZalvazoApp.ActividadActual,
                  LinearLayoutManager.Vertical, false);
                        _lvProductos.SetLayoutManager(linearLayoutManager);
                        _lvProductos.SetAdapter(_adapter);

                        // Row positions from the adapter index productos directly, so both lists
                        // have to keep the same order.
                        _adapter.ItemClicked += (sender, e) =>
                        {
                            //onclick editcount
                            ShowDialogEditCount(e.Position);
                        };

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                        _adapter.ItemClickDetail += (sender, e) =>
                        {
                            // Saves the currently selected items before leaving, so InitList can
                            // restore them when the list is rebuilt.
                            seleccionadoslista = new List<ItemListaDeseos>();
                            productos.ForEach(fila =>
                            {
                                if (fila.seleccionado)
                                {
                                    seleccionadoslista.Add(fila);
                                }
                            });

                            var p = productos[e.Position];
                            var ProductoID = "prod_" + p.idProducto;

                            var activity = Activity as CatalogoActivity;
                            if (activity != null)
                            {
                                // The product is recorded as the last one viewed before the detail
                                // screen opens, using the "prod_" prefixed id.
                                AdministradorProductos.Instance.UltimoProductoConsultado = AdministradorProductos.Instance.ObtenerProductoIndexar(ProductoID, null);
                                activity.MostrarProducto(null, ProductoID);
                            }
                        };

                        _adapter.ItemCheck += (sender, e) =>
                        {
                            // A checkbox change is written to the matching entry in productos.
                            productos[e.Position].seleccionado = e.Seleccionado;
                        };
                    });
                });
            }
            else
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // With an empty wish list no adapter is created; only the empty view is shown.
                vistaVacia.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Runs whenever the adapter raises seleccionarTodos. The icon shows as checked when every
        /// row is selected, which includes an empty list (0 &gt;= 0). If the menu has not been
        /// built yet, checkItems is null and the error is only logged.
        /// </summary>
        private void cambiarIconoSeleccionar()
        {
            try
            {
                var productos = _adapter.Productos.Where(x => x.seleccionado).ToList();

                if (productos.Count >= _adapter.Productos.Count)
                {
                    checkItems.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Mipmap.ic_check_on));
                }
                else
                {
                    checkItems.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Mipmap.ic_check_off));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en FragmentListaProductosBolsa -> cambiarIconoSelccionar: " + e.Message);
            }
        }

        /// <summary>
        /// The product is looked up by "prod_" plus the item id. An authenticated user gets the bag
        /// dialog; anyone else is sent to login through the activity.
        /// </summary>
        protected void ShowDialogEditCount(int position)
        {
            var admUsuarios = AdministradorUsuarios.Instance;
            var listaDeseos = productos[position];
            var ProductoID = "prod_" + listaDeseos.idProducto;
            var producto = AdministradorProductos.Instance.ObtenerProductoLucene(ProductoID);

            if (admUsuarios.Autenticado)
            {
                var activity = Activity as CatalogoActivity;
                if (activity != null)
                {
                    // The bag count is taken before the dialog opens, so DialogCounter receives
                    // the count from before any addition.
                    var count = AdministradorBolsa.Instance.NumeroProductos;

                    dialogo = activity.ShowDialogBolsa(producto, true);

                    dialogo.Dismissed += (sender, e) =>
                    {
                        showdialog = false;
                        activity.dialog = null;
                        // Only a dismissal that asks for the counter removes the row, from
                        // productos and from the adapter at the same index.
                        if (e.ShowCounter)
                        {
                            var cuentaProductoDialog = new DialogCounter();
                            cuentaProductoDialog.PreviousCount = count;
                            cuentaProductoDialog.Show(ChildFragmentManager, "dialog");

                            productos.RemoveAt(position);
                            _adapter.Productos.RemoveAt(position);
                            _adapter.NotifyItemRemoved(position);
                            _adapter.NotifyItemRangeChanged(position, count);
                            _adapter.NotifyDataSetChanged();

                            if (_adapter.Productos.Count <= 0)
                            {
                                vistaVacia.Visibility = ViewStates.Visible;
                            }
                        }
                    };

                    showdialog = true;
                    return;
                }
            }
            else
            {
                positionlogin = position;
                var activity = Activity as CatalogoActivity;
                if (activity != null)
                {
                    var fragment = activity.MostrarLoginResult();
                }
            }
        }

        /// <summary>
        /// For each selected item, the product's EnUso flag is recomputed and the product is saved.
        /// The row is removed only when the save succeeds, on the UI thread, from productos, from
        /// the adapter and from the wish list manager. Exceptions are logged rather than thrown,
        /// because an async void method has no caller to receive them.
        /// </summary>
        protected async void DeleteItems(List<ItemListaDeseos> alternativas)
        {
            try
            {
                var administrador = AdministradorProductos.Instance;

                foreach (var alt in alternativas)
                {
                    var producto = administrador.ObtenerProductoLucene(alt.idProducto);

                    producto.EnUso = await administrador.ChecarUso(producto?.Id, false);
                    var actualizarResultados = await administrador.ActualizarProductoLucene(producto);

                    if (actualizarResultados)
                    {
                        (Activity ?? (Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                       {
                           // IndexOf finds the entry because the items came from productos itself.
                           // Removing it shifts the positions of every later row.
                           var p = productos.IndexOf(alt);
                           productos.RemoveAt(p);
                           _adapter.Productos.RemoveAt(p);

                           var listaDeseos = AdministradorListaDeseos.Instance;
                           listaDeseos.EliminarProductoListaDeseos(alt.idProducto);

                           _adapter.NotifyItemRemoved(p);
                           _adapter.NotifyItemRangeChanged(p, productos.Count);
                       });
                    }
                }

                _adapter.NotifyDataSetChanged();

                if (!_adapter.Productos.Any())
                {
                    vistaVacia.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception e)
            {
                Log.Error("ex", e.Message);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // This fragment is the click listener for both menu items. checkItems is kept so
            // cambiarIconoSeleccionar can change its icon later.
            inflater.Inflate(Resource.Menu.wishlist_main_menu, menu);
            deleteItems = menu.FindItem(Resource.Id.action_delete);
            checkItems = menu.FindItem(Resource.Id.action_check);

            deleteItems.SetOnMenuItemClickListener(this);
            checkItems.SetOnMenuItemClickListener(this);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

        }

        /// <summary>
        /// OnMenuItemClick also routes here. The method always returns false.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Resource.Id.action_check:
                    seleccionarProductos(item);
                    break;

                case Resource.Id.action_delete:
                    var selected = productos.Where(x => x.seleccionado).ToList();
                    var titulo = ((ZalvazoApp.ActividadActual) as Context).Resources.GetString(Resource.String.alerta);

                    if (selected.Count > 0)
                    {
                        // The count is joined with the singular or plural word resource, so 1
                        // selected gives "1" plus Item and 3 give "3" plus Items, and the result
                        // fills deleteItemsF.
                        var mensaje = String.Format(Resources.GetString(Resource.String.deleteItemsF),
                            (selected.Count + " " + (selected.Count == 1 ? ((ZalvazoApp.ActividadActual) as Context)
                            .Resources.GetString(Resource.String.Item) : ((ZalvazoApp.ActividadActual) as Context).Resources.GetString(Resource.String.Items))));

                        var aceptar = ((ZalvazoApp.ActividadActual) as Context).Resources.GetString(Resource.String.general_aceptar);
                        var cancelar = ((ZalvazoApp.ActividadActual) as Context).Resources.GetString(Resource.String.general_cancelar);

                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, (sender, e) =>
                        {
                            // Deletion starts only when the user accepts. Cancelling does nothing.
                            DeleteItems(selected);
                        }, (sender, e) =>
                        {
                            return;
                        }, null, aceptar, cancelar, null);
                    }
                    else
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity)
                        .MostrarDialogoGenerico(titulo, ((Context)ZalvazoApp.ActividadActual).GetString(Resource.String.noItemsSeleccted),
                        (sender, e) => { return; }, null, null, ((ZalvazoApp.ActividadActual) as Context).Resources.GetString(Resource.String.general_aceptar), null);
                    }
                    break;

                case Android.Resource.Id.Home:
                    break;
            }

            return false;
        }

        /// <summary>
        /// If not every row is selected, all rows become selected and the icon shows checked;
        /// otherwise all are cleared. With 2 of 5 selected, all 5 end up selected, and with 5 of 5,
        /// all are cleared. Both lists are updated, then the adapter redraws.
        /// </summary>
        private void seleccionarProductos(IMenuItem item)
        {
            try
            {
                var seleccionados = _adapter.Productos.Where(x => x.seleccionado).ToList();
                bool seleccionado = false;
                if (seleccionados.Count < _adapter.Productos.Count)
                {
                    seleccionado = true;
                    item.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Mipmap.ic_check_on));
                }
                else
                {
                    item.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Mipmap.ic_check_off));
                }
                _adapter.Productos.ForEach(x => x.seleccionado = seleccionado);
                productos.ForEach(x => x.seleccionado = seleccionado);
                _adapter.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en FragmentListaDeseos -> seleccionarproductos: "+e.Message);
            }
        }

        /// <summary>
        /// Sets each adapter entry and the productos entry at the same index to the given state.
        /// IndexOf returns the first match, so the lookup relies on the two lists lining up.
        /// </summary>
        protected void CheckProductos(bool check)
        {
            foreach (var producto in _adapter.Productos)
            {
                var index = _adapter.Productos.IndexOf(producto);
                var lista = productos[index];
                producto.seleccionado = check;
                lista.seleccionado = check;
            }

            _adapter.NotifyDataSetChanged();
        }

        public override void OnResume()
        {
            base.OnResume();
            (this.Activity as BaseDrawerActivity).SetActionBarTitle(Resource.String.Home_WishListtile);
        }

        /// <summary>
        /// Menu items use this listener, which sends every click through OnOptionsItemSelected.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return OnOptionsItemSelected(item);
        }

        private int positionlogin;

        private ImageView imagencheck;
        private bool iterate;
    }
}
