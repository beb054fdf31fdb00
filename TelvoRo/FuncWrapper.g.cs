using System;
using System.Runtime.InteropServices;

static unsafe partial class Module1
{
    internal static ZipContainer.RootFileInfo* CopyRootFileInfo(ZipContainer.RootFileInfo* target, ZipContainer.RootFileInfo* source)
    {
        AssignAtlString((ATL.NativeValueHandle*)target, (ATL.NativeValueHandle*)source);
        AssignAtlString((ATL.NativeValueHandle*)((byte*)target + 4), (ATL.NativeValueHandle*)((byte*)source + 4));
        AppendLocalizedString((MultiLanguageString*)((byte*)target + 8), (MultiLanguageString*)((byte*)source + 8));
        *(int*)((byte*)target + 16) = *(int*)((byte*)source + 16);
        *(int*)((byte*)target + 20) = *(int*)((byte*)source + 20);
        *(int*)((byte*)target + 24) = *(int*)((byte*)source + 24);
        return target;
    }

    internal static void ReleaseSixteenByteBuffer(std.FmVector* vector)
    {
        byte* first = *(byte**)vector;
        if (first != null)
        {
            byte* end = *(byte**)((byte*)vector + 8);
            DeallocateChecked(first, (uint)(end - first) >> 4, 16u, 4u);
            *(int*)vector = 0;
            *(int*)((byte*)vector + 4) = 0;
            *(int*)((byte*)vector + 8) = 0;
        }
    }

    internal static std.VectorIteratorProxy* ConvertToProxyPointer(std.VectorProxyBase* proxy)
    {
        return (std.VectorIteratorProxy*)proxy;
    }

    internal static void ReleaseFourByteBuffer(std.NativeVectorHandle* vector)
    {
        byte* first = *(byte**)vector;
        if (first != null)
        {
            byte* end = *(byte**)((byte*)vector + 8);
            DeallocateChecked(first, (uint)(end - first) >> 2, 4u, 4u);
            *(int*)vector = 0;
            *(int*)((byte*)vector + 4) = 0;
            *(int*)((byte*)vector + 8) = 0;
        }
    }

    internal static uint GetVectorGrowthCapacity(std.NativeVectorHandle* vector, uint newSize)
    {
        uint capacity = (uint)((*(int*)((byte*)vector + 8) - *(int*)vector) >> 2);
        uint half = capacity >> 1;
        if (capacity > 1073741823u - half)
        {
            return newSize;
        }
        uint grown = half + capacity;
        return grown >= newSize ? grown : newSize;
    }

    internal static void MoveMemoryRange(std.NativeVectorHandle* vector, int* first, int* last, int* destination)
    {
        memmove(destination, first, (uint)((byte*)last - (byte*)first));
    }

