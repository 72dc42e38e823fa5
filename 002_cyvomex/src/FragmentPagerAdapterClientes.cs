/*
 * Feeds a two-page pager for a contact's detail. Page 0 is the operations fragment and page 1 is
 * the shipping-address fragment. The caller creates both and passes them in ready-made. Page
 * titles are read from the resources of the app's current activity.
 */
using AndroidX.Fragment.App;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    /// <summary>
    /// Pestañas del detalle del contacto: movimientos (operaciones) y direccion de envio.
    /// </summary>
    public class FragmentPagerAdapterClientes : FragmentPagerAdapter
    {
        private readonly FragmentOperacionesClientes fragmentOperaciones;
        private readonly FragmentDireccionCliente fragmentDireccion;

        /// <summary>
        /// The address and contact arguments are not kept; only the two fragments are stored.
        /// </summary>
        public FragmentPagerAdapterClientes(FragmentManager fm, DireccionDto direccion, ContactoDto contacto, FragmentOperacionesClientes fragmentOperaciones, FragmentDireccionCliente fragmentDireccion)
            : base(fm)
        {
            this.fragmentOperaciones = fragmentOperaciones;
            this.fragmentDireccion = fragmentDireccion;
        }

        public override int Count => 2;

        public override Fragment GetItem(int position)
        {
            // Any position other than 0 returns the address fragment.
            return position == 0 ? (Fragment)fragmentOperaciones : fragmentDireccion;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            var recursos = ZalvazoApp.ActividadActual.Resources;
            return new Java.Lang.String(position == 0 ? recursos.GetString(Resource.String.movimientos) : recursos.GetString(Resource.String.direccion_envio));
        }
    }
}
