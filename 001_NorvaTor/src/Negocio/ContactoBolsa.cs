/*
 * Contact record extended with a quantity and a total amount.
 */
namespace NorvaTor.Core.Negocio
{
    public class ContactoBolsa : ContactoDto
    {
        public int Cantidad { get; set; }
        public double Total { get; set; }
    }
}
