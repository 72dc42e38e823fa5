/*
 * Pairs a product value with its Udn for a price-verifier request.
 */
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.BL.Verificador.Dto
{
    public class VerificadorPreciosDto
    {
        public string Producto { get; set; }
        public string Udn { get; set; }
    }
}
