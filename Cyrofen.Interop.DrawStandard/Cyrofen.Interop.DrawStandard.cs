#pragma warning disable 1591

namespace Cyrofen.Interop.DrawStandard
{
    /// <summary>
    /// ComImport together with Guid means that writing new EffectContourClass() makes the runtime
    /// activate the COM class with this CLSID, so editing the GUID changes which COM class gets
    /// created. FCanCreate marks the class as creatable. ClassInterfaceType.None stops the runtime
    /// from generating a class interface, so callers reach these members through IVGEffectContour
    /// and the unqualified EffectContour interface.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("30F2002E-339E-4A52-8F8F-55313D01F0DE")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectContourClass : Cyrofen.Interop.VGCore.IVGEffectContour, EffectContour
    {
        
        /// <summary>
        /// The result is marshalled as a COM interface pointer and wrapped in a runtime-callable
        /// wrapper. That wrapper holds a reference on the COM object until it is collected or
        /// released through Marshal.ReleaseComObject. This DispId is also used by get_Application
        /// in every other class here that declares it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        
        /// <summary>
        /// This accessor is read-only, so it uses only one DispId. Its id is one above
        /// get_Application's, and the next property, Direction, starts at 1610743810.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Effect get_Parent();
        
        /// <summary>
        /// This getter and set_Direction share DispId 1610743810, which is what makes them the get
        /// and put halves of one COM property. The enum is returned by value, so it needs no
        /// MarshalAs attribute.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrContourDirection get_Direction();
        
        /// <summary>
        /// The managed side does no range check, so any integer cast to cdrContourDirection is
        /// passed on unchanged. Because the method is not PreserveSig, a failing HRESULT from the
        /// COM object is rethrown as an exception instead of being returned.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Direction([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrContourDirection pVal);
        
        /// <summary>
        /// A read-write pair takes two consecutive DispIds. Direction uses 1610743810 and
        /// 1610743811, so Offset starts at 1610743812.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_Offset();
        
        /// <summary>
        /// The double crosses the boundary as-is. Any limit on the offset is enforced only by the
        /// COM object, and a rejected value shows up to the caller as a thrown COMException.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Offset([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// The step count is a plain 32-bit int, returned directly without conversion. It pairs
        /// with set_Steps through DispId 1610743814.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_Steps();
        
        /// <summary>
        /// Zero and negative values are not filtered here. Whatever the COM object does with them,
        /// including failing the call, happens on the other side of the boundary.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Steps([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// The fountain-fill blend enum is read by value under DispId 1610743816, which
        /// set_ColorBlendType shares.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrFountainFillBlendType get_ColorBlendType();
        
        /// <summary>
        /// This writes the blend type back through the same DispId as the getter. Only the COM
        /// object decides whether the chosen enum member is accepted.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_ColorBlendType([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrFountainFillBlendType pVal);
        
        /// <summary>
        /// The returned Color is a wrapper around a COM interface pointer. The caller owns that
        /// wrapper and can release it with Marshal.ReleaseComObject when finished with it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Color get_OutlineColor();
        
        /// <summary>
        /// Although the parameter is named ppVal, it is an in-only single interface pointer.
        /// MarshalAs Interface passes the COM pointer that sits beneath the managed Color wrapper.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_OutlineColor([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.Color ppVal);
        
        /// <summary>
        /// This getter sits at DispId 1610743820, two above OutlineColor's 1610743818, following
        /// the step of two used for every read-write pair in this class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Color get_FillColor();
        
        /// <summary>
        /// This sends a Color interface pointer in under the same DispId as get_FillColor. As with
        /// the other interface setters here, the managed side adds no null check.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_FillColor([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.Color ppVal);
        
        /// <summary>
        /// This reads the second fill colour under DispId 1610743822. It is reached through a
        /// separate property from FillColor, so reading one does not touch the other on the managed
        /// side.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Color get_FillColorTo();
        
        /// <summary>
        /// This writes the second fill colour as an in-only interface pointer, and pairs with
        /// get_FillColorTo through DispId 1610743822.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_FillColorTo([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.Color ppVal);
        
        /// <summary>
        /// No MarshalAs attribute is given, so this bool uses the COM interop default, the two-byte
        /// VARIANT_BOOL, when crossing the boundary.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern bool get_LinkAcceleration();
        
        /// <summary>
        /// This writes the flag under DispId 1610743824. A true or false value is converted to
        /// VARIANT_BOOL by the default COM marshalling.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_LinkAcceleration([global::System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// This int getter pairs with set_ColorAcceleration under DispId 1610743826. The range of
        /// accepted values is not visible on the managed side.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743826)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_ColorAcceleration();
        
        /// <summary>
        /// The value is forwarded unchecked. A failure reported by the COM object becomes an
        /// exception at this call site.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743826)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_ColorAcceleration([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// This int getter, at DispId 1610743828, is the last read-write pair before the read-only
        /// ContourGroup member.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_SpacingAcceleration();
        
        /// <summary>
        /// This forwards the int to the COM property that get_SpacingAcceleration reads, and no
        /// validation happens on the managed side.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_SpacingAcceleration([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// This is a read-only Shape accessor with no setter, so it uses a single DispId,
        /// 1610743830. As a worked example, that is why EndCapType follows at 1610743831 rather
        /// than 1610743832.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743830)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Shape get_ContourGroup();
        
        /// <summary>
        /// The end-cap enum is read by value. DispId 1610743831 is shared with set_EndCapType.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743831)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrContourEndCapType get_EndCapType();
        
        /// <summary>
        /// This writes the end-cap enum through DispId 1610743831. Unlisted integer values cast to
        /// the enum reach the COM object unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743831)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_EndCapType([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrContourEndCapType pVal);
        
        /// <summary>
        /// This reads the corner enum under DispId 1610743833, two above EndCapType's because
        /// EndCapType is a read-write pair.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743833)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrContourCornerType get_CornerType();
        
        /// <summary>
        /// This writes the corner enum through the getter's DispId, 1610743833. Any rejection
        /// surfaces as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743833)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_CornerType([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrContourCornerType pVal);
        
        /// <summary>
        /// The miter limit crosses as a double under DispId 1610743835, which is the last id used
        /// in this class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743835)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_MiterLimit();
        
        /// <summary>
        /// The double is passed by value and in only. Any bound on the miter limit is enforced only
        /// by the COM object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743835)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_MiterLimit([global::System.Runtime.InteropServices.InAttribute()] double pVal);
    }

