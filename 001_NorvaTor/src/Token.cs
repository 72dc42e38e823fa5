/*
 * Stored document whose Valor the HTTP handlers read to fill the Token header.
 */
using NorvaTor.Core.Datos;

namespace NorvaTor.Core
{
    public class Token : IDocBase
    {
        public Token()
        {
        }

        public string Id { get; set; }

        public string Type { get; set; }

        public string Valor { get; set; }
    }
}
