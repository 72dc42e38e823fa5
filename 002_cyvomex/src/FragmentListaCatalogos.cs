/*
 * Shows the country's digital catalogs as a vertical list inside a CatalogoActivity. When the view
 * is created, the list loads once. It reuses the catalogs that AdministradorProductos already
 * holds and fetches them by category only when that list is null or empty. With no connection and
 * no cached list, a dialog offers two choices: retry, which waits 1.5 s behind the progress
 * indicator and then loads again, or skip, which shows the banners. ListaCatalogosVisible is a
 * static flag set in OnResume and cleared in OnPause, so other code can tell whether the list is
 * on screen.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex
{
    /// <summary>
    /// Lista de catalogos digitales del pais (seccion "estilovida" del menu lateral).
    /// </summary>
    public class FragmentListaCatalogos : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentListaCatalogos";

        /// <summary>
        /// Indica si la lista esta en pantalla; con el catalogo abierto, atras navega dentro del catalogo.
        /// </summary>
        public static bool ListaCatalogosVisible { get; private set; }

        private View rootView;
        private RecyclerView listaCatalogos;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            rootView = inflater.Inflate(Resource.Layout.FragmentListaCatalogos, null);
            listaCatalogos = rootView.FindViewById<RecyclerView>(Resource.Id.catalog_list);
            listaCatalogos.SetLayoutManager(new LinearLayoutManager(Activity));

            // The load is async void, so the view is returned while the query may still be
            // running, and the adapter is attached later.
            ConsultarCatalogos();

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            ListaCatalogosVisible = true;

            BaseDrawerActivity actividad = Activity as BaseDrawerActivity;
            if (actividad != null)
            {
                actividad.SetActionBarTitle(Resource.String.catalogos_titulo);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            ListaCatalogosVisible = false;
        }

        private async void ConsultarCatalogos()
        {
            // Falls back to the app's current activity when the fragment has no Activity. Every
            // dialog and progress call below goes through this CatalogoActivity.
            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            string titulo = actividad.Resources.GetString(Resource.String.catalogos_titulo);

            // Only no connection combined with a null cached list stops here. A cached list, even
            // an empty one, goes on to the fetch below.
            if (ValidateConexionInternet.internet == false && AdministradorProductos.Instance.ListaCatalogosConsultados == null)
            {
                EventHandler<Android.Content.DialogClickEventArgs> reintentar = async (sender, e) =>
                {
                    actividad.SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    actividad.SetProgressVisibility(ViewStates.Gone);
                    // Runs the whole method again, so the connection check repeats and the same
                    // dialog can appear again on each retry.
                    ConsultarCatalogos();
                };
                EventHandler<Android.Content.DialogClickEventArgs> omitir = (sender, e) =>
                {
                    actividad.MostrarBanners();
                };
                actividad.MostrarDialogoSinInternetConfirmar(reintentar, omitir, titulo);
                return;
            }

            try
            {
                actividad.SetProgressVisibility(ViewStates.Visible);

                var catalogos = AdministradorProductos.Instance.ListaCatalogosConsultados;
                if (catalogos == null || catalogos.Count == 0)
                {
                    catalogos = await AdministradorProductos.Instance.ObtenerCatalogosPorCategoria();
                }

                if (catalogos != null && catalogos.Count > 0)
                {
                    listaCatalogos.SetAdapter(new AdapterListaCatalogos(actividad, catalogos));
                }
                else if (!string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError))
                {
                    // A non-empty error message from AdministradorProductos reaches the user
                    // unchanged through the ExcepcionLocal handler.
                    throw new ExcepcionLocal(AdministradorProductos.UltimoMensajeError);
                }
                else
                {
                    // With no catalogs and no manager message, the general handler shows the
                    // catalogos_mensaje text instead.
                    throw new Exception("Sin catalogos");
                }
            }
            catch (ExcepcionLocal ex)
            {
                // Both handlers show the banners once the dialog is accepted.
                actividad.MostrarDialogoSoloAceptar(titulo, ex.Message, (a, b) => actividad.MostrarBanners());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaCatalogos -> ConsultarCatalogos: " + ex.Message);
                actividad.MostrarDialogoSoloAceptar(titulo, actividad.Resources.GetString(Resource.String.catalogos_mensaje), (a, b) => actividad.MostrarBanners());
            }
            finally
            {
                // Hides the indicator on success and after either error dialog has been shown.
                actividad.SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
