/*
 * Releases the handle stored at byte offset 4 of an eight-byte native struct through Module1.crh.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct NativeHandleRelease
    {
        // Methods
        [SpecialName]
        public unsafe static void Release(NativeHandleRelease* target)
        {
            uint handle = *(uint*)((byte*)target + 4);
            // A zero handle means there is nothing held, so the call is skipped.
            if (handle != 0u)
            {
                Module1.crh(handle);
            }
        }
    }
}
