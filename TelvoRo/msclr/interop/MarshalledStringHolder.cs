/*
 * Copies a managed string into unmanaged memory as null-terminated UTF-16 and writes its address
 * to *_to_object. The pointer stays usable only until Dispose frees that memory.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class MarshalledStringHolder : context_node_base, System.IDisposable
    {
        // Fields
        private IntPtr _ip;

        // Methods
        public unsafe MarshalledStringHolder(char** _to_object, string _from_object)
        {
            this._ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)this._ip.ToPointer();
        }

        private void FreeString()
        {
            // A null string gives IntPtr.Zero from StringToHGlobalUni, and that is never passed to
            // FreeHGlobal.
            if (this._ip != System.IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this._ip);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            this.FreeString();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
