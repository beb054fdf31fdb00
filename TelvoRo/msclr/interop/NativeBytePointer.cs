/*
 * Owns a native byte buffer at _ptr and releases it on Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class NativeBytePointer : context_node_base, System.IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void FreeBuffer()
        {
            Module1.FreeRawMemory((void*)this._ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the same pointer with Module1.FreeRawMemory, the first directly
            // and the second through FreeBuffer.
            if (disposing)
            {
                Module1.FreeRawMemory((void*)this._ptr);
            }
            else
            {
                this.FreeBuffer();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
