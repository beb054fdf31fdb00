/*
 * Binds a managed class to the creatable COM coclass for a zipper distortion, which holds two
 * integer settings and three flags. Amplitude and Frequency are ints, and Random, Smooth and Local
 * are bools. Each getter and setter pair shares a dispatch id, and those ids rise by two from one
 * property to the next. All reads and writes go straight to the COM object through extern
 * accessors, so two reads can differ if the object was changed in between. The parent it reports
 * is the enclosing EffectDistortion.
 */
namespace Cyrofen.Interop.DrawStandard
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.Guid("30F2003B-339E-4A52-8F8F-55313D01F0DE")]
    public class EffectZipperDistortionClass : Cyrofen.Interop.VGCore.IVGEffectZipperDistortion, Cyrofen.Interop.DrawStandard.EffectZipperDistortion
    {
        /// <summary>
        /// Same application accessor and dispatch id 1610743808 as the other effect classes in this
        /// namespace.
        /// </summary>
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
        /// Amplitude is a 32-bit int, unlike the double settings of the twister and text-on-path
        /// effects. Fractional values therefore cannot be passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern int get_Amplitude();
        /// <summary>
        /// No bounds are checked here. Zero, negative or very large values reach the object as
        /// given, and any refusal surfaces as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern void set_Amplitude([System.Runtime.InteropServices.In] int pVal);
        /// <summary>
        /// Frequency uses dispatch id 1610743812, shared with its setter below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        public virtual extern int get_Frequency();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        public virtual extern void set_Frequency([System.Runtime.InteropServices.In] int pVal);
        /// <summary>
        /// The three flags are bools that use the interop default for COM calls, a VARIANT_BOOL,
        /// since no MarshalAs overrides it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern bool get_Random();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern void set_Random([System.Runtime.InteropServices.In] bool pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern bool get_Smooth();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern void set_Smooth([System.Runtime.InteropServices.In] bool pVal);
        /// <summary>
        /// Local is the last flag, on dispatch id 1610743818. It is read and written separately
        /// from Random and Smooth, so setting one flag leaves the others as they were.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern bool get_Local();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern void set_Local([System.Runtime.InteropServices.In] bool pVal);
    }
}
