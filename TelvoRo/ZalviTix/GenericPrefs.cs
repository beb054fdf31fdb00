/*
 * Gives a 24-byte native preference set a nested 64-byte Pref entry. The outer struct declares no
 * members of its own.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZalviTix
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct GenericPrefs
    {
        // Nested Types
        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 64)]
        internal struct Pref
        {
            // Methods
            [SpecialName]
            public unsafe static void CopyFrom(GenericPrefs.Pref* target, GenericPrefs.Pref* source)
            {
                // Pref copying is handed to Module1.cwa and teardown to Module1.cvz, with target
                // passed before source.
                Module1.cwa(target, source);
            }

            [SpecialName]
            public unsafe static void Destroy(GenericPrefs.Pref* target)
            {
                Module1.cvz(target);
            }
        }
    }
}
