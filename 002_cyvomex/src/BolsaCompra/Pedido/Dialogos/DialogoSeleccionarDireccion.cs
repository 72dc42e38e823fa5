/*
 * Dialog that captures a delivery address. BuscarCodigoPostal resolves a five-digit postal code to
 * the first state and that state's first city, then to the city's colonias with the same code,
 * which fill the spinner; these three fields are the state that Aceptar reads. Aceptar validates
 * them together with street and number, builds a DireccionDto and stores it on
 * AdministradorPedidos as both the shipping address and direccionAnterior, then asks for the order
 * to reload. Fields are prefilled from the current user's saved address, and a prefilled postal
 * code starts the lookup at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;

namespace CyvoMex.BolsaCompra.Pedido.Dialogos
{
    /// <summary>
    /// Captura del domicilio de entrega del pedido: codigo postal (llena estado, ciudad y colonias), calle y numeros.
    /// </summary>
    public class DialogoSeleccionarDireccion : AndroidX.Fragment.App.DialogFragment
    {
        public static readonly string TAG = "DialogoSeleccionarDireccion";

        private readonly string titulo;
        private EditText edtCodigoPostal;
        private EditText edtEstado;
        private EditText edtCiudad;
        private EditText edtCalle;
        private EditText edtNumero;
        private EditText edtNumeroInterior;
        private Spinner spnColonias;
        private ProgressBar progreso;

        /// <summary>
        /// Set only by BuscarCodigoPostal and null until a lookup finds a state; Aceptar rejects
        /// the address while it is null.
        /// </summary>
        private CondadosPorEstadoDto estado;
        private CiudadBaseDto ciudad;
        /// <summary>
        /// Kept in the same order as the spinner rows, so SelectedItemPosition indexes this list
        /// directly.
        /// </summary>
        private List<ColoniasPorCiudadDto> colonias = new List<ColoniasPorCiudadDto>();

        public DialogoSeleccionarDireccion(string titulo)
        {
            this.titulo = titulo;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // RequestFeature only takes effect before the dialog's content is set; hiding the
            // title leaves only the inflated layout on screen.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            View vista = inflater.Inflate(Resource.Layout.LayoutDialogoDireccion, container, false);
            vista.FindViewById<TextView>(Resource.Id.txtDireccion).Text = titulo;
            edtCodigoPostal = vista.FindViewById<EditText>(Resource.Id.et_texto_cp_direccion);
            edtEstado = vista.FindViewById<EditText>(Resource.Id.et_texto_estado_direccion);
            edtCiudad = vista.FindViewById<EditText>(Resource.Id.et_texto_ciudad_direccion);
            edtCalle = vista.FindViewById<EditText>(Resource.Id.et_texto_calle_direccion);
            edtNumero = vista.FindViewById<EditText>(Resource.Id.et_texto_numext_direccion);
            edtNumeroInterior = vista.FindViewById<EditText>(Resource.Id.et_texto_numint_direccion);
            spnColonias = vista.FindViewById<Spinner>(Resource.Id.sp_colonias_direccion);
            progreso = vista.FindViewById<ProgressBar>(Resource.Id.pb_progreso_direccion);
            progreso.Visibility = ViewStates.Gone;

            var domicilio = AdministradorUsuarios.Instance.UsuarioActual?.Datos?.DomicilioCliente;
            if (domicilio != null)
            {
                edtCodigoPostal.Text = domicilio.CodigoPostal;
                edtCalle.Text = domicilio.Calle;
                edtNumero.Text = domicilio.Numero;
                edtNumeroInterior.Text = domicilio.NumeroInterior;
            }

            vista.FindViewById<View>(Resource.Id.btn_valida_cp_direccion).Click += (sender, e) => BuscarCodigoPostal();
            vista.FindViewById<View>(Resource.Id.btn_aceptar_direccion).Click += (sender, e) => Aceptar();
            vista.FindViewById<View>(Resource.Id.btn_cancelar_direccion).Click += (sender, e) =>
            {
                // Cancelling invokes the habilitarBotones callback when one is set, then closes
                // without touching the order's address.
                AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                Dismiss();
            };

            // A saved postal code starts the lookup right away, so state, city and colonias fill
            // without a tap.
            if (!string.IsNullOrEmpty(edtCodigoPostal.Text))
            {
                BuscarCodigoPostal();
            }

            return vista;
        }

        private async void BuscarCodigoPostal()
        {
            string codigoPostal = edtCodigoPostal.Text?.Trim();
            // Only a trimmed length of exactly five passes; for example, "0100" or "010000" sets
            // the error and no request is made.
            if (string.IsNullOrEmpty(codigoPostal) || codigoPostal.Length != 5)
            {
                edtCodigoPostal.SetError(Resources.GetString(Resource.String.afiliacion_available_for_5_digits_code), null);
                return;
            }

            try
            {
                progreso.Visibility = ViewStates.Visible;
                var respuesta = await AdministradorUsuarios.Instance.ConsultarDireccionPorCodigoPostal(codigoPostal);
                estado = respuesta?.CondadosPorEstado?.FirstOrDefault();
                // Gathers the cities of every condado in the state and takes the first, so a code
                // covering several cities still resolves to a single one.
                ciudad = estado?.Condados?.SelectMany(x => x.Ciudades ?? new List<CiudadBaseDto>()).FirstOrDefault();
                edtEstado.Text = estado?.NombreEstado;
                edtCiudad.Text = ciudad?.NombreCiudad;

                // Cleared before the colonias call, so if that call fails, Aceptar finds no
                // colonia left over from an earlier code.
                colonias = new List<ColoniasPorCiudadDto>();
                if (ciudad != null)
                {
                    var respuestaColonias = await AdministradorUsuarios.Instance.ConsultarColoniasPorCiudad((int)ciudad.ClaveCiudad);
                    // A city's colonias can span several postal codes; only those with exactly the
                    // typed code are kept, sorted by name to match the spinner rows.
                    colonias = respuestaColonias?.Colonias?.Where(x => x.CodigoPostal == codigoPostal).OrderBy(x => x.Nombre).ToList() ?? new List<ColoniasPorCiudadDto>();
                }
                spnColonias.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, colonias.Select(x => x.Nombre).ToList());

                // A null state means the code was not found; the spinner has already been emptied
                // above, because no city was resolved.
                if (estado == null)
                {
                    edtCodigoPostal.SetError(Resources.GetString(Resource.String.direccion_error), null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en DialogoSeleccionarDireccion -> BuscarCodigoPostal: " + ex.Message);
            }
            finally
            {
                progreso.Visibility = ViewStates.Gone;
            }
        }

        private void Aceptar()
        {
            int posicionColonia = spnColonias.SelectedItemPosition;
            // The position must fall inside colonias; a value of -1 means nothing is selected.
            if (estado == null || ciudad == null || posicionColonia < 0 || posicionColonia >= colonias.Count)
            {
                edtCodigoPostal.SetError(Resources.GetString(Resource.String.direccion_error), null);
                return;
            }
            if (string.IsNullOrWhiteSpace(edtCalle.Text))
            {
                edtCalle.SetError(Resources.GetString(Resource.String.direccion_error), null);
                return;
            }
            if (string.IsNullOrWhiteSpace(edtNumero.Text))
            {
                edtNumero.SetError(Resources.GetString(Resource.String.direccion_error), null);
                return;
            }

            var colonia = colonias[posicionColonia];
            // Catches a postal code edited after the lookup: the chosen colonia must carry the
            // code now in the field, otherwise the user has to search again.
            if (colonia.CodigoPostal != edtCodigoPostal.Text?.Trim())
            {
                edtCodigoPostal.SetError(Resources.GetString(Resource.String.direccion_error), null);
                return;
            }
            var direccion = new DireccionDto
            {
                ClavePais = AdministradorComun.Instance.PaisActualNumerico,
                ClaveEstado = estado.ClaveEstado,
                Estado = estado.NombreEstado,
                EstadoAlias = estado.EstadoAlias,
                ClaveCiudad = (int)ciudad.ClaveCiudad,
                Ciudad = ciudad.NombreCiudad,
                ClaveColonia = colonia.Id,
                Colonia = colonia.Nombre,
                CodigoPostal = edtCodigoPostal.Text.Trim(),
                Calle = edtCalle.Text.Trim(),
                Numero = edtNumero.Text.Trim(),
                NumeroInterior = edtNumeroInterior.Text?.Trim(),
                IsDireccionDefault = false
            };

            var pedidos = AdministradorPedidos.Instance;
            // DireccionEnvio is created on demand, so DomicilioEntrega can be set even when no
            // shipping address has been loaded yet.
            if (pedidos.PagoActual.DireccionEnvio == null)
            {
                pedidos.PagoActual.DireccionEnvio = new ConsultarDireccionEnvioClienteRespuestaDto();
            }
            pedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;
            pedidos.direccionAnterior = direccion;

            // The address is stored before RecargarInformacionPedido runs, so the reload already
            // sees the new DomicilioEntrega.
            Dismiss();
            pedidos.RecargarInformacionPedido?.Invoke();
        }
    }
}
