/*
 * Binds a managed class to the creatable COM coclass for a twister distortion, whose only setting
 * of its own is an angle. The angle's getter and setter share one dispatch id, which joins them
 * into a single COM property. The class has no managed state: each extern accessor forwards to the
 * COM object. The parent it reports is the enclosing EffectDistortion, not the general Effect.
 */
namespace Cyrofen.Interop.DrawStandard
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.Guid("30F2003A-339E-4A52-8F8F-55313D01F0DE")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectTwisterDistortionClass : Cyrofen.Interop.VGCore.IVGEffectTwisterDistortion, Cyrofen.Interop.DrawStandard.EffectTwisterDistortion
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743808)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743809)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.EffectDistortion get_Parent();
        /// <summary>
        /// The angle is a double passed by value; no unit or range is enforced on the managed side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern double get_Angle();
        /// <summary>
        /// Shares dispatch id 1610743810 with get_Angle. A value the COM object refuses comes back
        /// as an exception from this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern void set_Angle([System.Runtime.InteropServices.In] double pVal);
    }
}
