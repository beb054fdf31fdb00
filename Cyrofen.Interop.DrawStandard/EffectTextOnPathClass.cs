/*
 * Binds a managed class to a creatable COM coclass that holds the settings of a text-on-path
 * effect. Those settings are the owning application and effect, the text shape, the path shape,
 * and numeric, enumerated and flag settings for fitting the text. Every member is an extern
 * accessor with no managed body. The runtime forwards each call to the COM object, so all state
 * lives on the unmanaged side and nothing is cached here. Getters and setters come in pairs that
 * share one dispatch id, which is how COM joins them into a single read-write property.
 */
namespace Cyrofen.Interop.DrawStandard
{
    /// <summary>
    /// ComImport together with the Guid below makes `new EffectTextOnPathClass()` create the COM
    /// object with that class id. ClassInterfaceType.None means no class interface is generated, so
    /// callers reach the members through the two implemented interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("30F20039-339E-4A52-8F8F-55313D01F0DE")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class EffectTextOnPathClass : Cyrofen.Interop.VGCore.IVGEffectTextOnPath, Cyrofen.Interop.DrawStandard.EffectTextOnPath
    {
        /// <summary>
        /// InternalCall on an extern method means the runtime sends the call straight to the COM
        /// object; no managed code runs. MarshalAs Interface returns the application as a COM
        /// interface pointer wrapped for managed use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743808)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        /// <summary>
        /// The parent is typed as the general Effect here, while the twister and zipper classes
        /// report an EffectDistortion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743809)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.Effect get_Parent();
        /// <summary>
        /// The getter and set_Text share dispatch id 1610743810, which makes them one COM property.
        /// Giving either a different id would split them apart for late-bound callers, who look
        /// members up by that id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.Shape get_Text();
        /// <summary>
        /// The shape goes in only (In), as an interface pointer. Whether the object accepts a null
        /// or an unsuitable shape is decided inside the COM call, and a failing result comes back
        /// as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern void set_Text([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Cyrofen.Interop.VGCore.Shape ppVal);
        /// <summary>
        /// The path shape is read and written through its own shared id 1610743812, separate from
        /// the text shape's id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Cyrofen.Interop.VGCore.Shape get_Path();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        public virtual extern void set_Path([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Cyrofen.Interop.VGCore.Shape ppVal);
        /// <summary>
        /// DistanceFromPath is a plain double passed by value. No range is checked on the managed
        /// side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern double get_DistanceFromPath();
        /// <summary>
        /// A value the object rejects surfaces as an exception thrown from this call, not as a
        /// silent clamp on the managed side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern void set_DistanceFromPath([System.Runtime.InteropServices.In] double pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern double get_Offset();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern void set_Offset([System.Runtime.InteropServices.In] double pVal);
        /// <summary>
        /// The enum crosses the boundary as its underlying integer, so a value cast from an
        /// arbitrary int reaches the object unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern Cyrofen.Interop.VGCore.cdrFittedOrientation get_Orientation();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern void set_Orientation([System.Runtime.InteropServices.In] Cyrofen.Interop.VGCore.cdrFittedOrientation pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743820)]
        public virtual extern Cyrofen.Interop.VGCore.cdrFittedPlacement get_Placement();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743820)]
        public virtual extern void set_Placement([System.Runtime.InteropServices.In] Cyrofen.Interop.VGCore.cdrFittedPlacement pVal);
        /// <summary>
        /// With no MarshalAs, the bool uses the interop default for COM calls, which is a
        /// VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743822)]
        public virtual extern bool get_PlaceOnOtherSide();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743822)]
        public virtual extern void set_PlaceOnOtherSide([System.Runtime.InteropServices.In] bool pVal);
        /// <summary>
        /// Quadrant, like Orientation, Placement and VertPlacement, is an enum read and written
        /// through one id per property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743824)]
        public virtual extern Cyrofen.Interop.VGCore.cdrFittedQuadrant get_Quadrant();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743824)]
        public virtual extern void set_Quadrant([System.Runtime.InteropServices.In] Cyrofen.Interop.VGCore.cdrFittedQuadrant pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743826)]
        public virtual extern Cyrofen.Interop.VGCore.cdrFittedVertPlacement get_VertPlacement();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743826)]
        public virtual extern void set_VertPlacement([System.Runtime.InteropServices.In] Cyrofen.Interop.VGCore.cdrFittedVertPlacement pVal);
    }
}
