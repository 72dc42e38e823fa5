/*
 * Reports the outcome of processing an order payment, adding payment details to the status and
 * message kept by DtoRespuesta. Each constructor fills a different subset of the payment fields
 * and leaves the rest at their defaults, zero or null. Consumers must therefore know which
 * overload produced the object before reading a field.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ProcesarPagoOrdenRespuestaDto")]
    public class RegistroOrdenCompraRespuestaDto : DtoRespuesta
    {
        public RegistroOrdenCompraRespuestaDto()
        {

        }

        public RegistroOrdenCompraRespuestaDto(EstatusProceso estatusMensaje, string mensajeEstatusProceso) :
            base(estatusMensaje, mensajeEstatusProceso)
        {

        }

        /// <summary>
        /// Fills every payment field except FechaLimitePago, which stays null.
        /// </summary>
        public RegistroOrdenCompraRespuestaDto(EstatusProceso estatusMensaje, string mensajeEstatusProceso,
                                                int estatusCargoTarjeta, string referenciaPago,
                                                long folioOrden, string fecha)
            : base(estatusMensaje, mensajeEstatusProceso)
        {
            EstatusCargoTarjeta = estatusCargoTarjeta;
            ReferenciaPago = referenciaPago;
            FolioOrden = folioOrden;
            Fecha = fecha;
        }

        /// <summary>
        /// Sets the folio, the reference and the payment deadline; Fecha stays null and
        /// EstatusCargoTarjeta stays 0.
        /// </summary>
        public RegistroOrdenCompraRespuestaDto(EstatusProceso estatusMensaje, string mensajeEstatusProceso,
                                           string fechaLimitePago, string referenciaPago, long folioOrden)
            : base(estatusMensaje, mensajeEstatusProceso)
        {
            FolioOrden = folioOrden;
            ReferenciaPago = referenciaPago;
            FechaLimitePago = fechaLimitePago;
        }

        /// <summary>
        /// The folioPago argument is stored in FolioOrden, so passing 42 gives FolioOrden 42, while
        /// ReferenciaPago and FechaLimitePago stay null.
        /// </summary>
        public RegistroOrdenCompraRespuestaDto(EstatusProceso estatusMensaje, string mensajeEstatusProceso,
                                               string fechaPago, long folioPago)
            : base(estatusMensaje, mensajeEstatusProceso)
        {
            Fecha = fechaPago;
            FolioOrden = folioPago;
        }

        [DataMember]
        public int EstatusCargoTarjeta { get; set; }

        /// <summary>
        /// Dates are carried as text, so their format is whatever the caller supplied.
        /// </summary>
        [DataMember]
        public string Fecha { get; set; }

        [DataMember]
        public string FechaLimitePago { get; set; }

        [DataMember]
        public long FolioOrden { get; set; }

        [DataMember]
        public string ReferenciaPago { get; set; }
    }
}
