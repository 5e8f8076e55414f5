// Stands in for the DelegateDecompiler package, which NuGet here does not serve. The code uses only its
// [Computed] attribute, which marks a property whose getter a query may expand; nothing here expands it.
using System;

namespace DelegateDecompiler
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ComputedAttribute : Attribute
    {
    }
}
