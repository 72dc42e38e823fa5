/*
 * Document shape that pairs an integer bank key with an integer Mensualidad value and a
 * UnidadDeNegocio string for each entry, next to the Id, Type, Md5 and TerminoIndexar fields that
 * the other document classes also carry.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Datos
{
    public class DocumentoMensualidades : IDocBase, IDocumentosMd5
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Md5 { get; set; }
        public bool TerminoIndexar { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null unless the deserializer or a caller fills it.
        /// </summary>
        public List<MensualidadBancoDto> Mensualidades { get; set; }

        public class MensualidadBancoDto
        {
            public int ClaveBanco { get; set; }
            public int Mensualidad { get; set; }
            public string UnidadDeNegocio { get; set; }
        }
    }
}
