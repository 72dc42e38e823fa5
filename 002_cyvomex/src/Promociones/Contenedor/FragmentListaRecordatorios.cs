/*
 * Loads the logged-in customer's reminders, shows them in a RecyclerView with a left-swipe
 * handler, and opens the reminder detail screen from an "add" menu item. The query is a Task
 * continued with ContinueWith, so the result arrives off the UI thread. irARecordatorios then
 * posts InitListView back to the UI thread. The menu is set up so that only the add item is routed
 * to OnMenuItemClick and the cart item is hidden.
 */
using System;
using System.Text;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;

using NorvaTor.Core.And.BL.Productos.Dto;
using NorvaTor.Core.BL.Menus.Dto;
using NorvaTor.Core.BL.Notificaciones.Dto;
using System.Collections.Generic;
using NorvaTor.Core.Datos;
using System.Linq;
using System.Threading.Tasks;
using CyvoMex.Sucursales.Adaptadores;
using System.Net.Http;
using Com.Airbnb.Lottie;
using NorvaTor.Core.BL.Contactos.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.Cuentas.Contenedores;
using NorvaTor.Core.Utilidades;
using Xamarin.Essentials;
using NorvaTor.Core.And.Modulos;
using CyvoMex.Cuentas.Dialogs;
using NorvaTor.Core.BL.Catalogos.Dto;
using Android.Graphics;
using NorvaTor.Core.BL.Productos;
using Android.Provider;
using Android.Text;
using Android.Text.Method;

using CyvoMex.CustomViews;
using NorvaTor.Core.BL.Negocio;
using NorvaTor.Core.BL.Catalogos.Interfaces;
using Android.Views.InputMethods;
using Android.Content.Res;
using static Android.Icu.Text.Transliterator;
using Android.Media.TV;
using NorvaTor.Core.BL.Notificaciones;
using static Android.App.DatePickerDialog;
//using static NorvaTor.Core.DaL.DaLUsuario;

namespace CyvoMex.Promociones.Contenedor
{
    public class FragmentListaRecordatorios : AndroidX.Fragment.App.Fragment,IMenuItemOnMenuItemClickListener
    {
        private View view;
        /// <summary>
        /// Null until the query completes. Stays null when the response has no reminder list, in
        /// which case nothing is bound.
        /// </summary>
        private List<RecordatorioDto> recordatorios;

        RecyclerView _listView;
        AdapterRecordatorios _adapter;
        private DocumentoPromociones promo;

        public static string TAG = "FragmentListaReordatorios";


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Required so OnCreateOptionsMenu runs, which wires the add item and hides the cart
            // item.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);
            view = inflater.Inflate(Resource.Layout.FragmentListaRecordatorios, null);

            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // The call is started but not awaited. OnCreateView returns the view at once and
                // the list is filled later by the continuation.
                Task<ConsultarRecordatoriosDto> result = AdministradorNotificaciones.Instance.ConsultarRecordatorios(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente);


                 // The continuation runs on the scheduler current at this point rather than on the
                 // UI thread. That is why the list build is posted back through RunOnUiThread.
                 result.ContinueWith((x) =>
                 {
                      try
                      {
                          // Reading Result rethrows a faulted query as an AggregateException. The
                          // inner catch then only hides the progress indicator.
                          recordatorios = x.Result.Recordatorio;

                          if (recordatorios != null)
                          {
                              // When Recordatorio is null, no list is built and the indicator is
                              // simply hidden.
                              irARecordatorios();

                          }

                          (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                      }
                      catch (Exception Ex)
                      {
                          (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                      }
                      
                 });


            }
            catch (Exception Ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Android.Util.Log.Error("Zalvazo Móvil", "Error en OnCreate: " + Ex.Message);
            }

            return view;
        }

        public override void OnSaveInstanceState(Bundle save)
        {
            base.OnSaveInstanceState(save);
        }

        public override void OnResume()
        {
            base.OnResume();
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.reminders_nav_menu));
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            inflater.Inflate(Resource.Menu.menu_recordatorios, menu);
            IMenuItem itemAdd = menu.FindItem(Resource.Id.action_add);
            IMenuItem itemCart = menu.FindItem(Resource.Id.head_nav_cart);
            itemAdd.SetOnMenuItemClickListener(this);
            // The shared menu resource includes a cart item that this screen hides. Only the add
            // item gets this fragment as its click listener.
            itemCart.SetVisible(false);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }
        /// <summary>
        /// Always returns false. The add item is handled through OnMenuItemClick instead.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            return false;
        }


        /// <summary>
        /// Repeats the null check on a pool thread and posts InitListView to the UI thread. If the
        /// fragment is no longer attached, Activity is null and the exception is only printed.
        /// </summary>
        private void irARecordatorios()
        {
            Task.Run(() =>
            {
                try
                {
                    if (recordatorios != null)
                    {
                        Activity.RunOnUiThread(() =>
                        {

                            InitListView();
                        });
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en ListaSucursales -> irASucursales: " + ex.Message);
                }

            });
        }
        
        /// <summary>
        /// Builds a new AdapterRecordatorios over the current list and attaches only a left-swipe
        /// handler. It then hides the progress indicator whether or not setup succeeded.
        /// </summary>
        protected void InitListView()
        {
            try
            {

                _listView = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewRecordatorios);

                LinearLayoutManager layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);

                List<RecordatorioDto> datos = recordatorios; ;

                _adapter = new AdapterRecordatorios( datos);
                _listView.SetLayoutManager(layoutManager);
                _listView.SetAdapter(_adapter);
              

                // Only one direction is handled here, unlike the notifications list, which also
                // reacts to right swipes.
                SwipeEventsCallbackRecordatorios deleteSwipeCallback = new SwipeEventsCallbackRecordatorios(0, ItemTouchHelper.Left, this.Context, _adapter, 100, 100);
                ItemTouchHelper itemTouchHelperDelete = new ItemTouchHelper(deleteSwipeCallback);
                itemTouchHelperDelete.AttachToRecyclerView(_listView);


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }

        /// <summary>
        /// Newtonsoft options matching the other list fragments: ISO dates with DateTimeKind kept,
        /// type names on all objects, and reference tracking with $id and $ref.
        /// </summary>
        private JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTime,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        /// <summary>
        /// Returns true for any item, so every tap routed here counts as consumed, including ids
        /// other than action_add.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_add:


                    // Falls back to ZalvazoApp.ActividadActual when this fragment has no Activity,
                    // so the transaction is still built from an activity's fragment manager.
                    FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                    // The four animations apply, in order, to entering, exiting, popping back in
                    // and popping out.
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left, Resource.Animation.slide_in_right, Resource.Animation.slide_out_right);
                    // Adding to the back stack lets Back return to this list instead of leaving
                    // the screen.
                    transaction.AddToBackStack(null);

                    FragmentDetallesRecordatorio fragmentContainer = new FragmentDetallesRecordatorio();
                    // Replaces whatever is in the menu content frame, including this fragment, and
                    // tags the new fragment so it can be found later.
                    transaction.Replace(Resource.Id.menu_content_frame, fragmentContainer, FragmentDetallesRecordatorio.TAG);
                    transaction.Commit();
                    break;
            }
            return true;
        }
    }
}
