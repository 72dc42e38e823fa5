/*
 * Request shapes for registering a return and for two related calls. A return request names the
 * UDN and client, then nests one entry per product line. Each entry can carry a defect with a
 * description and photo strings. Card-payment data sits beside the products and nests bank-card
 * details. The transfer-code update and the candidate query are flat records keyed by the same UDN
 * and client-key strings.
 */
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Cambios.Dto
{
    [DataContract]
    public class RegistrarDevolucionSolicitudDto
    {
        [DataMember]
        public string UDN { get; set; }
        [DataMember]
        public string ClienteId { get; set; }
        /// <summary>
        /// If the sender omits this flag, it deserializes as false.
        /// </summary>
        [DataMember]
        public bool ProcesarConGuia { get; set; }
        [DataMember]
        public List<ProductosDevolucionDto> Productos { get; set; }
        [DataMember]
        public DatosTarjetaDto DatosTarjeta { get; set; }
    }

    [DataContract]
    public class DefectoDto
    {
        [DataMember]
        public string Descripcion { get; set; }
        /// <summary>
        /// Photos travel as plain strings; this type does not fix their encoding or limit how many
        /// there are.
        /// </summary>
        [DataMember]
        public List<string> Fotografias { get; set; }
    }
    [DataContract]
    public class ProductosDevolucionDto
    {
        [DataMember]
        public int MotivoCambioId { get; set; }
        [DataMember]
        public int FolioVenta { get; set; }
        [DataMember]
        public string ProductoId { get; set; }
        [DataMember]
        public int TallaId { get; set; }
        [DataMember]
        public int PromocionId { get; set; }
        [DataMember]
        public string CodeId { get; set; }
        /// <summary>
        /// Cantidad is an int with no range check here, so zero or negative counts pass through
        /// unchanged.
        /// </summary>
        [DataMember]
        public int Cantidad { get; set; }
        [DataMember]
        public DefectoDto Defecto { get; set; }
    }

    [DataContract]
    public class DatosTarjetaDto
    {
        [DataMember]
        public int FolioPago { get; set; }
        [DataMember]
        public string CodigoAutorizacion { get; set; }
        [DataMember]
        public decimal Importe { get; set; }
        [DataMember]
        public TarjetaBancariaDto DatosTarjetaBancaria { get; set; }

    }

    [DataContract]
    public class ActualizacionCodigoTransferenciaDto
    {
        [DataMember]
        public int TipoTransferencia { get; set; }
        [DataMember]
        public string Codigo { get; set; }
        [DataMember]
        public string UDN { get; set; }
        [DataMember]
        public string ClaveCliente { get; set; }
    }

    [DataContract]
    public class Candidatos
    {
        [DataMember]
        public int TipoCliente { get; set; }
        /// <summary>
        /// FechaInicio is a string, so the date format is left to the sender and the receiving
        /// side.
        /// </summary>
        [DataMember]
        public string FechaInicio { get; set; }
        [DataMember]
        public int TipoProducto { get; set; }
        [DataMember]
        public string UDN { get; set; }
        [DataMember]
        public string ClaveCliente { get; set; }
    }
}
