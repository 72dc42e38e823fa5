/*
 * Shows the branches of the current country as a vertical list grouped under state headers, with a
 * search box that filters it. OnCreateView starts a compressed download through the shared
 * administrator, and the branch list can also arrive through DelegadoMostrarProductos. Either path
 * stores the list in Sucursales and calls irASucursales. That method filters and groups the
 * branches off the UI thread, then hands off to InitListView. InitListView flattens the groups
 * into OriginalData and binds the adapter. FiltroPedidos filters OriginalData and writes the
 * matches back into the adapter, so the menu must exist before any filtering happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Droid.Listas;
using CyvoMex.Sucursales.Adaptadores;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Object = Java.Lang.Object;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using System.Threading.Tasks;
using static NorvaTor.Core.Datos.DocumentoSucursalDto;
using System.Linq.Expressions;
using static Android.Views.View;
using Xamarin.Essentials;
using Android.Graphics;

namespace CyvoMex.Sucursales.Contenedores
{
    /// <summary>
    /// Fragmento que contiene la lista con las sucursales del país actual.
    /// </summary>
    public class FragmentListaSucursales : AndroidX.Fragment.App.Fragment, IFilterable
    {
        public const string TAG = "FragmentListaSucursales";
        RecyclerView _listView;
        /// <summary>
        /// Flattened list with a header row before each group, built by obtenerListaSucursales;
        /// every search filters this list, not the adapter's current contents.
        /// </summary>
        private List<SucursalDto> OriginalData;
        private AdapterRecyclerSucursales _adapter;
        private View view;
        /// <summary>
        /// Subscribed to MostrarSucursalesDelegado in OnCreateView and removed in OnDestroyView;
        /// invoking it with a DocumentoSucursalDto rebuilds the list.
        /// </summary>
        public Action<object> DelegadoMostrarProductos;
        private TextView tvListaVacia;
        public SearchView searchView;

        List<SucursalDto> Sucursales = new List<SucursalDto>();
        /// <summary>
        /// Groups built by irASucursales from Sucursales; InitListView reads them to build the
        /// rows.
        /// </summary>
        List<SucursalesPorCiudad> Grupo = new List<SucursalesPorCiudad>();

        /// <summary>
        /// Last text sent to the filter, so a change event that repeats the same text does not
        /// filter again.
        /// </summary>
        string lastquery = "";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without this, OnCreateOptionsMenu is never called, so the search view and Filter are
            // never created.
            HasOptionsMenu = true;
            
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            view = inflater.Inflate(Resource.Layout.FragmentListaSucursales, null);

            // Paired with the removal in OnDestroyView, so a destroyed view no longer receives
            // retry requests from the shared administrator.
            AdministradorComun.Instance.DelegateEventMostrarMensaje1 += descargarListaSucursales;
            DelegadoMostrarProductos += MostrarSucursalesDelegado;

            try
            {
                // obtengo el textview que contiene la leyenda cuando no hay sucursales (el subtitulo siempre está oculto por default)
                tvListaVacia = view.FindViewById<TextView>(Resource.Id.tvSucursales_ListaVacia);

                // la descarga de sucursales se activa con el progress visible
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);

                // The progress indicator made visible above is hidden only in InitListView, so it
                // stays visible if no list is produced.
                var resultado = AdministradorComun.Instance.ValidarDescargaGZ<DocumentoSucursalDto>("Sucursales", 1, true);

                // The continuation does not run on the UI thread; irASucursales does its own
                // background work and only touches views through RunOnUiThread.
                resultado.ContinueWith((x) =>
                {
                    Sucursales = x.Result.ListaSucursales;

                    if (Sucursales != null)
                    {
                        irASucursales();
                    }

                });
            }
            catch (Exception e)
            {
                Log.Error("Zalvazo Móvil", "Error en OnCreate: " + e.Message);
            }

            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.toolbar_menu, menu);

            // Filter stays null until the menu is created; the query listeners and the collapse
            // listener below both depend on it.
            Filter = new FiltroPedidos(this);

            IMenuItem searchItem = menu.FindItem(Resource.Id.search);
            searchView = ((SearchView)menu.FindItem(Resource.Id.search).ActionView);
            searchView.QueryHint = Resources.GetString(Resource.String.my_search_hint);
            searchView.QueryTextChange += (s, e) =>
            {
                // Filtering runs only when the text actually changes, then the new text is
                // remembered.
                if (lastquery != e.NewText)
                    Filter.InvokeFilter(e.NewText);
                lastquery = e.NewText;
            };
            searchView.QueryTextSubmit += (sender, e) =>
            {
                // hide keyboard
                ViewsUtils.HideKeyboard(Activity ?? ZalvazoApp.ActividadActual);
            };
            searchItem.SetActionView(searchView);
            // Collapsing the search item calls the filter with an empty string, which restores
            // every row including the headers.
            searchItem.SetOnActionExpandListener(new SearchViewExpandListener(this));
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            var searchItem = menu.FindItem(Resource.Id.search);
            searchView = searchItem.ActionView as SearchView;
            // Clears the query without submitting it each time the menu is prepared, so the search
            // box opens empty.
            searchView.SetQuery("", false);
            searchView.ClearFocus();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // Returning false lets the activity or other fragments handle the selected item.
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();
            var activity = Activity as CatalogoActivity;
            if (activity != null)
                activity.SetActionBarTitle(Resources.GetString(Resource.String.subtitulo_sucursales));
            
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= descargarListaSucursales;
            // Removing the handler stops a later download result from rebuilding a view that no
            // longer exists.
            DelegadoMostrarProductos -= MostrarSucursalesDelegado;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Clears the search when the fragment pauses; this assumes OnCreateOptionsMenu has
            // already set searchView.
            searchView.SetQuery("", false);
            searchView.ClearFocus();
        }
        
        public void NotifyDataSetChanged()
        {
            // _adapter is assigned only in InitListView, so this works only after the list has
            // been bound once.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Descargar la lista de sucursales.
        /// </summary>
        /// <param name="tipoArchivo"></param>
        /// <param name="x"></param>
        /// <param name="numeroArchivo"></param>
        /// <param name="necesitaValidar"></param>
        public void descargarListaSucursales(string tipoArchivo, NorvaTor.Core.Datos.IDocBase x, int numeroArchivo, bool necesitaValidar)
        {
            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarAlertaInternetReintentar<DocumentoSucursalDto>(tipoArchivo, numeroArchivo, necesitaValidar);
        }

        /// <summary>
        /// Otiene las sucursales de una descarga.
        /// </summary>
        /// <param name="sucursalesObjeto"></param>
        public void MostrarSucursalesDelegado(object sucursalesObjeto)
        {
            try
            {
                Activity.RunOnUiThread(() =>
                {
                    // The object must be a DocumentoSucursalDto; any other type throws inside the
                    // UI-thread action, outside the surrounding try.
                    Sucursales = ((DocumentoSucursalDto)sucursalesObjeto).ListaSucursales;
                    irASucursales();
                });
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en CatalogoActivity -> MostrarSubCategoriasDelegado: " + e.Message);
            }
        }

        /// <summary>
        /// Redirige a la vista de lista de sucursales, pasándole el fragmento de sucursales.
        /// </summary>
        private void irASucursales()
        {
            // Sorting and grouping run on a worker thread; only InitListView goes back to the UI
            // thread.
            Task.Run(() =>
            {
                try
                {
                    if (Sucursales != null)
                    {
                        // elimino del listado las sucursales que no pertenecen al país actual o que no tienen estado
                        int pais = AdministradorComun.Instance.PaisActual == "US" ? 2 : 1;

                        // Removes entries from Sucursales in place, so the downloaded list loses
                        // branches from other countries and branches with an empty Estado.
                        Sucursales.RemoveAll(res => res.Pais != pais || res.Estado == string.Empty);

                        // agrupar esta lista por ciudad (solo se mostrarán los 
                        // encabezados de ciudad siempre y cuando se encuentren sucursales en la ciudad)
                        List<SucursalDto> sucursalesOrdernadasPorEstado = Sucursales.OrderBy(suc => suc.Estado).ToList();

                        // GroupBy keeps first-appearance order, so sorting by Estado first yields
                        // groups in alphabetical order of state.
                        List<IGrouping<string, SucursalDto>> sucursalesAgrupadas = sucursalesOrdernadasPorEstado.GroupBy(orden => orden.Estado).ToList();

                        // Each group keeps its state as Ciudad, its branches sorted by name, and
                        // its position in the sorted group list as Grupo, e.g. 0 for the first
                        // state alphabetically.
                        Grupo = sucursalesAgrupadas
                                    .Select(grupo => 
                                    {
                                        return new SucursalesPorCiudad()
                                        {
                                            Ciudad = grupo.Key,
                                            ListaSucursales = grupo.ToList()
                                                    .OrderBy(sucOrden => sucOrden.NombreSucursal).ToList(),
                                            Grupo = sucursalesAgrupadas.IndexOf(grupo)
                                        };
                                    })
                                    .ToList();

                        Activity.RunOnUiThread(() =>
                        {
                            // Views can only be touched on the UI thread, so binding the list is
                            // marshalled there.
                            this.InitListView();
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
            _listView = view.FindViewById<RecyclerView>(Resource.Id.lvSucursales);
            AndroidX.RecyclerView.Widget.LinearLayoutManager _layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ZalvazoApp.ActividadActual, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);
            // This call also replaces OriginalData, so the search works on the newly built rows.
            var objeto = obtenerListaSucursales(Grupo);
            _adapter = new AdapterRecyclerSucursales(objeto);
            _listView.SetLayoutManager(_layoutManager);
            _listView.SetAdapter(_adapter);
            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone); ;
        }

        /// <summary>
        /// Obtener una lista de sucursales, arreglando los datos para llenar los items de grupo
        /// </summary>
        /// <param name="sucursalesPorCiudad">SucursalesPorCiudad es un objeto que va a mapear un elemento de la página para llevarlo a la lista</param>
        /// <returns>Retorna una lista de sucursales con un encabezado por cada grupo</returns>
        List<SucursalDto> obtenerListaSucursales(List<SucursalesPorCiudad> sucursalesPorCiudad)
        {
            try
            {
                List<SucursalDto> sucursales = new List<SucursalDto>();
                // For example, state A with branches a1 and a2 plus state B with b1 gives five
                // rows: header A, a1, a2, header B, b1.
                foreach (SucursalesPorCiudad item in sucursalesPorCiudad)
                {
                    // Header rows carry only the state name in Estado; their empty name and
                    // address keep the search comparisons from failing on them.
                    SucursalDto datoEncabezado = new SucursalDto();
                    datoEncabezado.Estado = item.Ciudad;
                    datoEncabezado.Encabezado = true;
                    datoEncabezado.NombreSucursal = string.Empty;
                    datoEncabezado.Direccion = string.Empty;

                    sucursales.Add(datoEncabezado);

                    foreach (SucursalDto suc in item.ListaSucursales)
                    {
                        sucursales.Add(suc);
                    }
                }
                OriginalData = sucursales;
                return sucursales;

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en ListaSucursales -> obtenerListaSucursales: " + e.Message);
            }
            // Only reached after an exception, so the adapter then receives null.
            return null;

        }

        /// <summary>
        /// Restores the full list when the search action view is collapsed; returning true lets
        /// both expand and collapse proceed.
        /// </summary>
        private class SearchViewExpandListener : Object, IMenuItemOnActionExpandListener
        {
            private readonly IFilterable _adapter;

            public SearchViewExpandListener(IFilterable adapter)
            {
                _adapter = adapter;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                _adapter.Filter.InvokeFilter("");
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                return true;
            }
        }

        /// <summary>
        /// Set once in OnCreateOptionsMenu and shared by the query listener and the collapse
        /// listener.
        /// </summary>
        public Filter Filter { get; private set; }


        /// <summary>
        /// Filters the fragment's rows rather than an adapter's; the field name _adapter refers to
        /// the fragment.
        /// </summary>
        private class FiltroPedidos : Filter
        {
            private readonly FragmentListaSucursales _adapter;

            public FiltroPedidos(FragmentListaSucursales adapter)
            {
                _adapter = adapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var returnObj = new FilterResults();
                // Filtering runs as a task that is waited on at once, so the caller still receives
                // a finished result.
                using (var task = Task.Factory.StartNew<FilterResults>(() =>
                {
                    try
                    {
                        var results = new List<SucursalDto>();
                        // Falls back to the adapter's current rows if the list was never built
                        // through obtenerListaSucursales.
                        if (_adapter.OriginalData == null) _adapter.OriginalData = _adapter._adapter.Sucursales;


                        // A null constraint returns an empty FilterResults with no Values, which
                        // PublishResults ignores.
                        if (constraint == null) return returnObj;

                        string filter = constraint.ToString().Trim().ToUpper();
                        string filtercoma = constraint.ToString().Trim().ToUpper();
                        // filter drops commas while filtercoma keeps them; "Centro, Norte" becomes
                        // "CENTRO NORTE" and "CENTRO, NORTE", matching the joined text with and
                        // without commas.
                        filter = filter.Replace(",", "");

                        if (_adapter.OriginalData != null && _adapter.OriginalData.Any())
                        {
                            List<SucursalDto> filtroResults;

                            // A non-empty search drops the header rows; an empty search matches
                            // every row, since every string contains "", which brings all headers
                            // back.
                            if (!string.IsNullOrEmpty(filter))
                                // omito en la eliminación los encabezados de los grupos con el fin de
                                // poder recuperarlos en la funcionalidad del filtro.
                                filtroResults = _adapter.OriginalData
                                    .Where(t =>
                                        (t.NombreSucursal.ToUpper().Contains(filter) ||
                                            t.Direccion.ToUpper().Contains(filter) ||
                                            t.Estado.ToUpper().Contains(filter) ||
                                            (t.NombreSucursal.ToUpper() + " " + t.Direccion.ToUpper() + " " + t.Estado.ToUpper()).Contains(filtercoma) ||
                                            (t.NombreSucursal.ToUpper() + ", " + t.Direccion.ToUpper() + ", " + t.Estado.ToUpper()).Contains(filtercoma))
                                        && t.Encabezado == false
                                    ).ToList();
                            else
                                filtroResults = _adapter.OriginalData
                                    .Where(t =>
                                            t.NombreSucursal.ToUpper().Contains(filter) ||
                                            t.Direccion.ToUpper().Contains(filter) ||
                                            t.Estado.ToUpper().Contains(filter) ||
                                            (t.NombreSucursal.ToUpper() + " " + t.Direccion.ToUpper() + " " + t.Estado.ToUpper()).Contains(filtercoma) ||
                                            (t.NombreSucursal.ToUpper() + ", " + t.Direccion.ToUpper() + ", " + t.Estado.ToUpper()).Contains(filtercoma)
                                    ).ToList();

                            filtroResults.ForEach(x => results.Add(x));

                        }

                        // Rows are converted to Java objects because FilterResults carries Java
                        // values between the two filter steps.
                        returnObj.Values = FromArray(results.Select(r => r.ToJavaObject()).ToArray());
                        returnObj.Count = results.Count;
                        // The constraint is disposed here even though PublishResults disposes it
                        // again.
                        constraint.Dispose();

                        return returnObj;


                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Error en ListaSucursales -> PerformFiltering: " + e.Message);
                        return returnObj;
                    }
                }
                ))
                task.Wait();

                return returnObj;

            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // A result without Values, such as one from a null constraint, leaves the list
                // unchanged.
                if (results.Values != null)
                {
                    using (var values = results.Values)
                        _adapter._adapter.Sucursales = values.ToArray<Object>().Select(r => r.ToNetObject<SucursalDto>()).ToList();
                    // The empty-list message appears only when no row matches.
                    if (_adapter._adapter.Sucursales.Count > 0) _adapter.tvListaVacia.Visibility = ViewStates.Gone;
                    else _adapter.tvListaVacia.Visibility = ViewStates.Visible;
                    _adapter.NotifyDataSetChanged();
                    constraint.Dispose();
                    results.Dispose();
                }
            }
        }

    }
}
