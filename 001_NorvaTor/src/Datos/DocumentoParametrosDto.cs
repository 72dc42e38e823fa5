/*
 * Document that carries string parameter pairs (IdParametro, Valor) next to the common Id, Type,
 * Md5 and TerminoIndexar fields.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    public class DocumentoParametrosDto : IDocBase, IDocumentosMd5
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public bool TerminoIndexar { get; set; }
        /// <summary>
        /// Nothing here rejects two entries with the same IdParametro, so readers must pick between
        /// them.
        /// </summary>
        public List<ParametroDto> Parametros { get; set; }

        public class ParametroDto
        {
            public string IdParametro { get; set; }
            public string Valor { get; set; }
        }
    }
}
