/*
 * Document that lists banks as pairs of a numeric ClaveBanco and a NombreBanco. It also carries
 * Id, Type, an Md5 value and an indexing-finished flag.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    public class DocumentoBancosDto : IDocBase, IDocumentosMd5
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public bool TerminoIndexar { get; set; }
        public List<BancoDto> Bancos { get; set; }

        public class BancoDto
        {
            public int ClaveBanco { get; set; }
            public string NombreBanco { get; set; }
        }
    }
}
