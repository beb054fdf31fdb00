/*
 * Collects objects in _clean_up_list and, on Dispose, disposes each entry that implements
 * IDisposable in list order. Other entries are skipped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class marshal_context : IDisposable
    {
        internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void CleanUp()
        {
            foreach (object current in this._clean_up_list)
            {
                IDisposable disposable = current as IDisposable;
                if (disposable != null)
                {
                    // An exception from one entry ends the loop, and later entries are then not
                    // disposed.
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.CleanUp();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
