/*
 * Request and reply shapes for the ConvertirSKU exchange. The request pairs a UDN with a product
 * title and id. The reply adds a size id and description to the product id, plus status and
 * message inherited from DtoRespuesta.
 */
using NorvaTor.Core.BL.Usuarios.Dto;
using static NorvaTor.Core.Dto;
using NorvaTor.Core.Negocio;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Productos.Dto
{
    [DataContract]
    public class ProductoIPaperRespuestaDto
    {
        [DataMember]
        public string ProductoId { get; set; }
        [DataMember]
        public string TallaId { get; set; }
        [DataMember]
        public string TallaDescripcion { get; set; }
    }

    [DataContract]
    public class ProductoIPaperDto
    {
        [DataMember]
        public string Titulo { get; set; }

        [DataMember]
        public string ProductoId { get; set; }
    }

    [DataContract]
    public class ConvertirSKUSolicitudDto
    {
        [DataMember]
        public string UDN { get; set; }

        [DataMember]
        public ProductoIPaperDto Producto { get; set; }
    }


    [DataContract]
    public class ConvertirSKURespuestaDto : DtoRespuesta
    {
        [DataMember]
        public ProductoIPaperRespuestaDto Producto { get; set; }

        public ConvertirSKURespuestaDto() { }
        /// <summary>
        /// Lets a failure reply carry only status and message, leaving Producto null.
        /// </summary>
        public ConvertirSKURespuestaDto(EstatusProceso estatusProceso, string mensajeProceso)
            : base(estatusProceso, mensajeProceso)
        {
        }
    }
}