    /// <summary>
    /// This is a second creatable COM class. Its GUID differs from EffectContourClass's only in the
    /// first group. Every member is a read-only getter, so instances can be inspected but not
    /// changed through this class.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("30F2002F-339E-4A52-8F8F-55313D01F0DE")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectControlPathClass : Cyrofen.Interop.VGCore.IVGEffectControlPath, EffectControlPath
    {
        
        /// <summary>
        /// This is marshalled as an interface pointer under the same DispId as get_Application in
        /// the other classes. DispIds are scoped to each interface, so the shared number causes no
        /// clash.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        
        /// <summary>
        /// This returns an Effect interface wrapper at DispId 1610743809, following the same
        /// numbering as get_Parent in the other effect classes.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Effect get_Parent();
        
        /// <summary>
        /// This returns an Effects interface wrapper. It uses 1610743810, the same number as
        /// Direction in the contour class, and that reuse is valid only because each COM interface
        /// has its own DispId space.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Effects get_Effects();
    }

    /// <summary>
    /// This creatable class exposes a single read-only string and nothing else, with no Application
    /// or Parent accessors. EffectDistortionClass's get_Custom returns the EffectCustomDistortion
    /// interface that this class implements.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("30F20030-339E-4A52-8F8F-55313D01F0DE")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectCustomDistortionClass : Cyrofen.Interop.VGCore.IVGEffectCustomDistortion, EffectCustomDistortion
    {
        
        /// <summary>
        /// This member uses DispId 1 rather than the large ids used elsewhere. Its BSTR result is
        /// copied into a managed string and freed by the marshaller, and a null BSTR arrives as
        /// null, so callers should check before using the value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_DistortionID();
    }

