/*
 * Loads the current customer's notifications from the server, shows them in a RecyclerView, and
 * lets the user filter them from a search box toggled by an action-bar item. The server query runs
 * when the view is created and again when the search text becomes empty. Its result is stored
 * twice: once as the full list and once as the list being shown. A non-empty search text only
 * filters the stored full list in memory. Every change ends in irANotificaciones, which rebuilds
 * the adapter and swipe handlers on the UI thread from whatever list is currently shown.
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

using NorvaTor.Core.Negocio;
using NorvaTor.Core.And.Modulos;
using NorvaTor.Core.BL.Notificaciones;

namespace CyvoMex.Promociones.Contenedor
{
    /// <summary>
    /// Implements IMenuItemOnMenuItemClickListener so that the search menu item can be routed to
    /// OnMenuItemClick instead of OnOptionsItemSelected.
    /// </summary>
    public class FragmentListaNotificaciones : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        private Android.Views.View view;
        /// <summary>
        /// The list currently bound to the adapter. It is either the full server result or a
        /// filtered copy of it.
        /// </summary>
        private List<MNotificacionDto> notificaciones;
        /// <summary>
        /// Full server result, kept so that each search filters the whole set and not an earlier
        /// filtered subset. It is reset only when a new query completes.
        /// </summary>
        private List<MNotificacionDto> notificacionesCompletas;

        private EditText edtBusquedaNotificaciones;

        RecyclerView _listView;
        AdapterNotificaciones _adapter;
        /// <summary>
        /// Kept as fields so InitListView can detach the helpers from a previous rebuild before
        /// attaching new ones.
        /// </summary>
        ItemTouchHelper itemTouchHelperDelete;
        ItemTouchHelper itemTouchHelperUnread;
        private DocumentoPromociones promo;

        public static string TAG = "FragmentListaNotificaciones";


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Required for OnCreateOptionsMenu to be called, which is where the search item's
            // listener is registered.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);
            // The search box starts hidden and only appears once the user taps the search menu
            // item.
            view = inflater.Inflate(Resource.Layout.FragmentListaNotificaciones, null);

            edtBusquedaNotificaciones = view.FindViewById<EditText>(Resource.Id.edtBusquedaNotificaciones);
            edtBusquedaNotificaciones.Visibility = ViewStates.Gone;
            edtBusquedaNotificaciones.AfterTextChanged += EdtBusquedaNotificaciones_AfterTextChanged;

            // This catch covers exceptions raised while posting the work to the UI thread.
            // Exceptions thrown after the await inside the lambda surface on the UI thread and are
            // not caught here.
            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(async () =>
                {
                    // Queries with the logged-in user's client key and the current language code.
                    // If UsuarioActual is null, the code throws here.
                    var result = await AdministradorNotificaciones.Instance.ConsultarNotificaciones(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente, AdministradorComun.Instance.CodigoLenguajeActual);
                    if (result != null && result.MNotificaciones != null)
                    {
                        notificaciones = result.MNotificaciones;
                        // Both fields point at the same list instance until a search replaces
                        // notificaciones with a filtered copy.
                        notificacionesCompletas = notificaciones;
                        irANotificaciones();
                    }
                    else
                    {
                        notificaciones = new List<MNotificacionDto> { };
                        notificacionesCompletas = new List<MNotificacionDto> { };

                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                        string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.doc_information);
                        // Prefers the manager's last error text and falls back to a generic
                        // resource string when that text is null or empty.
                        string message = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_clave);

                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
                    }

                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                });


            }
            catch (Exception Ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Android.Util.Log.Error("Zalvazo Móvil", "Error en OnCreate: " + Ex.Message);
                string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.doc_information);
                string message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_clave);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }

            return view;
        }

        /// <summary>
        /// Handles search input. An empty box reloads from the server and restores both lists. Any
        /// other text filters the full list by title or content.
        /// </summary>
        private void EdtBusquedaNotificaciones_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {

            string textWrote = edtBusquedaNotificaciones.Text;

            // Clearing the box re-queries the server rather than reusing notificacionesCompletas,
            // so the unfiltered view is also refreshed.
            if (String.IsNullOrEmpty(textWrote))

            {
                try
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                    (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(async () =>
                    {
                        var result = await AdministradorNotificaciones.Instance.ConsultarNotificaciones(AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente, AdministradorComun.Instance.CodigoLenguajeActual);
                        if (result != null && result.MNotificaciones != null)
                        {
                            notificaciones = result.MNotificaciones;
                            notificacionesCompletas = notificaciones;
                            irANotificaciones();
                        }
                        else
                        {
                            notificaciones = new List<MNotificacionDto> { };
                            notificacionesCompletas = new List<MNotificacionDto> { };

                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                            string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.doc_information);
                            string message = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_clave);

                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
                        }

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    });


                }
                catch (Exception Ex)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    Android.Util.Log.Error("Zalvazo Móvil", "Error en OnCreate: " + Ex.Message);
                    string title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.doc_information);
                    string message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_clave);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
                }
                finally
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            }
            else
            {
                // The match is a case-insensitive substring match on Contenido or Titulo, done
                // through ToUpper. For example, "pro" becomes "PRO" and matches a title of
                // "Promo". An item with a null Contenido or Titulo makes this throw.
                notificaciones = notificacionesCompletas.Where(x => x.Contenido.ToUpper().Contains(textWrote.ToUpper()) || x.Titulo.ToUpper().Contains(textWrote.ToUpper())).ToList();
            }

            // Rebuilds immediately with the current list. On the empty-text branch the server
            // query has not finished yet, so the list is rebuilt a second time when the query
            // completes.
            irANotificaciones();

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

            inflater.Inflate(Resource.Menu.menu_notificaciones, menu);
            IMenuItem item = menu.FindItem(Resource.Id.action_search_notificaciones);
            // Sends taps on the search item to OnMenuItemClick on this fragment.
            item.SetOnMenuItemClickListener(this);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }
        /// <summary>
        /// Always reports the item as not handled. The search item is handled by its own listener
        /// instead.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            return false;
        }


        /// <summary>
        /// Checks the list on a pool thread, then posts InitListView to the UI thread. If the
        /// fragment has been detached, Activity is null and the resulting exception is only written
        /// to the console.
        /// </summary>
        private void irANotificaciones()
        {
            Task.Run(() =>
            {
                try
                {
                    if (notificaciones != null)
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
        /// Creates a fresh adapter around the current list on every call instead of updating the
        /// existing one. It then replaces the swipe handlers and hides the progress indicator even
        /// if setup fails.
        /// </summary>
        protected void InitListView()
        {
            try
            {
                _listView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

                LinearLayoutManager layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);

                List<MNotificacionDto> eliteItems = notificaciones; ;

                _adapter = new AdapterNotificaciones(eliteItems);
                _listView.SetLayoutManager(layoutManager);
                _listView.SetAdapter(_adapter);

                // Detaching the old helpers first keeps repeated rebuilds, one per search
                // keystroke, from stacking several swipe handlers on the same RecyclerView.
                if (itemTouchHelperDelete != null)
                {
                    itemTouchHelperDelete.AttachToRecyclerView(null);
                }
                if (itemTouchHelperUnread != null)
                {
                    itemTouchHelperUnread.AttachToRecyclerView(null);
                }

                // Left swipes and right swipes each get their own callback sharing the same
                // adapter, so each direction can act on the item independently.
                SwipeEventsCallback deleteSwipeCallback = new SwipeEventsCallback(0, ItemTouchHelper.Left, this.Context, _adapter, 100, 100);
                itemTouchHelperDelete = new ItemTouchHelper(deleteSwipeCallback);
                itemTouchHelperDelete.AttachToRecyclerView(_listView);

                SwipeEventsCallback unreadSwipeCallback = new SwipeEventsCallback(0, ItemTouchHelper.Right, this.Context, _adapter, 100, 100);
                itemTouchHelperUnread = new ItemTouchHelper(unreadSwipeCallback);
                itemTouchHelperUnread.AttachToRecyclerView(_listView);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }

        /// <summary>
        /// Newtonsoft settings. Dates are written in ISO format and keep their DateTimeKind. Every
        /// object carries a $type name, shared references are written once with $id and $ref, and
        /// non-public parameterless constructors may be used when reading.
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

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Tapping the search item toggles the box's visibility. Hiding it does not clear its
            // text or the current filter.
            if (edtBusquedaNotificaciones.Visibility == ViewStates.Gone)
            {
                edtBusquedaNotificaciones.Visibility = ViewStates.Visible;
            } else
            {
                edtBusquedaNotificaciones.Visibility = ViewStates.Gone;
            }
            // Returning true marks the tap as consumed.
            return true;
        }
    }
}
