/*
 * Declares an opaque eight-byte value type marked as a native C++ class.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace TelvoRo {
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProgressCallbackWrapper { 
        /// <summary>
        /// Supplies the eight bytes of storage; nothing here reads or interprets them.
        /// </summary>
        private long _data;
    };

}
