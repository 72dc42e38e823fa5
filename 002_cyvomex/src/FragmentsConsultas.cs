/*
 * Builds the fragments for the query screens from enum values. FragmentConsulta sets
 * AdministradorPedidos.Instance.ejecutarFragmentBackStack to true and returns the list fragment
 * for the chosen query type. DetalleConsulta returns the detail fragment for an order id or for a
 * balance status.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using AndroidX.Fragment.App;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex
{
    public static class FragmentsConsultas
    {
        public const string TAG = "FragmentsConsultas";

        public static Fragment FragmentConsulta(TipoConsulta consulta)
        {
            AdministradorPedidos.Instance.ejecutarFragmentBackStack = true;

            Fragment fragment = null;

            switch(consulta)
            {
                case TipoConsulta.Seguimientos: fragment = SeguimientoPedidos(); break;
                case TipoConsulta.Cargos: fragment = CargosCancelacion(); break;
                case TipoConsulta.Compras: fragment = ComprasMensuales(); break;
                case TipoConsulta.Saldos: fragment = Saldos(); break;
            }

            // Stays null for an enum value that no case handles.
            return fragment;

        }

        static Fragment SeguimientoPedidos()
        {
            // Clears the status list held by the shared manager each time a tracking fragment is
            // created.
            AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;

            return new FragmentConsultasPedidos();
        }

        static Fragment CargosCancelacion()
        {
            return new FragmentConsultaCargosCancelacion();
        }

        static Fragment ComprasMensuales()
        {
            return new FragmentConsultaCompras();
        }

        static Fragment Saldos()
        {
            return new FragmentConsultaSaldos();
        }

        /**
         * DETALLES
         * */
        public static Fragment DetalleConsulta(TipoDetalleConsulta detalle, int id, string estatus = null)
        {
            // The id is only used for order details and estatus only for balance details. An
            // unknown detail type falls back to the tracking list, which also clears that status
            // list.
            Fragment fragment;

            switch (detalle)
            {
                case TipoDetalleConsulta.Pedidos: fragment = DetallePedidos(id); break;
                case TipoDetalleConsulta.Saldos: fragment = DetalleSaldos(estatus); break;
                default: fragment = SeguimientoPedidos(); break;
            }

            return fragment;
        }

        static Fragment DetallePedidos(int clavePedido)
        {
            return new FragmentConsultasDetallePedidos(clavePedido);
        }

        static Fragment DetalleSaldos(string estatus)
        {
            return new FragmentConsultaSaldoDetalle(estatus);
        }
    }
}
