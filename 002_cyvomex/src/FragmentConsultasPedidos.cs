/*
 * Shows the signed-in user's order status list, first running a birth-date check when the stored
 * preferences ask for one. OnCreateView shows the progress indicator and calls IniciarVista.
 * IniciarVista either opens the date dialog or goes straight to consultarPedidos, and a
 * continuation hides the indicator once loading finishes. consultarPedidos fills the RecyclerView
 * from the list held by the AdministradorConsultaPedidos singleton, querying it only while that
 * list is null. verDetallePedidos and MostrarGuias swap the content area for detail or guide
 * screens, and each first offers a retry dialog when there is no connection.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using NorvaTor.Core.Negocio;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core.Datos;
using Android.Graphics.Drawables;
using Android.Runtime;
using CyvoMex.Seguimiento.Pedidos.Adaptadores;
using NorvaTor.Core;
using NorvaTor.Core.Utilerias;
using CyvoMex.BolsaCompra.Pedido.Contenedores;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;


namespace CyvoMex
{
	public class FragmentConsultasPedidos : AndroidX.Fragment.App.Fragment 
	{
		public const string TAG = "FragmentConsultasPedidos";
		View rootView;
		AdministradorConsultaPedidos administradorConsultaPedidos;
		AdministradorUsuarios adminstradorUsuarios;
		TextView cantidadRecibidos;
		TextView precioRecibidos;
		TextView cantidadCamino;
		TextView precioCamino;
		TextView cantidadReservados;
		TextView precioReservados;
		TextView cantidadBuesqueda;
		TextView precioBuesqueda;
		TextView cantidadPendiente;
		TextView precioPendiente;
		RecyclerView listaEstatus;
		TextView textRecibidos, textPendientes, textCamino, textReservados, textBusqueda;


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		}

		Android.OS.Handler messageHandler = new Android.OS.Handler();

  

		/// <summary>
		/// Both managers are singletons, so the cached order list and the current user outlive any
		/// single instance of this fragment.
		/// </summary>
		public FragmentConsultasPedidos()
		{
			administradorConsultaPedidos = AdministradorConsultaPedidos.Instance;
            adminstradorUsuarios = AdministradorUsuarios.Instance;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			//quitar visulizacion de la lupa de mapa de seguimiento
			ZalvazoApp.mostrarSeguimiento = false;

			// The progress indicator turned on below stays visible until the continuation
			// scheduled in IniciarVista turns it off.
			rootView = inflater.Inflate(Resource.Layout.FragmentConsultasPedidos, null);
			((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
			listaEstatus = rootView.FindViewById<RecyclerView>(Resource.Id.listaConsulta);

			AdministradorPedidos.Instance.mostrarDialogoConfirmarPedido = false;

			IniciarVista();



			return rootView;
		}

		public void IniciarVista()
		{
			AppPreferences preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
			// While the flag is set, orders load only after a correct date is entered, and too
			// many wrong tries end the session instead.
			if (preferencias.MostrarLoginFecha)
			{
				TextView intentos = null;
				EventHandler sen = async delegate {
					// The date parts are read from the dialog's fields held on ZalvazoApp, and the
					// dialog is dismissed whatever the result.
					bool resultado = AdministradorComun.Instance.ChecarFecha(ZalvazoApp.dia.Text, ZalvazoApp.mes.Text, ZalvazoApp.anio.Text);
					ZalvazoApp.dialogoFecha.Dismiss();
					if (resultado)
					{
						// Clearing the flag means later visits to this screen skip the date dialog
						// and go straight to the else branch.
						preferencias.MostrarLoginFecha = false;

						// The continuation is scheduled on the UI thread's context so it can
						// change views; its 300 ms wait comes before the indicator is hidden.
						await consultarPedidos().ContinueWith(async (x) =>
							{
								await Task.Delay(300);
								((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).SetProgressVisibility(ViewStates.Gone);
							},
							TaskScheduler.FromCurrentSynchronizationContext()
							);
					}
					else
					{
						// With one attempt or fewer left, another wrong date forces a full logout.
						// For example, with 3 left, a wrong entry drops the count to 2 and reopens
						// the dialog, while a wrong entry with 1 left logs the user out.
						if(preferencias.NumeroIntentos <= 1)
						{
							EventHandler<DialogClickEventArgs> aceptar = async delegate (object sender, DialogClickEventArgs e)
							{
								// Session close and logout are awaited before the back stack is
								// cleared and banners are shown, so navigation happens only after
								// both finish.
								await ((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).CerrarSesion(false);
								await ((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).LogOut();
								((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).ClearBackStack();
								((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarBanners();

							};
							((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.no_login_titulo),
												((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.no_login_mensaje_acceso),
												aceptar);
						}
						else
						{
							ZalvazoApp.dialogoFecha.Dismiss();
							// Accepting the error message calls IniciarVista again, which builds a
							// fresh date dialog and reads the decremented count from preferences.
							EventHandler<DialogClickEventArgs> aceptar = delegate (object sender, DialogClickEventArgs e)
							{
								IniciarVista();
							};
							((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.fecha_incorrecta),
												((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.fecha_incorrecta_mensaje),
												aceptar);

							// The stored count and the on-screen counter are both lowered by one
							// so they stay equal. The stored one is what a rebuilt dialog shows.
							preferencias.NumeroIntentos = preferencias.NumeroIntentos - 1;
							intentos.Text = "" + (Int32.Parse(intentos.Text) - 1);
						}
					}
				};

				// This handler cancels the date check. It ends the session just like running out
				// of attempts, and then closes the dialog.
				EventHandler even = async delegate {
					await ((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).CerrarSesion(false);
					await ((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).LogOut();
					((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).ClearBackStack();
					((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarBanners();
					ZalvazoApp.dialogoFecha.Dismiss();
				};
				
				((CatalogoActivity)ZalvazoApp.ActividadActual).CrearDialogoFechaNacimiento(sen, even);

				LinearLayout fechaNacimiento = ZalvazoApp.dialogoFecha.FindViewById<LinearLayout>(Resource.Id.datosFecha);
				intentos = ZalvazoApp.dialogoFecha.FindViewById<TextView>(Resource.Id.numeroIntentos);
				// The dialog is created by CrearDialogoFechaNacimiento before its views can be
				// looked up here, so this lookup has to come after that call.
				intentos.Text = "" + preferencias.NumeroIntentos;

				fechaNacimiento.Visibility = ViewStates.Visible;
			}
			else
			{
				// Not awaited, so IniciarVista returns at once. The continuation runs even when
				// consultarPedidos returns early or shows an error, so the indicator is always
				// hidden.
				consultarPedidos().ContinueWith(async (x) =>
							{
								await Task.Delay(300);
								((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).SetProgressVisibility(ViewStates.Gone);
							},
							TaskScheduler.FromCurrentSynchronizationContext()
							);
			}

		}

		private async Task consultarPedidos()
		{
			try
			{
				FragmentActivity actividad = Activity ?? ZalvazoApp.ActividadActual;

				CatalogoActivity catalogo = actividad as CatalogoActivity;

				// When offline, the dialog either retries the whole query or replaces the content
				// with the banners screen. That replacement is not added to the back stack.
				if (!ValidateConexionInternet.internet)
				{
					EventHandler<DialogClickEventArgs> onClickAceptar = async delegate (object sender, DialogClickEventArgs e)
					{
						await consultarPedidos();
					};
					EventHandler<DialogClickEventArgs> onClickCancelar = delegate (object sender, DialogClickEventArgs e)
					{
						FragmentTransaction transaction = actividad.SupportFragmentManager.BeginTransaction();
						MainBannersFragment fragment = new MainBannersFragment();
						transaction.Replace(Resource.Id.contenido, fragment, "MainBannersFragment");
						transaction.Commit();
					};
					catalogo.MostrarDialogoSinInternetConfirmar(onClickAceptar, onClickCancelar, "");
					// An early return still completes the task, so the continuation in
					// IniciarVista hides the progress indicator.
					return;

				}
				Usuario user = adminstradorUsuarios.UsuarioActual;

				// A null list means nothing has been loaded yet. A list that is already set, from
				// an earlier visit or a return from the back stack, is reused without a new
				// request.
				if (administradorConsultaPedidos.ListaEstatusPedidos == null)
				{

					// A false result, or a true result that still leaves the list null, is turned
					// into an exception so the catch blocks below choose the message.
					var confirmoPedido = await administradorConsultaPedidos.ConsultarPedidos();
					if (confirmoPedido)
					{
						var mList = administradorConsultaPedidos.ListaEstatusPedidos;
						if (mList != null)
						{
							LinearLayoutManager mLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
							// A new vertical layout manager and adapter are set each time, since
							// the RecyclerView comes from a freshly inflated layout.
							AdaptadorEstatusPedido mAdapter = new AdaptadorEstatusPedido(mList, Activity, this);
							listaEstatus.SetLayoutManager(mLayoutManager);
							listaEstatus.SetAdapter(mAdapter);
						}
						else if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
						{

							// ExcepcionLocal signals that the manager left a server message in
							// UltimoMensajeError, and its catch block shows that text.
							throw new ExcepcionLocal();

						}
						else
						{
							// With no stored message, the generic catch block shows a fixed
							// resource text instead.
							throw new Exception();
						}


					}
					else if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
					{

						throw new ExcepcionLocal();


					}
					else
					{
						throw new Exception();
					}
				}
				else
				{

					// Same view binding and error rules as the branch above, applied to the cached
					// list.
					var mList = administradorConsultaPedidos.ListaEstatusPedidos;
					if (mList != null)
					{
						LinearLayoutManager mLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, LinearLayoutManager.Vertical, false);
						AdaptadorEstatusPedido mAdapter = new AdaptadorEstatusPedido(mList, Activity, this);
						listaEstatus.SetLayoutManager(mLayoutManager);
						listaEstatus.SetAdapter(mAdapter);
					}
					else if (!string.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
					{

						throw new ExcepcionLocal();

					}
					else
					{
						throw new Exception();
					}
				}
			}
			catch (ExcepcionLocal ex)
			{
				// Exception types are caught most specific first, so ExcepcionLocal never reaches
				// the generic handler. Both handlers show a dialog and then go back to the
				// banners.
				System.Console.WriteLine("Error en FragmentConsultasPedidos -> consultarPedidos: " + ex.Message);
				((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarDialogoSoloAceptar(((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.titulo_mensaje_no_pedidos)
				   , AdministradorConsultaPedidos.UltimoMensajeError, null);
				((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarBanners();
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Error en FragmentConsultasPedidos -> consultarPedidos: " + ex.Message);
				((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarDialogoSoloAceptar(((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.titulo_mensaje_no_pedidos)
				   , ((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.mensaje_no_pedidos), null);
				((CatalogoActivity)(Activity ?? ZalvazoApp.ActividadActual)).MostrarBanners();
			}
		}

		/// <summary>
		/// The clave value is passed unchanged to the detail fragment's constructor.
		/// </summary>
		public void verDetallePedidos(int clave)
		{
			try
			{
				if (!ValidateConexionInternet.internet)
				{
					FragmentActivity actividad = Activity ?? ZalvazoApp.ActividadActual;

					CatalogoActivity catalogo = actividad as CatalogoActivity;
					// Retry shows the indicator for 1.5 seconds and then calls this method again,
					// which checks connectivity once more. Cancel only closes the dialog.
					EventHandler<DialogClickEventArgs> onClickAceptar = async delegate (object sender, DialogClickEventArgs e)
					{
						catalogo.SetProgressVisibility(ViewStates.Visible);
						await Task.Delay(1500);
						catalogo.SetProgressVisibility(ViewStates.Gone); 
						verDetallePedidos(clave);
					};
					EventHandler<DialogClickEventArgs> onClickCancelar = delegate (object sender, DialogClickEventArgs e)
					{
					};
					catalogo.MostrarDialogoSinInternetConfirmar(onClickAceptar, onClickCancelar,"Internet");
					return;

				}

				FragmentTransaction transactionFragments = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
				FragmentConsultasDetallePedidos fragment = new FragmentConsultasDetallePedidos(clave);
				// Adding to the back stack lets Back return to this list, which is then rebuilt
				// from the cached ListaEstatusPedidos without a new query.
				transactionFragments.AddToBackStack(null);
				transactionFragments.Replace(Resource.Id.contenido, fragment, FragmentConsultasDetallePedidos.TAG);
				transactionFragments.Commit();
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Error en FragmentConsultaPedidos -> verDetallePedidos: " + ex.Message);
				
			}
		}

        /// <summary>
        /// Follows the same offline retry and back-stack navigation as verDetallePedidos, but opens
        /// the guide screen.
        /// </summary>
        public void MostrarGuias()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    FragmentActivity actividad = Activity ?? ZalvazoApp.ActividadActual;

                    CatalogoActivity catalogo = actividad as CatalogoActivity;
                    EventHandler<DialogClickEventArgs> onClickAceptar = async delegate (object sender, DialogClickEventArgs e)
                    {
                        catalogo.SetProgressVisibility(ViewStates.Visible);
                        await Task.Delay(1500);
                        catalogo.SetProgressVisibility(ViewStates.Gone);
                        MostrarGuias();
                    };
                    EventHandler<DialogClickEventArgs> onClickCancelar = delegate (object sender, DialogClickEventArgs e)
                    {
                    };
                    catalogo.MostrarDialogoSinInternetConfirmar(onClickAceptar, onClickCancelar, "Internet");
                    return;

                }

                FragmentTransaction transactionFragments = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                FragmentGuiasPedido fragment = new FragmentGuiasPedido();
                transactionFragments.AddToBackStack(null);
                // The guide fragment is registered under the detail fragment's TAG, not a tag of
                // its own.
                transactionFragments.Replace(Resource.Id.contenido, fragment, FragmentConsultasDetallePedidos.TAG);
                transactionFragments.Commit();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en FragmentConsultaPedidos -> MostrarGuias: " + ex.Message);

            }
        }

		/// <summary>
		/// The title and the subtitle with the stored unit name are set on every resume, so they
		/// come back after returning from detail or guide screens, which can change the toolbar.
		/// </summary>
		public override void OnResume()
        {
            base.OnResume();

			AppPreferences preferencias = new AppPreferences(Activity);
			String nombre = preferencias.NombreUdnActualUsuario;

			((BaseDrawerActivity)ZalvazoApp.ActividadActual).SetActionBarTitle(Resource.String.titulo_mis_pedidos);
			((BaseDrawerActivity)ZalvazoApp.ActividadActual).toolbar.Subtitle = nombre;
        }

		public override void OnStart()
        {
            base.OnStart();
        }

		public override void OnPause()
        {
            base.OnPause();
        }
        
	}
}
