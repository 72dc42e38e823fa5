using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto para la consulta de la descripcion de un producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ConsultaProductosLuceneDto")]
    public class ConsultaProductosLuceneDto
    {
        #region Metodos
        /// <summary>
        /// Constructor
        /// </summary>
        public ConsultaProductosLuceneDto()
        {
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Identificador del idioma
        /// </summary>
        [DataMember]
        public int Idioma { get; set; }

        /// <summary>
        /// Sent as given. Together with Pais, Matriz and PaginaActual it forms the query.
        /// </summary>
        [DataMember]
        public string Criterio { get; set; }

        [DataMember]
        public int Pais { get; set; }

        [DataMember]
        public string Matriz { get; set; }

        /// <summary>
        /// Pagina del catalogo que esta consultando el usuario
        /// </summary>
        [DataMember]
        public int PaginaActual { get; set; }

        /// <summary>
        /// A list of codes. An empty list and a null list serialize differently, so callers should
        /// choose deliberately.
        /// </summary>
        [DataMember]
        public List<string> Codes { get; set; }

        /// <summary>
        /// Free text, passed through unchanged.
        /// </summary>
        [DataMember]
        public string Estructura { get; set; }
        #endregion
    }
}
