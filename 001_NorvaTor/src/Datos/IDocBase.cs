/*
 * Requires each implementer to expose a settable string Id and Type.
 */
namespace NorvaTor.Core.Datos
{
    public interface IDocBase
    {
        string Id { get; set; }
        string Type { get; set; }
    }
}
