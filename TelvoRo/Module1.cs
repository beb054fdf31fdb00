/*
 * Declares process-wide state and native entry points that the program's managed code calls into.
 * The static fields are pinned at fixed addresses and shared by every caller. The extern methods
 * reach Win32, the C runtime, ATL string and buffer routines, and native tray, stream, container,
 * localized-string, XML, lock and messaging objects. No method here has a managed body, so each
 * call crosses into native code with raw pointers that the caller owns and must keep valid for the
 * call. Many entries take a target object plus a caller-supplied result slot, and the set pairs
 * creating or acquiring calls with reset, release, free or dispose calls for teardown.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using ATL;
using std;
using g;
using MiviLin;
using PeldavelTray;
using PeldavelSCI;
using PeldavelCloud.Storage;
using Peldavel;
using TinyXPath;
using WindowPainter;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps this static's storage at one address for its whole lifetime, so
    /// a pointer taken to it, including one held by native code, stays valid. Being static, it is
    /// one instance shared by all callers.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress PrimaryProgress;

    /// <summary>
    /// An int static that reads as zero until some code assigns it; its address is pinned for the
    /// same reason as the progress fields.
    /// </summary>
    [FixedAddressValueType]
    internal static int PrimaryIndex;

    /// <summary>
    /// Second pinned progress slot; it is separate storage from PrimaryProgress, so writes to one
    /// never show in the other.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress SecondaryProgress;

    /// <summary>
    /// Zero by default like PrimaryIndex; a pointer handed out to this field keeps working because
    /// its address is fixed.
    /// </summary>
    [FixedAddressValueType]
    internal static int SecondaryIndex;

    /// <summary>
    /// Third pinned progress slot; like the others it is shared by every thread that touches this
    /// class, with no locking declared here.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress TertiaryProgress;

    /// <summary>
    /// A static bool reads false until something sets it, so any check against it before that
    /// assignment sees the uninitialized state.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsInitialized;

    /// <summary>
    /// Fourth pinned progress slot, with the same fixed-address lifetime as the other three.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress QuaternaryProgress;

    /// <summary>
    /// Typed as a pointer to parameterless unmanaged function pointers, so dereferencing it yields
    /// a callable slot. It is null until assigned and cannot be dereferenced or called through
    /// while null.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// An untyped native pointer, null by default; its fixed address lets native code read or
    /// update it in place.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* ExitHandle;

    /// <summary>
    /// An int counter at a fixed address; its default is zero.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitCount;

    /// <summary>
    /// Unsigned, so it cannot go negative; decrementing it past zero wraps around to uint.MaxValue
    /// rather than failing.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Same type as the end pointer above; both hold addresses of parameterless function-pointer
    /// slots and are null until assigned.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Bound by name to KERNEL32's DecodePointer, which turns a value made by EncodePointer in this
    /// process back into the plain pointer. The ReliabilityContract states it neither corrupts
    /// state nor fails, so it may be called inside constrained execution regions such as cleanup
    /// code that must not be cut short.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Counterpart of DecodePointer: an encoded value is meaningful only after decoding in the same
    /// process. Anything stored encoded must pass through DecodePointer before it is dereferenced
    /// or called; for example, DecodePointer(EncodePointer(p)) yields p again.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// MethodImplOptions.Unmanaged puts the body in native code, and PreserveSig keeps the native
    /// signature with no HRESULT-to-exception translation. SuppressUnmanagedCodeSecurity skips the
    /// per-call security stack walk. The CAtlComModule pointer must be valid for the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void UnregisterComModule(CAtlComModule* module);

    /// <summary>
    /// ThisCall passes text as the native object pointer of a member call. The result is marshaled
    /// as a one-byte bool (U1), so only that byte decides true or false. SetLastError makes the
    /// runtime save the thread's last error right after the call, so Marshal.GetLastWin32Error
    /// reports this call's error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsAtlStringEmpty(NativeStringBase* text);

    /// <summary>
    /// Takes no arguments, so a call carries no detail about which parameter or value was rejected.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void ReportInvalidParameter();

    /// <summary>
    /// A C runtime routine that does not return to its caller, so code placed after a call to it is
    /// not reached.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// message is a narrow, null-terminated 8-bit string; the caller keeps its buffer alive for the
    /// call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ReportErrorMessage(sbyte* message);

    /// <summary>
    /// A C++ runtime routine that raises a native C++ exception described by throwInfo and does not
    /// return normally. The exception object must be valid when the call is made.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    /// <summary>
    /// Returns a raw pointer; the signature transfers no ownership, so the caller has no declared
    /// duty to free it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ProviderRegistry* GetRegistryProvider();

    /// <summary>
    /// The one-byte bool return is read from the stream's native state, which must still be open
    /// and valid.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsStreamAtEnd(Stream* stream);

    /// <summary>
    /// Both arguments are Stream pointers of the same type, so swapping them still compiles; the
    /// order passed decides which stream is the source.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* CopyStreamTo(Stream* stream, Stream* other);

    /// <summary>
    /// Shares its two-Stream-pointer shape with CopyStreamTo, so the same care over argument order
    /// applies.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* AppendStream(Stream* stream, Stream* other);

    /// <summary>
    /// size is a uint, so one call moves at most uint.MaxValue bytes; buffer must hold at least
    /// size readable bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool WriteStreamBytes(Stream* stream, void* buffer, uint size);

    /// <summary>
    /// result is caller-provided storage for the returned handle, so the caller allocates it before
    /// the call and releases it afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetStreamOwner(Stream* stream, NativeValueHandle* result);

    /// <summary>
    /// The separate bytesRead output lets a read report a count below size, so callers check both
    /// the bool and the count. buffer must have room for size bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool ReadStreamBytes(Stream* stream, void* buffer, uint size, uint* bytesRead);

    /// <summary>
    /// position is an absolute unsigned offset, unlike MoveStreamPosition, which moves relative to
    /// a chosen origin.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool SeekStreamTo(Stream* stream, ulong position);

    /// <summary>
    /// offset is signed, so it can move backward, and origin picks the base. For example, from
    /// position 100 with origin set to the current position, an offset of -40 lands at 60; the new
    /// position comes back as a ulong.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong MoveStreamPosition(Stream* stream, long offset, uint origin);

    /// <summary>
    /// Unsigned result; with GetStreamSize it gives the bytes left. For example, size 1000 and
    /// position 600 leave 400. If position ever exceeds size, that subtraction wraps to a huge
    /// value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong GetStreamPosition(Stream* stream);

    /// <summary>
    /// Returns a ulong, so sizes above 4 GiB fit, but they cannot pass in one WriteStreamBytes or
    /// ReadStreamBytes call because those take a uint size.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong GetStreamSize(Stream* stream);

    /// <summary>
    /// A one-byte bool; check it before ReadStreamBytes when the stream's mode is not known.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsStreamReadable(Stream* stream);

    /// <summary>
    /// The write-side twin of IsStreamReadable, with the same one-byte bool marshaling.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsStreamWritable(Stream* stream);

    /// <summary>
    /// ownsStream is marshaled as one byte and passed straight through to the native side, which
    /// decides what holding the COM stream means.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* CopyStreamToComStream(Stream* stream, IStream* comStream, [MarshalAs(UnmanagedType.U1)] bool ownsStream);

    /// <summary>
    /// The bool result reports whether the native commit succeeded; a false return is not turned
    /// into an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool CommitStream(Stream* stream);

    /// <summary>
    /// Takes two localized-string pointers and returns one; both inputs must be live for the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe MultiLanguageString* ConcatLocalizedStrings(MultiLanguageString* text, MultiLanguageString* other);

    /// <summary>
    /// Returns a WTrayItems pointer; whether it is the same object passed in is decided by native
    /// code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WTrayItems* ReleaseTrayItems(WTrayItems* items);

    /// <summary>
    /// Initializes the WTrayItem storage that item points to. All char pointers are null-terminated
    /// UTF-16 strings, visible is marshaled as one byte, and attributes is a native map. id and
    /// guid are both Guid pointers, so swapping them compiles silently, and every argument must
    /// stay valid for the whole call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WTrayItem* InitializeTrayItem(WTrayItem* item, Guid* id, char* owner, Guid* guid, char* name, AssetType assetType, char* description, char* tooltip, char* path, [MarshalAs(UnmanagedType.U1)] bool visible, char* iconPath, char* label, NativeAttributeMap* attributes);

    /// <summary>
    /// Returns a Guid pointer rather than a Guid value; read or copy it while the item is still
    /// alive.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Guid* GetTrayItemId(WTrayItem* item);

    /// <summary>
    /// The owner comes back as a NativeValueHandle pointer, the same handle type used for the other
    /// text fields of an item.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemOwner(WTrayItem* item);

    /// <summary>
    /// Returns a pointer like GetTrayItemId; both are Guid pointers, so it is easy to read one
    /// where the other was meant.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Guid* GetTrayItemGuid(WTrayItem* item);

    /// <summary>
    /// Returns a handle pointer for the name, not a managed string; turning it into text needs the
    /// ATL string calls declared below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemName(WTrayItem* item);

    /// <summary>
    /// AssetType is returned by value, so it stays usable after the item is released, unlike the
    /// pointer-returning getters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AssetType GetTrayItemAssetType(WTrayItem* item);

    /// <summary>
    /// Returns a handle pointer like the other text getters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemDescription(WTrayItem* item);

    /// <summary>
    /// Returns the tooltip as a handle pointer, the same form as the description.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemTooltip(WTrayItem* item);

    /// <summary>
    /// The path comes back as a handle pointer, the same form as the other text fields.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemPath(WTrayItem* item);

    /// <summary>
    /// One-byte bool; this reads back the visible flag given to InitializeTrayItem.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsTrayItemVisible(WTrayItem* item);

    /// <summary>
    /// The icon path comes back as a handle pointer, the same as the other text fields.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemIconPath(WTrayItem* item);

    /// <summary>
    /// The label comes back as a handle pointer, the same as the other text fields.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayItemLabel(WTrayItem* item);

    /// <summary>
    /// Returns the same kind of NativeAttributeMap pointer that InitializeTrayItem takes as its
    /// last argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeAttributeMap* GetTrayItemAttributes(WTrayItem* item);

    /// <summary>
    /// Gives the calling process's default heap handle, which HeapAlloc, HeapReAlloc, HeapSize and
    /// HeapFree take as their first argument.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* GetProcessHeap();

    /// <summary>
    /// Allocates size bytes from heap and returns a null pointer on failure unless flags ask for
    /// exceptions. The block must be released with HeapFree on the same heap handle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* HeapAlloc(void* heap, uint flags, uint size);

    /// <summary>
    /// Returns nonzero on success. memory must come from heap; freeing it twice, or through another
    /// heap, corrupts that heap.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HeapFree(void* heap, uint flags, void* memory);

    /// <summary>
    /// A successful resize may move the block, so after it only the returned pointer is valid. On a
    /// null return the original block is untouched and still owned by the caller.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* HeapReAlloc(void* heap, uint flags, void* memory, uint size);

    /// <summary>
    /// Reports the block's size in bytes, or (uint)-1 on failure, so compare against that value
    /// before using the result as a length.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint HeapSize(void* heap, uint flags, void* memory);

    /// <summary>
    /// Frees every block of that heap at once, leaving all pointers into it dangling. It is not
    /// meant for the heap returned by GetProcessHeap.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int HeapDestroy(void* heap);

    /// <summary>
    /// The @ lets C# use the keyword new as a method name; size is in bytes and the result is
    /// untyped raw memory.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* @new(uint size);

    /// <summary>
    /// Takes the exception object and a rethrow flag as an int, where nonzero and zero are the two
    /// cases.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int rethrow);

    /// <summary>
    /// Returns an int size with no arguments, so it depends only on the runtime's own state.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();

    /// <summary>
    /// Takes exception pointers and answers with an int; a nonzero result marks a rethrow.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    /// <summary>
    /// Registers the exception object from exceptionPointers with the frame data in frameInfo; both
    /// pointers are untyped, so no type checking protects the call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* frameInfo);

    /// <summary>
    /// An int-returning filter over exception pointers, a type and flags, with buildObject passed
    /// through as an untyped pointer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildObject);

    /// <summary>
    /// C runtime free; passing a pointer from HeapAlloc or another allocator here corrupts memory,
    /// so each block goes back to the routine that made it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void free(void* memory);

    /// <summary>
    /// Reads the thread's current last error, which runtime work between calls can overwrite. For
    /// the SetLastError declarations in this class, Marshal.GetLastWin32Error returns the value
    /// saved right after each call instead.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern uint GetLastError();

    /// <summary>
    /// ThisCall with text as the object being assigned and source left as the value read from.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AssignAtlString(NativeValueHandle* text, NativeValueHandle* source);

    /// <summary>
    /// text is the native object pointer (ThisCall); the handle it points to must not be used after
    /// the release except to reassign it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* ReleaseAtlString(NativeValueHandle* text);

    /// <summary>
    /// Binds text to the given string manager, which then serves its buffer allocations.
    /// AfxGetStringManager below supplies one.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeStringBase* InitializeAtlStringWithManager(NativeStringBase* text, IAtlStringMgr* manager);

    /// <summary>
    /// Returns the string manager pointer for InitializeAtlStringWithManager or
    /// AssignAtlStringWithManager; the signature gives the caller no ownership.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe IAtlStringMgr* AfxGetStringManager();

    /// <summary>
    /// Assigns from a null-terminated UTF-16 source; source needs to stay valid only for the call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AssignAtlStringFromChars(NativeValueHandle* text, char* source);

    /// <summary>
    /// Returns a raw char pointer. Changing or releasing text may leave it dangling, so copy the
    /// characters before modifying text.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe char* GetAtlStringChars(NativeStringBase* text);

    /// <summary>
    /// Has the same two-localized-string signature as ConcatLocalizedStrings and
    /// AppendLocalizedString, so the method name alone decides which operation runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe MultiLanguageString* CombineLocalizedStrings(MultiLanguageString* text, MultiLanguageString* other);

    /// <summary>
    /// ThisCall, like AssignAtlString, with text as the destination and source as the value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* CopyAtlString(NativeValueHandle* text, NativeValueHandle* source);

    /// <summary>
    /// Takes one localized string and returns a localized-string pointer; the input must be live.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe MultiLanguageString* GetLocalizedStringValue(MultiLanguageString* text);

    /// <summary>
    /// Takes the base type (NativeStringBase), unlike DisposeAtlStringHandle, which takes the
    /// handle type.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DisposeAtlBuffer(NativeStringBase* text);

    /// <summary>
    /// After this call the handle's storage can be reused, and text must not be read again.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DisposeAtlStringHandle(NativeValueHandle* text);

    /// <summary>
    /// Returns zero when the two type descriptors match and nonzero otherwise, in the manner of a
    /// string comparison.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __std_type_info_compare(__std_type_info_data* left, __std_type_info_data* right);

    /// <summary>
    /// Returns the COM stream behind a Stream; the signature does not show an AddRef, so the caller
    /// has no declared release duty.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IStream* GetComStream(Stream* stream);

    /// <summary>
    /// After this call, stream must not be passed to the other stream entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseStream(Stream* stream);

    /// <summary>
    /// The sized overload; size must equal the size the block was allocated with. C# overloading
    /// separates it from the one-argument delete declared below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* memory, uint size);

    /// <summary>
    /// Sized release like the delete above; the size given must match the allocation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeSizedMemory(void* memory, uint size);

    /// <summary>
    /// Returns the cache interface pointer; the signature gives the caller no ownership.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IDigitalAssetManagerCache* GetDigitalAssetManagerCache();

    /// <summary>
    /// Returns the manager pointer that SetDigitalAssetManager can replace and
    /// ResetDigitalAssetManager can clear.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IDigitalAssetManager* GetDigitalAssetManager();

    /// <summary>
    /// Takes no arguments, so it acts on the shared manager slot, not on an instance the caller
    /// passes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ResetDigitalAssetManager();

    /// <summary>
    /// source, target and context are untyped pointers, so their types are not checked; the names
    /// go in as separate handles.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeAssetTransfer(void* source, void* target, void* context, NativeValueHandle* sourceName, NativeValueHandle* targetName);

    /// <summary>
    /// Installs the given manager; any pointer earlier obtained from GetDigitalAssetManager may no
    /// longer be the current one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetDigitalAssetManager(IDigitalAssetManager* manager);

    /// <summary>
    /// ThisCall on the base type; it leaves text usable for later assignment.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ClearAtlString(NativeStringBase* text);

    /// <summary>
    /// Fills trays from the items list; both objects must be alive for the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeTrayList(WTrays* trays, NativeTrayList* items);

    /// <summary>
    /// result is caller-provided list storage that comes back filled; the caller allocates and
    /// later releases it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeTrayList* GetTrayListItems(WTrays* trays, NativeTrayList* result);

    /// <summary>
    /// Returns a WTrays pointer, allowing the next call to be made on the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WTrays* AddTrayByName(WTrays* trays, NativeValueHandle* name);

    /// <summary>
    /// ignoreCase is marshaled as one byte; the result is a handle pointer, not an int ordering.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* CompareAtlStrings(NativeValueHandle* text, NativeValueHandle* other, [MarshalAs(UnmanagedType.U1)] bool ignoreCase);

    /// <summary>
    /// Hands the items pointer to the tray and returns a WTrayItems pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WTrayItems* SetTrayItems(WTray* tray, WTrayItems* items);

    /// <summary>
    /// Returns the tray name as a handle pointer, read back through the ATL string calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetTrayName(WTray* tray);

    /// <summary>
    /// Takes the new name as a handle and returns a handle pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* SetTrayName(WTray* tray, NativeValueHandle* name);

    /// <summary>
    /// One-byte bool, read from the tray's native state.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsTrayEnabled(WTray* tray);

    /// <summary>
    /// One-byte bool, separate from the enabled flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsTrayVisible(WTray* tray);

    /// <summary>
    /// id and type are both Guid pointers, so their order must match the one used by
    /// SaveTrayToStream: here they come after the stream, there before it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* LoadTrayFromStream(WTray* tray, Stream* stream, Guid* id, Guid* type);

    /// <summary>
    /// Writes the tray into stream; the bool result reports success without raising an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool SaveTrayToStream(WTray* tray, Guid* id, Guid* type, Stream* stream);

    /// <summary>
    /// Tests membership by item pointer; the one-byte bool is the answer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool ContainsTrayItem(WTray* tray, WTrayItem* item);

    /// <summary>
    /// A false return leaves the tray unchanged as far as this call reports.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool RemoveTrayItem(WTray* tray, WTrayItem* item);

    /// <summary>
    /// Removes by name, not by item pointer; the name is passed as a handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool RemoveTrayByName(WTray* tray, NativeValueHandle* name);

    /// <summary>
    /// Adds a whole WTrayItems set in one call; the bool reports the outcome.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool AddTrayItems(WTray* tray, WTrayItems* items);

    /// <summary>
    /// name is a raw null-terminated UTF-16 string here, not a handle as in RemoveTrayByName.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool HasTrayWithName(WTray* tray, char* name);

    /// <summary>
    /// One-byte bool telling whether the tray holds any items.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsTrayEmpty(WTray* tray);

    /// <summary>
    /// One-byte bool over the tray's modified state; each check reads it afresh from native code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsTrayDirty(WTray* tray);

    /// <summary>
    /// Returns the tray pointer, unlike SetTrayName, which returns a handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WTray* RenameTray(WTray* tray, NativeValueHandle* name);

    /// <summary>
    /// The int return follows the COM result convention, with negative values as failures. stats
    /// receives a STATSTG-shaped record, and flags shape how it is filled.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetStreamBaseStats(StreamBase* stream, tagSTATSTG* stats, uint flags);

    /// <summary>
    /// Returns a uint bit set; the signature alone gives no meaning to individual bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetStreamBaseFlags(StreamBase* stream);

    /// <summary>
    /// Returns a uint length, so it is limited to 32 bits, unlike GetStreamSize.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetStreamBaseLength(StreamBase* stream);

    /// <summary>
    /// QueryInterface shape: on success result receives an interface pointer carrying a reference
    /// that the caller must release, and the int is the COM result code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int QueryStreamBaseInterface(StreamBase* stream, _GUID* interfaceId, void** result);

    /// <summary>
    /// Resets the StreamBase in place; the object itself stays allocated.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetStreamBase(StreamBase* stream);

    /// <summary>
    /// Returns a StreamBase pointer, which may or may not be the same object passed in.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe StreamBase* CloneStreamBase(StreamBase* stream);

    /// <summary>
    /// Attaches a COM stream to a Stream; both must be live.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AttachComStream(Stream* stream, IStream* comStream);

    /// <summary>
    /// Returns a Stream pointer; whether it is a new object or the one passed in is left to native
    /// code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* CloneStream(Stream* stream);

    /// <summary>
    /// Each of these builder calls takes the same builder pointer, so criteria, ordering and
    /// combination all accumulate in one native object.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* AddSearchCriterion(SearchCriteriaBuilder* builder, NativeValueHandle* criterion);

    /// <summary>
    /// ascending is marshaled as one byte; fields is a native buffer handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetSearchCriteriaOrder(SearchCriteriaBuilder* builder, [MarshalAs(UnmanagedType.U1)] bool ascending, NativeBufferHandle* fields);

    /// <summary>
    /// Combines the first and second buffer handles inside the builder.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CombineSearchCriteria(SearchCriteriaBuilder* builder, NativeBufferHandle* first, NativeBufferHandle* second);

    /// <summary>
    /// Returns the builder pointer after the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SearchCriteriaBuilder* BuildSearchCriteria(SearchCriteriaBuilder* builder);

    /// <summary>
    /// An int result, so a negative value is possible; value is a null-terminated UTF-16 string.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int FindAtlStringPosition(NativeValueHandle* text, char* value);

    /// <summary>
    /// Returns the window scheme manager interface; the signature grants no ownership.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IWindowSchemeManager* GetWindowSchemeManager();

    /// <summary>
    /// Called with multiByteLength 0, it returns the byte count needed. For example, "abc" with
    /// wideLength -1 needs 4 bytes in a single-byte code page, counting the terminator. Allocate
    /// that many bytes, then call again to convert; a zero return means failure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int WideCharToMultiByte(uint codePage, uint flags, char* wideText, int wideLength, sbyte* multiByteText, int multiByteLength, sbyte* defaultChar, int* usedDefaultChar);

    /// <summary>
    /// Assigns from a null-terminated UTF-16 string; the handle is the ThisCall object.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AssignAtlStringFromWideChars(NativeValueHandle* text, char* source);

    /// <summary>
    /// Like GetAtlStringChars, this returns a raw pointer that can dangle once the string changes.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe char* GetAtlBufferChars(NativeStringBase* text);

    /// <summary>
    /// Paired with FreeRawMemory; blocks from here go back there and not to free or HeapFree.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* AllocateRawMemory(uint size);

    /// <summary>
    /// Releases a block obtained from AllocateRawMemory; after this the pointer must not be used.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void FreeRawMemory(void* memory);

    /// <summary>
    /// U2 marshals the char as a plain 16-bit value; the result is an int index.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int FindAtlCharIndex(NativeValueHandle* text, [MarshalAs(UnmanagedType.U2)] char value);

    /// <summary>
    /// Both chars are marshaled as 16-bit values, and the int result is returned as-is.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int ReplaceAtlChar(NativeValueHandle* text, [MarshalAs(UnmanagedType.U2)] char oldChar, [MarshalAs(UnmanagedType.U2)] char newChar);

    /// <summary>
    /// Resets a block handle in place.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ResetAtlBuffer(NativeBlockHandle* buffer);

    /// <summary>
    /// Assigns source into buffer and returns a block handle pointer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeBlockHandle* AssignAtlBuffer(NativeBlockHandle* buffer, NativeBlockHandle* source);

    /// <summary>
    /// Sets a property described by definition to the Any value; all three pointers must be live.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetContainerProperty(ZipContainer* container, Metadata.Property.Def* definition, Any* value);

    /// <summary>
    /// Returns subtype info for the container; the pointer stays tied to native code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SubtypeInfo* GetSubtypeInfo(ZipContainerSubtypeBase* container);

    /// <summary>
    /// result is caller-provided storage for the subtype class that the factory creates.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SubtypeClass* CreateSubtypeClass(FillContainerDataFactory* factory, SubtypeClass* result);

    /// <summary>
    /// path is null-terminated UTF-16, mode picks the ZipFile open mode, and flags are passed
    /// through.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ZipContainerSubtypeBase* OpenSubtypeContainer(ZipContainerSubtypeBase* container, char* path, ZipFile.OpenMode mode, SubtypeClass* subtype, uint flags);

    /// <summary>
    /// Returns font data as a pointer owned by the container.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeFontData* GetFontContainerData(FontContainer* container);

    /// <summary>
    /// One-byte bool; check it before reading font data.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsFontContainerValid(FontContainer* container);

    /// <summary>
    /// Resets the font container in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetFontContainer(FontContainer* container);

    /// <summary>
    /// Returns a FontContainer pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe FontContainer* CloneFontContainer(FontContainer* container);

    /// <summary>
    /// Opens the font container at path with the given mode.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe FontContainer* OpenFontContainer(FontContainer* container, char* path, ZipFile.OpenMode mode);

    /// <summary>
    /// Resets the CDR container in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetCdrContainer(CdrContainer* container);

    /// <summary>
    /// Returns a CdrContainer pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CdrContainer* CloneCdrContainer(CdrContainer* container);

    /// <summary>
    /// The two trailing bools are positional and one-byte; swapping them still compiles.
    /// workingPath and resolver are passed in as they are.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CdrContainer* OpenCdrContainer(CdrContainer* container, char* path, ZipFile.OpenMode mode, char* workingPath, PathResolver* resolver, [MarshalAs(UnmanagedType.U1)] bool primaryOption, [MarshalAs(UnmanagedType.U1)] bool secondaryOption);

    /// <summary>
    /// One-byte bool; check it before reading from the stream.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsStreamOpen(Stream* stream);

    /// <summary>
    /// Seeks to an absolute offset and returns a Stream pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* SeekStreamToOffset(Stream* stream, ulong offset);

    /// <summary>
    /// entryName and targetPath are null-terminated UTF-16 strings; the bool reports success.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool ExtractContainerEntry(ZipContainer* container, char* entryName, char* targetPath);

    /// <summary>
    /// result is caller-provided buffer storage; pattern narrows which entries are listed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeBufferHandle* GetContainerEntries(ZipContainer* container, NativeBufferHandle* result, char* pattern);

    /// <summary>
    /// writable is one byte; result is caller storage for the opened entry stream.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Stream* OpenContainerEntryStream(ZipContainer* container, Stream* result, char* entryName, [MarshalAs(UnmanagedType.U1)] bool writable);

    /// <summary>
    /// start, count and options are signed ints passed straight through; result is caller-provided
    /// list storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeEntryList* ReadContainerEntries(ZipContainer* container, NativeEntryList* result, char* pattern, int start, int count, int options);

    /// <summary>
    /// Has the same shape as the other two-string localized calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe MultiLanguageString* AppendLocalizedString(MultiLanguageString* text, MultiLanguageString* other);

    /// <summary>
    /// result is caller-provided Any storage; definition picks the property to read.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Any* GetContainerProperty(ZipContainer* container, Any* result, Metadata.Property.Def* definition);

    /// <summary>
    /// Returns the property's name in caller-provided handle storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetContainerPropertyName(ZipContainer* container, NativeValueHandle* result, Metadata.Property.Def* definition);

    /// <summary>
    /// One-byte bool; check it before reading entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool IsContainerOpen(ZipContainer* container);

    /// <summary>
    /// Returns a ZipContainer pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ZipContainer* CloneContainer(ZipContainer* container);

    /// <summary>
    /// Has the same path, mode, working path and resolver shape as OpenCdrContainer, without the
    /// two bools.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ZipContainer* OpenContainer(ZipContainer* container, char* path, ZipFile.OpenMode mode, char* workingPath, PathResolver* resolver);

    /// <summary>
    /// Stores value under language; both are handles.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetLocalizedString(MultiLanguageString* text, NativeValueHandle* language, NativeValueHandle* value);

    /// <summary>
    /// Returns the value for language as a handle pointer; HasLocalizedString checks for presence
    /// first.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* GetLocalizedString(MultiLanguageString* text, NativeValueHandle* language);

    /// <summary>
    /// One-byte bool for whether language has a value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool HasLocalizedString(MultiLanguageString* text, NativeValueHandle* language);

    /// <summary>
    /// Removes the entry for language and returns a handle pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* RemoveLocalizedString(MultiLanguageString* text, NativeValueHandle* language);

    /// <summary>
    /// Takes the same three arguments as InsertLocalizedString; only the method chosen decides
    /// which behavior runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* ReplaceLocalizedString(MultiLanguageString* text, NativeValueHandle* language, NativeValueHandle* value);

    /// <summary>
    /// Takes the language and the value to insert.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* InsertLocalizedString(MultiLanguageString* text, NativeValueHandle* language, NativeValueHandle* value);

    /// <summary>
    /// separator is a 16-bit char, and trim and skipEmpty are one-byte bools. result is
    /// caller-provided buffer storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeBufferHandle* FormatSearchTerm(NativeBufferHandle* result, char* text, [MarshalAs(UnmanagedType.U2)] char separator, [MarshalAs(UnmanagedType.U1)] bool trim, [MarshalAs(UnmanagedType.U1)] bool skipEmpty);

    /// <summary>
    /// The length is returned as an int.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetAtlStringLength(NativeValueHandle* text);

    /// <summary>
    /// Resets the container in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetContainer(ZipContainer* container);

    /// <summary>
    /// Assigns other into container and returns the container pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ZipContainer* AssignContainer(ZipContainer* container, ZipContainer* other);

    /// <summary>
    /// Clears the entry for language without removing the string object.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ClearLocalizedString(MultiLanguageString* text, NativeValueHandle* language);

    /// <summary>
    /// Sets the default language.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetLocalizedDefault(MultiLanguageString* text, NativeValueHandle* language);

    /// <summary>
    /// Destroys the exception data record; it must not be read afterwards.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* data);

    /// <summary>
    /// Unsized overload; use it only for blocks that were not freed with the sized delete above.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void delete(void* memory);

    /// <summary>
    /// Returns a node set formed from the two sets.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe node_set* UnionXPathNodes(node_set* nodes, node_set* other);

    /// <summary>
    /// Releases the XML node; the pointer must not be used afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseXmlNode(TiXmlNode* node);

    /// <summary>
    /// Assigns other into accessor and returns an accessor pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe MiviLin.Memory.Buffer.DataAccessor* AssignDataAccessor(MiviLin.Memory.Buffer.DataAccessor* accessor, MiviLin.Memory.Buffer.DataAccessor* other);

    /// <summary>
    /// Resets the accessor in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetDataAccessor(MiviLin.Memory.Buffer.DataAccessor* accessor);

    /// <summary>
    /// bytesCopied receives the count; the bool reports success.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool CopyStreamToComStreamWithCount(Stream* stream, IStream* comStream, ulong* bytesCopied);

    /// <summary>
    /// Well-known C memmove: it copies size bytes correctly even when the ranges overlap and
    /// returns destination.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memmove(void* destination, void* source, uint size);

    /// <summary>
    /// count is an int passed through with the append.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AppendAtlChars(NativeValueHandle* text, NativeValueHandle* other, int count);

    /// <summary>
    /// index is an int position where other goes in.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* InsertAtlChars(NativeValueHandle* text, NativeValueHandle* other, int index);

    /// <summary>
    /// Same shape as AppendAtlChars, with a count.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* ConcatAtlChars(NativeValueHandle* text, NativeValueHandle* other, int count);

    /// <summary>
    /// The char is marshaled as 16 bits; the int is returned as-is.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int CountAtlChar(NativeValueHandle* text, [MarshalAs(UnmanagedType.U2)] char value);

    /// <summary>
    /// value is 16 bits and index is an int position.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int SetAtlCharAt(NativeValueHandle* text, [MarshalAs(UnmanagedType.U2)] char value, int index);

    /// <summary>
    /// value is a null-terminated UTF-16 string; the int result can be negative.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int FindAtlChars(NativeValueHandle* text, char* value);

    /// <summary>
    /// Returns a block handle pointer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeBlockHandle* CombineAtlBuffers(NativeBlockHandle* buffer, NativeBlockHandle* other);

    /// <summary>
    /// source is a narrow null-terminated 8-bit string.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeBlockHandle* AssignAtlBufferFromBytes(NativeBlockHandle* buffer, sbyte* source);

    /// <summary>
    /// Takes the string data record rather than a handle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetAtlBufferCapacity(NativeStringData* data);

    /// <summary>
    /// Reads the manager behind text, the same interface type that AfxGetStringManager returns.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe IAtlStringMgr* GetAtlStringManager(NativeValueHandle* text);

    /// <summary>
    /// Binds text to manager; pairs with GetAtlStringManager.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AssignAtlStringWithManager(NativeValueHandle* text, IAtlStringMgr* manager);

    /// <summary>
    /// Cdecl, not ThisCall, even though text comes first. The destination and source lengths are
    /// separate, so each bounds its own buffer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void CopyAtlRange(NativeStringBase* text, char* destination, int destinationLength, char* source, int sourceLength);

    /// <summary>
    /// start and count pick a slice; result is caller storage.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeBlockHandle* SliceAtlBuffer(NativeBlockHandle* buffer, NativeBlockHandle* result, int start, int count);

    /// <summary>
    /// Trims the buffer and returns it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeBlockHandle* TrimAtlBuffer(NativeBlockHandle* buffer);

    /// <summary>
    /// Ends the process and does not return.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __std_terminate();

    /// <summary>
    /// For pointer casts it returns a null pointer when the cast fails; with isReference nonzero it
    /// raises an exception instead of returning null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* __RTDynamicCast(void* instance, int offset, void* sourceType, void* targetType, int isReference);

    /// <summary>
    /// Returns the type descriptor pointer for instance, which must not be null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* __RTtypeid(void* instance);

    /// <summary>
    /// Returns the name as a narrow string pointer held through node.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* __std_type_info_name(__std_type_info_data* data, __type_info_node* node);

    /// <summary>
    /// Returns the preference manager; the signature grants no ownership.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CAppPrefManager* GetAppPrefManager();

    /// <summary>
    /// The char is marshaled as a 16-bit value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AppendAtlChar(NativeValueHandle* text, [MarshalAs(UnmanagedType.U2)] char value);

    /// <summary>
    /// dataSize is in bytes. A string value must count its terminator: "abc" takes (3+1)*2 = 8
    /// bytes. The int result is the status itself, zero on success, rather than a last-error value.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int RegSetValueExW(HKEY__* key, char* valueName, uint reserved, uint type, byte* data, uint dataSize);

    /// <summary>
    /// dataSize is in-out: it goes in as the buffer size and comes back as the value's size. A
    /// buffer too small returns a more-data status with the needed size written back.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int RegQueryValueExW(HKEY__* key, char* valueName, uint* reserved, uint* type, byte* data, uint* dataSize);

    /// <summary>
    /// On a zero status result receives an open key, which must later go to RegCloseKey.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int RegOpenKeyExW(HKEY__* key, char* subKey, uint options, uint access, HKEY__** result);

    /// <summary>
    /// Returns an open key through result like RegOpenKeyExW; disposition reports whether the key
    /// was created or already existed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int RegCreateKeyExW(HKEY__* key, char* subKey, uint reserved, char* className, uint options, uint access, _SECURITY_ATTRIBUTES* security, HKEY__** result, uint* disposition);

    /// <summary>
    /// Closes a key from RegOpenKeyExW or RegCreateKeyExW; the key handle is invalid after this.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int RegCloseKey(HKEY__* key);

    /// <summary>
    /// Capacity as an int, separate from GetAtlStringLength.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetAtlStringCapacity(NativeStringBase* text);

    /// <summary>
    /// Returns the messaging system, which ReleaseMessagingSystem later releases.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IIPMMessagingSystem* GetMessagingSystem();

    /// <summary>
    /// Returns the callback, which ReleaseMessageCallback releases.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe IIPMMessageCallback* GetMessageCallback();

    /// <summary>
    /// Takes no arguments and acts on process-wide state.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void SetSafeDllLoadingPath();

    /// <summary>
    /// Must be given the same window passed to GetDC; every GetDC result should end here.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int ReleaseDC(HWND__* window, HDC__* deviceContext);

    /// <summary>
    /// A common use: a horizontal logical-pixels reading of 144 against the 96 baseline gives a 1.5
    /// scale factor.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetDeviceCaps(HDC__* deviceContext, int index);

    /// <summary>
    /// Returns a device context that must be released with ReleaseDC for the same window.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HDC__* GetDC(HWND__* window);

    /// <summary>
    /// flags decide what is returned when the window touches no monitor.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HMONITOR__* MonitorFromWindow(HWND__* window, uint flags);

    /// <summary>
    /// flags choose which of position, size and z-order apply; a zero result means failure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int SetWindowPos(HWND__* window, HWND__* insertAfter, int x, int y, int width, int height, uint flags);

    /// <summary>
    /// Closes a handle such as the one from OpenProcess; it must not be closed twice.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int CloseHandle(void* handle);

    /// <summary>
    /// Returns the ID of the calling process.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern uint GetCurrentProcessId();

    /// <summary>
    /// Returns null on failure; a non-null handle must be closed with CloseHandle.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* OpenProcess(uint access, int inheritHandle, uint processId);

    /// <summary>
    /// Each successful load increments the module's reference count and needs one FreeLibrary.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HINSTANCE__* LoadLibraryW(char* fileName);

    /// <summary>
    /// Releases one reference taken by LoadLibraryW.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int FreeLibrary(HINSTANCE__* module);

    /// <summary>
    /// Resets the command line object in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetCommandLine(CommandLine* commandLine);

    /// <summary>
    /// Passes the init object to startup.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetAppInfo(IAppStartup* startup, IAppStartupInit* init);

    /// <summary>
    /// enabled is marshaled as one byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ParseCommandLineArgument(CommandLine* commandLine, char* argument, [MarshalAs(UnmanagedType.U1)] bool enabled);

    /// <summary>
    /// Returns a CommandLine pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CommandLine* CloneCommandLine(CommandLine* commandLine);

    /// <summary>
    /// The returned string is owned by the process and must not be freed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe char* GetCommandLineW();

    /// <summary>
    /// Releases a block; the pointer must not be used afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseBlock(void* block);

    /// <summary>
    /// Pairs with GetMessagingSystem.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseMessagingSystem(IIPMMessagingSystem* system);

    /// <summary>
    /// Takes no arguments and acts on shared state.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ResetMessagingSystem();

    /// <summary>
    /// Pairs with GetMessageCallback.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseMessageCallback(IIPMMessageCallback* callback);

    /// <summary>
    /// Returns null on success and the original pointer on failure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* LocalFree(void* memory);

    /// <summary>
    /// Raises a COM error for result and does not return normally.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _com_issue_error(int result);

    /// <summary>
    /// Returns the window that has keyboard focus on this thread, or null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HWND__* GetFocus();

    /// <summary>
    /// wParam and lParam are declared as 32-bit values; what the int result means depends on
    /// message.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int SendMessageW(HWND__* window, uint message, uint wParam, int lParam);

    /// <summary>
    /// Returns the window that had focus before the call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HWND__* SetFocus(HWND__* window);

    /// <summary>
    /// start and end bound the range compared with text.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int CompareAtlStringRanges(NativeValueHandle* text, char* start, char* end);

    /// <summary>
    /// Appends node to document and returns a node pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WXmlNode* AppendXmlNode(WXmlDoc* document, WXmlNode* node);

    /// <summary>
    /// Releases the node handle; it must not be used afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseXmlNodeHandle(WXmlNode* node);

    /// <summary>
    /// name is null-terminated UTF-16; the result is a one-byte bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe bool HasXmlNodeNamed(WXmlDoc* document, char* name);

    /// <summary>
    /// Releases the document; pointers into it become invalid.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseXmlDocument(WXmlDoc* document);

    /// <summary>
    /// deep is one byte and chooses how much of the document is cloned.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WXmlDoc* CloneXmlDocument(WXmlDoc* document, [MarshalAs(UnmanagedType.U1)] bool deep);

    /// <summary>
    /// All four arguments are null-terminated UTF-16 strings.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RegisterComponentPath(char* component, char* path, char* name, char* value);

    /// <summary>
    /// Joins two handles and returns a handle pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* ConcatAtlStrings(NativeValueHandle* text, NativeValueHandle* other);

    /// <summary>
    /// Releases a write lock taken with AcquireWriteLock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseWriteLock(WriteLock* writeLock);

    /// <summary>
    /// Takes the ThreadLock it works on, so that ThreadLock must stay valid while the WriteLock
    /// uses it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe WriteLock* AcquireWriteLock(WriteLock* writeLock, ThreadLock* threadLock);

    /// <summary>
    /// Releases a lock taken with AcquireThreadLock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseThreadLock(ThreadLock* threadLock);

    /// <summary>
    /// Returns the lock pointer; each acquire needs one matching ReleaseThreadLock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ThreadLock* AcquireThreadLock(ThreadLock* threadLock);

    /// <summary>
    /// Assigns from a buffer base into text.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe NativeValueHandle* AssignAtlStringFromBuffer(NativeValueHandle* text, NativeStringBase* source);

    /// <summary>
    /// result is caller storage; name and type pick the target member.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe DelegateMemento* CreateDelegateMemento(IReflectable* target, DelegateMemento* result, NativeValueHandle* name, runtime_type_base* type);

    /// <summary>
    /// Unsubscribing takes the same broadcaster, channel and name used here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SubscribeBroadcast(IBroadcaster* broadcaster, BroadcastChannel* channel, NativeValueHandle* name);

    /// <summary>
    /// Pass the same three values given to SubscribeBroadcast.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void UnsubscribeBroadcast(IBroadcaster* broadcaster, BroadcastChannel* channel, NativeValueHandle* name);

    /// <summary>
    /// Returns the window that was active before.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HWND__* SetActiveWindow(HWND__* window);

    /// <summary>
    /// Returns null when the window has no parent or owner.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HWND__* GetParent(HWND__* window);

    /// <summary>
    /// Writes the text form of id into result.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* FormatGuidString(Guid* id, NativeValueHandle* result);

    /// <summary>
    /// command picks which related window is returned; a null return means none.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HWND__* GetWindow(HWND__* window, uint command);

    /// <summary>
    /// Loads into text from the given module.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* LoadStringFromModule(NativeValueHandle* text, HINSTANCE__* module);

    /// <summary>
    /// Assigns from a null-terminated UTF-16 source.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* AssignAtlStringChars(NativeValueHandle* text, char* source);

    /// <summary>
    /// start and end are pointers bounding the characters to assign.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeValueHandle* AssignAtlStringRange(NativeValueHandle* text, char* start, char* end);

    /// <summary>
    /// result is caller storage; separator is 16 bits and trim one byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeTextBlock* FormatTextBlock(NativeTextBlock* result, char* text, [MarshalAs(UnmanagedType.U2)] char separator, [MarshalAs(UnmanagedType.U1)] bool trim);

    /// <summary>
    /// Returns a double parsed from the handle's text.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double GetAtlStringNumeric(NativeValueHandle* text);

    /// <summary>
    /// text is a null-terminated UTF-16 string; the result counts its characters.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetCharsLength(char* text);

    /// <summary>
    /// Returns an untyped pointer that serves as an ID.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Runs the C runtime's exit-time cleanup, such as registered exit handlers, without ending the
    /// process.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    /// <summary>
    /// Suspends the calling thread for the given milliseconds; zero gives up the rest of the time
    /// slice.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint milliseconds);

    /// <summary>
    /// Ends the process abnormally and does not return.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();

    /// <summary>
    /// Sets up the C runtime's stack-protection cookie; it must run before functions that check it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// An int filter result for exception pointers during unwinding.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

    /// <summary>
    /// Waits with a millisecond timeout; the one-byte bool reports the outcome.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern bool _Init_thread_wait(uint timeout);

    /// <summary>
    /// Wakes threads blocked in _Init_thread_wait.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_notify();

    /// <summary>
    /// Unlocks; pairs with _Init_thread_lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_unlock();

    /// <summary>
    /// Each lock here needs a matching _Init_thread_unlock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_lock();

    /// <summary>
    /// Ends the process and does not return.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();
}