    /// <summary>
    /// This creatable COM class combines scalar settings with three read-write distortion
    /// sub-objects, one plain action method and a read-only link to the custom-distortion
    /// interface. Its activation GUID is 30F20031-339E-4A52-8F8F-55313D01F0DE.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("30F20031-339E-4A52-8F8F-55313D01F0DE")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectDistortionClass : Cyrofen.Interop.VGCore.IVGEffectDistortion, EffectDistortion
    {
        
        /// <summary>
        /// This is wrapped as an interface pointer under DispId 1610743808, matching
        /// get_Application in the other classes.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        
        /// <summary>
        /// This is a read-only Effect accessor at 1610743809, so Type starts at 1610743810.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Effect get_Parent();
        
        /// <summary>
        /// This returns cdrDistortionType. It is a different enum from the one returned by
        /// EffectDropShadowClass's get_Type, so the two Type members cannot be treated
        /// interchangeably.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrDistortionType get_Type();
        
        /// <summary>
        /// This forwards the distortion enum under DispId 1610743810 with no managed range check.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Type([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrDistortionType pVal);
        
        /// <summary>
        /// This double getter pairs with set_OriginX under DispId 1610743812.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_OriginX();
        
        /// <summary>
        /// This writes OriginX as a double. The value is not checked before it crosses to the COM
        /// object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_OriginX([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// This double getter pairs with set_OriginY under DispId 1610743814.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_OriginY();
        
        /// <summary>
        /// OriginY is written independently of OriginX, so setting both takes two separate
        /// dispatches.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_OriginY([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// This returns the push-pull settings as an interface wrapper under DispId 1610743816. The
        /// caller releases the wrapper when finished with it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.EffectPushPullDistortion get_PushPull();
        
        /// <summary>
        /// This takes a whole EffectPushPullDistortion interface pointer as an in-only argument,
        /// under the same DispId as get_PushPull.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_PushPull([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.EffectPushPullDistortion ppVal);
        
        /// <summary>
        /// This returns the zipper settings as an interface wrapper, under DispId 1610743818.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.EffectZipperDistortion get_Zipper();
        
        /// <summary>
        /// This sends an EffectZipperDistortion pointer in under DispId 1610743818. The managed
        /// side does not check it for null.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Zipper([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.EffectZipperDistortion ppVal);
        
        /// <summary>
        /// This returns the twister settings as an interface wrapper, under DispId 1610743820.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.EffectTwisterDistortion get_Twister();
        
        /// <summary>
        /// This writes an EffectTwisterDistortion pointer. The Twister pair ends at 1610743821,
        /// which leaves 1610743822 free for CenterDistortion.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Twister([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.EffectTwisterDistortion ppVal);
        
        /// <summary>
        /// This is an ordinary method rather than a property accessor, so it has no SpecialName
        /// attribute. It takes no arguments and returns nothing, and any failure reported by the
        /// COM object is thrown as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        public virtual extern void CenterDistortion();
        
        /// <summary>
        /// This read-only accessor takes the single DispId 1610743823. It returns the interface
        /// that EffectCustomDistortionClass implements, so callers read DistortionID through the
        /// object it returns.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743823)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.EffectCustomDistortion get_Custom();
    }

