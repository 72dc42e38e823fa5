/*
 * An Android fragment that shows a client's address as read-only fields and can refill state, city
 * and neighborhood from a postal code lookup. OnCreateView binds the views and calls reloadInfo to
 * show the DireccionDto values. It then either starts loading states or, when AllowLoadData is
 * false, rebuilds the state and city text from the cached lists. Pressing Enter on a
 * five-character postal code runs BuscarPorCP, which turns AllowLoadData off while it sets Estado,
 * so the Estado setter does not start a city query. The edit handlers and the lookup all write
 * into the direccion object given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Text;
using NorvaTor.Core;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex.Afiliacion.Adapters;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Dtos.ApiVeterinaria.Response;
using CyvoMex.Dialogo;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Android.Content;
using Android.Gms.Analytics;

namespace CyvoMex
{
	public class FragmentDireccionCliente : AndroidX.Fragment.App.Fragment
	{
		View rootView;
		public EditText edtClienteCodigoPostal;
		public EditText txtClienteEstado;
		/// <summary>
		/// When true, assigning a new Estado with a positive Id clears the neighborhoods and
		/// queries cities. BuscarPorCP sets it to false while it applies lookup results and sets it
		/// back to true in every path.
		/// </summary>
		public bool AllowLoadData { get; set; }
		public List<CiudadesPorEstadoDto> Ciudades { get; set; }
		public EditText txtClienteCiudad;
		public AutoCompleteTextView txtTextColonia;
		public List<ColoniasPorCiudadDto> Colonias { get; set; }
		public EditText edtClienteCalle;
		public EditText edtClienteNumero;
		public EditText edtClienteNumeroInterior;
		public List<EstadosPorPaisDto> Estados { get; set; }
		public LinearLayout lytDireccionCliente;
		public LinearLayout lytNoDireccion;
		public LinearLayout lytChkDireccion;
		public CheckBox chbPermitirEdicionEnvioDomicilio;
		public const string TAG = "FragmentOperacionesClientes";
		public ContactoDto _contacto;
		public DireccionDto direccion;
		/// <summary>
		/// Created only in OnCreateView when AllowLoadData is true. The Estado setter clears its
		/// lists, so it must exist before a state with a positive Id is assigned while loading is
		/// allowed.
		/// </summary>
		private AdapterSpinnerColonias AdapterSpinnerColonias;
		private AdministradorContactos administradorContactos;
		private bool isInAfterTextChanged;

		public EstadosPorPaisDto estado;

		public EstadosPorPaisDto Estado
		{
			get
			{
				return estado;
			}
			set
			{

				// The comparison is by reference, so an equal but distinct object still counts as
				// a change. Any other value is stored without side effects.
				if (estado != value && value.Id > 0 && AllowLoadData)
				{
					estado = value;
					// The neighborhood lists belong to the previous state, so they are emptied
					// before the new state's cities arrive.
					Colonias?.Clear();
					AdapterSpinnerColonias.AllItems.Clear();
					AdapterSpinnerColonias.MatchItems.Clear();
					// The query is posted to the current activity's UI thread and not awaited, so
					// the setter returns before Ciudades is replaced.
					ZalvazoApp.ActividadActual.RunOnUiThread(async () =>
					{
						await ObtenerCiudadesPorEstado(estado.Id);
					});
					return;
				}
				estado = value;
			}
		}
		public CiudadesPorEstadoDto ciudad;
		public CiudadesPorEstadoDto Ciudad
		{
			get
			{
				return ciudad;
			}
			set
			{
				ciudad = value;
			}
		}
		public ColoniasPorCiudadDto colonia;
		public ColoniasPorCiudadDto Colonia
		{
			get
			{
				return colonia;
			}
			set
			{
				colonia = value;
			}
		}

		/// <summary>
		/// Both constructors set AllowLoadData before the placeholder Estado, Ciudad and Colonia
		/// and start with empty lists. This one leaves _contacto null.
		/// </summary>
		public FragmentDireccionCliente(DireccionDto direccion)
		{
			this.direccion = direccion;
			this.AllowLoadData = true;
			this.Estado = new EstadosPorPaisDto();
			this.Ciudad = new CiudadesPorEstadoDto();
			this.Colonia = new ColoniasPorCiudadDto();
			Ciudades = new List<CiudadesPorEstadoDto>();
			Estados = new List<EstadosPorPaisDto>();
			Colonias = new List<ColoniasPorCiudadDto>();
		}

		public FragmentDireccionCliente(ContactoDto contacto, DireccionDto direccion)
		{
			this._contacto = contacto;
			this.direccion = direccion;
			this.AllowLoadData = true;
			this.Estado = new EstadosPorPaisDto();
			this.Ciudad = new CiudadesPorEstadoDto();
			this.Colonia = new ColoniasPorCiudadDto();
			Ciudades = new List<CiudadesPorEstadoDto>();
			Estados = new List<EstadosPorPaisDto>();
			Colonias = new List<ColoniasPorCiudadDto>();
		}

		/// <summary>
		/// Reports the screen name to the analytics tracker held by the application object and
		/// takes the shared AdministradorContactos instance.
		/// </summary>
		public override void OnCreate(Bundle savedState)
		{
			base.OnCreate(savedState);
			HasOptionsMenu = true;

			var applicationContext = Android.App.Application.Context as ZalvazoApp;
			Tracker t = applicationContext.AppTracker;
			t.SetScreenName("contactos:detalle_contacto");

			administradorContactos = AdministradorContactos.Instance;

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// With a null parent, the layout is inflated without layout parameters from the
			// container.
			rootView = inflater.Inflate(Resource.Layout.c_editar_direccion_fragment, null);

			lytDireccionCliente = rootView.FindViewById<LinearLayout>(Resource.Id.lytDireccionCliente);

			lytNoDireccion = rootView.FindViewById<LinearLayout>(Resource.Id.lytNoDireccion);
			lytChkDireccion = rootView.FindViewById<LinearLayout>(Resource.Id.lytChkDireccion);
			chbPermitirEdicionEnvioDomicilio = rootView.FindViewById<CheckBox>(Resource.Id.chbPermitirEdicionEnvioDomicilio);
			chbPermitirEdicionEnvioDomicilio.CheckedChange += ChbAceptarEnvioDomicilio_CheckedChange;

			lytNoDireccion.Visibility = ViewStates.Gone;

			edtClienteCodigoPostal = rootView.FindViewById<EditText>(Resource.Id.edtClienteCodigoPostal);
			txtClienteEstado = rootView.FindViewById<EditText>(Resource.Id.spnEstado);
			txtClienteCiudad = rootView.FindViewById<EditText>(Resource.Id.edtClienteCiudad);
			txtTextColonia = rootView.FindViewById<AutoCompleteTextView>(Resource.Id.txtTextColonia);
			edtClienteCalle = rootView.FindViewById<EditText>(Resource.Id.edtClienteCalle);
			edtClienteNumero = rootView.FindViewById<EditText>(Resource.Id.edtClienteNumero);
			edtClienteNumeroInterior = rootView.FindViewById<EditText>(Resource.Id.edtClienteNumeroInterior);
			// Runs before the AfterTextChanged handlers are attached, so the "N/A" placeholders it
			// writes are not copied back into direccion.Calle or direccion.Numero.
			reloadInfo();

			edtClienteCodigoPostal.KeyPress += EdtAfiliacionCodigoPostal_KeyPress;
			edtClienteCalle.AfterTextChanged += EdtClienteCalle_AfterTextChanged;
			edtClienteNumero.AfterTextChanged += EdtClienteNumero_AfterTextChanged;
			edtClienteNumeroInterior.KeyPress += EdtClienteNumeroInterior_KeyPress;
			txtTextColonia.ItemClick += TxtTextColonia_ItemClick;
			// The normal path creates the neighborhood adapter over the Colonias list and loads
			// the state catalog. The other path reuses the cached Estados and Ciudades by matching
			// the selected Ids, then allows loading again.
			if (AllowLoadData)
			{
				AdapterSpinnerColonias = new AdapterSpinnerColonias(Colonias, this.Activity);
				ZalvazoApp.ActividadActual.RunOnUiThread(async () =>
				{
					await ObtenerEstados();
				});
			}
			else
			{
				txtTextColonia.Adapter = AdapterSpinnerColonias;

				txtClienteEstado.Enabled = false;
				// Needs an entry with the same Id as Estado. Otherwise IndexOf(null) returns -1
				// and ElementAt throws ArgumentOutOfRangeException, which is not caught here.
				txtClienteEstado.Text = Estados.ElementAt(Estados.IndexOf(Estados.FirstOrDefault(x => x.Id == Estado.Id))).Nombre;

				txtClienteCiudad.Enabled = false;
				txtClienteCiudad.Text = Ciudades.ElementAt(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == Ciudad.Id))).Nombre;
				AllowLoadData = true;
			}

			return rootView;
		}

		/// <summary>
		/// Shows the address block with every field disabled. A null or whitespace value, such as a
		/// Calle of "  ", is shown as "N/A".
		/// </summary>
		public void reloadInfo()
		{

			lytDireccionCliente.Visibility = ViewStates.Visible;


			this.edtClienteCodigoPostal.Text = !String.IsNullOrWhiteSpace(direccion.CodigoPostal) ? direccion.CodigoPostal : "N/A";
			this.edtClienteCodigoPostal.Enabled = false;
			this.txtClienteEstado.Text = !String.IsNullOrWhiteSpace(direccion.Estado) ? direccion.Estado : "N/A";
			this.txtClienteEstado.Enabled = false;
			this.txtClienteCiudad.Text = !String.IsNullOrWhiteSpace(direccion.Ciudad) ? direccion.Ciudad : "N/A";
			this.txtClienteCiudad.Enabled = false;
			this.txtTextColonia.Text = !String.IsNullOrWhiteSpace(direccion.Colonia) ? direccion.Colonia : "N/A";
			this.txtTextColonia.Enabled = false;
			this.edtClienteCalle.Text = !String.IsNullOrWhiteSpace(direccion.Calle) ? direccion.Calle : "N/A";
			this.edtClienteCalle.Enabled = false;
			this.edtClienteNumero.Text = !String.IsNullOrWhiteSpace(direccion.Numero) ? direccion.Numero : "N/A";
			this.edtClienteNumero.Enabled = false;
			this.edtClienteNumeroInterior.Text = !String.IsNullOrWhiteSpace(direccion.NumeroInterior) ? direccion.NumeroInterior : "N/A";
			this.edtClienteNumeroInterior.Enabled = false;
		}

		private void TxtTextColonia_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Matches by exact text against Colonias, not the sorted adapter list. The first of
			// any duplicate names wins. If nothing matches, Colonia becomes null and direccion is
			// left unchanged.
			Colonia = Colonias.Where(x => x.Nombre == txtTextColonia.Text).FirstOrDefault();

			if (Colonia != null)
			{
				direccion.Colonia = Colonia.Nombre;
				direccion.ClaveColonia = Colonia.Id;
				CerrarTeclado();
			}
		}

		private void EdtClienteNumeroInterior_KeyPress(object sender, View.KeyEventArgs e)
		{
			// Leaving the event unhandled lets the key reach the EditText normally.
			e.Handled = false;
			direccion.NumeroInterior = this.edtClienteNumeroInterior.Text;
		}

		private void EdtClienteNumero_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			// Copies the whole field after each edit, so direccion.Numero follows the visible
			// text.
			direccion.Numero = this.edtClienteNumero.Text;
		}

		private void EdtClienteCalle_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			direccion.Calle = this.edtClienteCalle.Text;
		}

		/// <summary>
		/// Shows progress on the hosting CatalogoActivity, falling back to the current activity
		/// when the fragment is detached, and queries states for the current country's numeric
		/// code.
		/// </summary>
		async Task ObtenerEstados()
		{
			try
			{
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

				if (AllowLoadData)
				{
					EstadosPorPaisRespuestaDto respuesta = await AdministradorUsuarios.Instance.ConsultarEstadosPorPais(AdministradorComun.Instance.PaisActualNumerico);
					if (respuesta != null)
					{
						// A prompt entry with a name from resources and no Id is put at index 0,
						// ahead of the real states.
						respuesta.Estados.Insert(0, new EstadosPorPaisDto()
						{
							Nombre = this.Resources.GetString(Resource.String.spinner_estados)

						});

						// A null response leaves the previous Estados list in place.
						Estados = respuesta.Estados;
					}
				}

				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
			}
			catch (ExcepcionLocal exc)
			{
				// ExcepcionLocal messages are shown in an accept-only dialog. Other exceptions are
				// only written to the console. The finally block hides progress in every case.
				string tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alerta_aviso);
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloError, exc.Message, null);
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc);
			}
			finally
			{
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
			}
		}

		private void EdtAfiliacionCodigoPostal_KeyPress(object sender, View.KeyEventArgs e)
		{
			e.Handled = false;
			// Only Enter is acted on, and every key still passes through. A code of exactly five
			// characters, such as "06400", closes the keyboard and starts the lookup. "0640"
			// instead puts an error on the field.
			if (e.KeyCode == Keycode.Enter)
			{
				if (edtClienteCodigoPostal.Text.Length == 5)
				{
					CerrarTeclado();
					ZalvazoApp.ActividadActual.RunOnUiThread(async () =>
					{
						await BuscarPorCP(edtClienteCodigoPostal.Text);

					});
				}
				else
				{
					edtClienteCodigoPostal.SetError(this.Resources.GetString(Resource.String.afiliacion_codigo_postal_invalido), null);
				}
			}
		}

		private void CerrarTeclado()
		{
			try
			{
				InputMethodManager inputManager = (InputMethodManager)this.Context.GetSystemService(Context.InputMethodService);
				// Uses the root view's window token. Any failure is only logged, so closing the
				// keyboard never interrupts the caller.
				inputManager.HideSoftInputFromWindow(rootView.WindowToken, 0);
			}
			catch (Exception ex)
			{
				Log.Error("NorvaTor", "Error en Cerrar Teclado: " + ex.Message);
			}
		}

		/// <summary>
		/// Shows or hides the whole address block to match the checkbox.
		/// </summary>
		private void ChbAceptarEnvioDomicilio_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (e.IsChecked)
			{
				lytDireccionCliente.Visibility = ViewStates.Visible;
			}
			else
			{

				lytDireccionCliente.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Adds no items, although OnCreate enables the options menu.
		/// </summary>
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		async Task BuscarPorCP(string codigoPostal)
		{
			try
			{
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
				// The code is stored before the query, so direccion keeps it even when the lookup
				// fails.
				direccion.CodigoPostal = codigoPostal;
				CondadosPorEstadoRespuestaDto respuesta = await AdministradorUsuarios.Instance.ConsultarDireccionPorCodigoPostal(codigoPostal);

				// Stops the Estado assignment below from clearing Colonias and starting a city
				// query that would replace the list built here.
				this.AllowLoadData = false;
				if (respuesta != null)
				{
					// Only the first state in the response is used.
					var estadoDireccion = respuesta.CondadosPorEstado.FirstOrDefault();

					txtClienteEstado.Enabled = false;
					// Prefers the name from the loaded state catalog and falls back to the name
					// sent in the response.
					txtClienteEstado.Text = (Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado)?.Nombre ?? estadoDireccion.NombreEstado); ;

					Estado = Estados.FirstOrDefault(x => x.Id == estadoDireccion.ClaveEstado) ?? new EstadosPorPaisDto { Id = estadoDireccion.ClaveEstado, Nombre = estadoDireccion.NombreEstado };

					List<CiudadesPorCondadoDto> consulta = estadoDireccion.Condados;
					// Ciudades is rebuilt from the counties of that state, keeping each county's
					// key and name.
					Ciudades?.Clear();
					foreach (var ciu in consulta)
					{
						Ciudades.Add(new CiudadesPorEstadoDto()
						{
							Id = ciu.ClaveCondado,
							Nombre = ciu.NombreCondado
						});
					}

					// The first county's cities become the neighborhood choices, all tagged with
					// the searched postal code.
					var ciudadDireccion = estadoDireccion.Condados.FirstOrDefault();
					var Consulta_colonias = ciudadDireccion.Ciudades;
					txtClienteCiudad.Enabled = false;
					// Same precondition as in OnCreateView: the Id must be present, or ElementAt
					// throws and the general catch only logs it.
					txtClienteCiudad.Text = Ciudades.ElementAt(Ciudades.IndexOf(Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado))).Nombre;
					Ciudad = Ciudades.FirstOrDefault(x => x.Id == ciudadDireccion.ClaveCondado);
					Colonias?.Clear();
					foreach (var col in Consulta_colonias)
					{
						Colonias.Add(new ColoniasPorCiudadDto()
						{
							Id = (int)col.ClaveCiudad,
							Nombre = col.NombreCiudad,
							CodigoPostal = codigoPostal
						});
					}

					// The adapter gets a sorted copy, while Colonias stays in response order.
					// TxtTextColonia_ItemClick searches by name, so the order difference does not
					// matter there.
					List<ColoniasPorCiudadDto> Colonias_ordenadas = Colonias.OrderBy(x => x.Nombre).ToList();

					AdapterSpinnerColonias.AllItems = Colonias_ordenadas;
					txtTextColonia.Adapter = AdapterSpinnerColonias;
					txtTextColonia.SetSelection(Colonias_ordenadas.IndexOf(Colonias_ordenadas.FirstOrDefault()));
					// The previous neighborhood choice is cleared, so the user must pick again
					// from the new list.
					Colonia = null;
					txtTextColonia.Text = String.Empty;

					// Copies the resolved city and state names and keys, plus the current country
					// code, into direccion.
					direccion.Ciudad = Ciudad.Nombre;
					direccion.ClaveCiudad = Ciudad.Id;
					direccion.ClaveEstado = Estado.Id;
					direccion.ClavePais = AdministradorComun.Instance.PaisActualNumerico;
					direccion.Estado = Estado.Nombre;
					direccion.EstadoAlias = estadoDireccion.EstadoAlias;
				}
				else
				{
					((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
					// Uses the service's last error message when there is one, otherwise a generic
					// invalid-postal-code message.
					var tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alerta_error);
					var descripcionError = string.IsNullOrEmpty(AdministradorUsuarios.UltimoMensajeError) ? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.servicio_codigo_postal_invalido) : AdministradorUsuarios.UltimoMensajeError;
					((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(tituloError, descripcionError, null);

				}

				// Restored here and again in finally, so a thrown exception cannot leave city
				// loading disabled.
				this.AllowLoadData = true;
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

			}
			catch (ExcepcionLocal exc)
			{
				var tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alerta_aviso);
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloError, exc.Message, null);
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc);
			}
			finally
			{
				this.AllowLoadData = true;
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
			}
		}

		/// <summary>
		/// Does nothing while AllowLoadData is false. Otherwise it replaces Ciudades with a new
		/// list, so code still holding the old list does not see the update.
		/// </summary>
		async Task ObtenerCiudadesPorEstado(int estadoId)
		{
			try
			{
				if (this.AllowLoadData)
				{
					((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
					CiudadesPorEstadoRespuestaDto respuesta = await AdministradorUsuarios.Instance.ConsultarCiudadesPorEstado(estadoId);
					if (respuesta != null)
					{
						// Sorting uses lowercased names, so "acatlán" comes before "Zapopan".
						Ciudades = respuesta.Ciudades.OrderBy(x => x.Nombre.ToLower()).ToList();

						// A prompt entry with no Id is put at index 0, as with the states.
						Ciudades.Insert(0, new CiudadesPorEstadoDto()
						{
							Nombre = this.Resources.GetString(Resource.String.spinner_ciudades)

						});
					}

					((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
				}
			}
			catch (ExcepcionLocal exc)
			{
				// Error handling and hiding progress follow the same pattern as ObtenerEstados.
				string tituloError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.alerta_aviso);
				(ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloError, exc.Message, null);
			}
			catch (Exception exc)
			{
				System.Console.WriteLine(exc);
			}
			finally
			{
				((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
			}
		}

	}
}
