using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using Cyrofen.Utilities.NativeTypes;
using ShellInterop;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// A folder of the Windows shell namespace. Methods after GetDisplayNameOf are not declared.
    /// </summary>
    [ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellFolder
    {
        void ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref SFGAO pdwAttributes);
        [PreserveSig]
        int EnumObjects(IntPtr hwnd, SHCONTF grfFlags, out IEnumIDList ppenumIDList);
        void BindToObject(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
        void BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);
        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);
        void CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, out IntPtr ppv);
        void GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref SFGAO rgfInOut);
        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, [In] ref Guid riid, IntPtr rgfReserved, [MarshalAs(UnmanagedType.Interface)] out object ppv);
        /// <summary>
        /// pName points to a STRRET buffer.
        /// </summary>
        void GetDisplayNameOf(IntPtr pidl, SHGDN uFlags, IntPtr pName);
    }

    /// <summary>
    /// Enumerator of item ID lists. Skip, Reset and Clone are not declared.
    /// </summary>
    [ComImport, Guid("000214F2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumIDList
    {
        /// <summary>
        /// 0 (S_OK) while items are returned.
        /// </summary>
        [PreserveSig]
        int Next(uint celt, out IntPtr rgelt, out int pceltFetched);
    }

    /// <summary>
    /// Names, icons and folders of the Windows shell namespace. Windows only.
    /// </summary>
    public static class ShellUtils
    {
        /// <summary>
        /// Index of the path's icon in the system image list.
        /// </summary>
        public static int GetFolderIconIndex(string path)
        {
            SHFILEINFO info = new SHFILEINFO();
            NativeMethods.SHGetFileInfo(path, 0, ref info, Marshal.SizeOf(info), SHGFI.SHGFI_SYSICONINDEX);
            return info.iIcon;
        }

        public static int GetFolderIconIndex(CSIDL csidl)
        {
            return GetSpecialFolderInfo(csidl, SHGFI.SHGFI_SYSICONINDEX).iIcon;
        }

        public static string GetFolderName(CSIDL csidl)
        {
            return GetSpecialFolderInfo(csidl, SHGFI.SHGFI_DISPLAYNAME).szDisplayName;
        }

        private static SHFILEINFO GetSpecialFolderInfo(CSIDL csidl, SHGFI flags)
        {
            SHFILEINFO info = new SHFILEINFO();
            NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out IntPtr pidl);
            try
            {
                NativeMethods.SHGetFileInfo(pidl, 0, ref info, Marshal.SizeOf(info), flags | SHGFI.SHGFI_PIDL);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pidl);
            }
            return info;
        }

        /// <summary>
        /// The icon at the index of the system image list of that size, frozen; null when missing.
        /// </summary>
        public static ImageSource GetFolderIcon(int index, SHIL size)
        {
            Guid iid = typeof(IImageList).GUID;
            if (NativeMethods.SHGetImageList(size, ref iid, out IImageList images) != 0)
                return null;
            images.GetIcon(index, 0x1 /* ILD_TRANSPARENT */, out IntPtr hIcon);
            return Shell.FromHIcon(hIcon);
        }

        public static IShellFolder GetShellFolder(CSIDL csidl)
        {
            NativeMethods.SHGetDesktopFolder(out IShellFolder desktop);
            NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out IntPtr pidl);
            try
            {
                return GetShellFolder(desktop, pidl);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pidl);
            }
        }

        /// <summary>
        /// The child folder of the parent named by the item ID list.
        /// </summary>
        public static IShellFolder GetShellFolder(IShellFolder parent, IntPtr pidl)
        {
            Guid iid = typeof(IShellFolder).GUID;
            parent.BindToObject(pidl, IntPtr.Zero, ref iid, out object folder);
            return (IShellFolder)folder;
        }

        /// <summary>
        /// Enumerator of the folder's items of the kinds in flags; null when there is none.
        /// </summary>
        public static IEnumIDList GetEnumerator(IShellFolder folder, SHCONTF flags)
        {
            folder.EnumObjects(IntPtr.Zero, flags, out IEnumIDList list);
            return list;
        }

        public static string GetDisplayName(IShellFolder folder, IntPtr pidl, SHGDN flags)
        {
            // STRRET: a type field and a union of up to MAX_PATH characters, pointer-aligned.
            IntPtr strret = Marshal.AllocCoTaskMem(272);
            try
            {
                folder.GetDisplayNameOf(pidl, flags, strret);
                NativeMethods.StrRetToBSTR(strret, pidl, out string name);
                return name;
            }
            finally
            {
                Marshal.FreeCoTaskMem(strret);
            }
        }
    }
}
