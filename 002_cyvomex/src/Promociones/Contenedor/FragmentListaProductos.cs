/*
 * Builds an in-memory product response with four entries and shows it in a RecyclerView using the
 * notifications screen's layout. Left and right swipe handlers are attached to the list. No server
 * call is made. OnCreateView fills the productos field, irANotificaciones hops to a pool thread
 * and back to the UI thread, and InitListView binds the adapter. The options menu is inflated but
 * has no handled items.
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

namespace CyvoMex.Promociones.Contenedor
{
    public class FragmentListaProductos : AndroidX.Fragment.App.Fragment
    {
        private View view;
        /// <summary>
        /// Filled once per view creation from the in-memory response, then read by
        /// irANotificaciones and InitListView.
        /// </summary>
        private List<MProductosDto> productos;

        RecyclerView _listView;
        AdaptadorProductosEntregar _adapter;
        private DocumentoPromociones promo;

        public static string TAG = "FragmentListaProductos";


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed so that OnCreateOptionsMenu runs and menu_productos appears in the action
            // bar.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);
            // Reuses the notifications layout. InitListView therefore looks up the same
            // recyclerView id used by FragmentListaNotificaciones.
            view = inflater.Inflate(Resource.Layout.FragmentListaNotificaciones, null);

            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // Four entries with Ids 1 to 4, all tied to the logged-in user's client key,
                // language id 1 and the same registration timestamp string. Reading ClaveCliente
                // throws if no user is set, and the catch below logs that.
                MProductoRespuestaDto listado = new MProductoRespuestaDto
                {
                    EstatusProceso = EstatusProceso.Exitoso,
                    MensajeProceso = "",
                    MProductos = new List<MProductosDto>
                        {
                            new MProductosDto
                            {
                                AplicationId = 1,
                                ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                                FechaRegistro = "2023-05-17 00:00:00.000",
                                Id = 1,
                                IdiomaId = 1
                                

                            },
                            new MProductosDto
                            {
                                AplicationId = 1,
                                ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                                FechaRegistro = "2023-05-17 00:00:00.000",
                                Id = 2,
                                IdiomaId = 1


                            },
                            new MProductosDto
                            {
                                AplicationId = 1,
                                ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                                FechaRegistro = "2023-05-17 00:00:00.000",
                                Id = 3,
                                IdiomaId = 1


                            },
                            new MProductosDto
                            {
                                AplicationId = 1,
                                ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                                FechaRegistro = "2023-05-17 00:00:00.000",
                                Id = 4,
                                IdiomaId = 1


                            }
                        }
                };

                productos = listado.MProductos;
                // Only schedules the list build. The progress indicator is hidden on the next line
                // before InitListView runs, and InitListView hides it again.
                irANotificaciones();


                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);


            }
            catch (Exception Ex)
            {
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

            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.notifications_navigation));
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // No click listener is registered on this menu. Combined with OnOptionsItemSelected
            // returning false, none of its items are handled here.
            inflater.Inflate(Resource.Menu.menu_productos, menu);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            return false;
        }


        /// <summary>
        /// Waits for nothing on the pool thread apart from the null check, then posts InitListView
        /// to the UI thread. If the fragment is detached, Activity is null and the exception is
        /// only printed.
        /// </summary>
        private void irANotificaciones()
        {
            Task.Run(() =>
            {
                try
                {
                    if (productos != null)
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
        /// Binds a new AdaptadorProductosEntregar to the RecyclerView and attaches a swipe handler
        /// for each direction. It always ends by hiding the progress indicator.
        /// </summary>
        protected void InitListView()
        {
            try
            {
                _listView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

                LinearLayoutManager layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);

                List<MProductosDto> notificaciones = productos; ;

                _adapter = new AdaptadorProductosEntregar(notificaciones);
                _listView.SetLayoutManager(layoutManager);
                _listView.SetAdapter(_adapter);

                // The swipe helpers are held only in locals. In this file InitListView runs once
                // per OnCreateView, so one pair is attached per created view.
                SwipeEventsCallbackProductos deleteSwipeCallback = new SwipeEventsCallbackProductos(0, ItemTouchHelper.Left, this.Context, _adapter, 100, 100);
                ItemTouchHelper itemTouchHelperDelete = new ItemTouchHelper(deleteSwipeCallback);
                itemTouchHelperDelete.AttachToRecyclerView(_listView);

                SwipeEventsCallbackProductos unreadSwipeCallback = new SwipeEventsCallbackProductos(0, ItemTouchHelper.Right, this.Context, _adapter, 100, 100);
                ItemTouchHelper itemTouchHelperUnread = new ItemTouchHelper(unreadSwipeCallback);
                itemTouchHelperUnread.AttachToRecyclerView(_listView);


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }

        /// <summary>
        /// Same Newtonsoft options as the other list fragments: ISO dates with DateTimeKind kept,
        /// $type on every object, and $id and $ref for shared references.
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
    }
}
