/*
 * Shows the sales recorded for one contact: the contact's name in a read-only field, the sales in
 * a swipeable list, and their summed amount. The contact travels as JSON in the fragment
 * arguments, so a fragment rebuilt through the empty constructor gets it back in OnCreate.
 * OnCreateView starts the sales query; on success irAVentas passes control to InitListView on the
 * UI thread, which builds the list and the total. The options menu's edit item opens the
 * record-management screen for the contact.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidX.CoordinatorLayout.Widget;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Views.InputMethods;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using Newtonsoft.Json;
using NorvaTor.Core.Modelos;

namespace CyvoMex.Promociones.Contenedor
{
    public class FragmentListadoVentas : AndroidX.Fragment.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        private View view;
        /// <summary>
        /// Filled by the query in OnCreateView; it is replaced with an empty list when the query
        /// fails.
        /// </summary>
        private List<RegistroVentasContactoDto> ventas;
        public static string TAG = "FragmentListadoVentasCliente";
        RecyclerView _listView;
        ContactoDto Contacto;
        AdapterMovimientos _adapter;
        EditText nombreCliente;
        public TextView txtImporteVentas;
        DocumentoPromociones promo;

        /// <summary>
        /// Used when Android recreates the fragment; Contacto is then restored from Arguments in
        /// OnCreate.
        /// </summary>
        public FragmentListadoVentas()
        {
        }

        public FragmentListadoVentas(ContactoDto Contacto)
        {
            this.Contacto = Contacto;
            Bundle args = new Bundle();
            args.PutString("contacto", JsonConvert.SerializeObject(Contacto));
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Contacto is already set when the other constructor was used, so it is deserialized
            // only after recreation.
            if (Contacto == null && Arguments != null && Arguments.GetString("contacto") != null)
                Contacto = JsonConvert.DeserializeObject<ContactoDto>(Arguments.GetString("contacto"));
            // Without this, OnCreateOptionsMenu is not called for this fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);

            view = inflater.Inflate(Resource.Layout.fragment_lista_ventas, null);
            txtImporteVentas = view.FindViewById<TextView>(Resource.Id.lblImporteVentas);
            nombreCliente = view.FindViewById<EditText>(Resource.Id.inputNombreContacto);
            // Contacto must be set by this point, or this line throws.
            nombreCliente.Text = Contacto.Nombre;
            nombreCliente.Enabled = false;

            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(async () =>
                {
                    // The lambda is async, so exceptions raised after this await are not caught by
                    // the surrounding try. ClaveContacto is cast to int before the query.
                    RegistroVentasPorContactoRespuestaDto resultadoOperacion = await AdministradorContactos.Instance.ConsultarRegistroVentasPorContacto((int)Contacto.ClaveContacto);

                    // A response with a null sales list is handled the same way as a failed call.
                    if (resultadoOperacion != null && resultadoOperacion.RegistroVentasContacto != null)
                    {
                        ventas = resultadoOperacion.RegistroVentasContacto;
                        irAVentas();
                    }
                    else
                    {
                        ventas = new List<RegistroVentasContactoDto>();
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                        string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.promociones_ventas_contacto_titulo);
                        // Uses the manager's last error text first and falls back to the response
                        // message, which is null when the response itself is null.
                        string texto = !string.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError) ? AdministradorContactos.UltimoMensajeError : resultadoOperacion?.MensajeProceso;
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto, null);
                    }
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                });

            }
            catch (Exception ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                global::Android.Util.Log.Error("Zalvazo Móvil", "Error en OnCreate: " + ex.Message);
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.promociones_ventas_contacto_titulo);
                string texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.excepcion_generica);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto, null);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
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
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.promociones_ventas_contacto_titulo));
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // Reuses the shared edit menu: only the edit item is wired to this fragment, and the
            // delete item is hidden.
            inflater.Inflate(Resource.Menu.menu_editar, menu);

            IMenuItem editar = menu.FindItem(Resource.Id.itemEditar);
            IMenuItem borrar = menu.FindItem(Resource.Id.itemBorrar);

            editar.SetOnMenuItemClickListener(this);
            borrar.SetVisible(false);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Returning false leaves menu handling to OnMenuItemClick.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Checks ventas on a thread-pool thread, then builds the list back on the UI thread,
        /// because views may only be touched there. Errors from that step are only logged.
        /// </summary>
        void irAVentas()
        {
            Task.Run(() =>
            {
                try
                {
                    if (ventas != null)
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
        /// Expects view to be inflated and ventas to be non-null. Any exception is logged, and the
        /// progress indicator is hidden in either case.
        /// </summary>
        protected void InitListView()
        {
            try
            {
                _listView = view.FindViewById<RecyclerView>(Resource.Id.simpleRecyclerView);
                
                LinearLayoutManager layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual) { Orientation = RecyclerView.Vertical, ReverseLayout = false };
                var listVentas = ventas;
                // The list's current width is passed in; it is 0 if the RecyclerView has not been
                // laid out yet.
                _adapter = new AdapterMovimientos(listVentas, _listView.Width, this);
                _listView.SetLayoutManager(layoutManager);
                _listView.SetAdapter(_adapter);

                // Lets rows be swiped to the left; the remaining arguments go straight to
                // SwipeEventsOperacionesCallback.
                SwipeEventsOperacionesCallback callback = new SwipeEventsOperacionesCallback(0, ItemTouchHelper.Left, this.Context, _adapter, 100, 100);
                ItemTouchHelper itemTouchHelper = new ItemTouchHelper(callback);
                itemTouchHelper.AttachToRecyclerView(_listView);

                // decimal keeps the cents exact while Importe is summed.
                decimal totalTemp = 0;

                foreach (var venta in listVentas)
                {
                    totalTemp = totalTemp + venta.Importe;
                }

                // Rounds to two decimals and adds group separators: 1234.5 becomes "1,234.50" in a
                // culture that uses those separators, and 0 becomes ".00", because the pattern has
                // no required digit before the decimal point.
                string cantidad = Math.Round(totalTemp, 2).ToString("##,###.00");
                txtImporteVentas.Text = "$" + cantidad;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
        }

        /// <summary>
        /// The edit item replaces the main content with the record-management screen for this
        /// contact and adds that step to the back stack, so Back returns to this list. Every click
        /// reports itself handled by returning true.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case (Resource.Id.itemEditar):
                    FragmentTransaction ft = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                    ft.SetCustomAnimations(Resource.Animation.animator_entrar, Resource.Animation.animator_salir, Resource.Animation.animator_abrir_tras, Resource.Animation.animator_cerrar_tras);
                    ft.AddToBackStack(null);
                    FragmentManagementRegistros fragmentManagementRegistros = new FragmentManagementRegistros(Contacto);
                    ft.Replace(Resource.Id.content_main, fragmentManagementRegistros, "FragmentManagementRegistros");
                    ft.Commit();
                    break;
                default:
                    break;
            }
            return true;
        }

    }
}
