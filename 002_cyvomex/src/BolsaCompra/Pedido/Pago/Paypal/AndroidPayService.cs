/*
 * Confirms a PayPal-paid order with the backend and then shows FragmentConfirmarPago with the
 * outcome. GuardarPago sends the current order's customer name and the PayPal response message to
 * ConfirmarPedidoPagadoMovil and stores the reply on the current PagoGlobal. Every outcome clears
 * the back stack and replaces the container with a new confirmation fragment. Only the message and
 * error text differ between outcomes: success, a known backend error in UltimoMensajeError, or any
 * other failure.
 */
using System;
using System.Threading.Tasks;
using NorvaTor.Core;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using AndroidX.Fragment.App;
using CyvoMex.Utilerias.Clases;
using Plugin.CurrentActivity;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Paypal
{
    public class AndroidPayService
    {
        public static async Task GuardarPago(DtoRespuesta response)
        {
            try
            {
                string nombreEn = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.NombreCliente;

                PagoGlobal pagoGlobal = AdministradorPedidos.Instance.PagoActual;

                // Stores the reply on the shared current payment, and the check below reads it
                // back from there; an exception thrown by this call also ends in the catch blocks.
                pagoGlobal.RespuestaConfirmarPedidoMovil = await AdministradorPedidos.Instance.ConfirmarPedidoPagadoMovil(null, null, nombreEn, null, false, FormaPagoOrden.Paypal, response.MensajeProceso);

                if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmarPedidoMovil != null)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    FragmentTransaction ft = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                    ft.SetCustomAnimations(Resource.Animation.anim_slide_in, Resource.Animation.anim_slide_out, Resource.Animation.anim_slide_in_pop, Resource.Animation.anim_slide_out_pop);
                    ft.AddToBackStack(null);
                    // On success the fragment gets the PayPal message and an empty error text, and
                    // only this branch registers it under FragmentConfirmarPago.TAG.
                    FragmentConfirmarPago fragmentConfirmarPago = new FragmentConfirmarPago(string.Empty, response.MensajeProceso, FormaPagoOrden.Paypal, string.Empty);
                    ft.Replace(Resource.Id.container, fragmentConfirmarPago, FragmentConfirmarPago.TAG);
                    ft.Commit();
                }
                else if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                {
                    // Throwing here routes to the ExcepcionLocal handler, which is what passes
                    // UltimoMensajeError on as the fourth argument.
                    throw new ExcepcionLocal();
                }
                else
                {
                    // A null reply with no error text falls through to the general handler and its
                    // generic message.
                    throw new Exception();
                }
            }
            catch (ExcepcionLocal ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                System.Console.WriteLine(ex.Message);
                FragmentTransaction ft = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                ft.SetCustomAnimations(Resource.Animation.anim_slide_in, Resource.Animation.anim_slide_out, Resource.Animation.anim_slide_in_pop, Resource.Animation.anim_slide_out_pop);
                ft.AddToBackStack(null);
                // This handler is listed before the general Exception one, so it is the handler
                // that receives ExcepcionLocal and can show the backend's error text.
                FragmentConfirmarPago fragmentConfirmarPago = new FragmentConfirmarPago(string.Empty, response.MensajeProceso, FormaPagoOrden.Paypal, AdministradorPedidos.UltimoMensajeError);
                ft.Replace(Resource.Id.container, fragmentConfirmarPago);
                ft.Commit();
            }
            catch (Exception ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                System.Console.WriteLine(ex.Message);
                FragmentTransaction ft = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                ft.SetCustomAnimations(Resource.Animation.anim_slide_in, Resource.Animation.anim_slide_out, Resource.Animation.anim_slide_in_pop, Resource.Animation.anim_slide_out_pop);
                ft.AddToBackStack(null);
                // Overwrites MensajeProceso on the caller's response object with the localized
                // payment-error title before showing it.
                response.MensajeProceso = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.titulo_error_al_realizar_pago);
                FragmentConfirmarPago fragmentConfirmarPago = new FragmentConfirmarPago(string.Empty, response.MensajeProceso, FormaPagoOrden.Paypal, string.Empty);
                ft.Replace(Resource.Id.container, fragmentConfirmarPago);
                ft.Commit();
            }
        }
    }
}
