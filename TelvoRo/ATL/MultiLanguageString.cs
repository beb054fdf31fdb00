/*
 * Managed mirrors of native value types that have a fixed size and no managed fields, each with
 * static hooks that work on raw pointers. CopyFrom and Destroy hand their pointers to Module1
 * functions, target before source. NativeIntWrapper is the exception: it copies its four bytes in
 * managed code and has no Destroy. Callers must pass pointers to blocks at least as large as the
 * declared Size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct MultiLanguageString
{
    // Methods
    [SpecialName]
    public unsafe static void CopyFrom(MultiLanguageString* target, MultiLanguageString* source)
    {
        // Both pointers are passed on unchanged, and the Module1 function decides what is copied.
        Module1.ConcatLocalizedStrings(target, source);
    }

    [SpecialName]
    public unsafe static void Destroy(MultiLanguageString* target)
    {
        // The cast to std.NativeStringStorage* changes only the pointer type; the eight bytes
        // themselves are not converted.
        Module1.cly((std.NativeStringStorage*)target);
    }
}
namespace ATL
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NativeValueHandle
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(NativeValueHandle* target, NativeValueHandle* source)
        {
            Module1.CopyAtlString(target, source);
        }

        [SpecialName]
        public unsafe static void Destroy(NativeValueHandle* target)
        {
            Module1.DisposeAtlStringHandle(target);
        }
    }
}
namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct NativeBufferHandle
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(NativeBufferHandle* target, NativeBufferHandle* source)
        {
            Module1.csq(target, source);
        }

        [SpecialName]
        public unsafe static void Destroy(NativeBufferHandle* target)
        {
            Module1.cmk(target);
        }
    }
}
namespace MiviLin
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct Stream
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(Stream* target, Stream* source)
        {
            Module1.AppendStream(target, source);
        }

        [SpecialName]
        public unsafe static void Destroy(Stream* target)
        {
            Module1.ReleaseStream(target);
        }
    }
}
namespace ATL
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NativeBlockHandle
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(NativeBlockHandle* target, NativeBlockHandle* source)
        {
            Module1.AssignAtlBuffer(target, source);
        }

        [SpecialName]
        public unsafe static void Destroy(NativeBlockHandle* target)
        {
            Module1.ResetAtlBuffer(target);
        }
    }
}
namespace MiviLin
{
    /// <summary>
    /// This is the only mirror here that copies in managed code. The four bytes at source are
    /// written over target as one int, and since there is no Destroy, nothing is released.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NativeIntWrapper
    {
        // Methods
        [SpecialName]
        public unsafe static void CopyFrom(NativeIntWrapper* target, NativeIntWrapper* source)
        {
            *(int*)target = *(int*)source;
        }
    }
}
