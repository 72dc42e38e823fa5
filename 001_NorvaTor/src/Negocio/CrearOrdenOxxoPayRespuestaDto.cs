using NorvaTor.Core.Utilerias;
using System;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// This shares the request's contract namespace. Only members marked DataMember are serialized,
    /// along with whatever DtoRespuesta contributes.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.FormasPago", Name = "CrearOrdenOxxoPayRespuestaDto")]
    public class CrearOrdenOxxoPayRespuestaDto : DtoRespuesta
    {
        public CrearOrdenOxxoPayRespuestaDto() : base()
        {
        }

        /// <summary>
        /// Identificador unico de la orden generada en la plataforma de OxxoPay
        /// </summary>
        [DataMember()]
        public string IdOrden { get; set; }

        /// <summary>
        /// Referencia que se usará para identificar el pago evento en nuestro sistema
        /// </summary>
        [DataMember()]
        public string Referencia { get; set; }

        /// <summary>
        /// Importe con formato de moneda
        /// </summary>
        [DataMember()]
        public string ImporteConFormato { get; set; }

        /// <summary>
        /// Concepto de orden de pago
        /// </summary>
        [DataMember()]
        public string Concepto { get; set; }

        /// <summary>
        /// Estatus de orden de pago
        /// </summary>
        [DataMember()]
        public string Estatus { get; set; }

        /// <summary>
        /// Fecha de creación de la orden de pago
        /// </summary>
        [DataMember()]
        public DateTime FechaCreacion { get; set; }

        /// <summary>
        /// Fecha de expiracion de la orden de pago
        /// </summary>
        [DataMember()]
        public DateTime FechaExpiracion { get; set; }

        /// <summary>
        /// Titulo de la ficha
        /// </summary>
        [DataMember()]
        public string TituloFicha { get; set; }

        [DataMember()]
        public string InstruccionesPago { get; set; }

        [DataMember()]
        public string LeyendaComisionOxxo { get; set; }

        [DataMember()]
        public string UrlLogoOxxoPay { get; set; }

        /// <summary>
        /// HtmlFicha can be absent. Nothing in this class sets it or ties it to any request flag.
        /// </summary>
        [DataMember()]
        public string HtmlFicha { get; set; }

        /// <summary>
        /// This is unsigned, so it can never hold a negative value. Nothing here keeps it in step
        /// with FechaExpiracion, so whoever fills the response must set both.
        /// </summary>
        [DataMember()]
        public uint FechaUnixExpiracion { get; set; }
    }
}
