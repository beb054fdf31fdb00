/*
 * Binds a managed class to the creatable COM coclass for an export filter, with five members on
 * dispatch ids 1 to 5. Reset and Finish are calls with no arguments or results. HasDialog reports
 * a flag that callers can check before calling ShowDialog, which takes an int window handle and
 * returns a bool. ExternalSettings returns a string and is marked hidden in the type library.
 * Nothing enforces an order among these calls on the managed side; each goes straight to the COM
 * object.
 */
namespace Cyrofen.Interop.DrawStandard
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("30F2003E-339E-4A52-8F8F-55313D01F0DE")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class ExportFilterClass : Cyrofen.Interop.VGCore.ICyrofenExportFilter, Cyrofen.Interop.DrawStandard.ExportFilter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern void Reset();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern void Finish();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern bool get_HasDialog();
        /// <summary>
        /// hWnd is an int that defaults to 0 when omitted, through Optional and
        /// DefaultParameterValue. The bool result uses the COM default marshaling, VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern bool ShowDialog([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(0)] int hWnd);
        /// <summary>
        /// FHidden hides this property from type-library browsers without blocking calls. The
        /// result is marshaled from a COM BSTR into a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.InteropServices.TypeLibFunc(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string get_ExternalSettings();
    }
}
