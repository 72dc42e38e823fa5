using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto para obtener la asociacion
    /// del catalogo a consultar
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "CatalogoDto")]
    public class CatalogoDto
    {
        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public CatalogoDto() { }

        #endregion

        #region Propiedades
        /// <summary>
        /// DataMember names are the wire names. Renaming any property here changes the serialized
        /// contract.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// One entry per language, each a TituloDto pairing IdiomaId with the text.
        /// </summary>
        [DataMember]
        public List<TituloDto> Nombre { get; set; }

        [DataMember]
        public string RutaImagenPortada { get; set; }

        [DataMember]
        public string RutaCatalogoDigital { get; set; }

        /// <summary>
        ///  Establece o Obtiene si el catalogo es iPaper
        /// </summary>
        [DataMember]
        public bool EsIpaper { get; set; }
        #endregion
    }
}
