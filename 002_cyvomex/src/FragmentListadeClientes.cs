/*
 * Shows the contacts held in the shopping bag so the user can choose which ones to continue with,
 * then opens the bag's product list. OnCreate restores the contact list from the saved-state JSON
 * or takes it from the bag manager. OnCreateView then fetches the contacts again on a background
 * task. On the UI thread it either builds the checkable list with a confirm button, jumps straight
 * to the product fragment, or shows the empty message. The toolbar check item and the adapter's
 * seleccionarTodos event keep the select-all icon in step with each contact's Checked flag.
 * ShowNextScreen moves on only when at least one contact is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Widget;
//using CyvoMex.Firebase;
using Newtonsoft.Json;
using CyvoMex.Utilerias.Clases;
using Android.Views.Animations;
using NorvaTor.Core.Negocio;
using NorvaTor.Utilerias.Clases;
using System.Net.Http;
using Xamarin.Essentials;
using System.Threading.Tasks;
using AndroidX.Lifecycle;
using static Android.Provider.ContactsContract;



namespace CyvoMex
{
    /// <summary>
    /// Fragment that lists bag contacts and lets the user select them before moving on to the bag's
    /// products.
    /// </summary>
    public class FragmentListadeClientes : AndroidX.Fragment.App.Fragment, IFilterable
    {
        private AndroidX.RecyclerView.Widget.RecyclerView _listView;
        private AdapterRecyclerContactosBolsa _adapter;
        private List<ItemProductoPedido> listaProductos;
        private TextView vistaVacia;
        IMenuItem itemcheck;

        public static Dictionary<long?, List<AlternativaPedidoMovilDto>> dict;
        /// <summary>
        /// plural and singular are static, so the resource strings loaded in OnCreateView are
        /// shared by every instance of this class.
        /// </summary>
        public static string plural = "";
        public static string singular = "";
        List<ContactoBolsa> listaContactos;
        LinearLayout btnConfirmar;

        public const string TAG = "FragmentListadeClientes";
        AdministradorBolsa bolsaCompras = AdministradorBolsa.Instance;
        /// <summary>
        /// TypeNameHandling.All and PreserveReferencesHandling.Objects write type names and
        /// reference ids into the JSON, so the list stored in the Bundle comes back with its
        /// concrete types; both saving and restoring use this one settings object, so the two sides
        /// match.
        /// </summary>
        JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTime,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver(),
        };
        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
            if (savedState != null)
            {
                bolsaCompras.ObtenerListaContactosBolsa();
                // Reads the string that OnSaveInstanceState stores under "listaClientes"; the key
                // must stay identical in both places.
                listaContactos = JsonConvert.DeserializeObject<List<ContactoBolsa>>(savedState.GetString("listaClientes"), serializationSettings);
            }
            else
            {
                // On a fresh start the field points at the bag manager's own ListaContactos rather
                // than a copy made here.
                listaContactos = bolsaCompras.ListaContactos;
            }
        }

        public Filter Filter { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
           Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With a null root, the layout's root keeps no layout params taken from the container.
            var view = inflater.Inflate(Resource.Layout.fragment_clientes, null);

            AppPreferences _preferences = new AppPreferences(Activity);
            string nombreudn = _preferences.NombreUdnActualUsuario;
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.txtlistadeClientesBolsa));
            (Activity as BaseDrawerActivity).toolbar.Subtitle = nombreudn;

            vistaVacia = view.FindViewById<TextView>(Resource.Id.tv_EmptyList);
            plural = Resources.GetString(Resource.String.plural);
            singular = Resources.GetString(Resource.String.singular);



            _listView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.lvVistaLista);
            btnConfirmar = view.FindViewById<LinearLayout>(Resource.Id.btn_agregarcliente);

            
                // The contact query runs on a thread-pool task. Its continuation posts back
                // through the current activity's RunOnUiThread, because views may only be changed
                // on the UI thread.
                ObtenerDatosContactos().ContinueWith(x =>
                {
                    ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                    {
                        // The freshly fetched list replaces whatever OnCreate restored or
                        // borrowed.
                        listaContactos = x.Result;
                        if (listaContactos != null)
                        {
                            // With 3 contacts the selectable list is built. With 1 or 0 contacts
                            // there is nothing to choose, so the else branch goes straight to the
                            // products.
                            if (listaContactos.Count > 1)
                            {
                                btnConfirmar.Visibility = ViewStates.Visible;
                                view.FindViewById<TextView>(Resource.Id.tvBtnConfirmar).SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);

                                // Press feedback: grey while the finger is down or moving, white
                                // when it lifts. Handled stays false so the Click handler still
                                // fires.
                                btnConfirmar.Touch += (object sender, View.TouchEventArgs e) =>
                                {
                                    var action = e.Event.Action;

                                    switch (action)
                                    {
                                        case MotionEventActions.Up:
                                            btnConfirmar.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                                            break;
                                        default:
                                            btnConfirmar.SetBackgroundColor(Color.ParseColor("#CCCCCC"));
                                            break;
                                    }
                                    e.Handled = false;
                                };


                                btnConfirmar.Click += (sender, e) =>
                                {
                                    // Disabled first so a double tap cannot start two navigations.
                                    // ShowNextScreen turns it back on only when it does not
                                    // navigate.
                                    btnConfirmar.Enabled = false;
                                    ShowNextScreen();
                                };

                                _adapter = new AdapterRecyclerContactosBolsa(listaContactos);
                                // The adapter raises seleccionarTodos when the selection changes,
                                // which refreshes the toolbar icon. The handler is removed again
                                // in OnDestroyView.
                                _adapter.seleccionarTodos += cambiarIconoSeleccionar;

                                LinearLayoutManager LayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual);

                                _listView.SetLayoutManager(LayoutManager);
                                _listView.SetAdapter(_adapter);
                                // The options menu may already exist before the data arrives, so
                                // the icon is synced here as well as in OnCreateOptionsMenu.
                                cambiarIconoCheck();
                            }
                            else
                            {
                                AndroidX.Fragment.App.Fragment productosFragment = new FragmentListaProductosBolsa();

                                AndroidX.Fragment.App.FragmentManager fm = ZalvazoApp.ActividadActual.SupportFragmentManager;
                                AndroidX.Fragment.App.FragmentTransaction ft = fm.BeginTransaction();
                                // Replaces this fragment without adding to the back stack.
                                // CommitAllowingStateLoss is used because this runs in an async
                                // callback that can land after the activity has saved its state.
                                ft.Replace(Resource.Id.PrincipalContainer, productosFragment, FragmentListaProductosBolsa.TAG);
                                ft.CommitAllowingStateLoss();
                                return;
                            }
                        }
                        else
                        {
                            // A null result hides the confirm button and shows the empty-list
                            // text.
                            btnConfirmar.Visibility = ViewStates.Gone;
                            vistaVacia.Visibility = ViewStates.Visible;
                        }

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        
                    });
                });
            

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saves the current list as JSON under the key that OnCreate reads back.
            outState.PutString("listaClientes", JsonConvert.SerializeObject(listaContactos, serializationSettings));
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();


            if (_adapter != null)
            {

                // Detaches the handler so the adapter no longer calls into this fragment once its
                // view is gone.
                _adapter.seleccionarTodos -= cambiarIconoSeleccionar;
            }


        }

        public override void OnStart()
        {
            base.OnStart();

        }
        public override void OnPause()
        {
            base.OnPause();

        }

        public override void OnCreateOptionsMenu(IMenu menu,
      MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.ListaEncabezadoDesac, menu);

            // Kept in a field so the icon methods can change it later. Syncing here covers the
            // case where the contacts loaded before the menu was built.
            itemcheck = menu.FindItem(Resource.Id.accion_check);
            cambiarIconoCheck();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The check item toggles the selection of every contact at once.
                case Resource.Id.accion_check:
                    seleccionarContactos();
                    break;
            }

            // Returns false whichever item was selected.
            return false;
        }
        private void cambiarIconoSeleccionar()
        {
            try
            {
                // All-checked test: 3 of 3 checked gives the filled icon, 2 of 3 gives the empty
                // box. An empty list gives 0 >= 0, which also shows the filled icon.
                if (_adapter.contactos.Where(x => x.Checked == true).ToList().Count >= _adapter.contactos.Count)
                {
                    itemcheck.SetIcon(Resource.Drawable.ic_checkbook_2);
                }
                else
                {
                    itemcheck.SetIcon(Resource.Drawable.ic_check_box_white24dp);
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentListaProductosBolsa -> cambiarIconoSelccionar: " + ex.Message);
            }
        }

        private void seleccionarContactos()
        {
            try
            {
                var lista = _adapter.contactos.Where(x => x.Checked == true).ToList();
                Boolean seleccionado = false;

                // Toggle rule: if any contact is unchecked, check them all. Only when every
                // contact is already checked are all of them cleared. Example: 2 of 3 checked
                // becomes 3 of 3.
                if (lista.Count < _adapter.contactos.Count)
                {
                    seleccionado = true;
                    itemcheck.SetIcon(Resource.Drawable.ic_checkbook_2);

                }
                else
                {
                    itemcheck.SetIcon(Resource.Drawable.ic_check_box_white24dp);
                }

                _adapter.contactos.ForEach(x => x.Checked = seleccionado);
                // Rebinds every row so the checkboxes show the new flags.
                _adapter.NotifyDataSetChanged();

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentListaDeseos -> seleccionarproductos: " + ex.Message);
            }
        }

        private void cambiarIconoCheck()
        {
            try
            {
                // If the adapter or its list is null, lista?.Count and the right-hand count are
                // null. A lifted >= with a null operand is false, so the empty-box icon is used.
                // itemcheck?. covers a menu that has not been created yet.
                var lista = _adapter?.contactos?.Where(x => x.Checked == true)?.ToList();

                if (lista?.Count >= _adapter?.contactos?.Count)
                {
                    itemcheck?.SetIcon(Resource.Drawable.ic_checkbook_2);
                }
                else
                {
                    itemcheck?.SetIcon(Resource.Drawable.ic_check_box_white24dp);
                }


            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentListadeClientes -> cambiarIconoCheck: " + ex.Message);
            }

        }

        protected void ShowNextScreen()
        {
            List<ContactoDto> productosSeleccionados = new List<ContactoDto>();
            // Takes the checked contacts from the adapter, falling back to the bag manager's list
            // when the adapter or its contacts are null.
            productosSeleccionados.AddRange(_adapter?.contactos?.Where(x => x.Checked == true) ?? bolsaCompras.ListaContactos?.Where(x => x.Checked == true));
            if (productosSeleccionados.Count > 0)
            {
                AndroidX.Fragment.App.Fragment CatalogosFragment = new FragmentListaProductosBolsa();

                AndroidX.Fragment.App.FragmentManager fm = ZalvazoApp.ActividadActual.SupportFragmentManager;
                AndroidX.Fragment.App.FragmentTransaction ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.PrincipalContainer, CatalogosFragment, FragmentListaProductosBolsa.TAG);
                // Unlike the direct jump in OnCreateView, this path is added to the back stack, so
                // Back returns to the contact list.
                ft.AddToBackStack(null);
                ft.Commit();
            }
            else
            {
                string informacion = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Informacion);
                string aceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Aceptar);
                string sincontactos = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.seleccionualmenosuncontacto);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(informacion, sincontactos, (sender, e) =>
                {
                }, null, null, aceptar);
                // Nothing was selected and no navigation happened, so the button is enabled again
                // for another try.
                btnConfirmar.Enabled = true;
            }
        }


        /// <summary>
        /// Sets the title and subtitle again, as OnCreateView does, so the header is restored each
        /// time the fragment resumes.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            AdministradorUsuarios admin = AdministradorUsuarios.Instance;
            AppPreferences _preferences = new AppPreferences(Activity);
            string nombreudn = _preferences.NombreUdnActualUsuario;
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.txtlistadeClientesBolsa));
            (Activity as BaseDrawerActivity).toolbar.Subtitle = nombreudn;
        }

        /// <summary>
        /// The progress indicator is shown here on the calling thread. The UI-thread callback in
        /// OnCreateView hides it after handling the result.
        /// </summary>
        public Task<List<ContactoBolsa>> ObtenerDatosContactos()
        {
            (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            return Task.Run(() =>
            {
                // Runs the bag manager's contact query inside Task.Run, so it stays off the UI
                // thread.
                return AdministradorBolsa.Instance.ObtenerListaContactosBolsa();
            });
        }

    }


}
