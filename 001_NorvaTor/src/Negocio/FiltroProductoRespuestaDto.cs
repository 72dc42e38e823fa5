/*
 * Data contract pairing a language key with a product filter text; ProductoBusquedaDto carries a
 * list of these in its Filtro member.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "FiltroProductoRespuestaDto")]
    public class FiltroProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public FiltroProductoRespuestaDto() { }

        #endregion

        /// <summary>
        /// Clave del idioma
        /// </summary>
        [DataMember]
        public int Idioma { get; set; }

        [DataMember]
        public string Filtro { get; set; }
    }
}
