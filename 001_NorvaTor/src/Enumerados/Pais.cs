/*
 * Country codes with fixed numeric values: Mexico 1, USA 2.
 */
namespace NorvaTor.Core.Enumerados
{
    public enum Pais
    {
        Mexico = 1,
        USA = 2
    }
}
