/*
 * Data contract pairing a language key with a product color text; ProductoBusquedaDto carries a
 * list of these in its Color member.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ColorProductoRespuestaDto")]
    public class ColorProductoRespuestaDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public ColorProductoRespuestaDto() { }

        #endregion

        [DataMember]
        public int Idioma { get; set; }

        [DataMember]
        public string Color { get; set; }
    }
}
