/*
 * Shows the orders of one status as a list and lets the user act on the selected items. The status
 * key comes from a constructor or from the saved-instance bundle. OnCreateView fetches the detail
 * through obtenerPedidos in the background, then on the UI thread picks one of three adapters by
 * status and shows the buttons the user's role allows. The Pay, Extension and Cancel buttons read
 * the selection through LoadProducts, check status and role, and open a yes/no dialog whose accept
 * handler runs HacerPago, HacerProrroga or HacerCancelacion. Extension and cancellation call the
 * server and then reload the list into the same adapter. Payment instead loads the selected rows
 * into the shared AdministradorPedidos state and switches to the card payment fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex.Seguimiento.Pedidos.Adaptadores;
using static Android.Views.View;

namespace CyvoMex
{
  public class FragmentConsultasDetallePedidos : AndroidX.Fragment.App.Fragment, Android.Widget.IFilterable
  {
    public const string TAG = "FragmentConsultasDetallePedidos";
    /// <summary>
    /// Status key, cast to EnumEstatusPedidos to choose the fetch, the adapter, the button rules
    /// and the toolbar title, and narrowed to a byte for server requests. It stays -1 when the
    /// parameterless constructor is used and nothing is restored. It is saved under the bundle key
    /// "cliente" so it survives recreation.
    /// </summary>
    private int _clave = -1;
    /// <summary>
    /// Adapter for every status except Proceso and Embarcado. It is the one that LoadProducts, the
    /// select-all toggle and the reloads after an extension or cancellation read, and for those two
    /// statuses it stays null.
    /// </summary>
    private AdapterRecyclerSeguimientoPedidos _adapter;
    /// <summary>
    /// Adapter for the Proceso status, built from header rows and detail rows passed in separately.
    /// </summary>
    private AdapterRecyclerSeguimientoPedidosOxxo _adapter_oxxo;
    /// <summary>
    /// Adapter for the Embarcado status; its select-all event is also wired to the check icon.
    /// </summary>
    private AdaptadorEmbarcados _adapter_embarcados;
    private AdministradorConsultaPedidos administradorConsultaPedidos;
    private Android.Widget.LinearLayout contenedorBotones;
    private Android.Widget.LinearLayout btnProrroga;
    private Android.Widget.LinearLayout btnPagar;
    private Android.Widget.LinearLayout btnCancelar;
    private Android.Widget.LinearLayout btnSeleccionar;
    private List<ItemProductoConsultas> listaDetalle;
    private List<GuiaPorPedidoDto> listaGuias;
    private TextView vistaVacia;
    private AndroidX.RecyclerView.Widget.RecyclerView _listView;
    /// <summary>
    /// Plural and singular text read from resources in OnCreateView; being static, every instance
    /// shares the last values loaded.
    /// </summary>
    public static string plural = "";
    public static string singular = "";
    private Android.Views.View view;
    private ImageView imagencheck;


    public Filter Filter { get; set; }

    /// <summary>
    /// Parameterless constructor, which Android uses when it recreates the fragment; the status key
    /// then comes from the bundle in OnCreate.
    /// </summary>
    public FragmentConsultasDetallePedidos()
    {
      administradorConsultaPedidos = AdministradorConsultaPedidos.Instance;
    }

    /// <summary>
    /// Creates the fragment for one status key, which decides what is fetched and which actions are
    /// offered.
    /// </summary>
    public FragmentConsultasDetallePedidos(int clave)
    {
      _clave = clave;
      administradorConsultaPedidos = AdministradorConsultaPedidos.Instance;
    }

    /// <summary>
    /// Enables the options menu and takes the shared AdministradorConsultaPedidos again. On
    /// recreation it restores the status key written by OnSaveInstanceState, so a fragment rebuilt
    /// through the parameterless constructor does not keep -1.
    /// </summary>
    public override void OnCreate(Bundle savedState)
    {
      base.OnCreate(savedState);

      HasOptionsMenu = true;
      administradorConsultaPedidos = AdministradorConsultaPedidos.Instance;

      if (savedState != null)
      {
        _clave = savedState.GetInt("cliente");
      }
    }

    /// <summary>
    /// Writes the status key under "cliente", the same key OnCreate reads back.
    /// </summary>
    public override void OnSaveInstanceState(Bundle savedInstanceState)
    {
      base.OnSaveInstanceState(savedInstanceState);
      savedInstanceState.PutInt("cliente", _clave);

    }


    /// <summary>
    /// Fetches the rows for the current status and returns the list built by ObtenerEncabezados,
    /// whose items are told apart by their Encabezado flag, or null after telling the user. No
    /// connection shows a connection dialog. A null fetch with UltimoMensajeError set shows that
    /// text. Null headers end in the generic retry dialog. A null fetch with no error text returns
    /// null with no dialog. OnCreateView treats null the same as an empty list.
    /// </summary>
    async Task<List<ItemProductoConsultas>> obtenerPedidos()
    {
      try
      {
        // Checked before any server call; the dialog goes to this fragment's activity, or to the
        // app's current activity when the fragment is detached.
        if (!ValidateConexionInternet.internet)
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_alerta_error);
          var message = activity.Resources.GetString(Resource.String.msg_valide_conexion_internet);
          cActivity.MostrarDialogoSoloAceptar(title, message);

          return null;
        }
        // The integer key is cast to the status enum that the manager's fetch expects.
        var listaProductos = await administradorConsultaPedidos.ObtenerDetalleSeguimiento((EnumEstatusPedidos)_clave);
        if (listaProductos != null)
        {
          var encabezados = administradorConsultaPedidos.ObtenerEncabezados(listaProductos, _clave);
          if (encabezados != null)
          {
            return encabezados;
          }
          else
          {
            // Falls into the generic catch below, so the user sees the generic retry message
            // rather than a specific one.
            throw new Exception("Error al obtener encabezados");
          }
        }
        else if (listaProductos == null && !string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
        {
          // Carries the manager's own error text so the catch below can show it as it is.
          throw new ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
        }
      }
      catch (ExcepcionLocal ex)
      {
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message);
      }
      catch (Exception ex)
      {
        // Any other failure is logged to the console and shown as the generic retry message.
        System.Console.WriteLine("Error en FragmentConsultasDetallePedidos -> obtenerPedidos: " + ex.Message);
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        var message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_error_vuelva_a_intentar);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
      }
      // Reached after every handled failure, and also when the fetch returns null with no error
      // text; in that last case no dialog is shown.
      return null;
    }

    // ----------------------------------------------------------------------------------------------

    public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      // Builds the view, clears the branch and address choices held on AdministradorPedidos, wires
      // the buttons and starts the load. The list is filled later by the continuation, so this
      // method returns before any data is shown.
      base.OnCreateView(inflater, container,savedInstanceState);

      view = inflater.Inflate(Resource.Layout.FragmentConsultasDetallePedidos, null);
      plural = base.Resources.GetString(Resource.String.text_plural);
      singular = base.Resources.GetString(Resource.String.text_singular);
      AdministradorPedidos.Instance.sucursalAnteriorPickUp = null; // se limpia la sucursal seleccionada
      AdministradorPedidos.Instance.sucursalAnteriorOcurre = null; // se limpia la sucursal seleccionada
      // The previous delivery addresses are cleared along with the branches, so later order steps
      // start without an earlier choice.
      AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
      AdministradorPedidos.Instance.direccionAnterior = null;

      vistaVacia = view.FindViewById<TextView>(Resource.Id.vistaVacia);
      _listView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.lvProductosPedidos);
      (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

      btnPagar = view.FindViewById<LinearLayout>(Resource.Id.btnPagarPedidos);
      btnProrroga = view.FindViewById<LinearLayout>(Resource.Id.btnProrrogaPedidos);
      btnCancelar = view.FindViewById<LinearLayout>(Resource.Id.btnCancelarPedidos);
      btnSeleccionar = view.FindViewById<LinearLayout>(Resource.Id.btnSeleccionarPedidos);
      contenedorBotones = view.FindViewById<LinearLayout>(Resource.Id.contenedorBotones);
      

      // Each button gets the shared touch handler plus its own click action. OnDestroyView removes
      // exactly these handlers.
      btnPagar.Touch += ViewsUtils.TouchBotonesPedidos;
      btnProrroga.Touch += ViewsUtils.TouchBotonesPedidos;
      btnCancelar.Touch += ViewsUtils.TouchBotonesPedidos;
      btnSeleccionar.Touch += ViewsUtils.TouchBotonesPedidos;
      
      btnPagar.Click += accionBtnPagar;
      btnProrroga.Click += accionBtnProrroga;
      btnCancelar.Click += accionBtnEliminar;
      btnSeleccionar.Click += accionBtnSeleccionar;

      imagencheck = view.FindViewById<ImageView>(Resource.Id.imgSeleccionarPedidos);
      TextView mensaje = view.FindViewById<TextView>(Resource.Id.mensajePedidos);
      // The fetch runs asynchronously. ContinueWith is given no scheduler, so the continuation may
      // run off the UI thread, and all view work inside it is posted with RunOnUiThread. The
      // progress indicator shown above is hidden at the end of that UI block in both branches.
      obtenerPedidos().ContinueWith(x =>
      {
        // obtenerPedidos returns null instead of throwing for the failures it handles, so Result
        // here is normally a list or null.
        var productos = x.Result;
        (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() => {
          // Null and empty both lead to the empty view; the action buttons are set up only when
          // there are rows.
          if (productos != null && productos.Count > 0)
          {
            mostrarBotones();

            productos.OrderBy(y => y.FechaCancelacion);

            var llm = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ZalvazoApp.ActividadActual ,AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);

            // The status picks the adapter. Proceso gets one header per order number plus its
            // details, Embarcado gets its own adapter, and every other status uses the general
            // adapter that the action buttons work with.
            switch ((EnumEstatusPedidos)_clave)
            {
              case EnumEstatusPedidos.Proceso:
              var flm = new CyvoMex.Utilerias.Clases.LayoutSmooth(ZalvazoApp.ActividadActual);
              // Header rows are made distinct by NumeroPedido, so two headers for order 100 become
              // one. Detail rows are kept as they are and passed to the adapter separately.
              var headers = productos.Where(y => y.Encabezado).ToList().DistinctBy(y => y.NumeroPedido).ToList();
              var detalles = productos.Where(y => !y.Encabezado).ToList();
              _adapter_oxxo = new AdapterRecyclerSeguimientoPedidosOxxo(headers, detalles, _clave, ZalvazoApp.ActividadActual);
              // Only this status gets a divider line between rows.
              _listView.AddItemDecoration(new AndroidX.RecyclerView.Widget.DividerItemDecoration(Activity, AndroidX.RecyclerView.Widget.DividerItemDecoration.Vertical));
              _listView.SetLayoutManager(llm);
              _listView.SetAdapter(_adapter_oxxo);
              break;

              case EnumEstatusPedidos.Embarcado:
              _adapter_embarcados = new AdaptadorEmbarcados(productos, _clave, ZalvazoApp.ActividadActual);

              _listView.SetLayoutManager(llm);
              _listView.SetAdapter(_adapter_embarcados);

              // The adapter raises SeleccionarTodos so the check icon can follow its selection.
              _adapter_embarcados.SeleccionarTodos += cambiarIconoSeleccionar;
              break;

              default:
              _adapter = new AdapterRecyclerSeguimientoPedidos(productos, _clave, ZalvazoApp.ActividadActual);

              _listView.SetLayoutManager(llm);
              _listView.SetAdapter(_adapter);

              _adapter.SeleccionarTodos += cambiarIconoSeleccionar;
              break;
            }

            // The footer text is taken from the manager after the load and prefixed with an
            // asterisk.
            mensaje.Text = "*" + AdministradorConsultaPedidos.MensajeDetallePedido;
            mensaje.Gravity = GravityFlags.Center;
          }
          else
          {
            // With no rows the empty view is shown and the footer message is hidden.
            vistaVacia.Visibility = ViewStates.Visible;
            mensaje.Visibility = ViewStates.Invisible;
          }
          (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        });
      });

      // Runs right away, before the continuation. The continuation never sets the message's
      // visibility again, so for Proceso it stays hidden even after data arrives.
      if (_clave == (int)EnumEstatusPedidos.Proceso)
      {
        mensaje.Visibility = ViewStates.Gone;
      }
      return view;
    }


    // ACCIONES DE LOS BOTONES ----------------------------------------------------------------------

    private void accionBtnSeleccionar(object sender, EventArgs e)
    {
      // Toggles selection of every row: if fewer than all are selected, all become selected;
      // otherwise all are cleared. For example, 3 of 5 selected gives seleccion = true and then 5
      // of 5, while 5 of 5 gives false and then 0 of 5. An empty list gives 0 < 0, which is false,
      // so the grey default icon is shown. Errors are only logged to the console, with no dialog.
      try
      {
        var cantidadSeleccionados = _adapter.Productos.Where(x => x.Seleccionado).ToList();
        var seleccion = cantidadSeleccionados.Count < _adapter.Productos.Count;

        // Every item gets the same flag, and the resulting list is assigned back to Productos
        // before the adapter is told to redraw.
        _adapter.Productos = _adapter.Productos.Select(x => { x.Seleccionado = seleccion; return x; }).ToList();

        if (seleccion)
        {
          // All selected shows the positive icon without tint; otherwise the default icon is
          // tinted grey.
          imagencheck.SetImageResource(Resource.Drawable.icon_check_positivo);
          imagencheck.SetColorFilter(null);
        }
        else
        {
          imagencheck.SetImageResource(Resource.Drawable.icon_check_default);
          imagencheck.SetColorFilter(Android.Graphics.Color.ParseColor("#999999"));
        }
        _adapter.NotifyDataSetChanged();
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentDetalleConsultaPedidos -> accionBtnSeleccionar: " + ex.Message);
      }
    }

    /// <summary>
    /// Handler for the adapters' SeleccionarTodos event. It updates only the icon, reading the
    /// general adapter's rows, and shows the positive icon once the selected count reaches the row
    /// count. Unlike the toggle, an empty list counts as all selected here, since 0 &gt;= 0.
    /// </summary>
    private void cambiarIconoSeleccionar()
    {
      try
      {
        if (_adapter.Productos.Where(x => x.Seleccionado).ToList().Count >= _adapter.Productos.Count)
        {
          imagencheck.SetImageResource(Resource.Drawable.icon_check_positivo);
          imagencheck.SetColorFilter(null);
        }
        else
        {
          imagencheck.SetImageResource(Resource.Drawable.icon_check_default);
          imagencheck.SetColorFilter(Android.Graphics.Color.ParseColor("#999999"));
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentListaProductosBolsa -> cambiarIconoSelccionar: " + ex.Message);
      }
    }

    /// <summary>
    /// Needs at least one selected detail row. An extension is offered only for porVencer and
    /// porPagar, where the confirmation dialog follows; every other status gets a notice instead.
    /// </summary>
    private void accionBtnProrroga(object sender, EventArgs e)
    {
      try
      {
        var seleccionados = LoadProducts();
        if (seleccionados.Count < 1)
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_alerta_error);
          var message = activity.Resources.GetString(Resource.String.msg_seleccione_valido);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
        else if (_clave == (int)EnumEstatusPedidos.porVencer || _clave == (int)EnumEstatusPedidos.porPagar)
          DialogoProrroga(seleccionados);
        else
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_aviso_importante);
          var message = activity.Resources.GetString(Resource.String.msg_producto_prorroga);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentDetalleConsultaPedidos -> accionBtnProrroga: " + ex.Message);
      }
    }

    /// <summary>
    /// Same pattern as the extension button, but cancellation is offered only for porPagar and
    /// sinPagar.
    /// </summary>
    private void accionBtnEliminar(object sender, EventArgs e)
    {
      try
      {
        var seleccionados = LoadProducts();
        if (seleccionados.Count < 1)
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_alerta_error);
          var message = activity.Resources.GetString(Resource.String.msg_seleccione_valido);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
        else if (_clave == (int)EnumEstatusPedidos.porPagar || _clave == (int)EnumEstatusPedidos.sinPagar)
          DialogoCancelar(seleccionados);
        else
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_aviso_importante);
          var message = activity.Resources.GetString(Resource.String.msg_producto_cancelar);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentDetalleConsultaPedidos -> accionBtnEliminar: " + ex.Message);
      }
    }

    /// <summary>
    /// Payment needs both the porPagar status and a call-center user; any other combination gets
    /// the notice.
    /// </summary>
    private void accionBtnPagar(object sender, EventArgs e)
    {
      try
      {
        var seleccionados = LoadProducts();
        if (seleccionados.Count < 1)
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_alerta_error);
          var message = activity.Resources.GetString(Resource.String.msg_seleccione_valido);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
        else if (_clave == (int)EnumEstatusPedidos.porPagar && AdministradorUsuarios.Instance.EsCallCenter)
          DialogoPagar(seleccionados);
        else
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_aviso_importante);
          var message = activity.Resources.GetString(Resource.String.msg_producto_pagar);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentDetalleConsultaPedidos -> accionBtnPagar: " + ex.Message);
      }
    }

    /// <summary>
    /// Removes the handlers added in OnCreateView. Only the general adapter's event is detached
    /// here, and it is checked for null because that adapter exists only for statuses other than
    /// Proceso and Embarcado.
    /// </summary>
    public override void OnDestroyView()
    {
      base.OnDestroyView();

      btnPagar.Touch -= ViewsUtils.TouchBotonesPedidos;
      btnProrroga.Touch -= ViewsUtils.TouchBotonesPedidos;
      btnCancelar.Touch -= ViewsUtils.TouchBotonesPedidos;
      btnSeleccionar.Touch -= ViewsUtils.TouchBotonesPedidos;

      btnPagar.Click -= accionBtnPagar;
      btnProrroga.Click -= accionBtnProrroga;
      btnCancelar.Click -= accionBtnEliminar;
      btnSeleccionar.Click -= accionBtnSeleccionar;

      if (_adapter != null)
      {
        _adapter.SeleccionarTodos -= cambiarIconoSeleccionar;
      }
    }

    /// <summary>
    /// Clears the pay-later flag that DialogoPagar sets before starting a payment, so it does not
    /// outlive this fragment.
    /// </summary>
    public override void OnDestroy()
    {
      base.OnDestroy();
      AdministradorPedidos.Instance.EsPagarDespues = false;
    }

    /// <summary>
    /// Button visibility depends on role and status. For users without EsEstrella the container is
    /// hidden. For EsEstrella users, sinPagar shows Cancel and Select, and porVencer shows
    /// Extension and Select. porPagar shows Select, Cancel and Extension, plus Pay for call-center
    /// users. Proceso hides the container. Other statuses keep the layout's initial visibility. It
    /// is called only after rows have loaded.
    /// </summary>
    private void mostrarBotones()
    {
      try
      {
        if (AdministradorUsuarios.Instance.EsEstrella)
        {
          switch ((EnumEstatusPedidos)_clave)
          {
            case EnumEstatusPedidos.sinPagar:
            contenedorBotones.Visibility = ViewStates.Visible;
            btnCancelar.Visibility = ViewStates.Visible;
            btnSeleccionar.Visibility = ViewStates.Visible;
            break;
            case EnumEstatusPedidos.porVencer:
            contenedorBotones.Visibility = ViewStates.Visible;
            btnProrroga.Visibility = ViewStates.Visible;
            btnSeleccionar.Visibility = ViewStates.Visible;
            break;
            case EnumEstatusPedidos.porPagar:
            var admUsr = AdministradorUsuarios.Instance;
            contenedorBotones.Visibility = ViewStates.Visible;
            // EsEstrella is already true inside this branch, so in effect EsCallCenter alone
            // decides whether Pay is shown.
            if (admUsr.EsCallCenter && admUsr.EsEstrella)
            {
              btnPagar.Visibility = ViewStates.Visible;
            }
            btnSeleccionar.Visibility = ViewStates.Visible;
            btnCancelar.Visibility = ViewStates.Visible;
            btnProrroga.Visibility = ViewStates.Visible;
            break;
            case EnumEstatusPedidos.Proceso:
            contenedorBotones.Visibility = ViewStates.Gone;
            break;
          }
        }
        else
        {
          contenedorBotones.Visibility = ViewStates.Gone;
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentConsultaDetallePedidos -> mostrarBotones: " + ex.Message);
      }
    }    

    /// <summary>
    /// Sets the toolbar subtitle to the UDN name from preferences and the title by status. Most
    /// cases set the title only when hosted in CatalogoActivity, while porVencer, GuiaGenerada and
    /// Embarcado cast the host directly. Statuses with no case keep the current title.
    /// </summary>
    public override void OnResume()
    {
      base.OnResume();

      var appP = new AppPreferences(Activity);
      var udn = appP.NombreUdnActualUsuario;
      (ZalvazoApp.ActividadActual as BaseDrawerActivity).toolbar.Subtitle = udn;

      switch ((EnumEstatusPedidos)_clave)
      {
        case EnumEstatusPedidos.sinPagar:
        if (Activity is CatalogoActivity)
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_no_pagado));
        break;
        case EnumEstatusPedidos.noAplicados:
        if (Activity is CatalogoActivity)
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_no_aplicado));
        break;
        case EnumEstatusPedidos.porVencer:
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_no_pagado_por_vencer));
        break;
        case EnumEstatusPedidos.porPagar:
        if (Activity is CatalogoActivity)
        {
          // For porPagar the title depends on the role: call-center users see the in-process
          // title, others the overdue one.
          if (AdministradorUsuarios.Instance.EsCallCenter)
          (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_pagado_en_proceso));
          else
          (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_no_pagado_vencida));
        }
        break;
        case EnumEstatusPedidos.Proceso:
        // Proceso gets a title only for call-center users; others keep the current one.
        if (Activity is CatalogoActivity && AdministradorUsuarios.Instance.EsCallCenter)
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_proceso));
        break;
        case EnumEstatusPedidos.GuiaGenerada:
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.title_pedidoEnviado));
        break;
        case EnumEstatusPedidos.Embarcado:
        (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.hpedidos_pagado_embarcado));
        break;
      }
    }

    /// <summary>
    /// The options menu is enabled in OnCreate, but this fragment adds no items to it.
    /// </summary>
    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
      base.OnCreateOptionsMenu(menu, inflater);
      return;
    }

    public override void OnPrepareOptionsMenu(IMenu menu)
    {
      base.OnPrepareOptionsMenu(menu);
    }

    /// <summary>
    /// Handles no item and returns false so the host can process the selection.
    /// </summary>
    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      int id = item.ItemId;
      return false;
    }

    /// <summary>
    /// Returns the selected rows of the general adapter, leaving out header rows, so the actions
    /// send only detail items.
    /// </summary>
    public List<ItemProductoConsultas> LoadProducts()
    {
      List<ItemProductoConsultas> seleccionados = new List<ItemProductoConsultas>();
      seleccionados = _adapter.Productos.Where(x => x.Seleccionado && !x.Encabezado).ToList();
      return seleccionados;
    }

    public override void OnStart()
    {
      base.OnStart();
    }



    /// <summary>
    /// Requests an extension for the given rows and reloads the list. Rows already marked Prorroga
    /// are skipped, so if every row was extended the msg_prorroga_1 dialog is shown and the server
    /// is not called. It is async void, so callers such as the dialog's accept handler continue
    /// before the request finishes, and all errors are handled here.
    /// </summary>
    public async void HacerProrroga(List<ItemProductoConsultas> productos)
    {
      try
      {
        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
        // NumeroPedido is parsed with Java's Integer.parseInt, so a non-numeric order number
        // throws and ends in the generic catch.
        var productosProrroga = productos.Where(x => !x.Encabezado && !x.Prorroga).Select(x => new ProductoOrdenBaseDto()
        {
          Cantidad = x.Cantidad,
          ClaveProducto = x.ClaveProducto,
          ClavePromocion = x.ClavePromocion,
          ClaveTalla = (int)x.ClaveTalla,
          Code = x.Code,
          NumeroPedido = Java.Lang.Integer.ParseInt(x.NumeroPedido)
        }).ToList();
        if (productosProrroga?.Count > 0)
        {
          // The status key is narrowed to a byte for the request. A null result with
          // UltimoMensajeError set shows that text, while a null result with no text ends without
          // a dialog.
          var resultado = await administradorConsultaPedidos.RegistrarProrroga((byte)_clave, productosProrroga);
          if (resultado != null)
          {
            // After a successful request the list is fetched again and replaces the general
            // adapter's rows on the UI thread. A failed reload leaves Productos null, which the
            // range notice treats as a count of 0.
            await obtenerPedidos().ContinueWith(x =>
            {
              (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() =>
              {
                _adapter.Productos = x.Result;
                _adapter.NotifyDataSetChanged();
                _adapter.NotifyItemRangeChanged(0, _adapter.Productos?.Count ?? 0);
              });
            });
          }
          else if (resultado == null && !string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
          {
            throw new ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
          }
        }
        else
        {
          var activity = Activity ?? ZalvazoApp.ActividadActual;
          var cActivity = activity as CatalogoActivity;
          var title = activity.Resources.GetString(Resource.String.title_alerta_error);
          var message = activity.Resources.GetString(Resource.String.msg_prorroga_1);
          cActivity.MostrarDialogoSoloAceptar(title, message);
        }
      }
      catch (ExcepcionLocal ex)
      {
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message);
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentConsultasPedidos -> ObtenerPedidos: " + ex.Message);
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        var message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_error_vuelva_a_intentar);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
      }
      finally
      {
        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
      }
    }


    /// <summary>
    /// Asks for confirmation before paying. On yes it marks the payment as pay-later on
    /// AdministradorPedidos and runs HacerPago with the same rows; no does nothing.
    /// </summary>
    public void DialogoPagar(List<ItemProductoConsultas> productos)
    {
      var activity = Activity ?? ZalvazoApp.ActividadActual;
      var cActivity = activity as CatalogoActivity;
      var title = activity.Resources.GetString(Resource.String.title_alerta_error);
      var message = activity.Resources.GetString(Resource.String.msg_pagar_seguimiento);
      var aceptarMsg = activity.GetString(Resource.String.title_hacer_pedido_si);
      var cancelarMsg = activity.GetString(Resource.String.title_hacer_pedido_no);

      EventHandler<DialogClickEventArgs> aceptar = (sender, e) =>
      {
        AdministradorPedidos.Instance.EsPagarDespues = true;
        HacerPago(productos);
      };
      EventHandler<DialogClickEventArgs> cancelar = (sender, e) =>
      {
      };
      cActivity.MostrarDialogoGenerico(title, message, aceptar, cancelar, null, aceptarMsg, cancelarMsg);
    }

    /// <summary>
    /// Confirms a cancellation. On yes HacerCancelacion starts, and because it is async void,
    /// AccionRealizadaEnSeguimiento is set right after the request begins, not after it succeeds.
    /// </summary>
    public void DialogoCancelar(List<ItemProductoConsultas> productos)
    {
      var activity = Activity ?? ZalvazoApp.ActividadActual;
      var cActivity = activity as CatalogoActivity;
      var title = activity.Resources.GetString(Resource.String.title_alerta_error);
      var message = activity.Resources.GetString(Resource.String.msg_producto_delete);
      var aceptarMsg = activity.GetString(Resource.String.title_hacer_pedido_si);
      var cancelarMsg = activity.GetString(Resource.String.title_hacer_pedido_no);

      EventHandler<DialogClickEventArgs> aceptar = (sender, e) =>
      {
        HacerCancelacion(productos);
        administradorConsultaPedidos.AccionRealizadaEnSeguimiento = true;
      };
      EventHandler<DialogClickEventArgs> cancelar = (sender, e) =>
      {
      };
      cActivity.MostrarDialogoGenerico(title, message, aceptar, cancelar, null, aceptarMsg, cancelarMsg);
    }

    /// <summary>
    /// Confirms an extension, with the same flag timing as DialogoCancelar.
    /// </summary>
    public void DialogoProrroga(List<ItemProductoConsultas> productos)
    {
      var activity = Activity ?? ZalvazoApp.ActividadActual;
      var cActivity = activity as CatalogoActivity;
      var title = activity.Resources.GetString(Resource.String.title_alerta_error);
      var message = activity.Resources.GetString(Resource.String.msg_producto_prorroga_dos);
      var aceptarMsg = activity.GetString(Resource.String.title_hacer_pedido_si);
      var cancelarMsg = activity.GetString(Resource.String.title_hacer_pedido_no);

      EventHandler<DialogClickEventArgs> aceptar = (sender, e) =>
      {
        HacerProrroga(productos);
        administradorConsultaPedidos.AccionRealizadaEnSeguimiento = true;
      };
      EventHandler<DialogClickEventArgs> cancelar = (sender, e) =>
      {
      };
      cActivity.MostrarDialogoGenerico(title, message, aceptar, cancelar, null, aceptarMsg, cancelarMsg);
    }

    /// <summary>
    /// Prepares the shared payment state from the selected rows and opens the card payment
    /// fragment. A fresh PagoGlobal replaces any earlier payment and PedidoActual is cleared. The
    /// pending items are then set before CrearPedidoActualDeSeguimiento runs, and folios, country
    /// and total are filled after it. The progress indicator is hidden in every outcome.
    /// </summary>
    public void HacerPago(List<ItemProductoConsultas> productos)
    {
      try
      {
        var apd = AdministradorPedidos.Instance;
        administradorConsultaPedidos.AccionRealizadaEnSeguimiento = true;
        AdministradorComun.Instance.PagoEnProceso = false;
        apd.PedidoActual = null;
        apd.PagoActual = null;
        apd.PagoActual = new PagoGlobal();
        apd.ejecutarFragmentBackStack = true;
        apd.PagoActual.AlternativasPorPagar = productos;
        apd.CrearPedidoActualDeSeguimiento();
        apd.PagoActual.Folios = apd.CrearFoliosSeguimiento();
        apd.PagoActual.Pais = AdministradorComun.Instance.PaisActualNumerico;
        apd.PagoActual.Total = apd.ObtenerPrecioTotalProductos(productos);
        AppPreferences appP = new AppPreferences(ZalvazoApp.ActividadActual);
        // The transaction replaces whatever is in contenedorFragment and is added to the back
        // stack, so Back returns to this list.
        var transactionBack = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
        transactionBack.SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_normal);
        transactionBack.AddToBackStack(null);
        ZalvazoApp.PagoPaypalCancelado = true;
        // regresarAInicio is true only for PickUp delivery in the saved preferences, while
        // regresarAInicioDesdePickUp is set true for every delivery type.
        if (appP.TipoMetodoEntrega == (int)TipoEntrega.PickUp)
        {
          AdministradorPedidos.Instance.regresarAInicio = true;
        }
        else
        {
          AdministradorPedidos.Instance.regresarAInicio = false;
        }
        AdministradorPedidos.Instance.regresarAInicioDesdePickUp = true;
        var fragmentPagoTarjeta = new PagoTarjetaFragment();
        transactionBack.Replace(Resource.Id.contenedorFragment, fragmentPagoTarjeta, PagoTarjetaFragment.TAG);
        transactionBack.Commit();
          }
          catch (ExcepcionLocal ex)
          {
            var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message);
          }
          catch (Exception ex)
          {
            System.Console.WriteLine("Error en FragmentConsultasDetallePedidos -> HacerPago: " + ex.Message);
            var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
            var message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_error_vuelva_a_intentar);
            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
          }
          finally
          {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
          }
        }

    /// <summary>
    /// Cancels every non-header row passed in, including its order session, and reloads the list.
    /// Unlike the extension, no row is skipped for its state, and the request is sent even if no
    /// rows remain after the filter. A fixed code string is sent along with the status byte.
    /// </summary>
    public async void HacerCancelacion(List<ItemProductoConsultas> productos)
    {
      try
      {
        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
        var productosCancelacion = productos.Where(x => !x.Encabezado)
                                            .Select(x => new CancelaProductoDto()
                                            {
                                              Cantidad = x.Cantidad,
                                              ClaveProducto = x.ClaveProducto,
                                              ClavePromocion = x.ClavePromocion,
                                              ClaveTalla = (int)x.ClaveTalla,
                                              Code = x.Code,
                                              NumeroPedido = Java.Lang.Integer.ParseInt(x.NumeroPedido),
                                              SesionPedido = x.SesionPedido
                                            }).ToList();
        var resultado = await administradorConsultaPedidos.CancelarProductoPedido((byte)_clave, "NB", productosCancelacion);
        if (resultado != null)
        {
          await obtenerPedidos().ContinueWith(x =>
          {
            (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() =>
            {
              _adapter.Productos = x.Result;
              // Covers both a failed reload (null) and the case where the last rows were cancelled
              // (empty); in both the empty view is shown.
              if (x.Result == null || x.Result.Count <= 0)
              {
                vistaVacia.Visibility = ViewStates.Visible;
              }
              _adapter.NotifyDataSetChanged();
              _adapter.NotifyItemRangeChanged(0, _adapter.Productos?.Count ?? 0);
            });
          });
        }
        else if (resultado == null && !string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
        {
          throw new ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
        }
      }
      catch (ExcepcionLocal ex)
      {
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, ex.Message);
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("Error en FragmentConsultasDetallePedidos -> HacerCancelacion: " + ex.Message);
        var title = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.title_alerta_error);
        var message = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_error_vuelva_a_intentar);
        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(title, message);
      }
      finally
      {
        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
      }
    }
  }
}
