/*
 * Reply shapes for the price verifier. DtoRespuestaVerificador carries status, prices, discounts
 * and product details, and nests lists of discounts, views and promotions plus a size wrapper.
 * AdministradorVerificador fills it by copying each field from the service reply.
 */
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Verificador.Dto
{
    /// <summary>
    /// ClaveTalla is a byte, so size keys outside 0 to 255 cannot be held.
    /// </summary>
    public class TallasProductoDto
    {
        [DataMember]
        public byte ClaveTalla { get; set; }
        [DataMember]
        public string DescripcionTalla { get; set; }
    }

    /// <summary>
    /// Public fields rather than properties; ImgTs is nullable, so a missing value stays null
    /// instead of 0.
    /// </summary>
    public class VistasDto
    {
        [DataMember]
        public string Vista;
        [DataMember]
        public long? ImgTs;
    }

    public class DescuentosDto
    {
        [DataMember]
        public string DescuentoCliente;
        [DataMember]
        public string EscaleraDescuento;
    }

    /// <summary>
    /// Wraps the size list in one object, so the sizes are reached through Tallas.TallasProducto.
    /// </summary>
    public class TallasDto
    {
        [DataMember]
        public List<TallasProductoDto> TallasProducto;
    }

    /// <summary>
    /// AdministradorVerificador judges success from EstatusProceso and a non-empty MensajeProceso,
    /// not from any price field.
    /// </summary>
    [DataContract]
    public class DtoRespuestaVerificador
    {
       


        [DataMember]
        public EstatusProceso EstatusProceso { get; set; }
        [DataMember]
        public string MensajeProceso { get; set; }

        [DataMember]
        public string Clasificacion { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public double DescuentoConsumidor { get; set; }
        [DataMember]
        public double DescuentoEstrella { get; set; }
        [DataMember]
        public string Imagen { get; set; }
        /// <summary>
        /// Modelo is long, but the positional constructor takes a byte, so values above 255 can
        /// only be set through this property.
        /// </summary>
        [DataMember]
        public long Modelo { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public double PrecioBase { get; set; }
        [DataMember]
        public double PrecioConsumidor { get; set; }
        [DataMember]
        public double PrecioEstrella { get; set; }
        [DataMember]
        public string ProductoId { get; set; }
        [DataMember]
        public string Udn { get; set; }
        [DataMember]
        public List<DescuentosDto> Descuentos { get; set; }
        [DataMember]
        public TallasDto Tallas { get; set; }
        [DataMember]
        public List<VistasDto> Vistas { get; set; }
        [DataMember]
        public List<PromocionesDto> Promociones { get; set; }

        public DtoRespuestaVerificador() { }
        /// <summary>
        /// Assigns each argument to the property of the same name, and the list and TallasDto
        /// arguments are stored as given, not copied.
        /// </summary>
        public DtoRespuestaVerificador(EstatusProceso estatusProceso, string mensajeProceso, 
            string clasificacion, string code, double descuentoConsumidor, double descuentoEstrella, List<DescuentosDto> descuentos, string imagen,
            byte modelo, string nombre, double precioBase, double precioConsumidor, double precioEstrella, string productoId, List<PromocionesDto> promociones,
            TallasDto tallas, string udn, List<VistasDto> vistas)
        {
            EstatusProceso = estatusProceso;
            MensajeProceso = mensajeProceso;
            Clasificacion = clasificacion;
            Code = code;
            DescuentoConsumidor = descuentoConsumidor;
            DescuentoEstrella = descuentoEstrella;
            Descuentos = descuentos;
            Imagen = imagen;
            Modelo = modelo;
            Nombre = nombre;
            PrecioBase = precioBase;
            PrecioConsumidor = precioConsumidor;
            PrecioEstrella = precioEstrella;
            ProductoId = productoId;
            Promociones = promociones;
            Tallas = tallas;
            Udn = udn;
            Vistas = vistas;
        }

    }

    /// <summary>
    /// Importe and PorcentajeDescuento are text, so any arithmetic on them needs parsing by the
    /// caller.
    /// </summary>
    public class PromocionesDto
    {
        [DataMember]
        public string Importe;
        [DataMember]
        public string NombrePromocion;
        [DataMember]
        public string PorcentajeDescuento;
    }
}
