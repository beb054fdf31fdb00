// Native glue: it calls the native core (Module1), which is not here, so it stays out of the build.
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics;
using global::System.IO;
using global::System.Reflection;
using global::System.Resources;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ExceptionServices;
using global::System.Runtime.InteropServices;
using global::System.Security;
using global::System.Security.Permissions;
using global::System.Windows;
using global::System.Windows.Controls;
using global::System.Windows.Input;
using global::System.Windows.Interop;
using global::System.Windows.Media;
using global::System.Windows.Media.Imaging;
using global::System.Xml;

namespace TelvoRo
{
    public partial class StreamWrapper : Stream
    {
        private unsafe IStream* m_pStream;

        /// <summary>
        /// Both branches run gea and then base.Dispose with the same disposing flag, and the
        /// finally blocks make base disposal happen even when gea throws. The attribute lets
        /// exceptions for corrupted process state, such as access violations raised in native code,
        /// reach this method's exception handling.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.gea();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.gea();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}

/// <summary>
/// Hosts a native window in WPF and keeps the creation delegate pointer and the custom data passed
/// to its constructor.
/// </summary>
public class WPFHwndHost : HwndHost, IKeyboardInputSink
{
    private unsafe MiviLin.WindowCreateDelegate* m_CreateDelegate;
    private string m_Data;

    public unsafe WPFHwndHost(string customData, MiviLin.WindowCreateDelegate* createDelegate)
    {
        this.m_CreateDelegate = createDelegate;
        this.m_Data = customData;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool TabInto(TraversalRequest request)
    {
        // Gives native focus to the hosted window's handle, then sends message 135 to whichever
        // window now has focus. Any nonzero reply is reported as a successful tab into the host.
        IntPtr handle = this.Handle;
        Module1.SetFocus((HWND__*)handle.ToPointer());
        int msg = Module1.SendMessageW(Module1.GetFocus(), 135u, 0u, 0);
        return msg != 0;
    }

    protected override void DestroyWindowCore(HandleRef hwnd)
    {
    }
}

public class CManagedInteropDS
{
    /// <summary>
    /// Raw pointer to the bind object. UnBind only sets it to null, after which GetBind returns
    /// null and InvokeEvent does nothing.
    /// </summary>
    private unsafe Framework.IBaseBind* m_pBind;

    public unsafe CManagedInteropDS(Framework.IBaseBind* rBind)
    {
        this.m_pBind = rBind;
    }

    public unsafe void UnBind()
    {
        this.m_pBind = null;
    }

    public unsafe Framework.IBaseBind* GetBind()
    {
        return this.m_pBind;
    }

    public unsafe void InvokeEvent()
    {
        // The pointer is read once into a local, so the null check and the call use the same
        // value. It is passed on cast to IEventBind*.
        Framework.IBaseBind* pBind = this.m_pBind;
        if (pBind != null)
        {
            Module1.dim((Framework.IEventBind*)pBind);
        }
    }
}
