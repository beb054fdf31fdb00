using System;

namespace Cyrofen.Utilities.NativeTypes
{
    // Win32 values: these go to the shell APIs.

    /// <summary>
    /// Shell special folders.
    /// </summary>
    public enum CSIDL
    {
        CSIDL_DRIVES = 0x11,
        CSIDL_NETWORK = 0x12,
        CSIDL_COMMON_DOCUMENTS = 0x2E,
    }

    /// <summary>
    /// System image list sizes.
    /// </summary>
    public enum SHIL
    {
        SHIL_LARGE = 0,
        SHIL_EXTRALARGE = 2,
        SHIL_JUMBO = 4,
    }

    [Flags]
    public enum SHCONTF
    {
        SHCONTF_FOLDERS = 0x20,
    }

    [Flags]
    public enum SHGDN
    {
        SHGDN_INFOLDER = 0x1,
        SHGDN_FORPARSING = 0x8000,
    }

    [Flags]
    public enum SFGAO : uint
    {
        SFGAO_NONE = 0,
    }
}
