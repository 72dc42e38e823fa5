/*
 * Shows the user's contacts in a RecyclerView, lets the user search them by name and select some
 * or all of them, deletes the selected ones through AdministradorContactos, and opens the add and
 * edit screens through the hosting CatalogoActivity. When built for address selection, it lists
 * only contacts with EnvioaDomicilio and shows two buttons that both move on to
 * PagoTarjetaFragment. The cancel button first resets the current payment's delivery address to
 * the user's own home address. The list in `contactos` is what the adapter built in InitListView
 * gets. FlitroClientes searches `contactosOriginales` and writes its matches back into
 * `contactos`, then rebuilds the adapter. InitListView needs `rootView`, so it only works after
 * OnCreateView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Material.FloatingActionButton;
using NorvaTor.Core.Negocio;
using Plugin.Permissions.Abstractions;
using Android.Net;
using Android.Provider;
using CyvoMex.Utilerias.Adaptadores;
using System.Threading.Tasks;
using CyvoMex.Utilerias.Clases;
using Java.IO;
using Permission = Plugin.Permissions.Abstractions.Permission;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Utilerias;
using AndroidX.Core.Content;
using NorvaTor.Core.BL.Usuarios.Dto;
using AndroidX.AppCompat.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Pedidos.Dto;
using Android.Util;

namespace CyvoMex
{
	/// <summary>
	/// Implements IFilterable so the search box and SearchViewExpandListener can reach Filter. It
	/// implements IMenuItemOnMenuItemClickListener so menu item clicks are routed into
	/// OnOptionsItemSelected.
	/// </summary>
	public class FragmentContactos : AndroidX.Fragment.App.Fragment, Android.Widget.IFilterable, IMenuItemOnMenuItemClickListener
	{
		public const string TAG = "FragmentContactos";
		private View rootView;
		/// <summary>
		/// The list on screen, sorted by Nombre. Positions reported by adapter events are indexes
		/// into this list, and the filter replaces it with its results.
		/// </summary>
		public List<ContactoDto> contactos = new List<ContactoDto>();
		/// <summary>
		/// The unfiltered source that FlitroClientes searches. Deletions in BorrarContactosAsync
		/// remove entries from it.
		/// </summary>
		private List<ContactoDto> contactosOriginales = new List<ContactoDto>();
		public Filter Filter { get; private set; }
		private AdapterRecyclerContactos _adapter;
		private AndroidX.RecyclerView.Widget.RecyclerView _listView;
		private TextView vistaVacia;
		/// <summary>
		/// The last search text seen. It keeps the filter from running again when QueryTextChange
		/// repeats the same text.
		/// </summary>
		string lastquery = "";
		/// <summary>
		/// Becomes true once the edit screen has been opened, which blocks further item clicks.
		/// OnResume resets it.
		/// </summary>
		bool shown_contacto = false;
		private IMenuItem itemSeleccionar;
		private AdministradorContactos administradorContactos;
		private AdministradorBolsa administradorBolsa;
		private AndroidX.AppCompat.Widget.SearchView searchView;
		private bool init = true;
		private ChecarPermisos verificadorPermiso;
		private LinearLayout lnrlytBotonesDireccion;
		private Button btnCancelarSeleccionDireccion;
		private Button btnAgregarMovimientoSeleccionarDireccion;
		private const int _undoHideDelay = 5000;
		/// <summary>
		/// Switches on address-selection mode. Only the second constructor sets it; the
		/// parameterless constructor leaves it false.
		/// </summary>
		private bool selectAddress;
		private IMenuItem _searchItem;
		public FragmentContactos()
		{
			this.Filter = new FlitroClientes(this);
			this.administradorContactos = AdministradorContactos.Instance;
			this.administradorBolsa = AdministradorBolsa.Instance;
		}

		public FragmentContactos(bool selectAddress)
		{
			this.Filter = new FlitroClientes(this);
			this.administradorContactos = AdministradorContactos.Instance;
			this.administradorBolsa = AdministradorBolsa.Instance;
			this.selectAddress = selectAddress;
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Without this, OnCreateOptionsMenu would not be called, and the search, add, delete
			// and select-all items would not appear.
			HasOptionsMenu = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			rootView = inflater.Inflate(Resource.Layout.fragment_contactos, null);

			vistaVacia = rootView.FindViewById<TextView>(Resource.Id.textVacia);
			if (selectAddress)
			{
				lnrlytBotonesDireccion = rootView.FindViewById<LinearLayout>(Resource.Id.lnrlytBotonesDireccion);
				lnrlytBotonesDireccion.Visibility = ViewStates.Visible;
				btnCancelarSeleccionDireccion = rootView.FindViewById<Button>(Resource.Id.btnCancelarSeleccionDireccion);
				btnAgregarMovimientoSeleccionarDireccion = rootView.FindViewById<Button>(Resource.Id.btnAgregarMovimientoSeleccionarDireccion);
				// The continue button keeps whatever delivery address the payment already holds
				// and pushes PagoTarjetaFragment onto the back stack, so Back returns here.
				btnAgregarMovimientoSeleccionarDireccion.Click += delegate
				{
					AndroidX.Fragment.App.FragmentTransaction transaction = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();
					transaction.SetCustomAnimations(Resource.Animation.CardSlideLeftIn, Resource.Animation.CardSlideLeftOut, Resource.Animation.FragmentCard_CardSlideRightIn, Resource.Animation.FragmentCard_CardSlideRightOut);
					transaction.AddToBackStack(null);
					PagoTarjetaFragment mFragment = new PagoTarjetaFragment();
					transaction.Replace(Resource.Id.content_frame, mFragment, PagoTarjetaFragment.TAG);
					transaction.Commit();
				};

				// The cancel button makes the user's own home address the delivery address and the
				// remembered previous address. It also clears any earlier pickup, ocurre or
				// parcel-service choice before moving to the card payment screen.
				btnCancelarSeleccionDireccion.Click += delegate
				{
					AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente;
					OrdenCompraDto ordenCompra = null;
					// Reuses an existing purchase order. If the wrapper or the order is missing,
					// it creates both.
					if (AdministradorPedidos.Instance.PagoActual.OrdenCompra != null && AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra != null)
					{
						ordenCompra = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra;
					}
					else
					{
						AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
						ordenCompra = new OrdenCompraDto();
					}
					//Entrega a domicilio
					ordenCompra.TipoEnvioId = 1;
					ordenCompra.DireccionEnvioDetalle = AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente;
					AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = ordenCompra;
					AdministradorPedidos.Instance.sucursalAnteriorPickUp = null;
					AdministradorPedidos.Instance.sucursalAnteriorOcurre = null;
					AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
					AdministradorPedidos.Instance.direccionAnterior = AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente;
					AndroidX.Fragment.App.FragmentTransaction transaction = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();
					transaction.SetCustomAnimations(Resource.Animation.CardSlideLeftIn, Resource.Animation.CardSlideLeftOut, Resource.Animation.FragmentCard_CardSlideRightIn, Resource.Animation.FragmentCard_CardSlideRightOut);
					transaction.AddToBackStack(null);
					PagoTarjetaFragment mFragment = new PagoTarjetaFragment();
					transaction.Replace(Resource.Id.content_frame, mFragment, PagoTarjetaFragment.TAG);
					transaction.Commit();
				};
			}

			contactosOriginales = administradorContactos.ListaContactos;
			contactos = administradorContactos.ListaContactos;
			// Sorting happens before the EnvioaDomicilio filter below, so the filtered list stays
			// in name order.
			contactos = contactos.OrderBy(s => s.Nombre).ToList();
			verificadorPermiso = new ChecarPermisos();
			// The count is checked before the address filter. The empty text therefore shows only
			// when the manager has no contacts at all, while address mode with no home-delivery
			// contacts gets an empty list instead.
			if (contactos.Count > 0)
			{
				if (selectAddress)
				{
					contactos = contactos.Where(x => x.EnvioaDomicilio).ToList();
				}
				InitListView();
			}
			else
			{
				vistaVacia.Visibility = ViewStates.Visible;
			}

			return rootView;
		}

		/// <summary>
		/// When the search action collapses, it runs the filter with an empty string. Every name
		/// contains "", so all contacts come back.
		/// </summary>
		private class SearchViewExpandListener : Java.Lang.Object, IMenuItemOnActionExpandListener
		{
			private readonly IFilterable _adapter;

			public SearchViewExpandListener(IFilterable adapter)
			{
				_adapter = adapter;
			}

			public SearchViewExpandListener()
			{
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
		/// Filter whose worker step searches the fragment's lists and whose publish step swaps the
		/// displayed list on the UI thread.
		/// </summary>
		protected class FlitroClientes : Filter
		{
			private readonly FragmentContactos _adapter;
			private string last_constraint;


			public FlitroClientes()
			{

			}

			public FlitroClientes(FragmentContactos adapter)
			{
				_adapter = adapter;

			}

			//Filter Logic
			protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
			{
				// The search runs in a Task and is awaited with Wait, so `returnObj` is complete
				// before it is returned. The Task's own return value is not used.
				FilterResults returnObj = new FilterResults();
				Task importarClientesTask = Task.Factory.StartNew(() =>
				{
					try
					{
						List<ContactoDto> buscarProducto = new List<ContactoDto>();
						// With a null constraint, or after an exception, Values stays unset and
						// PublishResults changes nothing.
						if (constraint == null) { return returnObj; }
						if (_adapter.contactosOriginales != null && _adapter.contactosOriginales.Any())
						{
							// Case-insensitive substring match on Nombre, restricted to
							// EnvioaDomicilio in address mode. For example, "an" matches both
							// "Ana" and "Juan".
							buscarProducto.AddRange(_adapter.contactosOriginales.Where(Cliente => Cliente.Nombre.ToUpper().Contains(constraint.ToString().ToUpper()) && (!_adapter.selectAddress || Cliente.EnvioaDomicilio)));
						}

						// FilterResults needs Java objects, so each ContactoDto is wrapped here
						// and unwrapped again in PublishResults.
						returnObj.Values = FromArray(buscarProducto.Select(r => r.ToJavaObject()).ToArray());
						returnObj.Count = buscarProducto.Count;

						constraint.Dispose();
						return returnObj;

					}
					catch (Exception ex)
					{
						return returnObj;
					}
				});
				importarClientesTask.Wait();

				return returnObj;
			}

			//UI Thread
			protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
			{
				if (results.Values != null)
				{
					// Skips an empty query when nothing has been published yet. A first collapse
					// does nothing, but clearing after searching "ju" (last_constraint = "ju")
					// restores the full list.
					if (constraint.Length() == 0 && last_constraint == null) return;


					// Re-sorts by Nombre because the results follow the order of
					// contactosOriginales.
					List<ContactoDto> buscarProductos = results.Values.ToArray<Java.Lang.Object>().Select(r => r.ToNetObject<ContactoDto>()).ToList().OrderBy(x => x.Nombre).ToList();

					_adapter.contactos = buscarProductos;
					// `_adapter` is the fragment, so this calls
					// FragmentContactos.NotifyDataSetChanged, which also rebuilds the RecyclerView
					// adapter from the new `contactos`.
					_adapter.NotifyDataSetChanged();
					last_constraint = constraint.ToString();
					constraint.Dispose();
					results.Dispose();
				}
			}
		}

		public override void
			OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			if (_adapter != null)
			{
				// Detaches the icon callback so the adapter of the destroyed view no longer
				// updates the menu item.
				_adapter.seleccionarTodos -= cambiarIconoSeleccionar;
			}
		}

		public override void
			OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			inflater.Inflate(Resource.Menu.menu_catalogo, menu);
			// Kept in a field because seleccionarClientes and cambiarIconoSeleccionar change its
			// icon.
			itemSeleccionar = menu.FindItem(Resource.Id.menu_item_select_all);
			IMenuItem _itemAgregar = menu.FindItem(Resource.Id.menu_item_agregar);
			IMenuItem _itemEliminar = menu.FindItem(Resource.Id.menu_item_borrar);
			IMenuItem _itemBuscar = menu.FindItem(Resource.Id.menu_item_search);

			_itemAgregar.SetOnMenuItemClickListener(this);
			_itemEliminar.SetOnMenuItemClickListener(this);
			itemSeleccionar.SetOnMenuItemClickListener(this);

			searchView = (AndroidX.AppCompat.Widget.SearchView)menu.FindItem(Resource.Id.menu_item_search).ActionView;
			searchView.QueryHint = Resources.GetString(Resource.String.hint_busqueda_contacto);
			// Filtering happens on every keystroke, so submitting only has to hide the keyboard.
			searchView.QueryTextChange += (s, e) =>
			{
				if (lastquery != e.NewText)
					Filter.InvokeFilter(e.NewText);
				lastquery = e.NewText;
			};

			searchView.QueryTextSubmit += (sender, e) =>
			{
				ViewsUtils.HideKeyboard(Activity ?? ZalvazoApp.ActividadActual);

			};

			IMenuItem item = menu.FindItem(Resource.Id.menu_item_search);
			item.SetActionView(searchView);
			// Collapsing the search restores the full list through SearchViewExpandListener.
			item.SetOnActionExpandListener(new SearchViewExpandListener(this));
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);
			_searchItem = menu.FindItem(Resource.Id.menu_item_search);
			AndroidX.AppCompat.Widget.SearchView searchView = _searchItem.ActionView as AndroidX.AppCompat.Widget.SearchView;
			// Clears any previous query each time the menu is prepared.
			searchView.SetQuery("", false);
			searchView.ClearFocus();
		}

		public override bool
			OnOptionsItemSelected(IMenuItem item)
		{
			// Every branch returns false, including Home.
			switch (item.ItemId)
			{

				case Resource.Id.menu_item_agregar:
					AgregarContactos();
					break;
				case Resource.Id.menu_item_borrar:
					FragmentActivity fragmentActivity = Activity ?? ZalvazoApp.ActividadActual;
					CatalogoActivity catalogoActivity = fragmentActivity as CatalogoActivity;
					string tituloDialogoBorrarCliente = fragmentActivity.Resources.GetString(Resource.String.menu_contactos);
					string textoDialogoBorrarCliente = fragmentActivity.Resources.GetString(Resource.String.dialog_message_borrar_contactos);
					string textoBotonSiDialogoBorrarCliente = fragmentActivity.Resources.GetString(Resource.String.dialog_aceptar);
					string textoBotonNoDialogoBorrarCliente = fragmentActivity.Resources.GetString(Resource.String.dialog_cancelar);
					// Only the accept button of the confirmation dialog deletes; the cancel
					// handler does nothing.
					EventHandler<DialogClickEventArgs> siBorrarClienteEventHandler = delegate (object sender, DialogClickEventArgs e)
					{
						//Confirmar borrar cliente
						borrarClientes();
					};
					EventHandler<DialogClickEventArgs> noBorrarClienteEventHandler = delegate (object sender, DialogClickEventArgs e)
					{
						//Cancelar borrar cliente
						return;
					};
					catalogoActivity.MostrarDialogoGenerico
					(
						tituloDialogoBorrarCliente,
						textoDialogoBorrarCliente,
						siBorrarClienteEventHandler,
						noBorrarClienteEventHandler,
						null,
						textoBotonSiDialogoBorrarCliente,
						textoBotonNoDialogoBorrarCliente,
						null
					);
					break;
				case Resource.Id.menu_item_select_all:
					seleccionarClientes();
					break;
				case Android.Resource.Id.Home:
					return false;
			}
			return false;

		}

		/// <summary>
		/// Toggles selection across the displayed list. If any item is unchecked, all become
		/// checked and the close icon shows; if all are checked, all are cleared and the blue
		/// select icon shows. For example, 3 of 5 checked gives 5 checked. An empty list counts as
		/// fully selected.
		/// </summary>
		private void seleccionarClientes()
		{
			try
			{
				List<ContactoDto> seleccionados = contactos.Where(x => x.Checked).ToList();
				bool seleccionado = false;
				if (seleccionados.Count < contactos.Count)
				{
					//no hay contactos seleccionados o solo hay algunos contactos seleccionados
					seleccionado = true;
					itemSeleccionar.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.button_background_white_close));
				}
				else
				{
					//hay todos los contactos seleccionados
					itemSeleccionar.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.button_background_blue_select));
				}

				contactos.ForEach(x => x.Checked = seleccionado);
				_adapter.NotifyDataSetChanged();
			}
			catch (Exception error)
			{
				System.Console.WriteLine("Error en FragmentContactos -> seleccionarproductos: " + error.Message);
			}
		}

		/// <summary>
		/// Handler for the adapter's seleccionarTodos event. It reads the adapter's Contactos and
		/// uses the same icon mapping as seleccionarClientes: the close icon only when every item
		/// is checked.
		/// </summary>
		private void cambiarIconoSeleccionar()
		{
			try
			{
				List<ContactoDto> seleccionados = _adapter.Contactos.Where(x => x.Checked).ToList();
				if (seleccionados.Count < _adapter.Contactos.Count)
				{
					//no hay contactos seleccionados o solo hay algunos contactos seleccionados
					itemSeleccionar.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.button_background_blue_select));
				}
				else
				{
					//hay todos los contactos seleccionados
					itemSeleccionar.SetIcon(ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.button_background_white_close));
				}
			}
			catch (Exception error)
			{
				System.Console.WriteLine("Error en FragmentListaProductosBolsa -> cambiarIconoSelccionar: " + error.Message);
			}

		}

		/// <summary>
		/// Deletes only the checked items of the currently displayed, possibly filtered, list. The
		/// continuation runs on the UI synchronization context because it touches views.
		/// </summary>
		private void borrarClientes()
		{
			try
			{
				List<ContactoDto> seleccionados = contactos.Where(x => x.Checked).ToList();

				if (seleccionados.Count > 0)
				{
					BorrarContactosAsync(seleccionados).ContinueWith((itemsBorrados) =>
					{
						// Clears AdministradorBolsa's contact list after deleting.
						administradorBolsa.ListaContactos = null;
						if (!contactos.Any())
						{
							vistaVacia.Visibility = ViewStates.Visible;
						}
					}, TaskScheduler.FromCurrentSynchronizationContext());

				}
				else
				{
					Toast.MakeText(ZalvazoApp.ActividadActual, Resources.GetString(Resource.String.toast_seleccione_contactos_borrar), ToastLength.Long).Show();
				}
			}
			catch (Exception error)
			{
				System.Console.WriteLine("Error en FragmentContactos -> borrarClientes: " + error.Message);
			}

		}
		/// <summary>
		/// Requires the internet flag and the contacts permission before asking CatalogoActivity to
		/// open the contact dialog. The menu switch calls it without awaiting, so errors are only
		/// logged here.
		/// </summary>
		public async Task AgregarContactos()
		{
			try
			{
				if (ValidateConexionInternet.internet)
				{
					bool permisoContactos = await verificadorPermiso.VerificarPermiso(Permission.Contacts);
					if (permisoContactos)
						(Activity as CatalogoActivity).ShowDialogCliente(TAG, this);
				}
				else
					Toast.MakeText(ZalvazoApp.ActividadActual, Resources.GetString(Resource.String.toast_conexion_no_detectada), ToastLength.Short).Show();

			}
			catch (Exception error)
			{
				System.Console.WriteLine("Error FragmentContactos -> AgregarContactos: " + error.Message);
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			if (Activity is BaseDrawerActivity)
			{
				(Activity as BaseDrawerActivity).SetActionBarTitle(Resource.String.menu_contactos);
			}
			// Re-enables opening the edit screen after returning to this fragment.
			shown_contacto = false;
			init = true;
		}

		/// <summary>
		/// Builds a fresh adapter over `contactos` on every call and must run after OnCreateView.
		/// </summary>
		protected void InitListView()
		{

			vistaVacia.Visibility = ViewStates.Gone;
			_listView = rootView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerview_contactos);

			int preselectedIndex = -1;
			// A contact is preselected only in address mode with exactly one AlternativasPorPagar.
			// It is the first contact whose Nombre equals the first reserved product's
			// NombreContacto. If there is no reserved product or no match, First throws and the
			// index falls back to -1.
			if (selectAddress)
			{
				if (AdministradorPedidos.Instance.PagoActual.AlternativasPorPagar.Count != 1)
				{
					preselectedIndex = -1;
				}
				else
				{
					try
					{
						preselectedIndex = contactos.IndexOf(contactos.Where(x => x.Nombre == AdministradorPedidos.Instance.ProductosReservadosSeleccionado.First().NombreContacto).First());
					}
					catch (Exception ex)
					{
						preselectedIndex = -1;
					}
					
				}
			}

			_adapter = new AdapterRecyclerContactos(contactos, selectAddress, preselectedIndex);
			// Copies each checkbox change back into `contactos` by position, which
			// seleccionarClientes and borrarClientes read.
			_adapter.ItemCheck += (sender, e) =>
			{
				contactos[e.Position].Checked = e.Seleccionado;
			};
			_adapter.seleccionarTodos += cambiarIconoSeleccionar;
			AndroidX.RecyclerView.Widget.LinearLayoutManager manager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ZalvazoApp.ActividadActual, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);
			_listView.SetLayoutManager(manager);
			_listView.SetAdapter(_adapter);
			_adapter.ItemClicked += (sender, e) =>
			{
				// Opens the editor for the clicked contact unless one was already opened since the
				// last OnResume.
				if (!shown_contacto)
				{
					ContactoDto contactoSeleccionado = contactos[e.Position];
					ShowEditContact(contactoSeleccionado);
				}
			};
		}

		/// <summary>
		/// Only Java exceptions are caught here.
		/// </summary>
		private void ShowEditContact(ContactoDto selected)
		{
			try
			{
				(Activity as CatalogoActivity).MostrarEditarContacto(selected);
				shown_contacto = true;
			}
			catch (Java.Lang.Exception e)
			{
				System.Console.Write("Error " + e.Message);
			}
		}

		///<summary>
		/// Obtiene la lista de contactos del usuario para actualizarlos en caso de que exista algún cambio.
		///</summary>
		public void ActualizarListaContactos()
		{
			try
			{
				// Without connectivity it shows a toast and leaves the list unchanged.
				if (!ValidateConexionInternet.internet)
				{
					Toast.MakeText(ZalvazoApp.ActividadActual, Resources.GetString(Resource.String.toast_conexion_no_detectada), ToastLength.Long).Show();
					return;
				}
				var _contactos = administradorContactos.ListaContactos;

				if (_contactos != null)
				{
					// New contacts are those whose ClaveContacto is not in the displayed list.
					var difs = _contactos.Where(item => !contactos.Select(x => x.ClaveContacto).ToList().Contains(item.ClaveContacto));

					List<ContactoDto> listaDiferencias = difs.ToList();

					if (listaDiferencias?.Count > 0)
					{
						// Inserts only the first new contact, at its index in the manager's list
						// sorted by name. With [Ana, Beto, Carla] and Beto new, the index is 1,
						// and the display [Ana, Carla] becomes [Ana, Beto, Carla].
						var contacto = _contactos.FirstOrDefault(x => x.ClaveContacto == listaDiferencias[0].ClaveContacto);
						var index = _contactos.OrderBy(s => s.Nombre).ToList().IndexOf(contacto);
						contactos.Insert(index, contacto);
						InitListView();
					}
				}
			}
			catch (Exception error)
			{
				System.Console.WriteLine("Error en FragmentContactos -> ActualizarContactos: " + error.Message);
			}
		}

		/// <summary>
		/// Deletes the contacts one at a time, in order. A non-null response counts as deleted,
		/// removes the contact from both lists and clears the search box. A null response with an
		/// error message throws ExcepcionLocal, which stops the remaining deletions and shows that
		/// message. A null response without a message skips that contact.
		/// </summary>
		public async Task BorrarContactosAsync(List<ContactoDto> lista)
		{
			try
			{
				foreach (ContactoDto contacto in lista)
				{
					DtoRespuesta borrado = await administradorContactos.EliminarContacto(contacto.ClaveContacto);
					if (borrado != null)
					{
						contactosOriginales.Remove(contactosOriginales.FirstOrDefault(x => x.ClaveContacto == contacto.ClaveContacto));
						contactos.Remove(contacto);
						//Buscador
						searchView.SetQuery("", false);
						searchView.ClearFocus();

					}
					else
					{
						if (borrado == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
						{
							throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
						}
					}
				}
				//Se actualiza la vista
				ConsultarContactosRespuestaDto respuesta = await administradorContactos.ConsultarContactosPorEstrella();
				if (respuesta != null)
				{
					if (respuesta != null && (respuesta.Contactos?.Count <= 0 || respuesta.Contactos is null))
					{
						vistaVacia.Visibility = ViewStates.Visible;
					}
					else
					{
						administradorContactos.ListaContactos = respuesta.Contactos;
						contactosOriginales = administradorContactos.ListaContactos;
						contactos = respuesta.Contactos.ToList();
						contactos = contactos.OrderBy(x => x.Nombre).ToList();
					}
					InitListView();
					Log.Verbose("Contactos:", $"{respuesta.Contactos.Count} contactos actualizados");
				}
				else
				{
					if (respuesta == null && !String.IsNullOrEmpty(AdministradorContactos.UltimoMensajeError))
					{
						throw new ExcepcionLocal(AdministradorContactos.UltimoMensajeError);
					}
					// A null response without a message falls through to the generic error dialog
					// below.
					throw new Exception();
				}

			}
			catch (ExcepcionLocal err)
			{

				string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.menu_contactos);
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, err.Message, null);
			}
			catch (Exception e)
			{
				System.Console.WriteLine($"Error en FragmentContactos -> BorrarContactosAsync: {e.Message}");
				string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.menu_contactos);
				string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.toast_error_agregar_producto);
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
			}

		}


		/// <summary>
		/// Forwards insert notifications to the RecyclerView adapter.
		/// </summary>
		public void NotifyItemInserted(int posicion)
		{
			_adapter.NotifyItemInserted(posicion);
		}

		public void NotifyItemRangeInserted(int posicion, int limite)
		{
			_adapter.NotifyItemRangeInserted(posicion, limite);
		}

		/// <summary>
		/// Besides notifying, this rebuilds the adapter so it picks up a replaced `contactos`, as
		/// happens when the filter publishes.
		/// </summary>
		public void NotifyDataSetChanged()
		{
			_adapter?.NotifyDataSetChanged();
			InitListView();
		}

		/// <summary>
		/// Also rebuilds the adapter after notifying, like NotifyDataSetChanged.
		/// </summary>
		public void NotifyItemSetChanged(int position)
		{
			_adapter.NotifyItemChanged(position);
			InitListView();
		}

		public void NotifyItemRangeChanged(int posicion, int limite)
		{
			_adapter.NotifyItemRangeChanged(posicion, limite);
		}

		public void NotifyItemRemoved(int posicion)
		{
			_adapter.NotifyItemRemoved(posicion);
		}

		/// <summary>
		/// Gives listener clicks the same handling as options-menu selections.
		/// </summary>
		public bool OnMenuItemClick(IMenuItem item)
		{
			return OnOptionsItemSelected(item);
		}
	}
}
