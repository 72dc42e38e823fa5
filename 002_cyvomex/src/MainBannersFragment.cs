/*
 * Builds the catalog home screen: an expandable list of banner categories, a search box that runs
 * a product search, toolbar badges for the bag and for unread notifications, and a promotional
 * overlay downloaded over HTTP. OnCreateView does most of the wiring. It clears other fragments,
 * loads the category groups on a background task, then binds the adapter and click handlers on the
 * UI thread. A search submit stores the query in ultimaBusqueda, which EjecutarBusqueda then
 * reads; the list stays hidden until the search's finally block shows it again. State is shared
 * through singleton managers (orders, products, users, common data) and static members of the
 * application class rather than passed between methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.App.Usage;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Notificaciones;
using NorvaTor.Core.BL.Notificaciones.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Datos.RespuestaApis.Pedidos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using Firebase;
using Firebase.Analytics;
using Firebase.Iid;
using Google.Android.Material.FloatingActionButton;
using Java.Lang;
using Refractored.Controls;
using Fragment = AndroidX.Fragment.App.Fragment;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace CyvoMex
{
    /// <summary>
    /// Home fragment of the catalog activity; several handlers cast Activity or the application's
    /// current activity to CatalogoActivity, so it must be hosted there.
    /// </summary>
    public class MainBannersFragment : Fragment
    {
        public const string TAG = "MainBannersFragment";

        public ExpandableListView lista;
        public NestedScrollView nestedScrollView;
        /// <summary>
        /// Top-level groups for the expandable list, filled by ObtenerCategorias and indexed by
        /// group position in the child-click handler; while non-null, the background load in
        /// OnCreateView is skipped.
        /// </summary>
        public List<EstructuraItem> itemsBanner;

        public SearchView searchview;
        SearchView searchView;
        TextView queryHind;
        /// <summary>
        /// Static flag shared across instances; OnCreateView resets it to false every time the view
        /// is built.
        /// </summary>
        public static bool scannerQr
        {
            get; set;
        }
        AdministradorComun administradorComun;
        public FloatingActionButton btnScanner;
        public FloatingActionButton btnClose;
        public LinearLayout layoutMessage;

        /// <summary>
        /// Query from the last accepted submit; EjecutarBusqueda searches with it and passes it on
        /// to MostrarProductos as the list's label.
        /// </summary>
        public string ultimaBusqueda = string.Empty;

        public FirebaseAnalytics mFirebaseAnalitics;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag the framework would not call OnCreateOptionsMenu for this
            // fragment, and the bag and notification badges would never be set up.
            HasOptionsMenu = true;
            
            administradorComun = AdministradorComun.Instance;
            System.GC.Collect(0);
            // Cancels the application's pending tokenCancelacionBorrarBusqueda, if any; the null
            // check must come first because IsCancellationRequested is read on the same reference.
            if ((Application.Context as ZalvazoApp).tokenCancelacionBorrarBusqueda != null)
                if (!(Application.Context as ZalvazoApp).tokenCancelacionBorrarBusqueda.IsCancellationRequested)
                    (Application.Context as ZalvazoApp).tokenCancelacionBorrarBusqueda.Cancel();
        }

        /// <summary>
        /// Removes the product-detail, client-list and bag fragments by tag, each in its own
        /// transaction. The null-conditional lookups return null when there is no current activity,
        /// so nothing is removed, and any exception is only logged.
        /// </summary>
        void RemoverFragment()
        {
            try
            {
                Fragment fragmentDetalleProductos = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag("FragmentDetalleProducto");
                if (fragmentDetalleProductos != null)
                    ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction().Remove(fragmentDetalleProductos).Commit();

                Fragment fragmentListadeClientes = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag("FragmentListadeClientes");
                if (fragmentListadeClientes != null)
                    ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction().Remove(fragmentListadeClientes).Commit();

                Fragment fragmentBolsa = ZalvazoApp.ActividadActual?.SupportFragmentManager?.FindFragmentByTag(FragmentListaProductosBolsa.TAG);
                if (fragmentBolsa != null)
                    ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction().Remove(fragmentBolsa).Commit();
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en RemoverFragment: " + ex.Message);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            MainBannersFragment.scannerQr = false;

            // Runs before the new view is inflated, so the home screen is not shown underneath
            // leftover detail, client or bag fragments.
            RemoverFragment();

            AdministradorPedidos.Instance.ejecutarFragmentBackStack = true;
            // Inflated with a null parent, so the root's layout parameters are not resolved
            // against the container.
            var rootView = inflater.Inflate(Resource.Layout.MainBanners_Layout, null);
            lista = rootView.FindViewById<ExpandableListView>(Resource.Id.expandable_list_view_main_categories);
            mFirebaseAnalitics = FirebaseAnalytics.GetInstance(Activity);

            (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            // The load runs off the UI thread and its exceptions are only printed. The
            // continuation runs whether or not the load succeeded, and it runs on a pool thread,
            // so all view work inside it is posted through RunOnUiThread.
            Task.Run(() =>
            {
                if (itemsBanner == null)
                {
                    try
                    {
                        ObtenerCategorias();
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.WriteLine(ex);
                    }
                }
            }).ContinueWith(x =>
            {
                ZalvazoApp.ActividadActual.RunOnUiThread(() =>
                {
                    // Checked each time the list is bound, so a signed-in user without a price
                    // zone is prompted before using the catalog.
                    ValidarZonaEnDatosAutenticacion();
                    lista.SetAdapter(new BannerExpandableAdapter(Activity, itemsBanner));
                    lista.SetOnGroupClickListener(new GroupListener(this, mFirebaseAnalitics));

                    // A child with no sub-items opens its product package, and one with sub-items
                    // opens the subcategory screen. For example, Items == null gives (null ?? 0)
                    // == 0 and goes to DescargarPaqueteProductos.
                    lista.ChildClick += (a, b) =>
                    {
                        EstructuraItem item = itemsBanner[b.GroupPosition].Items[b.ChildPosition];
                        // Clears the remembered previous product list before either kind of
                        // navigation.
                        AdministradorProductos.Instance.ProductosAnteriores = null;

                        if ((item?.Items?.Count ?? 0) == 0)
                            (Activity as CatalogoActivity).DescargarPaqueteProductos(item, true);
                        else
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarSubCategorias(item, true);
                    };
                });
            });

            // Notifications are shown only when there is neither a current order nor a current
            // payment; OnResume repeats the same check.
            if (AdministradorPedidos.Instance.PedidoActual == null && AdministradorPedidos.Instance.PagoActual == null)
                (ZalvazoApp.ActividadActual as CatalogoActivity).mostrarNotificaciones();

            var searchView1 = rootView.FindViewById<SearchView>(Resource.Id.searchView1);
            var lblHind = rootView.FindViewById<TextView>(Resource.Id.lblHind);
            var layoutSearch = rootView.FindViewById<RelativeLayout>(Resource.Id.layoutSearch);
            // The close and magnifier icons are the AppCompat SearchView's internal views, looked
            // up by their library ids.
            var closeButton = searchView1.FindViewById(Resource.Id.search_close_btn) as ImageView;
            var searchButtonX = searchView1.FindViewById(Resource.Id.search_mag_icon) as ImageView;

            // Both widths are captured once here. Expanding sets the search view to the
            // container's width and collapsing restores the original one, so every toggle handler
            // below swaps between these two values.
            int sizeInit = searchView1.LayoutParameters.Width;
            int sizeFinal = layoutSearch.LayoutParameters.Width;

            searchButtonX.Click += (s, e) =>
            {
                lblHind.Visibility = ViewStates.Gone;

                searchView1.OnActionViewExpanded();
                closeButton.Visibility = ViewStates.Visible;
                searchView1.LayoutParameters.Width = sizeFinal;
            };

            // Collapsing shows the hint label again and shrinks the search view back to its
            // starting width.
            closeButton.Click += async (sender, e) =>
            {
                lblHind.Visibility = ViewStates.Visible;

                searchView1.OnActionViewCollapsed();
                searchView1.LayoutParameters.Width = sizeInit;
            };

            // Tapping the hint label behaves exactly like tapping the magnifier icon.
            lblHind.Click += (s, e) =>
            {
                lblHind.Visibility = ViewStates.Gone;

                searchView1.OnActionViewExpanded();
                closeButton.Visibility = ViewStates.Visible;
                searchView1.LayoutParameters.Width = sizeFinal;
            };

            // Only searches when ValidateConexionInternet.internet is true; otherwise an
            // accept-only dialog is shown. EjecutarBusqueda is async void, so this handler returns
            // at once. The list hidden here is made visible again in the search's finally block.
            searchView1.QueryTextSubmit += (sender, e) =>
            {
                if (ValidateConexionInternet.internet)
                {
                    lblHind.Visibility = ViewStates.Visible;

                    searchView1.OnActionViewCollapsed();
                    searchView1.LayoutParameters.Width = sizeInit;
                    lista.Visibility = ViewStates.Gone;

                    ultimaBusqueda = e.Query;
                    ViewsUtils.HideKeyboard(Activity);

                    (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    EjecutarBusqueda();
                }
                else
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.sin_internet_general), Resources.GetString(Resource.String.sin_internet), null);
            };

            // Fire-and-forget: the overlay is added to the activity whenever its HTTP checks and
            // download finish, possibly after the view has returned.
            MostrarImagenPromocional(Activity);
            return rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }
        /// <summary>
        /// Search action item from the inflated menu, collapsed each time the menu is rebuilt.
        /// </summary>
        Android.Views.IMenuItem itemBusqueda = null;
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // Clears earlier items first so re-creating the menu does not duplicate the activity's
            // or a previous inflation's entries.
            menu.Clear();
            inflater.Inflate(Resource.Menu.menu_main_catalogo, menu);

            itemBusqueda = menu.FindItem(Resource.Id.action_search);
            itemBusqueda?.CollapseActionView();

            var itemCarrito = menu.FindItem(Resource.Id.action_goto_carrito);
            // Both action views are RelativeLayouts whose badge TextView shares the id
            // count_products, so each badge is looked up inside its own parent.
            var carritoCounter = (itemCarrito.ActionView as RelativeLayout);

            // Opening the bag discards the current order, payment and selected product first.
            carritoCounter.Click += (sender, e) =>
            {
                AdministradorPedidos.Instance.PedidoActual = null;
                AdministradorPedidos.Instance.PagoActual = null;
                ZalvazoApp.ProductoSeleccionado = null;
                (Activity as CatalogoActivity).MostrarBolsaCompras();
            };

            var itemNotifications = menu.FindItem(Resource.Id.action_goto_notifications);
            var notificationCounter = (itemNotifications.ActionView as RelativeLayout);

            notificationCounter.Click += (sender, e) =>
            {
                (Activity as CatalogoActivity).MostrarListaNotificaciones();
            };

            TextView counterView = carritoCounter.FindViewById<TextView>(Resource.Id.count_products);
            TextView notificationLabel = notificationCounter.FindViewById<TextView>(Resource.Id.count_products);

            // Badges are filled only for authenticated users. The bag count is read on a pool
            // thread and then posted to this fragment's activity or, if it is detached, to the
            // current activity; when both are null nothing is updated.
            if (AdministradorUsuarios.Instance.Autenticado)
            {
                Task.Run(() =>
                {
                    int count = AdministradorBolsa.Instance.NumeroProductos;
                    if ((Activity ?? ZalvazoApp.ActividadActual) != null)
                    {
                        (Activity ?? (Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () =>
                        {
                            try
                            {

                                counterView.Text = $"{count}";

                                Usuario usuarioActual = AdministradorUsuarios.Instance.UsuarioActual;
                                // The unread badge counts notifications whose
                                // EstatusNotificacionId equals 1. For example, statuses [1, 2, 1]
                                // give "2". A null response or a null list shows "0".
                                MNotificacionRespuestaDto resp = await AdministradorNotificaciones.Instance.ConsultarNotificaciones(
                                   usuarioActual.ClaveCliente, administradorComun.CodigoLenguajeActual);
                                if (resp != null && resp.MNotificaciones != null)
                                    notificationLabel.Text = resp.MNotificaciones.Where(x => x.EstatusNotificacionId == 1).ToList().Count().ToString();
                                else
                                    notificationLabel.Text = "0";
                            }
                            catch (System.Exception ex)
                            {
                                System.Console.WriteLine("Error en MainBannersFragment -> OnCreateOptionsMenu: " + ex.Message);
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Runs the main product search for ultimaBusqueda after clearing the current order,
        /// payment and selected product. It resets paging to page 1 and marks the search as
        /// primary. One result opens that product's detail, several open the product list, and no
        /// result is reported through a dialog.
        /// </summary>
        public async void EjecutarBusqueda()
        {
            AdministradorPedidos.Instance.PedidoActual = null;
            AdministradorPedidos.Instance.PagoActual = null;
            ZalvazoApp.ProductoSeleccionado = null;

            AdministradorProductos administradorProductos = AdministradorProductos.Instance;

            try
            {
                string ZonaPreciosActual = AdministradorComun.Instance.ZonaPreciosActual;
                int PaisActualNumerico = administradorComun.PaisActualNumerico;
                // int.Parse throws on a non-numeric language code; that lands in the general catch
                // and is shown as the generic response error.
                int lenguaje = int.Parse(administradorComun.CodigoLenguajeActual);

                administradorProductos.PaginaActualBusquedaPrincipal = 1;
                administradorProductos.EsBusquedaPrincipal = true;
                administradorProductos.EsBusquedaSecundaria = false;

                List<Producto> respuesta = await administradorProductos.BusquedaProductos(ultimaBusqueda, ZonaPreciosActual, PaisActualNumerico, lenguaje, administradorProductos.PaginaActualBusquedaPrincipal);
                if (respuesta?.Count > 0)
                {
                    // A single hit is remembered as UltimoProductoConsultado and opens straight
                    // into the product screen instead of a one-item list.
                    if (respuesta?.Count == 1)
                    {
                        Producto productoUnico = respuesta?.FirstOrDefault();
                        administradorProductos.UltimoProductoConsultado = productoUnico;

                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarProducto(productoUnico, productoUnico.Id);
                    }
                    else
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarProductos(respuesta, ultimaBusqueda, null, true, true);
                }
                else
                {
                    // Failures are split three ways. A null result with a stored error message
                    // raises ExcepcionLocal carrying that message. An empty list raises an
                    // exception carrying the no-results text. A null result without a message
                    // raises one with the text "Error".
                    if (respuesta == null && !string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError))
                        throw new ExcepcionLocal(AdministradorProductos.UltimoMensajeError);
                    else if (respuesta?.Count == 0)
                        throw new System.Exception(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.mensaje_busqueda_sin_resultados));
                    else
                        throw new System.Exception("Error");
                }
            }
            catch (ExcepcionLocal ex)
            {
                string Titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(Titulo, ex.Message, null);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en MainBannersFragment -> EjecutarBusqueda: " + ex.Message);

                // Only the no-results text is shown as is; any other message, such as "Error" or a
                // parse failure, is replaced by the error_al_obtener_respuesta resource string.
                string mensajeError = string.Empty;
                //Se obtuvo respuesta 200, pero no econtro resultados para mostrar
                if (ex.Message == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.mensaje_busqueda_sin_resultados))
                    mensajeError = ex.Message;
                else
                    mensajeError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_al_obtener_respuesta);

                string Titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(Titulo, mensajeError, null);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                // Runs on success and failure alike: it hides the progress indicator, shows the
                // list hidden at submit, and enables PaginacionBusquedaPrincipal.
                lista.Visibility = ViewStates.Visible;
                ZalvazoApp.PaginacionBusquedaPrincipal = true;
            }
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            var item = menu.FindItem(Resource.Id.action_search);
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// If the signed-in user's data has an empty ZonaPrecios, shows a non-cancelable message
        /// whose only button closes the session via CerrarSesion(true). Errors are only printed.
        /// </summary>
        private void ValidarZonaEnDatosAutenticacion()
        {
            try
            {

                AdministradorUsuarios administradorUsuario = AdministradorUsuarios.Instance;
                if (administradorUsuario.Autenticado && string.IsNullOrEmpty(administradorUsuario.UsuarioActual.Datos.ZonaPrecios))
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    AlertDialog dialog = builder.Create();
                    dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
                    builder.SetCancelable(false);

                    builder.SetIcon(17301569);
                    builder.SetMessage(Resources.GetString(Resource.String.mensaje_actualizacion_informacion_solicitada));
                    builder.SetPositiveButton(Resources.GetString(Resource.String.aceptar), (a, b) =>
                    {
                        (Activity as CatalogoActivity).CerrarSesion(true);
                    });

                    builder.Show();
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Resets the toolbar title to the home string and sets the subtitle to the user's stored
        /// UDN name, but only when hosted in a BaseDrawerActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (Activity is BaseDrawerActivity)
            {
                AppPreferences appPreferences = new AppPreferences(Activity);
                var titulo = Resources.GetString(Resource.String.title_home);
                (Activity as BaseDrawerActivity).SetActionBarTitle(titulo);
                (Activity as BaseDrawerActivity).toolbar.Subtitle = appPreferences.NombreUdnActualUsuario;
            }
            if (AdministradorPedidos.Instance.PedidoActual == null && AdministradorPedidos.Instance.PagoActual == null)
                (ZalvazoApp.ActividadActual as CatalogoActivity).mostrarNotificaciones();
        }

        /// <summary>
        /// Collapses the previous group right away and scrolls to the new one 250 ms later, after
        /// the collapse has changed the list's layout. The Handler binds to the calling thread's
        /// looper, so this must be called from the UI thread.
        /// </summary>
        public void ColapsarGrupo(int anterior, int actual)
        {
            lista.CollapseGroup(anterior);
            Handler handler = new Handler();
            handler.PostDelayed(() =>
            {
                lista.SmoothScrollToPosition(actual);
            }, 250);
        }
        /// <summary>
        /// Delegates to the current activity; the null-conditional call makes it a no-op when that
        /// activity is not a CatalogoActivity.
        /// </summary>
        public void MostrarSubcategoria(EstructuraItem seccion, string titulo)
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity)?.MostrarSubCategorias(seccion, true);
        }
        /// <summary>
        /// Builds itemsBanner from the Items of the second entry in the side-menu document's
        /// Estructura, index 1, and it runs on the background task from OnCreateView. When the
        /// activity's LimpiarCacheBanners flag is set, each group's image, urlBanners plus Imagen,
        /// is purged from the image cache. The flag is then reset, so only the next load after it
        /// was set clears the cache.
        /// </summary>
        void ObtenerCategorias()
        {
            int codigoPais = administradorComun.PaisActualNumerico;
            DocumentoMenuLateral documento = administradorComun.MenuLateralZalvazo;

            EstructuraItem estrutura = new EstructuraItem();

            itemsBanner = new List<EstructuraItem>();

            bool limpiarCache = (Activity as CatalogoActivity).LimpiarCacheBanners;
            //Recorremos sobre los secciones o categorias
            foreach (EstructuraItem itemSeccion in documento.Estructura[1].Items)
            {
                itemsBanner.Add(itemSeccion);
                if (limpiarCache)
                    ImagesUtilities.LimpiarImagenDeCache(AdministradorComun.Instance.urlBanners + itemSeccion.Imagen);
            }
            (Activity as CatalogoActivity).LimpiarCacheBanners = false;
        }

        /// <summary>
        /// Checks two image addresses and gives the second one priority. If it exists, a
        /// full-screen overlay shows it with a text box holding the user's client key, birth date
        /// and UDN name. Otherwise, if the first exists, a framed image with a close button is
        /// shown. If neither exists, nothing is added. Each check and each download is a separate
        /// request.
        /// </summary>
        public async void MostrarImagenPromocional(Activity activity)
        {
            string urlImagen = "https://cdn-images.example/Produccion/LOGIN/promAn.jpg";
            string urlDestino = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
            string img = "https://cdn-images.example/Produccion/LOGIN/finalAn.jpg";
            bool existe = await ImagenExiste(urlImagen);
            bool existeImagenDos = false;
            existeImagenDos = await ImagenExiste(img);

            var afiliacion = "";
            var nacimiento = "";
            var suc = "";
            if (AdministradorUsuarios.Instance.Autenticado)
            {
                afiliacion = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                // Birth date is formatted as MM/dd/yyyy; for guests all three values stay empty
                // strings, so the text shows only the labels.
                nacimiento = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.FechaNacimiento.ToString("MM/dd/yyyy");
                AppPreferences appPreferences = new AppPreferences(Activity);
                suc = appPreferences.NombreUdnActualUsuario;
            }
            
            if (existeImagenDos)
            {
                var layout = new FrameLayout(activity)
                {
                    LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent)
                };

                // Alpha 160 of 255 gives a black backdrop about 63% opaque behind the image.
                layout.SetBackgroundColor(Color.Argb(160, 0, 0, 0));

                var imageView1 = new ImageView(activity)
                {
                    LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent)
                };

                imageView1.SetScaleType(ImageView.ScaleType.FitCenter);

                // Tapping the image opens the destination address with ACTION_VIEW, which is
                // handled by whatever app claims that link.
                imageView1.Click += (s, e) =>
                {
                    // Redirigir a la URL
                    var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(urlDestino));
                    activity.StartActivity(intent);
                };

                try
                {
                    // A failed download logs and returns before anything is added to the activity,
                    // so no backdrop appears without its image.
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        var bytes = await client.GetByteArrayAsync(img);
                        var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                        imageView1.SetImageBitmap(bitmap);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine("Error en MainBannersFragment -> MostrarImagenPromocional: " + ex.Message);
                    return;
                }

                // TextView superpuesto con texto largo
                var textParams1 = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent, GravityFlags.CenterHorizontal)
                {
                    TopMargin = 30
                };

                // The text box sits at the top center with a 30 px top margin, drawn over the
                // image because it is added after it.
                var textView1 = new TextView(activity)
                {
                    LayoutParameters = textParams1,
                    Text = $"Para ingresar a la nueva app:\nAfiliación: {afiliacion}\nNacimiento: {nacimiento}\n{suc}"
                };
                textView1.SetTextColor(Color.White);
                textView1.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                textView1.SetTypeface(null, TypefaceStyle.Bold);
                textView1.SetShadowLayer(10, 0, 0, Color.Black);
                textView1.Gravity = GravityFlags.Center;
                textView1.SetPadding(30, 20, 30, 20);
                textView1.SetBackgroundColor(Color.Argb(200, 234, 15, 99));

                layout.AddView(imageView1);
                layout.AddView(textView1);

                // Added on top of the activity's existing content with the full-screen parameters
                // set above.
                activity.AddContentView(layout, layout.LayoutParameters);
            }
            else
            {
                if (existe)
                {
                    var layout = new FrameLayout(activity)
                    {
                        LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent)
                    };
                    // Fondo oscuro semitransparente
                    layout.SetBackgroundColor(Color.Argb(160, 0, 0, 0));

                    // ImageView
                    var imageView = new ImageView(activity);
                    imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                    imageView.Click += (s, e) =>
                    {
                        var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(urlDestino));
                        activity.StartActivity(intent);
                    };

                    
                    try
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            var bytes = await client.GetByteArrayAsync(urlImagen);
                            var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                            imageView.SetImageBitmap(bitmap);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.WriteLine("Error en MainBannersFragment -> MostrarImagenPromocional: " + ex.Message);
                        return;
                    }

                    // Calculamos el tamaño centrado a lo alto
                    var displayMetrics = activity.Resources.DisplayMetrics;
                    // Converts dp to pixels; at density 2.0 the side margins are 80 px and the top
                    // and bottom margins are 300 px.
                    int horizontalMargins = (int)(40 * displayMetrics.Density);
                    int verticalMargins = (int)(150 * displayMetrics.Density);

                    var layoutParams = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent)
                    {
                        LeftMargin = horizontalMargins,
                        RightMargin = horizontalMargins,
                        TopMargin = verticalMargins,
                        BottomMargin = verticalMargins,
                        Gravity = GravityFlags.Center
                    };
                    imageView.LayoutParameters = layoutParams;

                    // Botón X
                    var closeButton = new Button(activity)
                    {
                        Text = "✕"
                    };
                    closeButton.SetTextColor(Color.White);
                    closeButton.SetBackgroundColor(Color.ParseColor("#80000000")); // Semitransparente negro
                    closeButton.SetPadding(10, 0, 10, 0);

                    // Subtracting half the button size from each margin centers the button on the
                    // image's top-right corner. At density 2.0 the button is 80 px, with a top
                    // margin of 300 − 40 = 260 and a right margin of 80 − 40 = 40.
                    int buttonSize = (int)(40 * displayMetrics.Density);

                    var buttonParams = new FrameLayout.LayoutParams(buttonSize, buttonSize)
                    {
                        Gravity = GravityFlags.Top | GravityFlags.End,
                        TopMargin = verticalMargins - (buttonSize / 2),
                        RightMargin = horizontalMargins - (buttonSize / 2)
                    };
                    closeButton.LayoutParameters = buttonParams;

                    // Removing the overlay from its parent dismisses it; the null-conditional call
                    // does nothing if it was already removed.
                    closeButton.Click += (s, e) =>
                    {
                        ((ViewGroup)layout.Parent)?.RemoveView(layout);
                    };

                    // Cerrar al tocar fuera o en la X
                    layout.Click += (s, e) => {
                        ((ViewGroup)layout.Parent)?.RemoveView(layout);
                    };

                    // Agregar al layout principal
                    layout.AddView(imageView);
                    layout.AddView(closeButton);

                    activity.AddContentView(layout, layout.LayoutParameters);
                }
            }


        }

        /// <summary>
        /// Sends a GET and returns true only for a 2xx status. Any exception, such as a network
        /// failure or a malformed address, returns false. A new client is created and disposed for
        /// each call.
        /// </summary>
        public async Task<bool> ImagenExiste(string url)
        {
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    var response = await client.GetAsync(url);
                    return response.IsSuccessStatusCode;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
