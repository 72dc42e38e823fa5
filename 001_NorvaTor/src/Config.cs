/*
 * Gathers the app's settings in one place: fixed flags, service tokens, service and image
 * addresses, and canned bank replies. Almost every member is a read-only getter that returns a
 * constant or picks between two constants by EsDesarrollo. Because EsDesarrollo returns false,
 * every such getter takes its non-development branch. PagoSeguro is the only member that holds
 * state, so each Config instance keeps its own value. Each read of RespuestaBanco or
 * RespuestaBancoUSA builds a fresh reply object.
 */
using System;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core
{
    public class Config
    {
        /// <summary>
        /// Fixed at false; nothing in this class lets it change at run time.
        /// </summary>
        public bool Debug
        {
            get
            {
                return false;
            }
        }
        public bool EsDesarrollo
        {
            get
            {
                //False para salida a Producción
                return false;
            }
        }
        public bool ImprimirLlamada
        {
            get
            {
                //False para compilar a PRODUCCION
                //No imprime el objeto que se envía al servicio
                return true;
            }
        }
        /// <summary>
        /// Fixed at false, like Debug.
        /// </summary>
        public bool PagoTarjetaSimulado
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The only writable member: an auto-property that starts false and keeps whatever a caller
        /// sets on this Config instance, unlike the computed getters around it.
        /// </summary>
        public bool PagoSeguro { get; set; }

        public string Token
        {
            get
            {
                // With EsDesarrollo false this branch is never taken, so callers receive the
                // production token.
                if (EsDesarrollo)
                {
                    return "<TOKEN_DESARROLLO>";
                }
                else
                {
                    return "<TOKEN_PRODUCCION>";
                }
            }
        }
        public string TokenPago
        {
            get
            {
                return "<TOKEN_PAGO>";
            }
        }
        /************************* URL Servicios OXXO Pay *******************/
        public string UrlOxxoPay
        {
            get
            {
                // The condition is negated here and in the address getters below. The first return
                // is the non-development one, which is the branch that runs while EsDesarrollo is
                // false.
                if (!EsDesarrollo)
                    return "http://172.18.47.160";
                else
                    return "http://192.168.24.25";
            }
        }

        public string UrlBase
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://desarrollo.catalogo.example/dos";
                }
                else
                {
                    return "http://203.0.113.10:8282";
                }
            }
        }

        /// <summary>
        /// Returns fixed text rather than an address, whatever EsDesarrollo says.
        /// </summary>
        public string URLToken
        {
            get
            {
                return "ok";
            }
        }


        public string UrlPagoBanco
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://192.168.24.50:8282/DOS/";
                }
                else
                {
                    return "http://203.0.113.10:8282";
                }
            }
        }

        public string UrlPagoStripe
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://192.168.24.50:8282/DOS/";
                }
                else
                {
                    return "http://192.168.24.25";
                }
            }
        }

        public string UrlPagoSeguro
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://192.168.24.25/AccesoSeguroProxy";
                }
                else
                {
                    return "http://203.0.113.10:8282/AccesoSeguroProxy";
                }
            }
        }
        public string UrlPremia
        {
            get
            {
                if (!EsDesarrollo)
                {
                    //Producción
                    return "https://test-lealtad.catalogo.example/ServicioInterfaceAdVenta.svc/api/ObtenerProgreso?";
                }
                else
                {
                    return "http://203.0.113.10:8282/Adventa/ServicioInterfaceAdVenta.svc/api/ObtenerProgreso?";
                }
            }
        }
        public string UrlMembresiaBeneficios
        {
            get
            {
                // In this getter and the four membership getters after it, the non-development
                // branch returns an empty string. With EsDesarrollo false, callers get an empty
                // string instead of an address.
                if (!EsDesarrollo)
                {
                    return "";
                }
                else
                {
                    return "http://192.168.6.65:9095/ServicioInterfaceMembresiaZalvazo.svc/api/ConsultarBeneficios";
                }
            }
        }
        public string UrlMembresiaTerminos
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "";
                }
                else
                {
                    return "http://192.168.6.65:9095/ServicioInterfaceMembresiaZalvazo.svc/api/mostrarTerminodCondiciones";
                }
            }
        }
        public string UrlDatosMembresia
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "";
                }
                else
                {
                    // The address ends with a question mark, ready for a query string to be
                    // appended.
                    return "http://192.168.6.65:9095/ServicioInterfaceMembresiaZalvazo.svc/api/showMembresiaBDD?";
                }
            }
        }
        public string UrlVerMembresia
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "";
                }
                else
                {
                    return "https://uat-membresia.catalogo.example/ServicioInterfaceMembresiaZalvazo.svc/api/showRegistro";
                }
            }
        }
        public string UrlCargarConfig
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "";
                }
                else
                {
                    return "http://192.168.6.65:9095/ServicioInterfaceMembresiaZalvazo.svc/api/cargarConfig";
                }
            }
        }

        /// <summary>
        /// Each read builds a new reply with Clave 1 and an authorization code of "1234" followed
        /// by Random.Next(10, 99), which yields 10 through 98. For example, a draw of 57 gives
        /// "123457". Two reads return different objects and may return different codes.
        /// </summary>
        public RespuestaDto RespuestaBanco
        {
            get
            {
                return new RespuestaDto
                {
                    Clave = 1,
                    CodigoAutorizacion = "1234" + new Random().Next(10, 99).ToString()
                };
            }
        }

        /// <summary>
        /// Same shape as RespuestaBanco but with Clave 0 and the prefix "4321", so a draw of 12
        /// gives "432112".
        /// </summary>
        public RespuestaDto RespuestaBancoUSA
        {
            get
            {
                return new RespuestaDto
                {
                    Clave = 0,
                    CodigoAutorizacion = "4321" + new Random().Next(10, 99).ToString()
                };
            }
        }

        public string UrlImagenesPromociones
        {
            get

            {
                if (!EsDesarrollo)
                {
                    return "http://cdn-img.catalogo.example/ProduccionMovil/DA/";

                }
                else
                {
                    return "https://cdn-imgmoviles.catalogo.example/Produccion/";

                }
            }
        }
        //URL de ACCESO A DOCUMENTOS
        public string UrlDocumentos
        {
            get
            {
                // Both branches return the same address, so EsDesarrollo has no effect on this
                // value; the same holds for UrlImagenesCarruselMenu.
                if (!EsDesarrollo)
                {
                    return "http://192.168.24.19/Previo/AM/DOCUMENTOS/";

                }
                else
                {

                    return "http://192.168.24.19/Previo/AM/DOCUMENTOS/";
                }
            }
        }
        //URL PARA ACCESO A IMAGENES
        public string UrlImagenes
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://192.168.24.61/Previo/AM/";

                }
                else
                {
                    return "http://cdn-imgmoviles.catalogo.example/Produccion/";

                }
            }
        }
        public string UrlImagenesCarruselMenu
        {
            get
            {
                if (!EsDesarrollo)
                {
                    return "http://cdn-img.catalogo.example/ProduccionMovil/DA/";

                }
                else
                {

                    return "http://cdn-img.catalogo.example/ProduccionMovil/DA/";
                }
            }
        }

    }

}
