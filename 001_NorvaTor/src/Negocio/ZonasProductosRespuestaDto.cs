using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Clase para exponer los datos de las zonas 
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ZonasProductosRespuestaDto")]
    public class ZonasProductosRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public ZonasProductosRespuestaDto() { }

        #endregion

        #region Propiedades

        [DataMember]
        public string ZonaId { get; set; }

        /// <summary>
        /// Nullable prices: null means no price was sent. It must not be read as zero, since 0 is a
        /// real value.
        /// </summary>
        [DataMember]
        public decimal? StarPrice { get; set; }

        /// <summary>
        /// Price sits next to StarPrice and PrecioBase. All three are independent and may be null
        /// separately.
        /// </summary>
        [DataMember]
        public decimal? Price { get; set; }

        /// <summary>
        /// Precio base predeterminado
        /// </summary>
        [DataMember]
        public decimal? PrecioBase { get; set; }

        #endregion
    }
}
