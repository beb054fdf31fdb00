/*
 * Declares the shell enums, structures, COM interfaces and DllImports, and on them builds Shell,
 * which gets a 256-pixel image for a path in one of four ways: IShellItemImageFactory, an
 * IThumbnailProvider bound through an IShellItem, or an IExtractImage or IExtractIcon obtained
 * through GetUIObject. Each route ends in FromHBitmap or FromHIcon, which turn the native handle
 * into a frozen BitmapSource and release the handle. The caller picks the route, and every route
 * returns null when its calls fail. ShellUtils uses the same declarations and FromHIcon for system
 * image list icons.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cyrofen.Utilities;
using Cyrofen.Utilities.NativeTypes;

namespace ShellInterop
{
    /// <summary>
    /// Options of IShellItemImageFactory.GetImage.
    /// </summary>
    [Flags]
    public enum SIIGBF
    {
        /// <summary>
        /// Being zero, this is the mode used when no other flag is set, and it cannot be tested
        /// with a bit mask.
        /// </summary>
        SIIGBF_RESIZETOFIT = 0x0,
        SIIGBF_ICONONLY = 0x4,
        SIIGBF_THUMBNAILONLY = 0x8,
        SIIGBF_INCACHEONLY = 0x10,
    }

    [Flags]
    public enum SHGFI : uint
    {
        SHGFI_PIDL = 0x8,
        SHGFI_DISPLAYNAME = 0x200,
        SHGFI_SYSICONINDEX = 0x4000,
    }

    /// <summary>
    /// CharSet.Unicode matches the Unicode SHGetFileInfo imports, so the two strings marshal as
    /// fixed buffers of 260 and 80 UTF-16 characters. Callers pass Marshal.SizeOf of this layout as
    /// cbFileInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    /// <summary>
    /// Two sequential ints, passed by value to GetImage and by reference to GetLocation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SIZE
    {
        public int cx;
        public int cy;

        public SIZE(int cx, int cy)
        {
            this.cx = cx;
            this.cy = cy;
        }
    }

    // Shell interfaces, declared up to the last method used.

    [ComImport, Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellItem
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of throwing, so callers compare it
        /// with 0 and return null otherwise.
        /// </summary>
        [PreserveSig]
        int BindToHandler(IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
    }

    [ComImport, Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellItemImageFactory
    {
        [PreserveSig]
        int GetImage(SIZE size, SIIGBF flags, out IntPtr phbm);
    }

    [ComImport, Guid("e357fccd-a995-4576-b01f-234630154e96"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IThumbnailProvider
    {
        [PreserveSig]
        int GetThumbnail(uint cx, out IntPtr phbmp, out int pdwAlpha);
    }

    [ComImport, Guid("BB2E617C-0920-11d1-9A0B-00C04FC2D6C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IExtractImage
    {
        [PreserveSig]
        int GetLocation([MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPathBuffer, int cch, ref int pdwPriority, ref SIZE prgSize, int dwRecClrDepth, ref int pdwFlags);
        [PreserveSig]
        int Extract(out IntPtr phBmpThumbnail);
    }

    [ComImport, Guid("000214FA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IExtractIcon
    {
        [PreserveSig]
        int GetIconLocation(uint uFlags, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder szIconFile, int cchMax, out int piIndex, out uint pwFlags);
        [PreserveSig]
        int Extract([MarshalAs(UnmanagedType.LPWStr)] string pszFile, uint nIconIndex, out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIconSize);
    }

    /// <summary>
    /// Only GetIcon is called; the slots before it keep the vtable order.
    /// </summary>
    [ComImport, Guid("46EB5926-582E-4017-9FDF-E8998DAA0950"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImageList
    {
        /// <summary>
        /// These placeholders are never called; they only keep GetIcon at its vtable slot, and
        /// removing or reordering one would make GetIcon call a different method.
        /// </summary>
        void Add();
        void ReplaceIcon();
        void SetOverlayImage();
        void Replace();
        void AddMasked();
        void Draw();
        void Remove();
        [PreserveSig]
        int GetIcon(int i, int flags, out IntPtr picon);
    }

    public static class NativeMethods
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        /// <summary>
        /// Overload taking an item ID list; its callers add SHGFI_PIDL so the shell reads the
        /// pointer as a list and not as a path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll")]
        internal static extern int SHGetSpecialFolderLocation(IntPtr hwnd, CSIDL csidl, out IntPtr ppidl);

        [DllImport("shell32.dll")]
        internal static extern int SHGetDesktopFolder(out IShellFolder ppshf);

        /// <summary>
        /// EntryPoint "#727" binds the export by ordinal instead of by name.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "#727")]
        internal static extern int SHGetImageList(SHIL iImageList, ref Guid riid, out IImageList ppv);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SHParseDisplayName(string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        [DllImport("shell32.dll")]
        internal static extern int SHBindToParent(IntPtr pidl, [In] ref Guid riid, out IShellFolder ppv, out IntPtr ppidlLast);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SHCreateItemFromParsingName(string pszPath, IntPtr pbc, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SHDefExtractIcon(string pszIconFile, int iIndex, uint uFlags, out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIconSize);

        [DllImport("shlwapi.dll")]
        internal static extern int StrRetToBSTR(IntPtr pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out string pbstr);

        [DllImport("user32.dll")]
        internal static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }

    /// <summary>
    /// Thumbnails and icons from the Windows shell, as frozen BitmapSources; null when the shell
    /// has none. Windows only.
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// Both sides of the requested image in pixels, used by all four thumbnail routes; for
        /// icons it is also the large icon size.
        /// </summary>
        private const int kSize = 256;
        private static readonly Guid BHID_ThumbnailHandler = new Guid("7b2e650a-8e20-4f4a-b09e-6597afc72fb0");

        /// <summary>
        /// flags: SIIGBF values.
        /// </summary>
        public static ImageSource GetThumbnailFromIShellItemImageFactory(string path, int flags)
        {
            Guid iid = typeof(IShellItemImageFactory).GUID;
            if (NativeMethods.SHCreateItemFromParsingName(path, IntPtr.Zero, ref iid, out object item) != 0)
                return null;
            // On success GetImage hands back an HBITMAP that FromHBitmap converts and deletes; on
            // any other HRESULT the handle is not used.
            return ((IShellItemImageFactory)item).GetImage(new SIZE(kSize, kSize), (SIIGBF)flags, out IntPtr hBitmap) == 0 ? FromHBitmap(hBitmap) : null;
        }

        public static ImageSource GetThumbnailFromIThumbnailProvider(string path)
        {
            // A local copy of each GUID is needed because the imports take them by ref, and
            // readonly fields cannot be passed that way.
            Guid iidItem = typeof(IShellItem).GUID, bhid = BHID_ThumbnailHandler, iid = typeof(IThumbnailProvider).GUID;
            if (NativeMethods.SHCreateItemFromParsingName(path, IntPtr.Zero, ref iidItem, out object item) != 0 ||
                ((IShellItem)item).BindToHandler(IntPtr.Zero, ref bhid, ref iid, out object provider) != 0)
                return null;
            // The alpha type is not used; the bitmap goes through the same FromHBitmap conversion
            // as the other routes.
            return ((IThumbnailProvider)provider).GetThumbnail(kSize, out IntPtr hBitmap, out int alpha) == 0 ? FromHBitmap(hBitmap) : null;
        }

        public static ImageSource GetThumbnailFromIExtractImage(string path)
        {
            IExtractImage extract = GetUIObject(path, typeof(IExtractImage).GUID) as IExtractImage;
            if (extract == null)
                return null;
            StringBuilder location = new StringBuilder(260);
            int priority = 0, flags = 0x40; // IEIFLAG_ORIGSIZE
            SIZE size = new SIZE(kSize, kSize);
            // GetLocation hands the extractor the requested size and flags before Extract runs.
            // Its own HRESULT is not consulted, so only Extract's result decides between an image
            // and null.
            extract.GetLocation(location, location.Capacity, ref priority, ref size, 32, ref flags);
            return extract.Extract(out IntPtr hBitmap) == 0 ? FromHBitmap(hBitmap) : null;
        }

        public static ImageSource GetThumbnailFromIExtractIcon(string path)
        {
            IExtractIcon extract = GetUIObject(path, typeof(IExtractIcon).GUID) as IExtractIcon;
            StringBuilder file = new StringBuilder(260);
            if (extract == null || extract.GetIconLocation(0x2 /* GIL_FORSHELL */, file, file.Capacity, out int index, out uint gilFlags) != 0)
                return null;
            // The high word holds the small icon size and the low word the large one: (16 << 16) |
            // 256 = 0x00100100, a 16-pixel small icon and a 256-pixel large icon.
            uint sizes = (16u << 16) | kSize;
            // S_FALSE asks the caller to extract the icon from the location itself.
            int hr = extract.Extract(file.ToString(), (uint)index, out IntPtr large, out IntPtr small, sizes);
            // When Extract does not return 0, SHDefExtractIcon gets the same file, index and flags
            // and overwrites both handles; null results only when both calls fail.
            if (hr != 0 && NativeMethods.SHDefExtractIcon(file.ToString(), index, gilFlags, out large, out small, sizes) != 0)
                return null;
            // Only the large icon is kept; FromHIcon destroys it after converting it.
            NativeMethods.DestroyIcon(small);
            return FromHIcon(large);
        }

        /// <summary>
        /// The path's object of the given interface from its parent shell folder; null when none.
        /// </summary>
        private static object GetUIObject(string path, Guid iid)
        {
            // SHParseDisplayName allocates the list with the COM allocator, which is why the
            // finally block frees it with FreeCoTaskMem.
            if (NativeMethods.SHParseDisplayName(path, IntPtr.Zero, out IntPtr pidl, 0, out uint attributes) != 0)
                return null;
            try
            {
                Guid iidFolder = typeof(IShellFolder).GUID;
                // The child pointer from SHBindToParent points inside pidl, so GetUIObjectOf must
                // run before the finally block frees pidl.
                if (NativeMethods.SHBindToParent(pidl, ref iidFolder, out IShellFolder parent, out IntPtr child) != 0)
                    return null;
                // One item is requested, so cidl is 1 with a one-element array; any nonzero
                // HRESULT gives null.
                return parent.GetUIObjectOf(IntPtr.Zero, 1, new[] { child }, ref iid, IntPtr.Zero, out object obj) == 0 ? obj : null;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pidl);
            }
        }

        private static BitmapSource FromHBitmap(IntPtr hBitmap)
        {
            if (hBitmap == IntPtr.Zero)
                return null;
            try
            {
                // Int32Rect.Empty converts the whole bitmap. Freeze makes the result read-only, so
                // threads other than its creator can use it.
                BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                // The handle is deleted whether or not conversion throws, so this method owns
                // every HBITMAP passed to it.
                NativeMethods.DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Internal so that ShellUtils.GetFolderIcon can convert image list icons the same way;
        /// like FromHBitmap, it takes ownership of the handle.
        /// </summary>
        internal static BitmapSource FromHIcon(IntPtr hIcon)
        {
            if (hIcon == IntPtr.Zero)
                return null;
            try
            {
                BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                NativeMethods.DestroyIcon(hIcon);
            }
        }
    }
}