    internal static void ReleaseRawBuffer4(std.VectorIteratorProxy* proxy, int* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 4u, 4u);
    }

    internal static std.ArgHolder* InitializeArgHolder(std.ArgHolder* holder, ATL.NativeValueHandle* argument, std._Container_base0* container)
    {
        *(ATL.NativeValueHandle**)holder = argument;
        return holder;
    }

    internal static bool AllocateByteBuffer(std.NativeBufferHandle* buffer, uint newCapacity)
    {
        *(int*)buffer = 0;
        *(int*)((byte*)buffer + 4) = 0;
        *(int*)((byte*)buffer + 8) = 0;
        if (newCapacity == 0u)
        {
            return false;
        }
        if (newCapacity > 1073741823u)
        {
            ThrowByteBufferTooLong();
        }
        byte* storage = (byte*)AllocateChecked(newCapacity, 4u, 4u);
        *(byte**)buffer = storage;
        *(byte**)((byte*)buffer + 4) = storage;
        *(byte**)((byte*)buffer + 8) = storage + newCapacity * 4;
        return true;
    }

    internal static bool AllocateIntVector(std.NativeVectorHandle* vector, uint newCapacity)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        if (newCapacity == 0u)
        {
            return false;
        }
        if (newCapacity > 1073741823u)
        {
            ThrowIntVectorTooLong();
        }
        byte* storage = (byte*)AllocateChecked(newCapacity, 4u, 4u);
        *(byte**)vector = storage;
        *(byte**)((byte*)vector + 4) = storage;
        *(byte**)((byte*)vector + 8) = storage + newCapacity * 4;
        return true;
    }

    internal static int* IdentityIntPointer(int* pointer)
    {
        return pointer;
    }

    internal static void DisposeNoOpPointer(std.VectorIteratorProxy* proxy, int* pointer)
    {
    }

    internal static void DestroyGuidRange(MiviLin.Guid* first, MiviLin.Guid* last, std.Allocator* allocator)
    {
    }

    internal static MiviLin.RangeHolder* InitializeRangeFrom(MiviLin.RangeHolder* range, MiviLin.NativeIntWrapper* begin, MiviLin.NativeIntWrapper* end)
    {
        *(int*)((byte*)range + 4) = *(int*)begin;
        *(int*)((byte*)range + 8) = *(int*)end;
        return range;
    }

    internal static std.FmVector* MoveSixteenByteVector(std.FmVector* target, std.FmVector* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(int*)source = 0;
        *(int*)((byte*)source + 4) = 0;
        *(int*)((byte*)source + 8) = 0;
        return target;
    }

    internal static bool AllocateRecordStorage(std.FmVector* vector, uint newCapacity)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        if (newCapacity == 0u)
        {
            return false;
        }
        if (newCapacity > 268435455u)
        {
            ThrowRecordStorageTooLong();
        }
        byte* storage = (byte*)AllocateChecked(newCapacity, 16u, 4u);
        *(byte**)vector = storage;
        *(byte**)((byte*)vector + 4) = storage;
        *(byte**)((byte*)vector + 8) = storage + newCapacity * 16;
        return true;
    }

    internal static void ReleaseEntryBuffer(std.RecordVector* vector, std.RecordElement* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 24u, 4u);
    }

    internal static void DisposeIoPolicy(ZalviTix.IoPolicy* policy)
    {
    }

    internal static void DisposePrefReader(ZalviTix.Reader* reader)
    {
    }

    internal static void DisposePrefWriter(ZalviTix.Writer* writer)
    {
    }

    internal static ZalviTix.RegistryIoPolicy* CreateRegistryIoPolicy(ZalviTix.RegistryIoPolicy* source)
    {
        ZalviTix.RegistryIoPolicy* memory = (ZalviTix.RegistryIoPolicy*)@new(16u);
        bool constructed = false;
        ZalviTix.RegistryIoPolicy* created;
        try
        {
            created = memory != null ? CopyConstructRegistryIoPolicy(memory, source) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory, 16u);
            }
        }
        return created;
    }

    internal static bool TryReadNullValue(ZalviTix.NullIoPolicy* policy, ATL.NativeValueHandle* name, ATL.NativeValueHandle* value)
    {
        return false;
    }

    internal static bool TryWriteNullValue(ZalviTix.NullIoPolicy* policy, ATL.NativeValueHandle* name, ATL.NativeValueHandle* value)
    {
        return false;
    }

    internal static void ReleaseListNodes(std.ListHolder* list)
    {
        ClearListNodes((std.ListNodeBase*)list);
    }

    internal static void ReleaseBlockList(std.NativeHandleRelease* release)
    {
        void* block = *(void**)((byte*)release + 4);
        if (block != null)
        {
            FreeNativeBlock(block);
        }
    }

    internal static void ReleaseNodeBuffer84(std.NodeBuffer84* buffer)
    {
        DeallocateChecked(*(void**)buffer, 1u, 84u, 4u);
    }

    internal static std.TreeIterator* SetIteratorNode(std.TreeIterator* iterator, std.TreeNode* node, std.TreeList* list)
    {
        *(std.TreeNode**)iterator = node;
        return iterator;
    }

    internal static void ReleaseNodeElements84(std.TreeNodeBuffer84* buffer, std.TreeNodeElement* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 84u, 4u);
    }

    internal static void DestroyTreeNodes(std.TreeHolder* tree, std.TreeNode* rootNode)
    {
        std.TreeNode* node = rootNode;
        while (*((sbyte*)node + 13) == 0)
        {
            DestroyTreeNodes(tree, *(std.TreeNode**)((byte*)node + 8));
            std.TreeNode* left = *(std.TreeNode**)node;
            DeallocateChecked(node, 1u, 28u, 4u);
            node = left;
        }
    }

    internal static void ReleaseNodeBuffer28(std.TreeNodeBuffer28* buffer, std.TreeNode* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 28u, 4u);
    }

    internal static void ReleaseSingleNode(std.TreeNodeHolder* holder, std.TreeNode* node)
    {
        DeallocateChecked(node, 1u, 28u, 4u);
    }

    internal static bool AllocateShortStorage(std.ShortVector* vector, uint newCapacity)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        if (newCapacity == 0u)
        {
            return false;
        }
        if (newCapacity > 2147483647u)
        {
            ThrowShortStorageTooLong();
        }
        byte* storage = (byte*)AllocateChecked(newCapacity, 2u, 2u);
        *(byte**)vector = storage;
        *(byte**)((byte*)vector + 4) = storage;
        *(byte**)((byte*)vector + 8) = storage + newCapacity * 2;
        return true;
    }

    internal static void ReleaseShortStorage(std.ShortVector* vector)
    {
        byte* first = *(byte**)vector;
        if (first != null)
        {
            byte* end = *(byte**)((byte*)vector + 8);
            DeallocateChecked(first, (uint)(end - first) >> 1, 2u, 2u);
            *(int*)vector = 0;
            *(int*)((byte*)vector + 4) = 0;
            *(int*)((byte*)vector + 8) = 0;
        }
    }

    internal static void ResetShortStorage(std.ShortVector* vector)
    {
        ReleaseShortStorage(vector);
    }

    internal static void InitSafeDllLoads()
    {
        SetSafeDllLoadingPath();
    }

    internal static void InitializeInterop(WindowPainter.IWindowSchemeManager* scheme, ATL.NativeValueHandle* rootRegKey)
    {
        bool alreadyInitialized = g_pWindowScheme != null;
        g_pWindowScheme = scheme;
        if (!alreadyInitialized)
        {
            TelvoRo.WindowMetrics.UpdateColorDictionary(true);
            TelvoRo.AppPrefManager.Init(new string(GetAtlStringChars((ATL.AtlBstr*)rootRegKey)));
        }
    }

    internal static void SetSharedIPMInst(void* ptr)
    {
        ReleaseMessagingSystem((PeldavelSCI.IIPMMessagingSystem*)ptr);
    }

    internal static void GetProductVersionParts(IAppStartupInit* startupInit, int* nMajor, int* nMinor, int* nSKU, int* nBuild)
    {
        *nMajor = 20;
        *nMinor = 1;
        *nSKU = 0;
        *nBuild = 711;
    }

    internal static int GetMajorVersion(IAppStartupInit* startupInit)
    {
        return 20;
    }

    internal static ushort GetMaximumUShort(IAppStartupInit* startupInit)
    {
        return 65535;
    }

    internal static bool SupportsOption(IAppStartupInit* startupInit)
    {
        return true;
    }

    internal static bool IsUnsupportedOption(IAppStartupInit* startupInit)
    {
        return false;
    }

    internal static void* QueryInterfaceStub(IAppStartupInit* startupInit, _GUID* iid)
    {
        return null;
    }

    internal static void* QueryInterfaceStubAlt(IAppStartupInit* startupInit, _GUID* iid)
    {
        return null;
    }

    internal static bool AlwaysSucceeds(IAppStartupInit* startupInit)
    {
        return true;
    }

    internal static bool InitializeAppStartup(AppStartup* startup)
    {
        *(char**)((byte*)startup + 12) = GetCommandLineW();
        MiviLin.CommandLine* memory = (MiviLin.CommandLine*)@new(36u);
        bool constructed = false;
        MiviLin.CommandLine* created;
        try
        {
            created = memory != null ? CloneCommandLine(memory) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory, 36u);
            }
        }
        std.CommandLinePointerHolder* holder = (std.CommandLinePointerHolder*)((byte*)startup + 16);
        AssignCommandLine(holder, created);
        MiviLin.CommandLine* commandLine = *(MiviLin.CommandLine**)holder;
        if (commandLine != null)
        {
            char* commandLineText = *(char**)((byte*)startup + 12);
            if (commandLineText != null)
            {
                ParseCommandLineArgument(commandLine, commandLineText, true);
            }
        }
        SetAppInfo((IAppStartup*)((byte*)startup + 4), (IAppStartupInit*)startup);
        return true;
    }

    internal static void ApplySplashScreenInit(AppStartup* startup, SPLASHSCREENINIT* rSplashScreenInit)
    {
    }

    internal static bool SkipFirstRun(AppStartup* startup)
    {
        return false;
    }

    internal static bool SkipUpdateCheck(AppStartup* startup)
    {
        return false;
    }

    internal static IAppStartupInit.ComponentsID GetDefaultComponents(AppStartup* startup)
    {
        return default(IAppStartupInit.ComponentsID);
    }

    internal static bool IsDebugBuild(AppStartup* startup)
    {
        return false;
    }

    internal static bool IsTrialMode(AppStartup* startup)
    {
        return false;
    }

    internal static bool RequiresLogin(AppStartup* startup)
    {
        return false;
    }

    internal static bool IsOfflineMode(AppStartup* startup)
    {
        return false;
    }

    internal static bool IsFeatureEnabled(AppStartup* startup)
    {
        return true;
    }

    internal static bool ShowAboutDialog(AppStartup* startup)
    {
        return false;
    }

    internal static bool IsRegistered(AppStartup* startup)
    {
        return false;
    }

    internal static bool HasUpdateAvailable(AppStartup* startup)
    {
        return false;
    }

    internal static bool IsSilentMode(AppStartup* startup)
    {
        return false;
    }

    internal static void SetApplicationWindow(AppStartup* startup, CWinApp* rApp)
    {
    }

    internal static void OnStartupBegin(AppStartup* startup)
    {
    }

    internal static bool CanContinueStartup(AppStartup* startup)
    {
        return true;
    }

    internal static ISplashScreen* GetSplashScreen(AppStartup* startup)
    {
        return null;
    }

    internal static bool IsSplashEnabled(AppStartup* startup)
    {
        return false;
    }

    internal static HINSTANCE__* GetInstanceHandle(AppStartup* startup)
    {
        return null;
    }

    internal static HINSTANCE__* GetPreviousInstanceHandle(AppStartup* startup)
    {
        return null;
    }

    internal static int GetExitCode(AppStartup* startup)
    {
        return 0;
    }

    internal static char* GetCommandLineText(AppStartup* startup)
    {
        return *(char**)((byte*)startup + 8);
    }

    internal static MiviLin.ICommandLine* GetCommandLineObject(AppStartup* startup)
    {
        return *(MiviLin.ICommandLine**)((byte*)startup + 12);
    }

    internal static void OnStartupEnd(AppStartup* startup)
    {
    }

    internal static void OnShutdown(AppStartup* startup)
    {
    }

    internal static IAppStartupInit* GetStartupInit(AppStartup* startup)
    {
        return (IAppStartupInit*)((byte*)startup - 4);
    }

    internal static IAppStartupInit* GetStartupInitAlt(AppStartup* startup)
    {
        return (IAppStartupInit*)((byte*)startup - 4);
    }

    internal static void AssignCommandLine(std.CommandLinePointerHolder* holder, MiviLin.CommandLine* commandLine)
    {
        MiviLin.CommandLine* previous = *(MiviLin.CommandLine**)holder;
        *(MiviLin.CommandLine**)holder = commandLine;
        if (previous != null)
        {
            ResetCommandLine(previous);
            delete(previous, 36u);
        }
    }

    internal static void ResetCommandLine(std.CommandLinePointerHolder* holder)
    {
        MiviLin.CommandLine* commandLine = *(MiviLin.CommandLine**)holder;
        if (commandLine != null)
        {
            ResetCommandLine(commandLine);
            delete(commandLine, 36u);
        }
    }

    internal static void SetSharedIPMCallbackInst(void* ptr)
    {
        ReleaseMessageCallback((PeldavelSCI.IIPMMessageCallback*)ptr);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeLongCallbackHandle(LongCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeStringCallbackHandle(StringCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeMultiArgCallbackHandle(MultiArgCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeIntPtrCallbackHandle(IntPtrCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeObjectCallbackHandle(ObjectCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeIpmCallbackHandle(IpmCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeBoolCallbackHandle(BoolCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeMessageCallbackHandle(MessageCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    internal static void SetMessageCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<string, string, string, IntPtr, bool> callback)
    {
        SetMessageCallbackTarget((MessageCallbackHandle*)wrapper, callback);
    }

    internal static void SetBoolCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<bool> callback)
    {
        SetBoolCallbackTarget((BoolCallbackHandle*)((byte*)wrapper + 4), callback);
    }

    internal static void SetIpmCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<IntPtr, string, string, uint, TelvoRo.IPMInt, bool> callback)
    {
        SetIpmCallbackTarget((IpmCallbackHandle*)((byte*)wrapper + 8), callback);
    }

    internal static void SetObjectCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<object, bool> callback)
    {
        SetObjectCallbackTarget((ObjectCallbackHandle*)((byte*)wrapper + 12), callback);
    }

    internal static void SetIntPtrCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<IntPtr, bool> callback)
    {
        SetIntPtrCallbackTarget((IntPtrCallbackHandle*)((byte*)wrapper + 16), callback);
    }

    internal static void SetWindowCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<IntPtr, bool> callback)
    {
        SetIntPtrCallbackTarget((IntPtrCallbackHandle*)((byte*)wrapper + 20), callback);
    }

    internal static void SetMultiArgCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<string, int, long, long, bool, IntPtr, bool> callback)
    {
        SetMultiArgCallbackTarget((MultiArgCallbackHandle*)((byte*)wrapper + 24), callback);
    }

    internal static void SetStringCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<string, bool> callback)
    {
        SetStringCallbackTarget((StringCallbackHandle*)((byte*)wrapper + 28), callback);
    }

    internal static void SetLongPairCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<long, long, bool> callback)
    {
        SetLongPairCallbackTarget((LongPairCallbackHandle*)((byte*)wrapper + 32), callback);
    }

    internal static void SetLongCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, Func<long, bool> callback)
    {
        SetLongCallbackTarget((LongCallbackHandle*)((byte*)wrapper + 36), callback);
    }

    internal static bool InvokeBoolCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper)
    {
        Func<bool> callback = GetBoolCallback((BoolCallbackHandle*)((byte*)wrapper + 4));
        return callback != null ? callback.Invoke() : false;
    }

    internal static void InvokeObjectCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, IUnknown* pObject)
    {
        Func<object, bool> callback = GetObjectCallback((ObjectCallbackHandle*)((byte*)wrapper + 12));
        object argument = pObject != null ? Marshal.GetObjectForIUnknown(new IntPtr(pObject)) : null;
        if (callback != null)
        {
            callback.Invoke(argument);
        }
    }

    internal static bool InvokeWindowCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, HWND__* hParentWnd)
    {
        Func<IntPtr, bool> callback = GetIntPtrCallback((IntPtrCallbackHandle*)((byte*)wrapper + 16));
        return callback != null ? callback.Invoke(new IntPtr(hParentWnd)) : false;
    }

    internal static bool InvokeWindowCallbackAlt(TelvoRo.IPMMessageCallbackWrapper* wrapper, HWND__* hParentWnd)
    {
        Func<IntPtr, bool> callback = GetIntPtrCallback((IntPtrCallbackHandle*)((byte*)wrapper + 20));
        return callback != null ? callback.Invoke(new IntPtr(hParentWnd)) : false;
    }

    internal static ePCU_FUNCTIONS_RETURN InvokeRangeCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, int pos, int size)
    {
        Func<long, long, bool> callback = GetProgressDelegate((LongPairCallbackHandle*)((byte*)wrapper + 32));
        if (callback == null)
        {
            return ePCU_FUNCTIONS_RETURN.ePCU_OK;
        }
        return callback.Invoke(pos, size) ? ePCU_FUNCTIONS_RETURN.ePCU_OK : ePCU_FUNCTIONS_RETURN.ePCU_CANCELLED;
    }

    internal static ePCU_FUNCTIONS_RETURN InvokePositionCallback(TelvoRo.IPMMessageCallbackWrapper* wrapper, int pos)
    {
        Func<long, bool> callback = GetLongCallback((LongCallbackHandle*)((byte*)wrapper + 36));
        if (callback == null)
        {
            return ePCU_FUNCTIONS_RETURN.ePCU_OK;
        }
        return callback.Invoke(pos) ? ePCU_FUNCTIONS_RETURN.ePCU_OK : ePCU_FUNCTIONS_RETURN.ePCU_CANCELLED;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<long, bool> GetLongCallback(LongCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<long, bool>)handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static LongCallbackHandle* SetLongCallbackTarget(LongCallbackHandle* slot, Func<long, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static LongCallbackHandle* AllocateLongCallbackHandle(LongCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<string, bool> GetStringCallback(StringCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<string, bool>)handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static StringCallbackHandle* SetStringCallbackTarget(StringCallbackHandle* slot, Func<string, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static StringCallbackHandle* AllocateStringCallbackHandle(StringCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<string, int, long, long, bool, IntPtr, bool> GetMultiArgCallback(MultiArgCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<string, int, long, long, bool, IntPtr, bool>)handle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static MultiArgCallbackHandle* SetMultiArgCallbackTarget(MultiArgCallbackHandle* slot, Func<string, int, long, long, bool, IntPtr, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static MultiArgCallbackHandle* AllocateMultiArgCallbackHandle(MultiArgCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<IntPtr, bool> GetIntPtrCallback(IntPtrCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<IntPtr, bool>)handle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static IntPtrCallbackHandle* SetIntPtrCallbackTarget(IntPtrCallbackHandle* slot, Func<IntPtr, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static IntPtrCallbackHandle* AllocateIntPtrCallbackHandle(IntPtrCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<object, bool> GetObjectCallback(ObjectCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<object, bool>)handle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static ObjectCallbackHandle* SetObjectCallbackTarget(ObjectCallbackHandle* slot, Func<object, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static ObjectCallbackHandle* AllocateObjectCallbackHandle(ObjectCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<IntPtr, string, string, uint, TelvoRo.IPMInt, bool> GetIpmCallback(IpmCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<IntPtr, string, string, uint, TelvoRo.IPMInt, bool>)handle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static IpmCallbackHandle* SetIpmCallbackTarget(IpmCallbackHandle* slot, Func<IntPtr, string, string, uint, TelvoRo.IPMInt, bool> target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Target = target;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static IpmCallbackHandle* AllocateIpmCallbackHandle(IpmCallbackHandle* slot)
    {
        *(int*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static Func<bool> GetBoolCallback(BoolCallbackHandle* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        return (Func<bool>)handle.Target;
    }
}
