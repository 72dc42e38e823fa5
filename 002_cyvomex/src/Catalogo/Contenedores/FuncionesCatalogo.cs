/*
 * Loads the catalog list and resolves the catalog the user picked, then turns a list of product
 * codes into either one product's detail or a product list on the current CatalogoActivity. One
 * shared instance holds the loaded catalogs in itemsCatalogos, while the static
 * catalogoSeleccionado carries the chosen catalog for other screens to read. ConsultarCatalogos
 * reuses the list AdministradorProductos already holds when it is non-empty, and goes to the
 * network only otherwise. After a fresh load it clears the cached catalog images in the
 * background. NavegarAProductos runs a product search and hands the results to MostrarProductos on
 * the UI thread.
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
using Android.Util;
using Android.Views;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.Fragment.App;
using Newtonsoft.Json;

namespace CyvoMex.Catalogo.Contenedores
{
    public class FuncionesCatalogo
    {
        /// <summary>
        /// Set by ConsultarCatalogos to the first catalog whose IdCatalogo equals the requested
        /// code, or to null when none matches; being static, it keeps its value between calls.
        /// </summary>
        public static ItemCatalogo catalogoSeleccionado { get; set; }

        /// <summary>
        /// Catalogs this instance works with; LimpiarCacheImagenesCatalogos iterates this field.
        /// </summary>
        private List<ItemCatalogo> itemsCatalogos;

        private static readonly object padlock = new object();
        private static FuncionesCatalogo instance = null;

        /// <summary>
        /// Created on first access; the lock stops two threads from each building an instance at
        /// the same time.
        /// </summary>
        public static FuncionesCatalogo Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new FuncionesCatalogo();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Every dialog and the retry and omit actions use the activity read here, so the current
        /// activity must be a CatalogoActivity.
        /// </summary>
        public async Task ConsultarCatalogos(string CatalogoCode)
        {
            var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;
            string titulo = actividad.Resources.GetString(Resource.String.catalogos_titulo);
            try
            {
                // A non-empty list here skips the network and goes straight to the lookup in the
                // final else branch.
                itemsCatalogos = AdministradorProductos.Instance.ListaCatalogosConsultados;
                if (itemsCatalogos == null || itemsCatalogos.Count <= 0)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                    // Offline: retry re-enters this method with the same code and repeats the
                    // whole check, while omit replaces the main content with the banners fragment.
                    if (!ValidateConexionInternet.internet)
                    {
                        EventHandler<DialogClickEventArgs> onConfirmBtnClick = async (sender, e) =>
                        {
                            await ConsultarCatalogos(CatalogoCode);
                        };

                        EventHandler<DialogClickEventArgs> onOmitBtnClick = (sender, e) =>
                        {
                            AndroidX.Fragment.App.FragmentTransaction ft = actividad.SupportFragmentManager.BeginTransaction();
                            MainBannersFragment fragmentBanners = new MainBannersFragment();
                            ft.Replace(Resource.Id.content_main, fragmentBanners, "MainBannersFragment");
                            ft.Commit();
                        };

                        actividad.MostrarDialogoSinInternetConfirmar(onConfirmBtnClick, onOmitBtnClick, titulo);
                    }
                    else
                    {
                        var catalogos = await AdministradorProductos.Instance.ObtenerCatalogosPorCategoria();
                        // Only a non-empty list counts as success; a null or empty result goes to
                        // the error branch.
                        if (catalogos?.Count > 0 && catalogos != null)
                        {
                            itemsCatalogos = catalogos;

                            // Runs in the background and is not awaited, so the lookup below does
                            // not wait for it.
                            LimpiarCacheImagenesCatalogos();

                            catalogoSeleccionado = itemsCatalogos.Where(x => x.IdCatalogo == CatalogoCode).FirstOrDefault();

                        }
                        else
                        {
                            // The exception type picks the message shown: ExcepcionLocal shows the
                            // manager's last error text, and any other exception shows the generic
                            // catalog message.
                            if (!string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError))
                            {
                                throw new ExcepcionLocal();
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                    }
                }
                else
                {
                    catalogoSeleccionado = itemsCatalogos.Where(x => x.IdCatalogo == CatalogoCode).FirstOrDefault();
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine("Error en FragmentListaCatalogos -> ConsultaCatalogos: " + ex.Message);
                // Once the user accepts, the activity goes back to the banners.
                actividad.MostrarDialogoSoloAceptar(titulo, AdministradorProductos.UltimoMensajeError,
                    (a, b) =>
                    {
                        actividad.MostrarBanners();
                    });
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaCatalogos -> ConsultaCatalogos: " + ex.Message);
                var textoCatalogo = actividad.Resources.GetString(Resource.String.catalogos_mensaje);
                // No handler is passed, so accepting only closes the dialog.
                actividad.MostrarDialogoSoloAceptar(titulo, textoCatalogo, null);
            }
        }

        /// <summary>
        /// Removes each catalog's Imagen from the image cache on a thread-pool thread; the caller
        /// returns at once.
        /// </summary>
        public void LimpiarCacheImagenesCatalogos()
        {
            Task.Run(() =>
            {
                foreach (var item in itemsCatalogos)
                {
                    ImagesUtilities.LimpiarImagenDeCache(item.Imagen);
                }
            });
        }

        /// <summary>
        /// A null codes list skips the search, but the progress indicator is still shown and then
        /// hidden.
        /// </summary>
        public async Task NavegarAProductos(List<string> codes)
        {

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            try
            {
                if (codes != null)
                {

                    // Searches with empty text, page 1 and the given codes, filtered by the
                    // current price zone, numeric country and language; int.Parse throws if the
                    // language code is not numeric, and the catch below logs that.
                    Task<List<Producto>> response = AdministradorProductos.Instance.BusquedaProductos(string.Empty,
                        AdministradorComun.Instance.ZonaPreciosActual, AdministradorComun.Instance.PaisActualNumerico,
                        int.Parse(AdministradorComun.Instance.CodigoLenguajeActual), 1, codes);

                    // The continuation is scheduled on the current synchronization context, so the
                    // UI work runs on the calling thread and the method should be called from the
                    // UI thread. If the search faulted, reading Result throws inside the
                    // continuation, and awaiting it carries that error to the catch.
                    await response.ContinueWith(resp =>
                    {
                        var resultados = resp.Result;

                        // Null or empty results show the generic error dialog instead of
                        // navigating.
                        if (resultados?.Count > 0)
                        {
                            MostrarProductos(resultados);
                        }
                        else
                        {
                            string titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.producto_titulo_vistos);
                            string mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.excepcion_generica);
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR AL NAVEGAR A PRODUCTOS MAPEADOS " + ex);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
        }

        /// <summary>
        /// Called only with a non-empty list. Exactly one result opens its detail and is stored as
        /// the last product consulted; two or more open the list view.
        /// </summary>
        private void MostrarProductos(List<Producto> resultados)
        {
            if (resultados?.Count == 1)
            {
                var producto = resultados?.FirstOrDefault();
                AdministradorProductos.Instance.UltimoProductoConsultado = producto;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProducto(producto, producto.Id);
            }
            else
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(resultados, "", null, true);
            }
        }

    }
}
