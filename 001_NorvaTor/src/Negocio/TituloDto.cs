using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Datos de nombre idioma - titulo
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "TituloDto")]
    public class TituloDto
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TituloDto()
        { }

        /// <summary>
        /// Obtiene o establece el idioma
        /// </summary>
        [DataMember]
        public int IdiomaId { get; set; }

        /// <summary>
        /// Obtiene o establece el titulo
        /// </summary>
        [DataMember]
        public string Nombre { get; set; }
    }
}
