/*
 * Binds a managed class to the creatable COM coclass for an ellipse. The ellipse has a type, start
 * and end angles, a direction flag, a center and horizontal and vertical radii. Each of these is a
 * property whose getter and setter share a dispatch id. Four plain methods move two values per
 * call: SetCenterPosition and GetCenterPosition for the center, SetRadius and GetRadius for the
 * radii. They cover the same data as the CenterX, CenterY, HRadius and VRadius properties in one
 * call each instead of two. No state is held on the managed side; every call reaches the COM
 * object.
 */
namespace Cyrofen.Interop.DrawStandard
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("30F2003C-339E-4A52-8F8F-55313D01F0DE")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class EllipseClass : Cyrofen.Interop.VGCore.IVGEllipse, Cyrofen.Interop.DrawStandard.Ellipse
    {
        /// <summary>
        /// The ellipse type is an enum passed as its underlying integer. A cast from an undefined
        /// int reaches the object unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743808)]
        public virtual extern Cyrofen.Interop.VGCore.cdrEllipseType get_Type();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743808)]
        public virtual extern void set_Type([System.Runtime.InteropServices.In] Cyrofen.Interop.VGCore.cdrEllipseType pVal);
        /// <summary>
        /// The angles are doubles passed by value. Their unit and range are not checked on the
        /// managed side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern double get_StartAngle();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743810)]
        public virtual extern void set_StartAngle([System.Runtime.InteropServices.In] double pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        public virtual extern double get_EndAngle();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743812)]
        public virtual extern void set_EndAngle([System.Runtime.InteropServices.In] double pVal);
        /// <summary>
        /// Clockwise is a bool that uses the COM interop default, VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern bool get_Clockwise();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743814)]
        public virtual extern void set_Clockwise([System.Runtime.InteropServices.In] bool pVal);
        /// <summary>
        /// CenterX and CenterY each cost a separate COM call. Reading both here costs two round
        /// trips, while GetCenterPosition returns both in one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern double get_CenterX();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743816)]
        public virtual extern void set_CenterX([System.Runtime.InteropServices.In] double pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern double get_CenterY();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743818)]
        public virtual extern void set_CenterY([System.Runtime.InteropServices.In] double pVal);
        /// <summary>
        /// HRadius and VRadius are separate properties with their own dispatch ids, so setting one
        /// through its setter leaves the other as it was.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743820)]
        public virtual extern double get_HRadius();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743820)]
        public virtual extern void set_HRadius([System.Runtime.InteropServices.In] double pVal);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743822)]
        public virtual extern double get_VRadius();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Runtime.InteropServices.DispId(1610743822)]
        public virtual extern void set_VRadius([System.Runtime.InteropServices.In] double pVal);
        /// <summary>
        /// Sets both center coordinates in one COM call. Two calls to set_CenterX and set_CenterY
        /// would leave the ellipse briefly at a mixed position between them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743824)]
        public virtual extern void SetCenterPosition([System.Runtime.InteropServices.In] double PositionX, [System.Runtime.InteropServices.In] double PositionY);
        /// <summary>
        /// Both coordinates come back through out parameters written by the COM call. If the call
        /// fails it throws, so the variables should not be read after an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743825)]
        public virtual extern void GetCenterPosition(out double PositionX, out double PositionY);
        /// <summary>
        /// Optional with DefaultParameterValue(0d) lets a C# caller omit VRadius. For example,
        /// SetRadius(5) sends HRadius 5 and VRadius 0; how the object treats that zero is up to the
        /// COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743826)]
        public virtual extern void SetRadius([System.Runtime.InteropServices.In] double HRadius, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(0d)] double VRadius);
        /// <summary>
        /// Returns both radii through out parameters in one call, pairing with SetRadius as
        /// GetCenterPosition pairs with SetCenterPosition.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743827)]
        public virtual extern void GetRadius(out double HRadius, out double VRadius);
    }
}