    /// <summary>
    /// This creatable COM class exposes offsets, opacity, feather, perspective, fade, colour and
    /// merge-mode settings. It also has a two-argument SetOffset method and a read-only Shape
    /// accessor. Its GUID is the next one in sequence after EffectDistortionClass's.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("30F20032-339E-4A52-8F8F-55313D01F0DE")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EffectDropShadowClass : Cyrofen.Interop.VGCore.IVGEffectDropShadow, EffectDropShadow
    {
        
        /// <summary>
        /// This wraps an Application interface pointer under DispId 1610743808, the same number
        /// used by the other classes here.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743808)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Application get_Application();
        
        /// <summary>
        /// This is a read-only Effect accessor at 1610743809, one id before the OffsetX pair.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Effect get_Parent();
        
        /// <summary>
        /// This double getter shares DispId 1610743810 with set_OffsetX. SetOffset uses a different
        /// DispId even though it carries the same kind of value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_OffsetX();
        
        /// <summary>
        /// This writes only the X offset. Setting X and Y this way takes two dispatches, whereas
        /// SetOffset sends both doubles in one call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_OffsetX([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// This double getter pairs with set_OffsetY under DispId 1610743812.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_OffsetY();
        
        /// <summary>
        /// This writes the Y offset alone, under DispId 1610743812.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743812)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_OffsetY([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// Opacity is an int here, not a double. Its accepted range is decided by the COM object,
        /// not by this class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_Opacity();
        
        /// <summary>
        /// This forwards the int unchecked. An out-of-range value is either accepted or rejected by
        /// the COM object, and a rejection reaches the caller as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743814)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Opacity([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// This int getter pairs with set_Feather under DispId 1610743816.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_Feather();
        
        /// <summary>
        /// This writes the feather amount as an int under DispId 1610743816.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743816)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Feather([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// This returns cdrFeatherType by value under DispId 1610743818.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrFeatherType get_FeatherType();
        
        /// <summary>
        /// This writes the feather-type enum. Any integer cast to the enum is passed on as-is.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743818)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_FeatherType([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrFeatherType pVal);
        
        /// <summary>
        /// FeatherEdge uses cdrEdgeType, a separate enum from cdrFeatherType, even though the two
        /// properties sit next to each other.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrEdgeType get_FeatherEdge();
        
        /// <summary>
        /// This writes the edge enum under DispId 1610743820, the same id as get_FeatherEdge.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743820)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_FeatherEdge([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrEdgeType pVal);
        
        /// <summary>
        /// This returns cdrDropShadowType under DispId 1610743822. The enum differs from the
        /// distortion class's Type member despite the shared property name.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrDropShadowType get_Type();
        
        /// <summary>
        /// This writes the shadow-type enum, paired with the getter through DispId 1610743822.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Type([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrDropShadowType pVal);
        
        /// <summary>
        /// The angle crosses as a double under DispId 1610743824. Its unit and range are not
        /// expressed on the managed side.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_PerspectiveAngle();
        
        /// <summary>
        /// This writes the perspective angle unchecked under DispId 1610743824.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743824)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_PerspectiveAngle([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// This double getter pairs with set_PerspectiveStretch under DispId 1610743826.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743826)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern double get_PerspectiveStretch();
        
        /// <summary>
        /// This forwards the stretch value as a double, with no managed validation.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743826)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_PerspectiveStretch([global::System.Runtime.InteropServices.InAttribute()] double pVal);
        
        /// <summary>
        /// Fade is an int, read under DispId 1610743828.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_Fade();
        
        /// <summary>
        /// This writes the fade int under DispId 1610743828.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743828)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Fade([global::System.Runtime.InteropServices.InAttribute()] int pVal);
        
        /// <summary>
        /// This returns a Color interface wrapper at DispId 1610743830, the last read-write pair
        /// before SetOffset.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743830)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Color get_Color();
        
        /// <summary>
        /// Like the contour colour setters, this passes a single in-only interface pointer even
        /// though the parameter is named ppVal.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743830)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_Color([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface), global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.Color ppVal);
        
        /// <summary>
        /// This is a plain method at DispId 1610743832, right after the Color pair. Both doubles go
        /// in one dispatch, so the X and Y offsets travel together instead of through two property
        /// puts.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743832)]
        public virtual extern void SetOffset([global::System.Runtime.InteropServices.InAttribute()] double OffsetX, [global::System.Runtime.InteropServices.InAttribute()] double OffsetY);
        
        /// <summary>
        /// This is a read-only Shape accessor using the single DispId 1610743833, which is why
        /// MergeMode follows at 1610743834.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743833)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.Shape get_ShadowGroup();
        
        /// <summary>
        /// This returns cdrMergeMode by value under DispId 1610743834, the highest id in this
        /// class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743834)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern Cyrofen.Interop.VGCore.cdrMergeMode get_MergeMode();
        
        /// <summary>
        /// This writes the merge-mode enum through the same DispId as the getter. Failures are
        /// rethrown as exceptions because the method is not PreserveSig.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1610743834)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_MergeMode([global::System.Runtime.InteropServices.InAttribute()] Cyrofen.Interop.VGCore.cdrMergeMode pVal);
    }
}

#pragma warning restore 1591
