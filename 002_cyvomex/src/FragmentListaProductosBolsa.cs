/*
 * Shows the shopping bag screen. It lists the bag's products for checked contacts and lets the
 * user select, edit and delete them. It also starts an order from that selection. Products and
 * contacts come from the AdministradorBolsa and AdministradorPedidos singletons, and InitListView
 * rebuilds the list adapter from the bag manager after each change. An order runs through
 * crearPedido (an optional birth date check), IsConnected, CheckVersion, InicializarPedido,
 * RegistrarAlternativas and VerificarYaExisten, and ends in siguienteFragment, which replaces this
 * screen with an order status fragment. ZalvazoApp.CambiarFragmentReservado is set before that
 * navigation; OnResume reads it to clear the back stack, navigate again and reset it.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using CyvoMex.Utilerias;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Enumerados;
using NorvaTor.Core.Negocio;
using System;
using System.Collections.Generic;
using System.Linq;
using SectionedRecyclerView;
using System.Threading.Tasks;
using NorvaTor.Core.Configuraciones;
using Newtonsoft.Json;
using static NorvaTor.Core.Negocio.AdministradorUsuarios;
using NorvaTor.Core;
using Android.Graphics;
using AndroidX.Core.App;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using NorvaTor.Core.Utilerias;
using AndroidX.Core.Content;
using CyvoMex.Utilerias.Clases;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;

namespace CyvoMex
{
    /// <summary>
    /// Pantalla que guarda en cache la información del pedido
    /// </summary>
    public class FragmentListaProductosBolsa : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        /// <summary>
        /// ShowDialogEditCount looks this tag up to detach and reattach the fragment. The fragment
        /// must therefore be added to the activity's support fragment manager under this same
        /// string.
        /// </summary>
        public static string TAG = "FragmentListaProductosBolsa";

        /// <summary>
        /// Static product words, filled from resources in OnCreateView. OnCreateView, InitListView
        /// and borrarProductosBolsa all use them to build the product count label.
        /// </summary>
        public static string plural = "";
        public static string singular = "";

        View rootView;
        public List<ContactoDto> _contactos = new List<ContactoDto>();
        List<ItemProductoPedido> productos;
        /// <summary>
        /// Local references to the bag's product and contact lists. OnCreateView and InitListView
        /// reload them from AdministradorBolsa, and OnSaveInstanceState serializes them.
        /// </summary>
        List<ItemProductoPedido> listaProductos;
        List<ContactoBolsa> listaContactos;
        /// <summary>
        /// The current list adapter, replaced each time InitListView builds one. Its Productos
        /// holds only the products of checked contacts, and the menu actions, InicializarPedido and
        /// ShowDialogEditCount read from it.
        /// </summary>
        AdapterRecyclerProductosBolsa _adapter;
        RecyclerView recyclerProductos;
        Button btnPedido;
        /// <summary>
        /// Result of the last VerificarYaExisten call, written on both of its return paths.
        /// </summary>
        public bool yaExisten;
        private ImageView imagencheck;
        private TextView vistaVacia;
        AdministradorBolsa bolsaCompras;
        public PedidoGlobal Respuesta { get; set; }

        private NorvaTor.Core.Negocio.AdministradorPedidos administradorPedidos;
        private string NombreSucursal;
        /// <summary>
        /// Select-all menu item, set in OnCreateOptionsMenu. It is kept so cambiarIconoSeleccionar
        /// can change the icon when the adapter raises seleccionarTodos.
        /// </summary>
        IMenuItem checkItems;
        TextView numeroProductos;
        AppPreferences Preferencias;

        /// <summary>
        /// Takes the shared order and bag managers; OnCreate assigns the same Instance values
        /// again.
        /// </summary>
        public FragmentListaProductosBolsa()
        {
            administradorPedidos = AdministradorPedidos.Instance;
            bolsaCompras = AdministradorBolsa.Instance;
        }
        /// <summary>
        /// Menu action-expand listener that runs the given adapter's filter with an empty query
        /// when the item collapses. Both callbacks return true, so the item is allowed to expand
        /// and to collapse.
        /// </summary>
        private class SearchViewExpandListener : Java.Lang.Object, IMenuItemOnActionExpandListener
        {
            readonly IFilterable _adapter;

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
        /// Turns on the options menu and picks the product and contact lists. On a fresh start they
        /// come from the bag manager; on recreation they come from the JSON that
        /// OnSaveInstanceState wrote. OnCreateView later reloads both lists from the bag manager
        /// anyway.
        /// </summary>
        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;

            administradorPedidos = AdministradorPedidos.Instance;
            bolsaCompras = AdministradorBolsa.Instance;

            if (savedState == null)
            {
                listaProductos = bolsaCompras.ListaProductos;
                listaContactos = bolsaCompras.ListaContactos;
            }
            else
            {
                bolsaCompras = AdministradorBolsa.Instance;
                bolsaCompras.ObtenerListaContactosBolsa();
                // The bundle keys and the serializationSettings instance must match those used in
                // OnSaveInstanceState. Otherwise the type names and object references written
                // there cannot be read back into the same list types.
                listaProductos = JsonConvert.DeserializeObject<List<ItemProductoPedido>>(savedState.GetString("productos"), serializationSettings);
                listaContactos = JsonConvert.DeserializeObject<List<ContactoBolsa>>(savedState.GetString("contactos"), serializationSettings);
            }
        }

        /// <summary>
        /// Shared by save and restore. TypeNameHandling.All writes each object's .NET type, so list
        /// items come back as the same types. PreserveReferencesHandling.Objects writes an object
        /// referenced twice only once and links the later uses. RoundtripKind keeps each DateTime's
        /// kind. As a field initializer, it is set before the constructor body runs, so OnCreate
        /// can use it.
        /// </summary>
        JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver()
        };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated with a null root, so the container's layout parameters are
            // not applied to the root view and the view is not attached here.
            rootView = inflater.Inflate(Resource.Layout.fragment_lista_productos_lote, null);

            Preferencias = new AppPreferences(ZalvazoApp.ActividadActual);

            // The lists are read from the bag manager here whatever the saved state held, so any
            // values OnCreate restored from the bundle are replaced.
            bolsaCompras = AdministradorBolsa.Instance;
            bolsaCompras.ObtenerListaContactosBolsa();

            btnPedido = rootView.FindViewById<Button>(Resource.Id.buttonaccion);
            vistaVacia = rootView.FindViewById<TextView>(Resource.Id.textviewvaciototalLote);
            numeroProductos = rootView.FindViewById<TextView>(Resource.Id.numeroproductos);

            listaProductos = bolsaCompras.ListaProductos;
            listaContactos = bolsaCompras.ListaContactos;

            // With no contact list but products in the bag, the activity's MostrarBolsaCompras is
            // called. With contacts null, InitListView below builds no adapter.
            if (listaContactos == null)
            {
                if (listaProductos != null && listaProductos.Count > 0)
                {
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarBolsaCompras();
                }
            }


            // Calls CambiarPaso with step 1 on the freshly inflated layout.
            StepView stepView = new StepView();
            stepView.CambiarPaso(1, rootView);

            AppPreferences preferences = new AppPreferences(this.Activity);
            string UDNActual = preferences.NombreUdnActualUsuario;
            string title = Resources.GetString(Resource.String.bolsa);
            ((BaseDrawerActivity)this.Activity).SetActionBarTitle($"{title}");
            ((BaseDrawerActivity)this.Activity).toolbar.Subtitle = UDNActual;

            plural = Resources.GetString(Resource.String.productos);
            singular = Resources.GetString(Resource.String.producto);
            int counter = AdministradorBolsa.Instance.NumeroProductos;
            // Builds the count label. For example, counter 1 gives "1" followed by the singular
            // word in lower case, while 0 or 3 gives the plural word. The same expression is
            // repeated in InitListView and borrarProductosBolsa.
            string texto = $@"{ counter.ToString()} { (counter == 1 ? singular : plural).ToLower()}";
            numeroProductos.Text = $"{texto}";
            // InitListView ignores these arguments and reads the lists from the bag manager again.
            InitListView(listaProductos, listaContactos);
            // Subscribed on each OnCreateView call. The detach and attach in ShowDialogEditCount
            // rerun this method, which inflates a new layout with a new btnPedido, so the handler
            // is attached to the new button.
            btnPedido.Click += (sender, e) => { crearPedido(); };
            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
            return rootView;
        }

        /// <summary>
        /// Runs when the order button is tapped. If the MostrarLoginFecha preference is on, the
        /// user must first confirm a birth date in a dialog with a limited number of attempts.
        /// Otherwise progress is shown and IsConnected continues the order directly.
        /// </summary>
        public void crearPedido()
        {
                if (Preferencias.MostrarLoginFecha)
                {
                    // Declared before the handlers so the lambdas capture the variable, not its
                    // current value. It is assigned after the dialog is created, so when the user
                    // taps, the handler uses the TextView found below.
                    TextView numeroIntentos = null;

                    var abrir = new EventHandler(async (sen, even) =>
                    {
                        // If any date field is empty, a message is shown and the dialog stays
                        // open; no attempt is used up.
                        if (ZalvazoApp.dia.Text == string.Empty || ZalvazoApp.mes.Text == string.Empty || ZalvazoApp.anio.Text == string.Empty)
                        {
                            string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.localSecurityValidation);
                            string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.plsBirthday);
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                            return;
                        }

                        // ChecarFecha compares the entered day, month and year. The dialog is
                        // dismissed whatever the result.
                        var response = NorvaTor.Core.Negocio.AdministradorComun.Instance.ChecarFecha(ZalvazoApp.dia.Text, ZalvazoApp.mes.Text, ZalvazoApp.anio.Text);

                        ZalvazoApp.dialogoFecha.Dismiss();

                        // A correct date turns the check off for later orders and continues with
                        // IsConnected.
                        if (response == true)
                        {
                            Preferencias.MostrarLoginFecha = false;
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                            IsConnected();
                        }
                        else if (Preferencias.NumeroIntentos <= 1)
                        {
                            // A wrong date with one attempt or fewer left closes the session and
                            // logs the user out before the notice appears. The notice's OK then
                            // clears the back stack and shows the banners. For example,
                            // NumeroIntentos 1 and a wrong date reach this branch.
                            await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CerrarSesion(false);
                            await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LogOut();
                            var salir = new EventHandler<Android.Content.DialogClickEventArgs>(async (sen1, even1) =>
                            {
                                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();
                                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarBanners();
                            });

                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.security), ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.attempt), salir);
                        }
                        else
                        {
                            // A wrong date with attempts left shows a notice whose OK calls
                            // crearPedido again to reopen the date dialog. The stored count and
                            // the dialog label each drop by one, e.g. from 3 to 2.
                            ZalvazoApp.dialogoFecha.Dismiss();

                            var dialogo = new EventHandler<Android.Content.DialogClickEventArgs>(async (sen2, even2) =>
                            {
                                crearPedido();
                            });

                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.birthday), ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.attempt), dialogo);
                            Preferencias.NumeroIntentos = Preferencias.NumeroIntentos - 1;
                            // int.Parse reads the label that was set from NumeroIntentos below, so
                            // the text it parses is numeric.
                            numeroIntentos.Text = (int.Parse(numeroIntentos.Text) - 1).ToString();
                        }

                    });

                    // Cancelling the birth date dialog ends the session. It signs out, logs out,
                    // clears the back stack and shows the banners, then dismisses the dialog.
                    var cancelar = new EventHandler(async (sen, even) =>
                    {
                        await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CerrarSesion(false);
                        await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LogOut();
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarBanners();
                        ZalvazoApp.dialogoFecha.Dismiss();
                    });

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).CrearDialogoFechaNacimiento(abrir, cancelar);

                    // These lookups run after CrearDialogoFechaNacimiento, so
                    // ZalvazoApp.dialogoFecha is the dialog just created. The attempts row is made
                    // visible and shows the stored count.
                    var layoutIntentos = ZalvazoApp.dialogoFecha.FindViewById<LinearLayout>(Resource.Id.layoutintentos);
                    numeroIntentos = ZalvazoApp.dialogoFecha.FindViewById<TextView>(Resource.Id.numeroIntentosAhora);
                    numeroIntentos.Text = Preferencias.NumeroIntentos.ToString();
                    layoutIntentos.Visibility = ViewStates.Visible;
                }
                else
                {
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                    IsConnected();
                }
            }
        

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Removes cambiarIconoSeleccionar from the current adapter's select-all event, so the
            // adapter no longer calls into this fragment once the view is gone. The null check
            // covers a view for which InitListView built no adapter.
            if(_adapter!=null){
            _adapter.seleccionarTodos -= cambiarIconoSeleccionar;
            }
        }

        /// <summary>
        /// Restores the toolbar title and subtitle each time the screen resumes. It also finishes
        /// the navigation that a successful reservation started.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (this.Activity is BaseDrawerActivity)
            {
                string title = Resources.GetString(Resource.String.bolsa);
                AppPreferences preferences = new AppPreferences(this.Activity);
                string UDNActual = preferences.NombreUdnActualUsuario;
                ((BaseDrawerActivity)this.Activity).SetActionBarTitle($"{title}");
                ((BaseDrawerActivity)this.Activity).toolbar.Subtitle = UDNActual;

                // se cambia el fragment al cerrar el dialogo de confirmar la reservacion
                if (ZalvazoApp.CambiarFragmentReservado)
                {
                    // limpiamos modulo bolsa de compra
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).PopAll(true);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).ClearBackStack();
       
                    // siguienteFragment runs after the stack is cleared, so the status fragment it
                    // adds sits on an empty back stack. The flag is reset afterwards so the next
                    // resume does not navigate again.
                    siguienteFragment();
                    ZalvazoApp.CambiarFragmentReservado = false;
                }

            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stores both lists as JSON strings under the keys OnCreate reads, using the same
            // settings instance.
            outState.PutString("productos", JsonConvert.SerializeObject(listaProductos, serializationSettings));
            outState.PutString("contactos", JsonConvert.SerializeObject(listaContactos, serializationSettings));
        }

        /// <summary>
        /// Called from the confirmation dialog in IsConnected. It checks the shared internet flag
        /// again before calling InicializarPedido. When offline, it shows a notice, hides progress
        /// and re-enables the order button.
        /// </summary>
        public async void CheckVersion(Android.App.Activity context)
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                    string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.invalidInternet);
                    string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
                    var si = new EventHandler<DialogClickEventArgs>((sender, e) =>
                    {
                        return;
                    });

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo, mensaje, si, null, null, txtBtnAceptar, null, null);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                    btnPedido.Enabled = true;
                    return;
                }

                this.InicializarPedido();
            }
            catch (Exception ex)
            {
                // On an exception, the button and progress indicator are restored, the try-later
                // message is shown, and the error is written to the console.
                btnPedido.Enabled = true;
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                ViewsUtils.MostrarMensaje(Resources.GetString(Resource.String.plz_try_later), "long");
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens the edit dialog for the adapter product at the given position; positions at or
        /// past the end are ignored. When the dialog closes, the adapter list may be rebuilt from
        /// the bag manager. The fragment is then detached and reattached so OnCreateView rebuilds
        /// the whole view, including the count label.
        /// </summary>
        protected void ShowDialogEditCount(int position)
        {
            if (position < _adapter.Productos.Count())
            {
                ItemProductoPedido product = _adapter.Productos[position];
                var dialog = new DialogEditarBolsa(product);
                dialog.Cancelable = false;
                dialog.Show(ChildFragmentManager, "dialogo");

                dialog.Dismissed += (s, ex) =>
                {
                        
                        // ShowCounter on the dismissal arguments decides whether the list is
                        // rebuilt. The detach and attach below run in either case.
                        if (ex.ShowCounter)
                        {
                            if (listaContactos != null)
                            {
                                // Keeps only the products whose contact is checked. For example,
                                // contacts A (checked) and B (unchecked) with products p1(A),
                                // p2(B) and p3(A) leave p1 and p3.
                                _adapter.Productos = bolsaCompras.ListaProductos.Where(x => listaContactos.Any(y => y.ClaveContacto == x.ClaveContacto && y.Checked == true)).ToList();
                                // Copies Cantidad and Total from the manager's contacts into the
                                // local entries that share the same ClaveContacto. The local list,
                                // which keeps its Checked flags, is then stored back in the
                                // manager.
                                bolsaCompras.ListaContactos?.ForEach(c => listaContactos.Where(y => y.ClaveContacto == c.ClaveContacto).ToList().ForEach(y => { y.Cantidad = c.Cantidad; y.Total = c.Total; }));
                                bolsaCompras.ListaContactos = listaContactos;
                            }
                            else
                            {
                                // Without a contact list, only products with ClaveContacto 0 are
                                // shown.
                                _adapter.Productos = bolsaCompras.ListaProductos.Where(x => x.ClaveContacto == 0).ToList();
                            }
                            _adapter.NotifyDataSetChanged();
                        }
                        var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                        var transactionFragment = fragmentManager.BeginTransaction();
                        // Finds this fragment by TAG in the activity's manager. Detaching and
                        // reattaching it in one committed transaction destroys and recreates its
                        // view.
                        var Tag = fragmentManager.FindFragmentByTag(TAG);
                        var fragmentTransaction = fragmentManager.BeginTransaction();
                        fragmentTransaction.Detach(Tag);
                        fragmentTransaction.Attach(Tag);
                        fragmentTransaction.Commit();
                    
                };
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The menu is cleared first so other menus' items are not shown with these. Both items
            // are then routed to OnMenuItemClick, with this fragment as listener, and the
            // select-all icon is set from the bag's current selection.
            menu.Clear();
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_borrar_productos, menu);
            checkItems = menu.FindItem(Resource.Id.actionselectproducts);
            IMenuItem delete = menu.FindItem(Resource.Id.action_delete_products);
            checkItems.SetOnMenuItemClickListener(this);
            delete.SetOnMenuItemClickListener(this);
            cambiarIconoCheck(checkItems);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Follows the same branches as OnMenuItemClick: delete with confirmation, select or
            // deselect all, and nothing for Home. It always returns false.
            switch (item.ItemId)
            {
                case Resource.Id.action_delete_products:

                    // The selection comes from the adapter, so only products visible for checked
                    // contacts can be deleted.
                    var listaSeleccionados = _adapter.Productos.Where(x => x.Seleccionado).ToList();
                    if (listaSeleccionados.Count > 0)
                    {

                        string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                        string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ConfirmarEliminar);
                        string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
                        string txtBtnCancelar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.btnCancelar);

                        var accion = new EventHandler<DialogClickEventArgs>((sender, e) =>
                        {
                            borrarProductosBolsa(listaSeleccionados);
                        });
                        var cancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
                        {
                            return;
                        });
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo, mensaje, accion, cancelar, null, txtBtnAceptar, txtBtnCancelar, null);
                        // break leaves the switch, so the no-selection notice below is shown only
                        // when nothing is selected.
                        break;

                    }
                    string titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                    string mensaje2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sin_seleccion);
                    string txtBtnAceptar2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo2, mensaje2, new EventHandler<DialogClickEventArgs>((sender, e) => { return; }), null, null, txtBtnAceptar2, null, null);
                    break;
                case Android.Resource.Id.Home:
                    break;
                case Resource.Id.actionselectproducts:
                    seleccionarProductos(item);
                    break;

                default:
                    break;
            }
            return false;
        }
        private async Task borrarProductosBolsa(List<ItemProductoPedido> listaSeleccionados)
        {
            // Removes each selected product from the manager's list, the adapter list and the
            // manager's stored bag, notifying the RecyclerView one item at a time. It then clears
            // the contact lists in both the fragment and the manager, shows the empty view if
            // needed and updates the count label.
            try
            {
                foreach (var item in listaSeleccionados)
                {
                    // The index is taken before removal. For example, with the adapter holding [a,
                    // b, c], deleting b gives index 1; RemoveAt(1) leaves [a, c] and
                    // NotifyItemRemoved(1) removes that row. If the item is not in the adapter
                    // list, IndexOf returns -1 and RemoveAt throws; the catch below logs it.
                    var productoBorrado = _adapter.Productos.IndexOf(item);
                    bolsaCompras.ListaProductos.Remove(item);
                    _adapter.Productos.RemoveAt(productoBorrado);
                    NorvaTor.Core.Negocio.AdministradorBolsa.Instance.EliminarProducto(item.ClaveProducto, item.ClaveTalla, (long)item.ClaveContacto);
                    _adapter.NotifyItemRemoved(productoBorrado);
                    _adapter.NotifyItemRangeChanged(productoBorrado, bolsaCompras.ListaProductos.Count);
                    // With both contact lists null, later InitListView calls build no adapter
                    // until the manager holds contacts again.
                    listaContactos = null;
                    AdministradorBolsa.Instance.ListaContactos = null;
                }
                _adapter.NotifyDataSetChanged();
                // The empty view appears only when the manager's whole list is empty, not just the
                // filtered adapter list.
                if (bolsaCompras.ListaProductos.Count == 0)
                {
                    vistaVacia.Visibility = ViewStates.Visible;
                }
                int counter = AdministradorBolsa.Instance.NumeroProductos;
                string texto = $@"{ counter.ToString()} { (counter == 1 ? singular : plural).ToLower()}";
                numeroProductos.Text = $"{texto}";
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaProductosBolsa -> borrarProductosBolsa: " + ex.Message);
            }
        }

        /// <summary>
        /// Toggles select-all over the whole bag. If fewer than all products are selected, every
        /// product is selected and the filled icon is set; otherwise every product is deselected
        /// and the empty icon is set. For example, 2 of 5 selected becomes all 5 selected. An empty
        /// bag takes the deselect branch because 0 is not less than 0. InitListView then builds a
        /// new adapter.
        /// </summary>
        private void seleccionarProductos(IMenuItem item)
        {
            try
            {
                var lista = bolsaCompras.ListaProductos.Where(x => x.Seleccionado).ToList();
                bool seleccionado = false;

                if (lista.Count < bolsaCompras.ListaProductos.Count)
                {
                    seleccionado = true;
                    item.SetIcon(
                Application.Context.GetDrawable(Resource.Drawable.ic_check_circle_white_48dp));
                }
                else
                {
                    item.SetIcon(
                    Application.Context.GetDrawable(Resource.Drawable.ic_radio_button_unchecked_48dp));
                }

                bolsaCompras.ListaProductos.ForEach(x =>
                {
                    x.Seleccionado = seleccionado;
                });
                _adapter.NotifyDataSetChanged();
                InitListView(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaProductosBolsa -> seleccionarproductos: " + ex.Message);
            }
        }

        private void siguienteFragment()
        {
            // Picks the next screen from the current order's result lists. Reserved and in-search
            // items are first marked as selected and as last selected. For example, no reserved
            // items but two unavailable ones opens FragmentEstadosPedidos2(true). One reserved
            // item opens FragmentEstadosPedidos. All four lists empty shows the select-products
            // notice instead.
            try
            {
                var pedido = administradorPedidos.PedidoActual;
                AdministradorPedidos.Instance.PedidoActual.Reservados.ForEach(x =>
                {
                    x.Seleccionado = true;
                    x.UltimoSeleccionado = true;
                });
                AdministradorPedidos.Instance.PedidoActual.EnBusqueda.ForEach(x =>
                {
                    x.Seleccionado = true;
                    x.UltimoSeleccionado = true;
                });
                // The second status screen is used only when nothing was reserved but some item
                // already exists, is unavailable or is in search. With some items reserved, the
                // flow falls through to the final else.
                if (pedido.YaExistentes.Count > 0 || pedido.NoDisponible.Count > 0 || pedido.EnBusqueda.Count > 0)
                {
                    if (pedido.Reservados.Count == 0)
                    {
                        var fragment = new FragmentEstadosPedidos2(true);
                        var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                        var transactionFragment = fragmentManager.BeginTransaction();
                        transactionFragment.AddToBackStack(null);
                        // Replaces the content of the gridview container and adds the transaction
                        // to the back stack, so back restores the previous content.
                        transactionFragment.Replace(Resource.Id.gridview, fragment, "FragmentEstadosPedidos2");
                        transactionFragment.Commit();
                        return;
                    }

                }
                if (pedido.YaExistentes.Count == 0 && pedido.NoDisponible.Count == 0 && pedido.EnBusqueda.Count == 0 && pedido.Reservados.Count == 0)
                {
                    var act = this.Activity ?? ZalvazoApp.ActividadActual;
                    var context = act as CatalogoActivity;
                    string titulo = act.Resources.GetString(Resource.String.bagAlertTitle);
                    string mensaje = act.Resources.GetString(Resource.String.selecciona_productos);
                    context.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                    return;
                }
                else
                {
                    var fragment = new FragmentEstadosPedidos();
                    var fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    var transactionFragment = fragmentManager.BeginTransaction();
                    transactionFragment.AddToBackStack(null);
                    transactionFragment.Replace(Resource.Id.gridview, fragment, "FragmentEstadosPedidos");
                    transactionFragment.Commit();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The finally block below hides the progress indicator on
                // every path, including the early returns.
                Console.WriteLine("Error en FragmentLispaProductosBolsa -> siguienteFragment: " + ex.Message);
            }
            finally
            {
                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            }
        }
        #region INICIALIZACION INTENTO PEDIDO
        /// <summary>
        /// Verificar la conexion a internet para realizar acciones de confirmacion de pedido
        /// </summary>
        protected void IsConnected()
        {
            // When offline, it shows a notice, hides progress and re-enables the order button so
            // the user can try again.
            if (!ValidateConexionInternet.internet)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.invalidInternet);
                string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);

                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo, mensaje, new EventHandler<DialogClickEventArgs>((sender, e) => { return; }), null, null, txtBtnAceptar, null, null);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                btnPedido.Enabled = true;
                return;
            }
            // The selection is read from the manager's whole list here, while InicializarPedido
            // later reads it from the filtered adapter list.
            var selected = AdministradorBolsa.Instance.ListaProductos.Where(x => x.Seleccionado).ToList();

            if (selected.Count == 0)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sin_seleccion);
                string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);

                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo, mensaje, new EventHandler<DialogClickEventArgs>((sender, e) => { return; }), null, null, txtBtnAceptar, null, null);
                btnPedido.Enabled = true;
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                return;
            }

            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
            string titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
            string mensaje2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.confirmacionReservacionNormal);
            string txtBtnAceptar2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
            string txtBtnCancelar2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.btnCancelar);

            // Confirming shows progress and goes through CheckVersion, which tests the connection
            // again before InicializarPedido. Cancelling only re-enables the button.
            var aceptar = new EventHandler<DialogClickEventArgs>((s, ev) =>
            {
                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                CheckVersion(this.Activity ?? ZalvazoApp.ActividadActual);
            });

            var cancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
            {
                btnPedido.Enabled = true;
                return;
            });
            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo2, mensaje2, aceptar, cancelar, null, txtBtnAceptar2, txtBtnCancelar2, null);
        }

        /// <summary>
        /// Inicializar el Pedido aqui se valida la respuesta de inicializar pedido
        /// </summary>
        protected async void InicializarPedido()
        {
            // Only adapter products marked Seleccionado are sent. The ConvertAll cast keeps the
            // same items, typed as ItemProductoPedido.
            var selected = _adapter.Productos.Where(x => x.Seleccionado).ToList().ConvertAll(x => (ItemProductoPedido)x);

            if (selected.Count > 0)
            {
                try
                {
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);

                    // A null response means failure. If AdministradorPedidos.UltimoMensajeError is
                    // set, it is thrown as ExcepcionLocal so its text appears in the error dialog;
                    // any other failure shows the generic try-later text.
                    InicializarPedidoMovilRespuestaDto response = await administradorPedidos.InicializarPedido();
                    if (response != null)
                    {
                        foreach (var product in selected)
                        {
                            // Each sent product is marked YaExiste before the reservation step.
                            product.YaExiste = true;
                        }

                        // RegistrarAlternativas then takes over the button and progress state. The
                        // return skips the error handling below.
                        RegistrarAlternativas(selected, response.TipoEntrega);
                        return;
                    }
                    if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                    {
                        throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                    }
                    throw new Exception();
                }
                catch (ExcepcionLocal local)
                {
                    string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);

                    if (btnPedido != null)
                    {
                        btnPedido.Enabled = true;
                    }

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, local.Message);
                    return;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en FragmentListaProductosBolsa -> InicializarPedidos: " + ex.Message);
                    string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);

                    if (btnPedido != null)
                    {
                        btnPedido.Enabled = true;
                    }
                    string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.plz_try_later);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                    return;
                }
            }

            // Reached only when nothing is selected, since every path inside the if returns.
            string titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
            string mensaje2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sin_seleccion);
            string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo2, mensaje2, new EventHandler<DialogClickEventArgs>((sender, ea) => { return; }), null, null, txtBtnAceptar, null, null);
        }

        /// <summary>
        /// Eliminar Alternativa de la lista de productos
        /// </summary>
        protected void DeleteItem(int position)
        {
            try
            {
                // Removes the entry from the manager's stored bag before the local list so both
                // drop the same product. The range notification redraws every row because the
                // positions after the removed one shift. A bad position raises an exception, which
                // is logged.
                ItemProductoPedido itemProducto = productos[position];
                AdministradorBolsa administradorBolsa = AdministradorBolsa.Instance;
                administradorBolsa.EliminarProducto(itemProducto.ClaveProducto, itemProducto.ClaveTalla, (long)itemProducto.ClaveContacto);
                productos.RemoveAt(position);
                _adapter.NotifyItemRangeChanged(0, _adapter.ItemCount);
            }
            catch (Exception ex)
            {
                Log.Error("ex", ex.Message);
            }
        }

        /// <summary>
        /// Metodo que Reservar las Alternativas
        /// </summary>
        /// <param name="productos">Lista de productos</param>
        /// <param name="response">Tipo de entrega del pedido</param>
        protected async void RegistrarAlternativas(List<ItemProductoPedido> productos, NorvaTor.Core.Negocio.Enumerados.TipoEntrega response)
        {
            try
            {
                // The products are converted to DTOs with the flag set to true and sent for
                // reservation; a non-null result means success.
                var reservada = await administradorPedidos.ReservarAlternativas(administradorPedidos.ItemProductosADto(productos, true));

                if (reservada != null)
                {
                    // VerificarYaExisten returns true after it opens the existing-items dialog,
                    // and that dialog's handlers continue the navigation. Only when nothing
                    // already exists is the flag set and siguienteFragment called here.
                    if (!VerificarYaExisten())
                    {
                        ZalvazoApp.CambiarFragmentReservado = true;
                        siguienteFragment();
                    }
                    return;
                }

                if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                {
                    throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                }
                throw new Exception();
            }
            catch (ExcepcionLocal ex)
            {
                // On a failure reported with a message, the error dialog's OK cancels the current
                // order session through CancelarPedido.
                var salir = new EventHandler<Android.Content.DialogClickEventArgs>(async (sender, ea) =>
                {
                    await AdministradorPedidos.Instance.CancelarPedido(AdministradorPedidos.Instance.SesionPedidoActual);
                });
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, ex.Message, salir);
                return;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaProductosBolsa -> RegistrarAlternativas: " + ex.Message);
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.plz_try_later);
                var salir = new EventHandler<Android.Content.DialogClickEventArgs>(async (sender, ea) =>
                {
                    await AdministradorPedidos.Instance.CancelarPedido(AdministradorPedidos.Instance.SesionPedidoActual);
                });
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje, salir);
                return;
            }
            finally
            {
                // The finally block re-enables the button and hides progress on every path. This
                // includes the success return, so it also runs while the dialog from
                // VerificarYaExisten is still open.
                btnPedido.Enabled = true;
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Handles the adapter's seleccionarTodos event. It sets the filled icon when every adapter
        /// product is selected, and the empty icon otherwise. Because the test uses &gt;=, an empty
        /// adapter list also shows the filled icon (0 &gt;= 0).
        /// </summary>
        private void cambiarIconoSeleccionar()
        {
            try
            {
                var lista = _adapter.Productos.Where(x => x.Seleccionado).ToList();

                if (lista.Count >= _adapter.Productos.Count)
                {
                    checkItems.SetIcon(
                Application.Context.GetDrawable(Resource.Drawable.ic_check_circle_white_48dp));
                }
                else
                {
                    checkItems.SetIcon(
                    Application.Context.GetDrawable(Resource.Drawable.ic_radio_button_unchecked_48dp));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaProductosBolsa -> cambiarIconoSelccionar: " + ex.Message);
            }
        }

        /// <summary>
        /// Ignores its arguments and reloads both lists from the bag manager. If the contact list
        /// has entries, it builds a new adapter over the products of checked contacts. An empty
        /// contact list with an empty bag shows the empty view. A null contact list leaves the
        /// RecyclerView and the label unchanged.
        /// </summary>
        protected void InitListView(List<ItemProductoPedido> listaProductos, List<ContactoBolsa> listaContactos)
        {
            try
            {
                listaProductos = bolsaCompras.ListaProductos;
                listaContactos = bolsaCompras.ListaContactos;

                recyclerProductos = rootView.FindViewById<RecyclerView>(Resource.Id.figuras_recyclerView);

                
              
                if (listaContactos != null)
                {
                    if (listaContactos.Count > 0)
                    {
                        // Uses the same filter as ShowDialogEditCount: a product is kept when any
                        // checked contact has its ClaveContacto.
                        var filtro = listaProductos.Where(x => listaContactos.Any(y => y.ClaveContacto == x.ClaveContacto && y.Checked)).ToList();

                        _adapter = new AdapterRecyclerProductosBolsa(filtro, numeroProductos);
                        // Each new adapter gets its own subscription. OnDestroyView removes only
                        // the one on the adapter that is current at that time.
                        _adapter.seleccionarTodos += cambiarIconoSeleccionar;

                        var layoutManager = new LinearLayoutManager(Application.Context, LinearLayoutManager.Vertical, false);
                        recyclerProductos.SetLayoutManager(layoutManager);

                        // The null-conditional chain yields null when any link is missing. The
                        // value is only written to the console.
                        var configuracionPrecios = AdministradorUsuarios.Instance?.UsuarioActual?.Datos?.ZonaPrecios;
                        System.Console.WriteLine("Zona actual:  {0}", configuracionPrecios);


                        // A tap opens the edit dialog for that position in this adapter's filtered
                        // list.
                        _adapter.ItemClicked += (sender, e) =>
                        {
                            ShowDialogEditCount(e.Position);
                        };

                        recyclerProductos.SetAdapter(_adapter);

                    }
                    else if (listaProductos.Count == 0)
                    {
                        vistaVacia.Visibility = ViewStates.Visible;
                    }
                    // The count comes from the manager's NumeroProductos, not from the filtered
                    // list.
                    int counter = AdministradorBolsa.Instance.NumeroProductos;
                    string texto = $@"{ counter.ToString()} { (counter == 1 ? singular : plural).ToLower()}";
                    numeroProductos.Text = $"{texto}";
                }
            }

            catch (Exception ex)
            {
                System.Console.Write("Error en adaptador bolsa: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the initial select-all icon from the whole bag. The icon is filled when every
        /// product is selected, including an empty bag where 0 &gt;= 0, and empty otherwise.
        /// </summary>
        private void cambiarIconoCheck(IMenuItem item)
        {
            try
            {

                var lista = bolsaCompras.ListaProductos.Where(x => x.Seleccionado).ToList();

                if (lista.Count >= bolsaCompras.ListaProductos.Count)
                {
                    item.SetIcon(
                Application.Context.GetDrawable(Resource.Drawable.ic_check_circle_white_48dp));
                }
                else
                {
                    item.SetIcon(
                    Application.Context.GetDrawable(Resource.Drawable.ic_radio_button_unchecked_48dp));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentListaPrductosBolsa -> cambiarIconoCheck: " + ex.Message);
            }
        }

        /// <summary>
        /// Verificar si existen productos en el pedido actual
        /// </summary>
        /// <returns>devuelve si existen lo productos en el pedido el día de hoy</returns>
        protected bool VerificarYaExisten()
        {
            // Only items in the order's YaExistentes list whose YaExiste flag is true are counted.
            var yaExistentes = administradorPedidos.PedidoActual.YaExistentes.Where(x => x.YaExiste).ToList();
            if (yaExistentes.Any())
            {

                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.yaexisten);

                // Accepting reserves the existing items as well. On success it sets the
                // reservation flag and calls siguienteFragment. On failure it shows the server
                // message or the try-later text, and it sets progress to Invisible at the end.
                var aceptarReservarNuevos = new EventHandler<DialogClickEventArgs>(async (s, ev) =>
                {
                    try
                    {
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                        var reservada = await administradorPedidos.ReservarAlternativasExistentes();
                        if (reservada != null)
                        {
                            ZalvazoApp.CambiarFragmentReservado = true;
                            siguienteFragment();
                            return;
                        }
                        if (reservada == null && !string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                        }
                        throw new Exception();
                    }
                    catch (ExcepcionLocal ex)
                    {
                        string titulo1 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo1, ex.Message);
                        return;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error en FragmentListaProductosBolsa -> RegistrarAlternativas: " + ex.Message);
                        string titulo1 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error);
                        string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.plz_try_later);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo1, mensaje);
                        return;
                    }
                    finally
                    {
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Invisible);
                    }
                });

                // Cancelling cancels the whole order when nothing is reserved, in search or
                // unavailable; otherwise it moves on with what there is. Because of ?.Count, a
                // null list does not compare equal to 0, so a null list leads to
                // siguienteFragment.
                var cancelar = new EventHandler<DialogClickEventArgs>(async (s, ev) =>
                {
                    var pedido = administradorPedidos.PedidoActual;

                    if (pedido.Reservados?.Count == 0 && pedido.EnBusqueda?.Count == 0 && pedido.NoDisponible?.Count == 0)
                    {
                        await ((CatalogoActivity)ZalvazoApp.ActividadActual).CancelarPedido();
                    }
                    else
                    {
                        siguienteFragment();
                    }

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                });

                // Fills NombreContacto before the items are copied into the dialog model.
                cargarContactoNombre(yaExistentes);
                var modelCatalog = new List<AlternativasExistentesModel>();


                // Keeps only the first item for each Code. For example, codes X, Y, X give two
                // rows, X and Y, and the X row takes the first X's image, size and contact name.
                foreach (var item in yaExistentes)
                {
                    bool existe = false;
                    foreach (var itemCatalogo in modelCatalog)
                    {
                        if (itemCatalogo.Code != item.Code) continue; ;
                        existe = true;
                        break;
                    }
                    if (existe == false)
                    {
                        modelCatalog.Add(
                            new AlternativasExistentesModel(item.Imagen, item.Code, item.DescripcionTalla, item.NombreContacto)
                            );
                    }
                }

                var Aceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
                var Cancelar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.btnCancelar);


                ((CatalogoActivity)ZalvazoApp.ActividadActual).CrearDialogoPersonalizadoExistente(modelCatalog, aceptarReservarNuevos, cancelar, titulo, Aceptar, Cancelar);

                // Returns true after showing the dialog. From here on, the dialog's handlers
                // continue the flow, not the caller.
                yaExisten = true;
                return yaExisten;
            }

            yaExisten = false;
            return yaExisten;

        }

        /// <summary>
        /// Handles both menu items through the listener set in OnCreateOptionsMenu. With a null
        /// adapter, the null-conditional chain yields a null Count, which is not greater than 0, so
        /// the no-selection notice is shown. It always returns false.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_delete_products:

                    var listaSeleccionados = _adapter?.Productos?.Where(x => x.Seleccionado)?.ToList();
                    if (listaSeleccionados?.Count > 0)
                    {

                        string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                        string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ConfirmarEliminar);
                        string txtBtnAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
                        string txtBtnCancelar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.btnCancelar);

                        var accion = new EventHandler<DialogClickEventArgs>((sender, e) =>
                        {
                            borrarProductosBolsa(listaSeleccionados);
                        });
                        var cancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
                        {
                            return;
                        });
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo, mensaje, accion, cancelar, null, txtBtnAceptar, txtBtnCancelar, null);
                        break;

                    }
                    string titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.bagAlertTitle);
                    string mensaje2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sin_seleccion);
                    string txtBtnAceptar2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alertDialogAcept);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(titulo2, mensaje2, new EventHandler<DialogClickEventArgs>((sender, e) => { return; }), null, null, txtBtnAceptar2, null, null);
                    break;
                case Android.Resource.Id.Home:
                    break;
                case Resource.Id.actionselectproducts:
                    seleccionarProductos(item);
                    break;

                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Sets NombreContacto on each product. A product gets the matching contact's Nombre, or
        /// the current user's name when its ClaveContacto is 0. Both checks run inside the loop
        /// over contacts, so when ObtenerContactos returns no contacts, no name is set at all.
        /// </summary>
        private void cargarContactoNombre(List<ItemProductoPedido> list)
        {
            var contactosList = AdministradorContactos.Instance.ObtenerContactos();

            foreach (var item in contactosList)
            {
                foreach (var itemProd in list)
                {
                    if (item.ClaveContacto == itemProd.ClaveContacto)
                    {
                        itemProd.NombreContacto = item.Nombre;
                    }
                    if (itemProd.ClaveContacto == 0)
                    {
                        // Joins the surnames and first name with spaces. For example,
                        // ApellidoPaterno "A", ApellidoMaterno "B" and Nombre "C" give "A B C".
                        itemProd.NombreContacto = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoPaterno + " " +
                                                  AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoMaterno + " " +
                                                  AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre;
                    }
                }
            }


        }

        #endregion INICIALIZACION INTENTO PEDIDO
    }
}
