/*
 * Shows one subcategory screen: a horizontal product carousel, built only when the product list
 * has items, above a list of the subcategory's child items. Tapping a child item logs an analytics
 * event, downloads that child's structure through AdministradorComun, and asks the hosting
 * CatalogoActivity to display it on the UI thread. Tapping a carousel product opens that product
 * instead. The data comes from the constructor or, after recreation, from JSON in the saved-state
 * bundle. OnCreateView adds handlers to AdministradorComun and the activity, and OnDestroyView
 * removes the same ones, so edits to one must be mirrored in the other.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Firebase.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyvoMex
{
    public class SubCategoriaFragment : AndroidX.Fragment.App.Fragment
    {
        RecyclerView.LayoutManager mLayoutManager;
        AdapterRecyclerCaruselProductos adapterRecyclerCaruselProductos;
        AdapterSubCategoria adapterSubCategoria;
        AdministradorProductos administradorProductos;

        EstructuraItem itemSubcategoria;
        List<Producto> listaProductos;
        public const string TAG = "FragmentSubCategoria";
        /// <summary>
        /// Index of the last tapped list row. The download continuation and
        /// MostrarProductosNoInternet read it after the download, so they use whatever position was
        /// stored last.
        /// </summary>
        int posicion;
        private FirebaseAnalytics mFirebaseAnalitics;

        /// <summary>
        /// Constructor with no arguments, used when the fragment is recreated; the fields are then
        /// refilled in OnCreate from the saved bundle.
        /// </summary>
        public SubCategoriaFragment()
        {
            administradorProductos = AdministradorProductos.Instance;
        }
        public SubCategoriaFragment(EstructuraItem itemSubcategoria, List<Producto> listaProductos)
        {
            this.itemSubcategoria = itemSubcategoria;
            this.listaProductos = listaProductos;
            administradorProductos = AdministradorProductos.Instance;
        }

        private void ListSubCategorias_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Resets the product manager's search state before moving into a child subcategory.
            administradorProductos.EsBusquedaPrincipal = false;
            administradorProductos.ProductosAnteriores = null;
            // Highlights the tapped row; it is set back to white only when the download returns
            // null.
            e.View.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            posicion = e.Position;

            // Appends the child's title in language "1" to the shared analytics value, logs it,
            // and then clears the shared bundle. For example, "Ropa" becomes "Ropa-Camisas".
            string itemCategory = ZalvazoApp.AnaliticsFirebase.GetString("item_category");
            ZalvazoApp.AnaliticsFirebase.PutString("item_category", itemCategory + "-" + itemSubcategoria.Items[posicion].Titulo.Where(x => x.Idioma == "1").FirstOrDefault().Traduccion);
            mFirebaseAnalitics.LogEvent("SelectOptionBanner", ZalvazoApp.AnaliticsFirebase);
            ZalvazoApp.AnaliticsFirebase = null;

            var task = AdministradorComun.Instance.ValidarDescargaGZ<EstructuraItem>(itemSubcategoria.Items[posicion].ItemId, 1, true);
            task.ContinueWith(x =>
            {
                // The continuation may run off the UI thread, which is why the screen change is
                // posted through RunOnUiThread.
                EstructuraItem subcategoria = x.Result;
                if (subcategoria != null)
                {
                    // Passes an empty product list together with the downloaded structure, so the
                    // activity displays the child subcategory's contents.
                    var listaProductosVacia = new List<Producto>();
                    ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(listaProductosVacia, UtileriasDeTexto.ObtenerTituloIdioma(itemSubcategoria.Items[posicion].Titulo), subcategoria, false, true);
                    });
                }
                else
                {
                    e.View.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                    ((Activity ?? ZalvazoApp.ActividadActual)).RunOnUiThread(() => {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    });
                }
            });

            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }

		private void AdapterRecyclerCaruselProductos_ItemClick(object sender, ItemProductoCarrusel e)
		{
            string itemCategory = ZalvazoApp.AnaliticsFirebase.GetString("item_category");
            // Follows the same analytics pattern as a list tap, with "Carrusel" as the suffix, so
            // the logged category reads like "Ropa-Carrusel".
            ZalvazoApp.AnaliticsFirebase.PutString("item_category", itemCategory + "-" + "Carrusel");
            mFirebaseAnalitics.LogEvent("SelectOptionBanner", ZalvazoApp.AnaliticsFirebase);
            ZalvazoApp.AnaliticsFirebase = null;

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
			(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProducto(e, e.Id);
            // Stores the opened product as the manager's last viewed product.
            administradorProductos.UltimoProductoConsultado = e;

		}

        /// <summary>
        /// Handler for the activity's DelegadoMostrarProductos. The argument is cast with "as", so
        /// anything other than an EstructuraItem reaches MostrarProductos as null, and the product
        /// list passed is also null. Any exception is only written to the console.
        /// </summary>
        private void MostrarProductosNoInternet(object estructuraItem)
        {
            try
            {
                ((Activity)((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)).RunOnUiThread(() =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(null, UtileriasDeTexto.ObtenerTituloIdioma(itemSubcategoria.Items[posicion].Titulo),
                        estructuraItem as EstructuraItem,false, true);
                });
            }catch(Exception e)
            {
                System.Console.WriteLine("Error en SubCategoriaFragment -> MostrarProductosNoInternet: " + e.Message);
            }
            
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Lets this fragment contribute items to the options menu.
            HasOptionsMenu = true;
            if (savedInstanceState != null)
            {
                // Restores both fields from the JSON strings written in OnSaveInstanceState; the
                // keys must match exactly.
                itemSubcategoria = JsonConvert.DeserializeObject<EstructuraItem>(savedInstanceState.GetString("itemSubCategoria"));
                listaProductos = JsonConvert.DeserializeObject<List<Producto>>(savedInstanceState.GetString("listaProductos"));
            }
        }

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			// Removes the same two handlers that OnCreateView adds, so that repeated view creation
			// does not stack duplicate subscriptions.
			AdministradorComun.Instance.DelegateEventMostrarMensaje1 -= ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).descargarProducto;
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).DelegadoMostrarProductos -= MostrarProductosNoInternet;
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with a null root, so the layout's root parameters are not applied against a
            // container.
            View view = inflater.Inflate(Resource.Layout.FragmentSubCategorias, null);
            AdministradorComun.Instance.DelegateEventMostrarMensaje1 += ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).descargarProducto;
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).DelegadoMostrarProductos += MostrarProductosNoInternet;

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            RecyclerView recyclerCarusel = view.FindViewById<RecyclerView>(Resource.Id.RecyclerCarouselProductosSubCategoria);
            ListView listSubcategoria = view.FindViewById<ListView>(Resource.Id.ListSubcategorias);

            // Sets the action bar title to the subcategory title in upper case, but only when the
            // host is a BaseDrawerActivity.
            if (Activity != null && Activity is BaseDrawerActivity)
            {
                (Activity as BaseDrawerActivity).SetActionBarTitle(UtileriasDeTexto.ObtenerTituloIdioma(itemSubcategoria.Titulo).ToUpper());
            }
            // With a null or empty product list, no layout manager or adapter is set, so the
            // carousel shows nothing.
            if (listaProductos != null && listaProductos.Count > 0)
            {
                var listaProductosCarrusel = administradorProductos.ConvertirProductosAModelo(listaProductos);
                mLayoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(global::Android.App.Application.Context,AndroidX.RecyclerView.Widget.LinearLayoutManager.Horizontal,false);
                recyclerCarusel.SetLayoutManager(mLayoutManager);
                adapterRecyclerCaruselProductos = new AdapterRecyclerCaruselProductos(listaProductosCarrusel);
                adapterRecyclerCaruselProductos.ItemClick += AdapterRecyclerCaruselProductos_ItemClick;
                recyclerCarusel.SetAdapter(adapterRecyclerCaruselProductos);
            }
            // A null subcategory or null Items passes a null list to the adapter instead of
            // throwing here.
            adapterSubCategoria = new AdapterSubCategoria(itemSubcategoria?.Items?.ToList());
            listSubcategoria.Adapter = adapterSubCategoria;
            listSubcategoria.ItemClick += ListSubCategorias_ItemClick;

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            // Obtained last, but the click handlers that use it can only fire once this view is on
            // screen.
            mFirebaseAnalitics = FirebaseAnalytics.GetInstance(Activity);
            return view;
        }

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Clears the previous-products list when the fragment itself is destroyed, not just
			// its view.
			administradorProductos.ProductosAnteriores = null;
		}

        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
            // Reference preservation writes each shared object once and refers back to it, which
            // also keeps cyclic object graphs from failing to serialize.
            savedInstanceState.PutString("itemSubCategoria", JsonConvert.SerializeObject(itemSubcategoria, new JsonSerializerSettings() { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));
            savedInstanceState.PutString("listaProductos", JsonConvert.SerializeObject(listaProductos, new JsonSerializerSettings() { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));
        }

        /// <summary>
        /// Reads the same two JSON keys from the fragment's Arguments bundle instead of the saved
        /// state.
        /// </summary>
        void LeerMemoriaInstancia()
        {
            if (Arguments != null)
            {
                itemSubcategoria = JsonConvert.DeserializeObject<EstructuraItem>(Arguments.GetString("itemSubCategoria"));
                listaProductos = JsonConvert.DeserializeObject<List<Producto>>(Arguments.GetString("listaProductos"));
            }
        }
    }
}
