using NorvaTor.Core.Utilerias;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// This class has no DataContract attribute, so DataContractSerializer serializes all public
    /// read/write properties, and the DataMember marks change nothing. Adding the attribute later
    /// would limit output to the marked members.
    /// </summary>
    public class RegistroCreditoRespuestaDto : DtoRespuesta
    {
        /// <summary>
        /// DetallePagos stays null until assigned, so an answer without a payment breakdown can
        /// carry null rather than an empty list. Unset DateTime fields hold DateTime.MinValue
        /// rather than null.
        /// </summary>
        public RegistroCreditoRespuestaDto()
            :base()
        { }

        /// <summary>
		/// Número Credito Solicitado
		/// </summary>
        [DataMember()]
        public decimal CreditoSolicitado { get; set; }

        /// <summary>
        /// No. De pagos a generar
        /// </summary>
        [DataMember()]
        public int NumeroPagos { get; set; }

        /// <summary>
        /// Importe por cada pago en la periodicidad solicitada
        /// </summary>
        [DataMember()]
        public decimal ImportePorPago { get; set; }

        /// <summary>
		/// Fecha del primer pago
		/// </summary>
        [DataMember()]
        public DateTime FechaPrimerPago { get; set; }

        /// <summary>
        /// Fecha del último pago
        /// </summary>
        [DataMember()]
        public DateTime FechaUltimoPago { get; set; }

        /// <summary>
        /// Código de autorización
        /// </summary>
        [DataMember()]
        public int CodigoAutorizacion { get; set; }

        /// <summary>
        /// Identificador unico del crédito en el sistema de crédito
        /// </summary>
        [DataMember()]
        public int IdCredito { get; set; }

        /// <summary>
		/// Fecha en la que se solicito la consulta
		/// </summary>
        [DataMember()]
        public DateTime FechaSolicitud { get; set; }

        /// <summary>
        /// Total del Credito disponible incluidos los días disponibles.
        /// </summary>
        [DataMember()]
        public decimal CreditoDisponible { get; set; }

        /// <summary>
        /// Credito que ya ha sido usado del total de Credito diponible incluidos los días disponibles.
        /// </summary>
        [DataMember()]
        public decimal CreditoUsado { get; set; }

        /// <summary>
        /// Periodicidad de acuerdo a la configuración del sistema de crédito
        /// </summary>
        [DataMember()]
        public string Periodicidad { get; set; }

        /// <summary>
        /// Detalle de los pagos generados.
        /// </summary>
        [DataMember()]
        public List<PagoCredito> DetallePagos { get; set; }
    }

    /// <summary>
    /// Clase con detalle de la respuesta
    /// </summary>
    public class PagoCredito
    {
        /// <summary>
        /// This class also has no DataContract attribute. An unset FechaDePago holds
        /// DateTime.MinValue, and unset amounts and numbers hold 0.
        /// </summary>
        public PagoCredito()
        {

        }
        /// <summary>
        /// Importe del pago
        /// </summary>
        [DataMember()]
        public decimal ImportePago { get; set; }

        /// <summary>
        /// Número de pago
        /// </summary>
        [DataMember()]
        public int NumeroDePago { get; set; }


        /// <summary>
        /// Fecha de pago del credito
        /// </summary>
        [DataMember()]
        public DateTime FechaDePago { get; set; }
    }
}
