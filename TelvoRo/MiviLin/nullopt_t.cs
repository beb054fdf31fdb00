/*
 * A marker struct with no data, so CopyFrom has nothing to copy.
 */
using System.Runtime.CompilerServices;

namespace MiviLin
{
    [NativeCppClass]
    internal struct nullopt_t
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(nullopt_t* target, nullopt_t* source)
        {
        }
    }
}
