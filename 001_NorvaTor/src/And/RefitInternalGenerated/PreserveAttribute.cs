/*
 * Marks code for the Xamarin linker to keep; the linker matches the attribute by name. AllMembers
 * asks it to keep every member of a marked type, and Conditional keeps a member only when its type
 * survives.
 */
using System.Diagnostics.CodeAnalysis;

namespace NorvaTor.Core.And.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
    sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
