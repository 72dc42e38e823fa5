using NorvaTor.Core.Utilerias;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Clase para guardar la respuesta a registrar un crédito con Opciones del crédito disponibles
    /// </summary>
    public class OpcionesPagoCreditoRespuestaDto : DtoRespuesta
    {
        /// <summary>
        /// OpcionesPagoCredito stays null until it is assigned, so readers must handle null as well
        /// as an empty list. This class has no DataContract attribute, so DataContractSerializer
        /// serializes every public read/write property and ignores the DataMember marks.
        /// </summary>
        public OpcionesPagoCreditoRespuestaDto()
            : base()
        { }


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
        /// Detalle de las opciones de pago 
        /// </summary>
        [DataMember()]
        public List<OpcionPagoCredito> OpcionesPagoCredito { get; set; }
    }

    /// <summary>
    /// Detalle opciones de pago a generar
    /// </summary>
    public class OpcionPagoCredito
    {
        /// <summary>
        /// This class has no DataContract attribute, so all public properties are serialized,
        /// including unmarked ones. Adding the attribute would silently drop CreditoSolicitado,
        /// NumeroPagos, ImportePorPago and Seleccionado from the payload.
        /// </summary>
        public OpcionPagoCredito()
        {

        }

        /// <summary>
		/// Número Credito Solicitado
		/// </summary>
        public decimal CreditoSolicitado { get; set; }

        /// <summary>
        /// No. De pagos a generar
        /// </summary>
        public int NumeroPagos { get; set; }

        /// <summary>
        /// Importe por cada pago en la periodicidad solicitada
        /// </summary>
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
        /// This carries no DataMember mark. It travels only while the class has no DataContract
        /// attribute.
        /// </summary>
        public bool Seleccionado { get; set; }
    }
}
