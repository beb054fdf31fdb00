/*
 * A 12-byte native value whose copy goes to Module1.csx and whose teardown goes to Module1.cst.
 * Both hooks take raw pointers, with target passed before source.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct NativeVectorHandle
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(NativeVectorHandle* target, NativeVectorHandle* source)
        {
            Module1.csx(target, source);
        }

        [SpecialName]
        public unsafe static void Destroy(NativeVectorHandle* target)
        {
            Module1.cst(target);
        }
    }
}
