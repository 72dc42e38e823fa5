/*
 * Lets the user pick a purchase period, lists the sales in that period, and turns the selected
 * items into a return request. A spinner selection loads the sales and the change motives into
 * VentasPorPeriodo and Motivos, which feed the recycler adapter. The save button validates the
 * selected items, builds a RegistrarDevolucionSolicitudDto and asks for confirmation. A confirmed
 * request either goes straight to RegistrarDevolucion, whose success dialog reloads the list, or
 * opens a card confirmation fragment first. IsBusy and IsReloading coordinate those reloads with
 * the spinner and with OnStart when the fragment comes back from that fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex.Carrito;
using CyvoMex.Seguimiento.Compras.Adaptadores;
using CyvoMex.Seguimiento.Compras.Dialogos;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Xamarin.Essentials;

namespace CyvoMex.Seguimiento.Compras.Contenedores
{
    /// <summary>
    /// Hosts the return screen and acts as its own menu item click listener, so the toolbar action
    /// and the options menu reach the same handler.
    /// </summary>
    public class FragmentDevoluciones : Fragment, IMenuItemOnMenuItemClickListener
    {
        private Spinner spnMeses;
        private RecyclerView recyclerDevoluciones;
        public Button btnCancelar;
        public Button btnGuardar;
        View vistaPrincipal;
        public const string TAG = "FragmentDevoluciones";
        private AdapterSpinnerMeses adapterSpinner;
        /// <summary>
        /// Replaced by a new adapter on each load and reload rather than updated in place.
        /// </summary>
        private AdapterRecyclerComprasMensualesDetalles _adapter;
        /// <summary>
        /// While true, spinner selections are ignored. OnStart sets it when it rebuilds a list for
        /// a reload, and OnCreateView and the success dialog clear it.
        /// </summary>
        public bool IsBusy { get; set; }
        /// <summary>
        /// Set before navigating to the card confirmation fragment, so the next OnStart rebuilds
        /// the list from the sales already held instead of returning early. OnStart clears it again
        /// once it rebuilds.
        /// </summary>
        public bool IsReloading { get; set; }

        /// <summary>
        /// Change motives loaded alongside each period's sales and handed to every new adapter.
        /// Each load replaces the list; it is never merged.
        /// </summary>
        List<ConsultarMotivosCambioDto> Motivos = new List<ConsultarMotivosCambioDto>();

        /// <summary>
        /// Sales of the chosen period, newest first, or null when the last load failed or never
        /// ran. The save handler reads IsSelected, Motivo and Defecto from these same items, the
        /// instance given to the adapter.
        /// </summary>
        public List<VentasPorPeriodoDto> VentasPorPeriodo;
        /// <summary>
        /// Period options in spinner order. OpenDialogResult indexes it with the spinner adapter's
        /// Index, so the two must stay in the same order.
        /// </summary>
        public List<HistoricoMes> listaHistorico = new List<HistoricoMes>();
        public override void OnResume()
        {
            base.OnResume();
            // Only a drawer-based host gets the title; with any other host the pattern is false
            // and nothing changes.
            if (Activity as BaseDrawerActivity is BaseDrawerActivity actividadDrawer)
            {
                actividadDrawer.SetActionBarTitle(Resource.String.Devoluciones_Titulo);
            }
        }
        /// <summary>
        /// Rebuilds the list when the fragment returns from the card confirmation flow, working
        /// from the sales and selections held before leaving.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            // With no sales held, both flags are cleared so the spinner can load normally.
            if (VentasPorPeriodo != null)
            {
                // A normal start with sales already shown keeps the current list untouched; only a
                // return flagged by IsReloading gets past here.
                if (!IsReloading)
                {
                    return;
                }
                // The body runs once per selected item, each time building a fresh adapter over
                // the full list and enabling save. With no selected items nothing is rebuilt and
                // IsReloading stays set. Turning IsBusy on makes the spinner handler ignore
                // selection events, which would otherwise reload the period and replace the list
                // holding the selections.
                foreach (var item in VentasPorPeriodo.Where(x => x.IsSelected))
                {
                    IsBusy = true;
                    btnGuardar.Enabled = true;
                    _adapter = new AdapterRecyclerComprasMensualesDetalles(VentasPorPeriodo, this, Motivos);
                    var layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                    recyclerDevoluciones.SetLayoutManager(layoutManager);
                    recyclerDevoluciones.SetAdapter(_adapter);
                    IsReloading = false;
                    btnGuardar.SetBackgroundResource(Resource.Drawable.background_item_selected_default);
                    btnGuardar.Enabled = true;
                }
            }
            else
            {
                IsBusy = false;
                IsReloading = false;
            }
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            // Must be set for OnCreateOptionsMenu to be called for this fragment.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Routes the menu item's own click listener into the same switch as the options-menu path.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return OnOptionsItemSelected(item);
        }
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_detalles_devoluciones, menu);
            // The listener is attached to the inflated action item, so its clicks reach
            // OnMenuItemClick on this fragment.
            IMenuItem check = menu.FindItem(Resource.Id.action_devoluciones_detalles);
            check.SetOnMenuItemClickListener(this);

        }
        /// <summary>
        /// Only the details action is handled, and it opens the return terms.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Resource.Id.action_devoluciones_detalles:
                    MostrarTerminos();
                    break;
            }
            // Returns false in every case, including the handled action, so the click is not
            // reported as consumed.
            return false;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            vistaPrincipal = inflater.Inflate(Resource.Layout.FragmentDevoluciones, container, false);
            spnMeses = vistaPrincipal.FindViewById<Spinner>(Resource.Id.spnMeses);
            recyclerDevoluciones = vistaPrincipal.FindViewById<RecyclerView>(Resource.Id.recyclerDevoluciones);
            btnGuardar = vistaPrincipal.FindViewById<Button>(Resource.Id.btnGuardar);
            btnCancelar = vistaPrincipal.FindViewById<Button>(Resource.Id.btnCancelar);
            // The host is cast to CatalogoActivity here and throughout the fragment. The cancel
            // label is an upper-cased resource string.
            btnCancelar.Text = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).GetString(Resource.String.CambioLogin_Cancelar).ToUpper();
            // Save starts disabled with the unselected background until something enables it, as
            // OnStart does after a reload.
            btnGuardar.Enabled = false;
            btnGuardar.SetBackgroundResource(Resource.Drawable.background_item_unselect);
            // Rebuilt on every view creation in the fixed order: current month, last three, last
            // six, last one. Spinner positions 0 to 3 map to these entries.
            listaHistorico = new List<HistoricoMes>();
            listaHistorico.Add(new HistoricoMes { Mes = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ComprasResumen_MesActual), EnumHistorico = EnumHistoricoMes.MesActual });
            listaHistorico.Add(new HistoricoMes { Mes = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ComprasResumen_UltimosTresMeses), EnumHistorico = EnumHistoricoMes.UltimosTresMeses });
            listaHistorico.Add(new HistoricoMes { Mes = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ComprasResumen_UltimosSeisMeses), EnumHistorico = EnumHistoricoMes.UltimosSeisMeses });
            listaHistorico.Add(new HistoricoMes { Mes = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ComprasResumen_UltimosUnMes), EnumHistorico = EnumHistoricoMes.UltimoMes });
            adapterSpinner = new AdapterSpinnerMeses(listaHistorico, Activity);
            spnMeses.Adapter = adapterSpinner;
            // Each selection reloads the chosen period's sales and the change motives, then swaps
            // in a new adapter and layout manager. Android spinners usually report the initial
            // position once laid out, which is how the first period gets loaded.
            spnMeses.ItemSelected += async (sender, e) =>
            {
                try
                {
                    // A reload done by OnStart takes precedence over the selection. The finally
                    // block still hides the progress.
                    if (IsBusy)
                    {
                        return;
                    }
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    var spinner = (Spinner)sender;
                    // A null cast result skips the load but still hides the progress in finally.
                    var seleccion = ObjectTypeHelper.Cast<HistoricoMes>(spinner.GetItemAtPosition(e.Position));
                    if (seleccion != null)
                    {
                        // Sales are loaded before motives. If the sales call returns null, the
                        // motives are still fetched, but the previous adapter stays in place.
                        VentasPorPeriodo = await ConsultarDetallesCompras(seleccion.EnumHistorico);
                        var respuesta = await AdministradorCambios.Instance.ConsultarMotivosCambio();
                        Motivos = respuesta.Motivos;

                        if (VentasPorPeriodo != null)
                        {
                            _adapter = new AdapterRecyclerComprasMensualesDetalles(VentasPorPeriodo, this, Motivos);
                            var layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                            recyclerDevoluciones.SetLayoutManager(layoutManager);
                            recyclerDevoluciones.SetAdapter(_adapter);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    Console.WriteLine("Error en FragmentDevolucines -> spnMeses.ItemSelected: " + ex.Message);
                }
                finally
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            };
            // Validates the selected sales, builds the request and shows a confirmation dialog.
            // Each failed rule shows one non-cancelable dialog and ends the click.
            btnGuardar.Click += async (s, e) =>
            {
                try
                {
                    // With nothing selected the click does nothing, and returns before any
                    // progress is shown.
                    var productosResultado = VentasPorPeriodo.Where(x => x.IsSelected).ToList();
                    if (productosResultado.Count == 0)
                    {
                        return;
                    }
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    // One transaction is begun per click and used by whichever single dialog ends
                    // up shown, since every path shows at most one.
                    var transaction = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SupportFragmentManager.BeginTransaction();
                    // Checks items in list order and reports only the first problem found: first a
                    // missing motive, then, for motive id 3, a missing Defecto.
                    foreach (var item in productosResultado)
                    {
                        if (item.Motivo is null)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            DialogoConfirmarDevolucion dialogo = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ProductosDetalle_SeleccionarMotivoCambio), () =>
                            {
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            });
                            dialogo.Cancelable = false;
                            dialogo.Show(transaction, "DialogoConfirmar");
                            return;
                        }
                        if (item.Motivo.Id == 3 && item.Defecto is null)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            DialogoConfirmarDevolucion dialogo = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ProductosDetalle_SeleccionarTipoDefecto), () =>
                            {
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            });
                            dialogo.Cancelable = false;
                            dialogo.Show(transaction, "DialogoConfirmar");
                            return;
                        }
                    }
                    // Motive id 3 cannot be combined with ids 1 or 2 in one request. For example,
                    // motives {1, 3} stop here, while {1, 2} or {3, 3} continue.
                    if (productosResultado.Any(x => x.Motivo.Id == 3))
                    {
                        if (productosResultado.Any(x => x.Motivo.Id == 1 || x.Motivo.Id == 2))
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            DialogoConfirmarDevolucion dialogo = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ProductosDetalle_CambioMixto), () =>
                            {
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            });
                            dialogo.Cancelable = false;
                            dialogo.Show(transaction, "DialogoConfirmar");
                            return;
                        }
                    }
                    // Customer data comes from the current user, and Defecto is sent only for
                    // motive id 3. ProcesarConGuia is true only when some item has motive 1 or 2
                    // and PaisCliente is 2. For example, motives {2} with PaisCliente 2 give true,
                    // while {3} gives false.
                    var solicitudDto = new RegistrarDevolucionSolicitudDto()
                    {
                        UDN = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente,
                        ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                        Productos = productosResultado.Select(x => new ProductosDevolucionDto
                        {
                            Cantidad = x.Cantidad,
                            CodeId = x.CodeId,
                            Defecto = x.Motivo.Id == 3 ? x.Defecto : null,
                            FolioVenta = x.FolioVenta,
                            MotivoCambioId = x.Motivo.Id,
                            ProductoId = x.ProductoId,
                            PromocionId = x.PromocionId,
                            TallaId = x.TallaId
                        }).ToList(),
                        ProcesarConGuia = productosResultado.Any(x => x.Motivo.Id == 1 || x.Motivo.Id == 2) && AdministradorUsuarios.Instance.UsuarioActual.PaisCliente == 2
                    };
                    // Stored on the shared orders manager before confirmation. The success dialog
                    // in OpenDialogResult sets it back to null.
                    AdministradorPedidos.Instance.RegistrarDevolucionDto = solicitudDto;

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    // The confirm action runs only when the user accepts. The finally below runs
                    // as soon as Show returns, so the action manages its own progress indicator.
                    DialogoConfirmarDevolucion c = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.ProductosDetalle_MensajeConfirmarDevolucion),
                        async () =>
                        {
                            // Requests flagged ProcesarConGuia go to the card confirmation screen
                            // instead of being registered here.
                            if (solicitudDto.ProcesarConGuia)
                            {
                                // Tells OnStart to rebuild the list when this fragment comes back
                                // from the back stack.
                                IsReloading = true;
                                // An existing PagoActual is kept. Only when it is absent is a new
                                // one seeded with the user's delivery address and a fixed
                                // TotalPorPagar.
                                if (AdministradorPedidos.Instance.PagoActual is null)
                                {
                                    AdministradorPedidos.Instance.PagoActual = new PagoGlobal()
                                    {
                                        DireccionEnvio = new ConsultarDireccionEnvioClienteRespuestaDto()
                                        {
                                            DomicilioEntrega = AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente
                                        },
                                        OrdenCompra = new GenerarOrdenCompraRespuestaDto()
                                        {
                                            OrdenCompra = new OrdenCompraDto()
                                            {
                                                TotalPorPagar = Convert.ToDecimal(17.99)
                                            }
                                        }
                                    };
                                }
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                var fm = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                fm.SetCustomAnimations
                                    (
                                        Resource.Animation.slide_in_up,
                                        Resource.Animation.slide_in_down,
                                        Resource.Animation.slide_in_up_fast,
                                        Resource.Animation.slide_in_down_fast
                                    );
                                // Added to the back stack, so going back returns to this fragment,
                                // which then passes through OnStart.
                                fm.AddToBackStack(null);
                                // This fragment is handed to the confirmation fragment together
                                // with a true flag.
                                var fragment = new ConfirmacionTarjetaFragment(true, this);
                                fm.Replace(Resource.Id.carrito_frame_container, fragment, ConfirmacionTarjetaFragment.TAG);
                                fm.Commit();
                            }
                            else
                            {
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).RunOnUiThread(() =>
                                {
                                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                                });
                                // Progress is posted to the UI thread before awaiting
                                // RegistrarDevolucion, which shows the outcome dialog itself.
                                await RegistrarDevolucion(solicitudDto);
                            }


                        }, true, ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.ic_paquete));
                    // Non-cancelable, so the dialog can only be closed through its own buttons.
                    c.Cancelable = false;
                    c.Show(transaction, "DialogoConfirmar");
                }
                catch (Exception ex)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    Console.WriteLine("Error en FragmentDevoluciones -> btnGuardar.Click: " + ex.Message);
                }
                finally
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            };
            // Pops the back stack of the app's current activity, leaving this screen without
            // sending anything.
            btnCancelar.Click += (s, e) =>
            {
                try
                {
                    AndroidX.Fragment.App.FragmentManager manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    manager.PopBackStack();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en FragmentDevoluciones -> btnCancelarClick" + ex.Message);
                }
            };
            // Cleared last, so the spinner's first selection after view creation loads data unless
            // OnStart sets the flag again.
            IsBusy = false;
            return vistaPrincipal;
        }
        /// <summary>
        /// Shows the non-cancelable success dialog after a registration. Its action reloads the
        /// period still selected in the spinner and resets the save button. The message is the
        /// first resource when PaisActualNumerico is 1 or isDefecto is true, and the second
        /// otherwise. For example, PaisActualNumerico 2 with a motive-3 item still gets the first.
        /// </summary>
        private void OpenDialogResult(bool isDefecto = false)
        {
            try
            {
                FragmentTransaction transaction = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SupportFragmentManager.BeginTransaction();
                String mensaje = AdministradorComun.Instance.PaisActualNumerico == 1 || isDefecto ? ZalvazoApp.ActividadActual.GetString(Resource.String.ProductosDetalle_ConfirmarDevolucionPeru) : ZalvazoApp.ActividadActual.GetString(Resource.String.ProductosDetalle_ConfirmarDevolucionMexico);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                DialogoConfirmarDevolucion c;
                c = new DialogoConfirmarDevolucion(mensaje,
                    async () =>
                    {
                        // The stored request is cleared once registration has succeeded.
                        AdministradorPedidos.Instance.RegistrarDevolucionDto = null;
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                        // Lets later spinner selections load again.
                        IsBusy = false;
                        VentasPorPeriodo?.Clear();
                        // Reloads the same period shown before, reading the spinner adapter's
                        // Index into listaHistorico.
                        var mes = listaHistorico[adapterSpinner.Index];
                        VentasPorPeriodo = await ConsultarDetallesCompras(mes.EnumHistorico);
                        var respuesta = await AdministradorCambios.Instance.ConsultarMotivosCambio();
                        Motivos = respuesta.Motivos;

                        if (VentasPorPeriodo != null)
                        {
                            _adapter = new AdapterRecyclerComprasMensualesDetalles(VentasPorPeriodo, this, Motivos);
                            var layoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
                            recyclerDevoluciones.SetLayoutManager(layoutManager);
                            recyclerDevoluciones.SetAdapter(_adapter);
                        }
                        // After the reload nothing is selected, so save goes back to disabled.
                        btnGuardar.Enabled = false;
                        btnGuardar.SetBackgroundResource(Resource.Drawable.background_item_unselect);
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }, false, ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.ic_congelado));
                c.Cancelable = false;
                c.Show(transaction, "DialogoConfirmacion");
            }
            catch (Exception ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // Any failure while building or showing the dialog falls back to a generic alert.
                Console.WriteLine("Error en FragmentDevoluciones -> OpenDialogResult" + ex.Message);
                String titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_alerta_titulo);
                String mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_mensajeDefault);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
        /// <summary>
        /// Loads the sales from the first day of some month up to today and returns them newest
        /// first. It returns null when offline, when the response or its Ventas is missing, or when
        /// an exception occurs. The offline case shows a toast; the others show an alert.
        /// </summary>
        private async Task<List<VentasPorPeriodoDto>> ConsultarDetallesCompras(EnumHistoricoMes enumHistorico)
        {
            if (!ValidateConexionInternet.internet)
            {
                Toast.MakeText(ZalvazoApp.ActividadActual, Resources.GetString(Resource.String.generico_verifica_conexion), ToastLength.Short).Show();
                return null;
            }
            try
            {
                var instanciaAdministradora = AdministradorConsultaPedidos.Instance;
                // Days since the first of the current month: on the 10th this is 9, so MesActual
                // starts on the 1st of this month.
                var diaActual = DateTime.Now.Day - 1;
                if (enumHistorico == EnumHistoricoMes.UltimoMes)
                {
                    // The range count equals the days in that month, so this adds the previous
                    // month's length. For example, on the 10th after a 28-day month, 9 + 28 = 37
                    // days back lands on the 1st of the previous month.
                    diaActual += Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month))).Count();
                }
                else if (enumHistorico == EnumHistoricoMes.UltimosTresMeses)
                {
                    // Adds the lengths of the two previous months, reaching the 1st of the month
                    // two back. For example, on the 10th with previous months of 31 and 30 days, 9
                    // + 31 + 30 = 70 days.
                    diaActual += Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-2).Year, DateTime.Now.AddMonths(-2).Month))).Count() + Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month))).Count();
                }
                else if (enumHistorico == EnumHistoricoMes.UltimosSeisMeses)
                {
                    // Adds the lengths of the five previous months, reaching the 1st of the month
                    // five back.
                    diaActual += Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-2).Year, DateTime.Now.AddMonths(-2).Month))).Count() + Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month))).Count() + Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month))).Count() + Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-4).Year, DateTime.Now.AddMonths(-4).Month))).Count() + Enumerable.ToList(Enumerable.Range(1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-5).Year, DateTime.Now.AddMonths(-5).Month))).Count();
                }
                // Both bounds use local time with the time of day dropped, and they go to the
                // service as yyyy-MM-dd strings.
                var hoy = DateTime.Now.Date;
                var fechaInicio = hoy.AddDays(-diaActual);
                VentasPorPeriodoRespuestaDto respuesta = await instanciaAdministradora.ConsultarVentasPorPeriodo(fechaInicio.ToString("yyyy-MM-dd"), hoy.ToString("yyyy-MM-dd"));
                if (respuesta != null && respuesta.Ventas != null)
                {
                    return respuesta.Ventas.OrderByDescending(x => x.FechaVenta).ToList();
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    String titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_alerta_titulo);
                    // Prefers the last error message recorded by the orders manager, falling back
                    // to the generic text when it is null or empty.
                    String mensaje = !String.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError) ? AdministradorConsultaPedidos.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_mensajeDefault);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                }

            }
            catch (ExcepcionLocal ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // An ExcepcionLocal message is shown to the user as is; other exceptions are
                // logged and get the generic text.
                String titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_alerta_titulo);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, ex.Message);
            }
            catch (Exception exg)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en FragmentComprasGráfico -> ConsultarCompras: " + exg.Message);
                String titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_alerta_titulo);
                String mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_mensajeDefault);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            // Reached after every failure path, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Opens the return terms page in the system-preferred browser, choosing one of two
        /// addresses by whether PaisActualNumerico is 1. It is async void and nothing awaits it, so
        /// it catches and logs its own errors.
        /// </summary>
        private async void MostrarTerminos()
        {
            var url = AdministradorComun.Instance.PaisActualNumerico == 1 ? "https://mx.tienda.example/devolucion" : "https://en.tienda.example/returns";
            try
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en GuiaPedidoAdapterViewHolder -> OnClick:" + ex.Message);
            }
        }
        /// <summary>
        /// Sends the request and reports the result. A null response shows an error alert, a null
        /// MensajeProceso counts as success and opens OpenDialogResult, and any other
        /// MensajeProceso is shown to the user as is. Exceptions are only logged, and the progress
        /// indicator is hidden on every path.
        /// </summary>
        private async Task RegistrarDevolucion(RegistrarDevolucionSolicitudDto solicitudDto)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                RegistrarDevolucionRespuestaDto respuesta = await AdministradorPedidos.Instance.RegistrarDevolucion(solicitudDto);
                if (respuesta != null)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    if (respuesta.MensajeProceso is null)
                    {
                        // True when any product carries motive id 3, which selects the success
                        // message in OpenDialogResult.
                        bool isDefecto = solicitudDto.Productos.Any(x => x.MotivoCambioId == 3);
                        OpenDialogResult(isDefecto);
                    }
                    else
                    {
                        String titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_alerta_titulo);
                        String mensaje2 = respuesta.MensajeProceso;
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo2, mensaje2);
                    }
                }
                else
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    String titulo2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.DevolucionesPendientes_Error);
                    String mensaje2 = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_mensajeDefault);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo2, mensaje2);
                }
            }
            catch (Exception ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en  FragmentDevoluciones -> RegistrarDevolucion" + ex.Message);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
