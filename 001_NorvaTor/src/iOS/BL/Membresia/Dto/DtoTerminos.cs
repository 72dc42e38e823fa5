/*
 * Carries one description string and has no logic of its own.
 */
namespace NorvaTor.Core.iOS.BL.Membresia.Dto
{
    public class DtoTerminos
    {
        public string Descripcion { get; set; }

    }
}
