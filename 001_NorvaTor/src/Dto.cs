/*
 * Wraps one string payload in a property named dto.
 */
namespace NorvaTor.Core
{
    public class Dto
    {
        public string dto { get; set; }
    }
}
