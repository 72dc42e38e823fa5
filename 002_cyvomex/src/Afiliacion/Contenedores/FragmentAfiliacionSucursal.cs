/*
 * Lets the user pick a branch in the city given by the CiudadId argument. On view creation it
 * wires the spinner and starts an async query; the result, sorted by name, fills both the
 * sucursales list and the spinner. Sucursal follows the spinner position and starts at the first
 * branch, or null when there are none. The two check boxes are exposed for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Negocio;

namespace CyvoMex.Afiliacion.Contenedores
{
    /// <summary>
    /// Ultimo paso de la afiliacion: sucursal de la ciudad del cliente, terminos y aviso de promociones.
    /// </summary>
    public class FragmentAfiliacionSucursal : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentAfiliacionSucursal";

        public CheckBox ChkBoxTerminos { get; private set; }
        public CheckBox ChkBoxPromocion { get; private set; }

        /// <summary>
        /// Sucursal elegida; null si la ciudad no tiene sucursales.
        /// </summary>
        public SucursalesPorCiudadDto Sucursal { get; private set; }

        private Spinner spnSucursal;
        private List<SucursalesPorCiudadDto> sucursales = new List<SucursalesPorCiudadDto>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View vista = inflater.Inflate(Resource.Layout.FragmentAfiliacionSucursal, null);
            spnSucursal = vista.FindViewById<Spinner>(Resource.Id.spnAfiliacionSucursal);
            ChkBoxTerminos = vista.FindViewById<CheckBox>(Resource.Id.checkBoxTerminos);
            ChkBoxPromocion = vista.FindViewById<CheckBox>(Resource.Id.checkBoxPromociones);

            // Positions index sucursales, the same list the spinner names are built from, so the
            // two stay aligned; an out-of-range position gives null.
            spnSucursal.ItemSelected += (sender, e) =>
            {
                Sucursal = e.Position >= 0 && e.Position < sucursales.Count ? sucursales[e.Position] : null;
            };

            ConsultarSucursales();

            return vista;
        }

        private async void ConsultarSucursales()
        {
            // Falls back to the app's current activity when Activity is null; if the result is not
            // a CatalogoActivity, showing and hiding progress is simply skipped.
            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            try
            {
                actividad?.SetProgressVisibility(ViewStates.Visible);

                // Missing arguments give city 0.
                int ciudadId = Arguments?.GetInt("CiudadId") ?? 0;
                var respuesta = await AdministradorUsuarios.Instance.ConsultarSucursalesPorCiudad(AdministradorComun.Instance.PaisActualNumerico, ciudadId);

                sucursales = respuesta?.Sucursales?.OrderBy(x => x.Nombre).ToList() ?? new List<SucursalesPorCiudadDto>();
                // Pre-selects the first branch to match the spinner's initial position 0; this is
                // null when the city has no branches.
                Sucursal = sucursales.FirstOrDefault();

                var nombres = sucursales.Select(x => x.Nombre).ToList();
                spnSucursal.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, nombres);
            }
            catch (Exception ex)
            {
                // Errors are only logged, the spinner keeps whatever adapter it had, and the
                // finally block still hides the progress.
                Console.WriteLine("Error en FragmentAfiliacionSucursal -> ConsultarSucursales: " + ex.Message);
            }
            finally
            {
                actividad?.SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
