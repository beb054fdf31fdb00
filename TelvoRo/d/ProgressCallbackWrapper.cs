/*
 * Declares an opaque eight-byte value type marked as a native C++ class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace d
{
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct ProgressCallbackWrapper
    {
        /// <summary>
        /// The only field; its eight bytes fill the whole declared size.
        /// </summary>
        private long alignmentMember;
    }
}
