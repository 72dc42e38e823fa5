/*
 * Data contract for a request to pay an order. It brings together the customer, user and payment
 * method, card or PayPal authorization, billing address, shipping, invoicing data, folios, tax and
 * discount amounts, and pending alternatives. Only members marked DataMember are serialized, under
 * the contract's namespace and name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProcesarPagoOrdenDto")]
    public class ProcesarPagoOrdenDto
    {
        /// <summary>
        /// The constructor sets nothing, so lists and nested DTOs stay null unless a caller or the
        /// serializer fills them.
        /// </summary>
        public ProcesarPagoOrdenDto()
        {
        }

        [DataMember]
        public string AutorizacionPaypal
        {
            get;
            set;
        }

        [DataMember]
        public string ClaveCliente
        {
            get;
            set;
        }

        [DataMember]
        public string ClaveUsuario
        {
            get;
            set;
        }

        [DataMember]
        public TarjetaBancariaDto DatosTarjetaBancaria
        {
            get;
            set;
        }

        [DataMember]
        public string DireccionIP
        {
            get;
            set;
        }

        [DataMember]
        public DireccionDto DireccionFacturacion
        {
            get;
            set;
        }

        [DataMember]
        public string EstrategiaDescuentoAdicionalActiva
        {
            get;
            set;
        }

        [DataMember]
        public Enumerados.FormaPagoOrden FormaPago
        {
            get;
            set;
        }

        [DataMember]
        public bool IsPreventa
        {
            get;
            set;
        }

        [DataMember]
        public string NombreCompletoCliente
        {
            get;
            set;
        }

        /// <summary>
        /// A byte, so the country value must fit in 0 to 255.
        /// </summary>
        [DataMember]
        public byte PaisSolicitud
        {
            get;
            set;
        }

        /// <summary>
        /// May be null, because nothing here creates the list; consumers must handle a missing list
        /// as well as an empty one.
        /// </summary>
        [DataMember]
        public List<string> Folios
        {
            get;
            set;
        }

        [DataMember]
        public string MedioSolicitud
        {
            get;
            set;
        }

        [DataMember]
        public PaqueteriaDto Paqueteria
        {
            get;
            set;
        }

        [DataMember]
        public string RazonSocial
        {
            get;
            set;
        }

        [DataMember]
        public bool IsFacturaRequerida
        {
            get;
            set;
        }

        /// <summary>
        /// Used together with RazonSocial, but nothing here requires either to be set when
        /// IsFacturaRequerida is true.
        /// </summary>
        [DataMember]
        public string RFC
        {
            get;
            set;
        }

        /// <summary>
        /// Decimal amounts carried as given, with no rounding or sign checks in this class.
        /// </summary>
        [DataMember]
        public decimal ImporteImpuestoFlete
        {
            get;
            set;
        }

        [DataMember]
        public decimal TotalDescuentoCarrito
        {
            get;
            set;
        }


        [DataMember]
        public string Udn
        {
            get;
            set;
        }

        /// <summary>
        /// Alternativas por pagar
        /// </summary>
        [DataMember]
        public List<AlternativaPorPagarDto> AlternativasPorPagar
        {
            get;
            set;
        }
    }
}
