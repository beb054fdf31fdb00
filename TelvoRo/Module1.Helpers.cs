/*
 * Helpers that link raw native memory to managed objects. They free, move and reassign three-word
 * vectors (begin, end, capacity end) of 4-, 8-, 12- and 80-byte elements, and they copy the
 * contents of those vectors into managed lists. They also turn GCHandles stored as 32-bit ints
 * inside native structures back into managed auth handlers, progress delegates and streams.
 * AllocateChecked and DeallocateChecked must be used as a pair, because blocks of 4096 bytes or
 * more are over-allocated, aligned to 32 bytes, and keep their real start address just before the
 * pointer that is handed out. Every address is held in a 32-bit int, so all these layouts assume a
 * 32-bit process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void ReleaseGuid(MiviLin.Guid* guid)
    {
    }

    /// <summary>
    /// Both this method and DestroyHeapBuffer pass their object to cly, typed as native string
    /// storage.
    /// </summary>
    internal static unsafe void DestroyMultiLanguageString(MultiLanguageString* text)
    {
        cly((std.NativeStringStorage*)text);
    }

    internal static unsafe void DestroyHeapBuffer(std.HeapBuffer* buffer)
    {
        cly((std.NativeStringStorage*)buffer);
    }

    internal static unsafe void RegisterAtexitHandler()
    {
        // The cast to delegate*<void> requires ckp to be a static method with no parameters that
        // returns void. Its address is then registered through _atexit_m.
        _atexit_m((delegate*<void>)(&ckp));
    }

    internal static unsafe void ReleaseStringMgr(ATL.CAtlStringMgr* manager)
    {
    }

    internal static unsafe void DestroyTrayItems(PeldavelTray.WTrayItems* items)
    {
        DestroyTrayItemVector((std.TrayItemVector*)items);
    }

    /// <summary>
    /// Only the first 4-byte word of the 8-byte pair is disposed as an ATL string handle. The
    /// second word is left as it is.
    /// </summary>
    internal static unsafe void DestroyPairItem(std.PairItem* item)
    {
        DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool InvokeProgressCallback(h.ProgressCallbackWrapper* wrapper, ulong pos, ulong size)
    {
        bool result;
        // The wrapper's first word holds a GCHandle to a Func<long, long, bool>, and
        // GetProgressDelegate resolves it.
        Func<long, long, bool> callback = GetProgressDelegate((LongPairCallbackHandle*)wrapper);
        if (callback != null)
        {
            // The unsigned positions are cast to long without a check, so a value above
            // long.MaxValue arrives as a negative number. For example, ulong.MaxValue becomes -1.
            result = callback.Invoke((long)pos, (long)size);
        }
        else
        {
            // When no delegate is attached, the method returns true instead of failing.
            result = true;
        }
        return result;
    }

    internal static unsafe PeldavelCloud.AuthStatus.Result ShowAuthDialog(TelvoRo.CloudStorage.AuthHandler* handler, char* uri, int width, int height, MiviLin.AuthCallback* callback)
    {
        PeldavelCloud.AuthStatus.Result result;
        // The native callback pointer is wrapped in a CallbackWrapper. Its Callback method becomes
        // the managed status delegate that is handed to ShowAuth.
        Func<TelvoRo.CloudStorage.AuthStatus, TelvoRo.CloudStorage.AuthStatus.Result> statusCallback =
            new Func<TelvoRo.CloudStorage.AuthStatus, TelvoRo.CloudStorage.AuthStatus.Result>(new TelvoRo.CloudStorage.AuthHandler.CallbackWrapper(callback).Callback);
        // The GCHandle to the managed IAuthHandler sits 4 bytes into the native handler.
        // SetRefreshToken reads the same offset.
        TelvoRo.CloudStorage.IAuthHandler authHandler = GetAuthHandler((AuthHandleRef*)((byte*)handler + 4));
        // The char* is copied into a string up to its first null character and then parsed as a
        // Uri. The Uri constructor throws on a malformed address before ShowAuth runs.
        switch (authHandler.ShowAuth(new Uri(new string(uri)), width, height, statusCallback))
        {
            case TelvoRo.CloudStorage.AuthStatus.Result.success:
                result = PeldavelCloud.AuthStatus.Result.success;
                break;
            case TelvoRo.CloudStorage.AuthStatus.Result.error:
                result = PeldavelCloud.AuthStatus.Result.error;
                break;
            case TelvoRo.CloudStorage.AuthStatus.Result.cancel:
                result = PeldavelCloud.AuthStatus.Result.cancel;
                break;
            case TelvoRo.CloudStorage.AuthStatus.Result.ignore:
                result = PeldavelCloud.AuthStatus.Result.ignore;
                break;
            // Any managed result outside the four known values maps to ignore, so the native side
            // only ever receives one of the four native values.
            default:
                result = PeldavelCloud.AuthStatus.Result.ignore;
                break;
        }
        return result;
    }

    internal static unsafe void SetRefreshToken(TelvoRo.CloudStorage.AuthHandler* handler, char* token)
    {
        // The null-terminated token is copied into a managed string and stored on the handler
        // found through the GCHandle at offset 4.
        GetAuthHandler((AuthHandleRef*)((byte*)handler + 4)).RefreshToken = new string(token);
    }

    internal static unsafe void ReleaseProgressCallback(h.ProgressCallbackWrapper* wrapper)
    {
        // This frees the GCHandle that keeps the progress delegate alive and zeroes its word.
        // After this, InvokeProgressCallback must not be called on the same wrapper.
        FreeProgressDelegateHandle((LongPairCallbackHandle*)wrapper);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe TelvoRo.CloudStorage.IAuthHandler GetAuthHandler(AuthHandleRef* handle)
    {
        // The first 32-bit word of the handle is a GCHandle converted to an IntPtr. The cast of
        // Target to IAuthHandler throws InvalidCastException if the handle holds another type.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        return (TelvoRo.CloudStorage.IAuthHandler)gcHandle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeAuthHandle(AuthHandleRef* handle)
    {
        // Free releases the handle so its target can be collected. The word is then zeroed so
        // later code can see that the slot is empty.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        gcHandle.Free();
        *(int*)handle = 0;
    }

    internal static unsafe void DestroyPtrTriple(std.PtrTriple* triple)
    {
        DestroyPtrTripleStorage(triple);
    }

    internal static unsafe std.PtrTriple* MovePtrTriple(std.PtrTriple* target, std.PtrTriple* source)
    {
        // The three words (begin, end, capacity end) are copied and the source is cleared, so only
        // one owner frees the storage. Unlike MoveFmVector, nothing already in target is released,
        // so target must be empty on entry.
        int* targetFields = (int*)target;
        int* sourceFields = (int*)source;
        targetFields[0] = sourceFields[0];
        targetFields[1] = sourceFields[1];
        targetFields[2] = sourceFields[2];
        sourceFields[0] = 0;
        sourceFields[1] = 0;
        sourceFields[2] = 0;
        return target;
    }

    internal static unsafe void DestroyPtrTripleB(std.PtrTripleB* triple)
    {
        cmg(triple);
    }

    internal static unsafe void DestroyPtrTripleC(std.PtrTripleC* triple)
    {
        cmh(triple);
    }

    internal static unsafe void DestroyPtrTripleD(std.PtrTripleD* triple)
    {
        cmi(triple);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Func<long, long, bool> GetProgressDelegate(LongPairCallbackHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        return (Func<long, long, bool>)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeProgressDelegateHandle(LongPairCallbackHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        gcHandle.Free();
        *(int*)handle = 0;
    }

    internal static unsafe void DestroyPointerVectorRef(std.NativeBufferHandle* vector)
    {
        DestroyPointerVector(vector);
    }

    internal static unsafe void DestroyHandleVectorRef(std.HandleVector* vector)
    {
        DestroyHandleVector(vector);
    }

    internal static unsafe void DestroyFlagVector(std.FlagVector* vector)
    {
        cnb(vector);
    }

    internal static unsafe std.FlagVector* MoveFlagVector(std.FlagVector* target, std.FlagVector* source)
    {
        // This follows the same move rule as MovePtrTriple: target must be empty on entry, and the
        // source is left with three zero words.
        int* targetFields = (int*)target;
        int* sourceFields = (int*)source;
        targetFields[0] = sourceFields[0];
        targetFields[1] = sourceFields[1];
        targetFields[2] = sourceFields[2];
        sourceFields[0] = 0;
        sourceFields[1] = 0;
        sourceFields[2] = 0;
        return target;
    }

    internal static unsafe void DestroyPtrTripleStorage(std.PtrTriple* triple)
    {
        int* fields = (int*)triple;
        // A zero begin means nothing is allocated, so the call does nothing. The words are zeroed
        // after freeing, so a second call frees nothing twice.
        if (fields[0] != 0)
        {
            // The count passed is the capacity, not the size: (capacity end - begin) >> 2 for
            // 4-byte elements. For example, begin 0x1000 and capacity end 0x1028 give 10.
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 2), 4u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe void DestroyPointerVector(std.NativeBufferHandle* vector)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            // Only the slots in [begin, end) are disposed. Slots between end and capacity end are
            // freed with the block but never disposed.
            byte* last = (byte*)fields[1];
            for (byte* item = (byte*)fields[0]; item != last; item += 4)
            {
                DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
            }
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 2), 4u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe void AssignPointerVector(std.NativeBufferHandle* vector, ATL.NativeValueHandle* newVector, uint newSize, uint newCapacity)
    {
        int* fields = (int*)vector;
        // The old contents are released exactly as in DestroyPointerVector. The words are not
        // zeroed here, because they are overwritten right after.
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            for (byte* item = (byte*)fields[0]; item != last; item += 4)
            {
                DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
            }
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 2), 4u, 4u);
        }
        // newVector must point to at least newCapacity 4-byte slots. For example, newVector 0x2000
        // with size 3 and capacity 6 gives end 0x200C and capacity end 0x2018.
        fields[0] = (int)newVector;
        fields[1] = (int)newVector + (int)newSize * 4;
        fields[2] = (int)newVector + (int)newCapacity * 4;
    }

    internal static unsafe uint GrowPointerVectorCapacity(std.NativeBufferHandle* vector, uint newSize)
    {
        int* fields = (int*)vector;
        uint capacity = (uint)((fields[2] - fields[0]) >> 2);
        uint half = capacity >> 1;
        // 1073741823 is uint.MaxValue / 4, the largest count of 4-byte elements whose byte size
        // fits in a uint. If growing by half would pass it, newSize is returned unchanged.
        if (capacity > 1073741823u - half)
        {
            return newSize;
        }
        // Capacity grows by half, but never below the requested size. Capacity 10 grows to 15, so
        // newSize 12 yields 15 and newSize 20 yields 20. Capacity 0 stays 0, so newSize is
        // returned.
        uint grown = half + capacity;
        return grown >= newSize ? grown : newSize;
    }

    internal static unsafe void DeallocatePointerArray(std.PointerAllocator* allocator, ATL.NativeValueHandle* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 4u, 4u);
    }

    internal static unsafe void DeallocateBlockArray(std.BlockAllocator* allocator)
    {
        // The allocator's first word holds the block pointer, which is freed as one 24-byte
        // element.
        DeallocateChecked((void*)*(int*)allocator, 1u, 24u, 4u);
    }

    internal static unsafe void DestroyHandleVector(std.HandleVector* vector)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            // Elements here are 8 bytes, and only the first 4 bytes of each are disposed as an ATL
            // string handle.
            for (byte* item = (byte*)fields[0]; item != last; item += 8)
            {
                DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
            }
            // The shift by 3 turns the byte span into a count of 8-byte elements for
            // DeallocateChecked.
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 3), 8u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe void AssignHandleVector(std.HandleVector* vector, std.PairItem* newVector, uint newSize, uint newCapacity)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            for (byte* item = (byte*)fields[0]; item != last; item += 8)
            {
                DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
            }
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 3), 8u, 4u);
        }
        fields[0] = (int)newVector;
        // The same layout rule applies as in AssignPointerVector, with 8-byte steps. For example,
        // size 2 and capacity 4 at 0x3000 give end 0x3010 and capacity end 0x3020.
        fields[1] = (int)newVector + (int)newSize * 8;
        fields[2] = (int)newVector + (int)newCapacity * 8;
    }

    internal static unsafe uint GrowHandleVectorCapacity(std.HandleVector* vector, uint newSize)
    {
        int* fields = (int*)vector;
        uint capacity = (uint)((fields[2] - fields[0]) >> 3);
        uint half = capacity >> 1;
        // 536870911 is uint.MaxValue / 8, the limit for 8-byte elements. Growth otherwise follows
        // GrowPointerVectorCapacity.
        if (capacity > 536870911u - half)
        {
            return newSize;
        }
        uint grown = half + capacity;
        return grown >= newSize ? grown : newSize;
    }

    internal static unsafe void DeallocateHandleArray(std.HandleAllocator* allocator, std.PairItem* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 8u, 4u);
    }

    internal static unsafe void DestroyTrayItemVector(std.TrayItemVector* vector)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            // Tray items are 80 bytes each, and ckt is called on each one in [begin, end) before
            // the block is freed.
            for (byte* item = (byte*)fields[0]; item != last; item += 80)
            {
                ckt((PeldavelTray.WTrayItem*)item);
            }
            // This uses division rather than a shift because 80 is not a power of two. For
            // example, a span of 800 bytes gives a capacity of 10.
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) / 80), 80u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe void AssignTrayItemVector(std.TrayItemVector* vector, PeldavelTray.WTrayItem* newVector, uint newSize, uint newCapacity)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            for (byte* item = (byte*)fields[0]; item != last; item += 80)
            {
                ckt((PeldavelTray.WTrayItem*)item);
            }
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) / 80), 80u, 4u);
        }
        fields[0] = (int)newVector;
        fields[1] = (int)newVector + (int)newSize * 80;
        fields[2] = (int)newVector + (int)newCapacity * 80;
    }

    internal static unsafe uint GrowTrayItemVectorCapacity(std.TrayItemVector* vector, uint newSize)
    {
        int* fields = (int*)vector;
        uint capacity = (uint)((fields[2] - fields[0]) / 80);
        uint half = capacity >> 1;
        // 53687091 is uint.MaxValue / 80, truncated. For example, capacity 100 gives half 50 and a
        // grown capacity of 150.
        if (capacity > 53687091u - half)
        {
            return newSize;
        }
        uint grown = half + capacity;
        return grown >= newSize ? grown : newSize;
    }

    internal static unsafe void DeallocateTrayItemArray(std.TrayItemAllocator* allocator, PeldavelTray.WTrayItem* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 80u, 4u);
    }

    internal static unsafe uint GrowFlagVectorCapacity(std.FlagVector* vector, uint newSize)
    {
        int* fields = (int*)vector;
        // Flag vectors use 8-byte elements, so the same limit as for handle vectors applies.
        uint capacity = (uint)((fields[2] - fields[0]) >> 3);
        uint half = capacity >> 1;
        if (capacity > 536870911u - half)
        {
            return newSize;
        }
        uint grown = half + capacity;
        return grown >= newSize ? grown : newSize;
    }

    internal static unsafe void DeallocateFlagArray(std.FlagAllocator* allocator, std.FlagPointer* pointer, uint count)
    {
        DeallocateChecked(pointer, count, 8u, 4u);
    }

    internal static unsafe ATL.NativeValueHandle* ToNativeStringPointer(ATL.NativeValueHandle* pointer)
    {
        return pointer;
    }

    internal static unsafe void DestroyPointerElement(std.PointerAllocator* allocator, ATL.NativeValueHandle* pointer)
    {
        DisposeAtlStringHandle(pointer);
    }

    internal static unsafe std.PairItem* ToPairItemPointer(std.PairItem* pointer)
    {
        return pointer;
    }

    internal static unsafe void DestroyHandleElement(std.HandleAllocator* allocator, std.PairItem* pointer)
    {
        DisposeAtlStringHandle((ATL.NativeValueHandle*)pointer);
    }

    internal static unsafe PeldavelTray.WTrayItem* ToTrayItemPointer(PeldavelTray.WTrayItem* pointer)
    {
        return pointer;
    }

    internal static unsafe void DestroyTrayItemElement(std.TrayItemAllocator* allocator, PeldavelTray.WTrayItem* pointer)
    {
        ckt(pointer);
    }

    internal static unsafe std.FlagPointer* ToFlagPointer(std.FlagPointer* pointer)
    {
        return pointer;
    }

    /// <summary>
    /// This disposes the half-open range [first, last) in 4-byte steps, and first == last does
    /// nothing. last must be a whole number of steps from first, because the loop only stops on an
    /// exact match.
    /// </summary>
    internal static unsafe void DestroyPointerRange(ATL.NativeValueHandle* first, ATL.NativeValueHandle* last, std.PointerAllocator* allocator)
    {
        for (byte* item = (byte*)first; item != (byte*)last; item += 4)
        {
            DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
        }
    }

    /// <summary>
    /// pointer is freed as a single 24-byte element, the same size DeallocateBlockArray uses.
    /// </summary>
    internal static unsafe void DeallocateBlockStorage(std.RecordVector* allocator, std.RecordElement* pointer)
    {
        DeallocateChecked(pointer, 1u, 24u, 4u);
    }

    internal static unsafe void DestroyHandleRange(std.PairItem* first, std.PairItem* last, std.HandleAllocator* allocator)
    {
        for (byte* item = (byte*)first; item != (byte*)last; item += 8)
        {
            DisposeAtlStringHandle((ATL.NativeValueHandle*)item);
        }
    }

    internal static unsafe void DestroyTrayItemRange(PeldavelTray.WTrayItem* first, PeldavelTray.WTrayItem* last, std.TrayItemAllocator* allocator)
    {
        // This calls ckt on each 80-byte item in [first, last). The step rule from
        // DestroyPointerRange applies.
        for (byte* item = (byte*)first; item != (byte*)last; item += 80)
        {
            ckt((PeldavelTray.WTrayItem*)item);
        }
    }

    internal static unsafe int GetEmptyAnyIndex(MiviLin.Any.AnyIndex* index)
    {
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEmptyAny(MiviLin.Any.AnyIndex* index)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualsAnyHolder(MiviLin.Any.AnyIndex* index, MiviLin.Any.HolderInterface* rhs)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualsAnyHolder(MiviLin.Any.AnyIndex* index, MiviLin.Any.HolderInterface* rhs)
    {
        return false;
    }

    /// <summary>
    /// Only the 32-bit word at offset 4 is copied from rhs into index. All other bytes of index
    /// stay as they were.
    /// </summary>
    internal static unsafe void CopyAnyHolder(MiviLin.Any.AnyIndex* index, MiviLin.Any.HolderInterface* rhs)
    {
        *(int*)((byte*)index + 4) = *(int*)((byte*)rhs + 4);
    }

    internal static unsafe void ResetAnyBuffer(MiviLin.Any.AnyIndex* index, MiviLin.Any.DataBuffer* data)
    {
        cos(data, (PeldavelCloud.IAuthHandler**)((byte*)index + 4));
    }

    internal static unsafe void ClearAnyBuffer(MiviLin.Any.AnyIndex* index, MiviLin.Any.DataBuffer* data)
    {
        cpl(data, (PeldavelCloud.IAuthHandler**)((byte*)index + 4));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAnyLessThan(MiviLin.Any.AnyCompare* compare, MiviLin.Any.HolderInterface* rhs)
    {
        // The words at offset 4 are compared as unsigned values, so 0xFFFFFFFF counts as larger
        // than 1. IsAnyEqual compares the same words for exact equality.
        return (uint)*(int*)((byte*)compare + 4) < (uint)*(int*)((byte*)rhs + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAnyEqual(MiviLin.Any.AnyCompare* compare, MiviLin.Any.HolderInterface* rhs)
    {
        return *(int*)((byte*)compare + 4) == *(int*)((byte*)rhs + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveFlagCapacity(std.FlagVector* vector, uint newCapacity)
    {
        // All three words are cleared without releasing any old storage, so the vector must not
        // own storage on entry. With zero capacity the vector stays empty and false is returned.
        int* fields = (int*)vector;
        fields[0] = 0;
        fields[1] = 0;
        fields[2] = 0;
        if (newCapacity == 0u)
        {
            return false;
        }
        // Counts above uint.MaxValue / 8 would overflow the byte size, so cna is called before any
        // allocation is attempted.
        if (newCapacity > 536870911u)
        {
            cna();
        }
        // The new storage starts empty: begin and end both point at it, and capacity end lies
        // newCapacity * 8 bytes further on. For example, 4 slots reserve 32 bytes.
        void* storage = AllocateChecked(newCapacity, 8u, 4u);
        fields[0] = (int)storage;
        fields[1] = (int)storage;
        fields[2] = (int)storage + (int)newCapacity * 8;
        return true;
    }

    internal static unsafe void DeallocateChecked(void* pointer, uint count, uint elementSize, uint alignment)
    {
        // If count * elementSize would overflow, control falls through to
        // _invalid_parameter_noinfo_noreturn.
        if (count <= uint.MaxValue / elementSize)
        {
            uint byteCount = count * elementSize;
            // Blocks under 4096 bytes were allocated directly by AllocateChecked, so they are
            // deleted as they are with their exact size.
            if (byteCount < 4096u)
            {
                delete(pointer, byteCount);
                return;
            }
            // Large blocks carry 35 extra bytes: up to 31 for 32-byte alignment plus 4 for the
            // stored start address. The check rejects a padded size that wrapped past
            // uint.MaxValue.
            uint paddedCount = byteCount + 35u;
            if (paddedCount > byteCount)
            {
                // large blocks keep the address of the real allocation just before the aligned pointer
                if (((uint)pointer & 31u) == 0u)
                {
                    // The real start is read from just below the aligned pointer. It is accepted
                    // only if it lies 4 to 35 bytes before that pointer, which is the range
                    // AllocateChecked can produce.
                    uint blockStart = (uint)*(int*)((byte*)pointer - 4);
                    if (blockStart < (uint)pointer)
                    {
                        uint offset = (uint)pointer - blockStart;
                        if (4u <= offset && offset <= 35u)
                        {
                            delete((void*)blockStart, paddedCount);
                            return;
                        }
                    }
                }
            }
        }
        // This is reached on size overflow, on a large pointer that is not 32-byte aligned, or on
        // a stored start outside the accepted range.
        _invalid_parameter_noinfo_noreturn();
    }

    internal static void ThrowBadAllocation()
    {
        ReportInvalidParameter();
    }

    internal static unsafe void* AllocateChecked(uint count, uint elementSize, uint alignment)
    {
        // A zero count returns null. DeallocateChecked with count 0 then takes the small-block
        // path and deletes zero bytes.
        if (count == 0u)
        {
            return null;
        }
        // Counts whose byte size would overflow a uint are rejected. For example, 536870912
        // elements of 8 bytes would overflow.
        if (uint.MaxValue / elementSize < count)
        {
            ThrowBadAllocation();
        }
        uint byteCount = count * elementSize;
        // Blocks of 4096 bytes or more get 32-byte alignment and a stored start word, so
        // DeallocateChecked can find the real allocation.
        if (byteCount >= 4096u)
        {
            uint paddedCount = byteCount + 35u;
            if (paddedCount <= byteCount)
            {
                ThrowBadAllocation();
            }
            uint blockStart = (uint)@new(paddedCount);
            if (blockStart == 0u)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // The pointer is rounded to a multiple of 32 that is at least 4 bytes past the start.
            // For example, start 0x1004 plus 35 is 0x1027, which masks to 0x1020, 28 bytes in, and
            // 0x1004 is written at 0x101C.
            void* aligned = (void*)((blockStart + 35u) & 0xFFFFFFE0u);
            *(int*)((byte*)aligned - 4) = (int)blockStart;
            return aligned;
        }
        // Small blocks are returned unaligned and unmarked. DeallocateChecked must therefore get
        // the same count and element size, so it picks the same path.
        void* memory = @new(byteCount);
        if (memory == null)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        return memory;
    }

    internal static unsafe void SetSharedInst(void* ptr)
    {
        SetDigitalAssetManager((PeldavelSCI.IDigitalAssetManager*)ptr);
    }

    internal static unsafe string ConvertUnmanagedString(ATL.NativeValueHandle* unmanagedString)
    {
        // The ATL string's characters are copied up to the first null into a new managed string.
        return new string(GetAtlStringChars((ATL.AtlBstr*)unmanagedString));
    }

    internal static unsafe TelvoRo.ItemMetadata ConvertItemMetadata(std.SearchResultItem* itemData)
    {
        TelvoRo.ItemMetadata metadata = new TelvoRo.ItemMetadata();
        // The item's first two words are the begin and end of its 32-byte metadata entries. Each
        // entry is passed in turn to cpu, and the result is added to the metadata.
        byte* entry = (byte*)((int*)itemData)[0];
        byte* last = (byte*)((int*)itemData)[1];
        for (; entry != last; entry += 32)
        {
            metadata.Add(cpu((std.MetadataEntry*)entry));
        }
        return metadata;
    }

    internal static unsafe void AppendSearchResults(TelvoRo.SearchResults ret, std.SearchResultVector* sciResults)
    {
        // Search result items are 12 bytes each. Each one is converted through ConvertItemMetadata
        // and appended to ret in native order.
        byte* item = (byte*)((int*)sciResults)[0];
        byte* last = (byte*)((int*)sciResults)[1];
        for (; item != last; item += 12)
        {
            ret.Add(ConvertItemMetadata((std.SearchResultItem*)item));
        }
    }

    internal static unsafe void DestroySearchResultVector(std.SearchResultVector* vector)
    {
        DestroySearchResultItems(vector);
    }

    internal static unsafe void DestroySearchResultItems(std.SearchResultVector* vector)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            byte* last = (byte*)fields[1];
            // cpz is called on each 12-byte item in [begin, end), and then the block is freed by
            // capacity.
            for (byte* item = (byte*)fields[0]; item != last; item += 12)
            {
                cpz((std.SearchResultItem*)item);
            }
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) / 12), 12u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe void DeallocateFlagBlock32(std.FlagBlock32* block)
    {
        // The pointer held in the block's first word is freed as one 32-byte element.
        DeallocateChecked((void*)*(int*)block, 1u, 32u, 4u);
    }

    internal static unsafe void DestroyFlagVectorB(std.FlagVectorB* vector)
    {
        int* fields = (int*)vector;
        if (fields[0] != 0)
        {
            // This frees by capacity with 4-byte elements without disposing any element, the same
            // as DestroyPtrTripleStorage.
            DeallocateChecked((void*)fields[0], (uint)((fields[2] - fields[0]) >> 2), 4u, 4u);
            fields[0] = 0;
            fields[1] = 0;
            fields[2] = 0;
        }
    }

    internal static unsafe List<Tuple<string, string>> ReadAttributePairs(std.FlagVector* attributes)
    {
        List<Tuple<string, string>> pairs = new List<Tuple<string, string>>();
        int* fields = (int*)attributes;
        // The count is (end - begin) >> 3 and is recomputed from the same words on each pass. Each
        // 8-byte entry holds the name string at offset 0 and the value string at offset 4.
        for (int index = 0; index < (fields[1] - fields[0]) >> 3; index++)
        {
            // entry is a 32-bit address kept in an int, so the casts that follow depend on a
            // 32-bit process.
            int entry = fields[0] + index * 8;
            string value = new string(GetAtlStringChars((ATL.AtlBstr*)(entry + 4)));
            string name = new string(GetAtlStringChars((ATL.AtlBstr*)entry));
            pairs.Add(new Tuple<string, string>(name, value));
        }
        return pairs;
    }

    internal static unsafe List<TelvoRo.TrayItem> ReadTrayItems(PeldavelTray.WTrayItems* items)
    {
        List<TelvoRo.TrayItem> trayItems = new List<TelvoRo.TrayItem>();
        int* fields = (int*)items;
        // Each 80-byte tray item is converted by cqh in order. An empty vector (begin == end)
        // yields an empty list.
        for (int index = 0; index < (fields[1] - fields[0]) / 80; index++)
        {
            PeldavelTray.WTrayItem* item = (PeldavelTray.WTrayItem*)(fields[0] + index * 80);
            trayItems.Add(cqh(item));
        }
        return trayItems;
    }

    internal static unsafe List<Tuple<string, bool>> ReadTraysInfo(std.HandleVector* traysInfo)
    {
        List<Tuple<string, bool>> trays = new List<Tuple<string, bool>>();
        int* fields = (int*)traysInfo;
        for (int index = 0; index < (fields[1] - fields[0]) >> 3; index++)
        {
            byte* entry = (byte*)(fields[0] + index * 8);
            string name = new string(GetAtlStringChars((ATL.AtlBstr*)entry));
            // The byte at offset 4 of each 8-byte entry is the flag, and any non-zero value
            // becomes true.
            trays.Add(new Tuple<string, bool>(name, *(entry + 4) != 0));
        }
        return trays;
    }

    internal static unsafe int QueryStreamInterface(TelvoRo.ManagedStreamWrapper* wrapper, _GUID* riid, void** ppvObject)
    {
        return QueryStreamBaseInterface((MiviLin.StreamBase*)wrapper, riid, ppvObject);
    }

    internal static unsafe uint ReleaseStreamRef(TelvoRo.ManagedStreamWrapper* wrapper)
    {
        return GetStreamBaseLength((MiviLin.StreamBase*)wrapper);
    }

    internal static unsafe uint AddStreamRef(TelvoRo.ManagedStreamWrapper* wrapper)
    {
        return GetStreamBaseFlags((MiviLin.StreamBase*)wrapper);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CanSeekStream(TelvoRo.ManagedStreamWrapper* wrapper)
    {
        StreamHandleRef* streamHandle = (StreamHandleRef*)((byte*)wrapper + 12);
        // GetStreamFromHandleB is checked for null first, and && stops there. A handle whose
        // target is null therefore reports false without CanSeek being read.
        return GetStreamFromHandleB(streamHandle) != null && GetStreamFromHandle(streamHandle).CanSeek;
    }

    internal static unsafe int StatStream(TelvoRo.ManagedStreamWrapper* wrapper, tagSTATSTG* pstatstg, uint grfStatFlag)
    {
        // This reads the handle at offset 12, and the stream behind it must still be alive. If it
        // is gone, E_FAIL (0x80004005) is returned and pstatstg is left as it is.
        StreamHandleRef* streamHandle = (StreamHandleRef*)((byte*)wrapper + 12);
        if (GetStreamFromHandleB(streamHandle) == null)
        {
            return unchecked((int)0x80004005);
        }
        // The base statistics are filled first. Only on a non-negative result are the type, size
        // and mode fields overwritten from the managed stream.
        int result = GetStreamBaseStats((MiviLin.StreamBase*)wrapper, pstatstg, grfStatFlag);
        if (result >= 0)
        {
            // type
            *(int*)((byte*)pstatstg + 4) = 2;
            // cbSize
            *(long*)((byte*)pstatstg + 8) = GetStreamFromHandle(streamHandle).Length;
            int access;
            // Mode is 2 when the stream can both write and read, 1 when it can only write, and 0
            // when it cannot write. The flag 0x08000000 is then added.
            if (GetStreamFromHandle(streamHandle).CanWrite)
            {
                access = GetStreamFromHandle(streamHandle).CanRead ? 2 : 1;
            }
            else
            {
                access = 0;
            }
            // grfMode
            *(int*)((byte*)pstatstg + 40) = access | 0x08000000;
        }
        return result;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.IO.Stream GetStreamFromHandle(StreamHandleRef* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        return (System.IO.Stream)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.IO.Stream GetStreamFromHandleB(StreamHandleRef* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        return (System.IO.Stream)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeStreamHandle(StreamHandleRef* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
        gcHandle.Free();
        *(int*)handle = 0;
    }

    internal static unsafe WindowPainter.IWindowSchemeManager* WindowPainterScheme()
    {
        // A non-null global scheme manager is returned first. Otherwise the result of
        // GetWindowSchemeManager is returned without being stored in g_pWindowScheme, so it is
        // fetched again on the next call.
        if (g_pWindowScheme != null)
        {
            return g_pWindowScheme;
        }
        return GetWindowSchemeManager();
    }

    internal static unsafe void ReleaseWinHandle(msclr.interop.details.eo* handle)
    {
        // The pointer held in the handle's first word is freed, and the word itself is not
        // cleared.
        FreeRawMemory((void*)*(int*)handle);
    }

    internal static unsafe MiviLin.Any* SwapAny(MiviLin.Any* left, MiviLin.Any* right)
    {
        int* leftWords = (int*)left;
        int* rightWords = (int*)right;
        byte* leftFlag = (byte*)left + 16;
        byte* rightFlag = (byte*)right + 16;
        // The flag byte at offset 16 selects the swap. When both flags are set, only the first
        // word is exchanged.
        if (*leftFlag != 0 && *rightFlag != 0)
        {
            int holder = leftWords[0];
            leftWords[0] = rightWords[0];
            rightWords[0] = holder;
        }
        else
        {
            // Otherwise all four 32-bit words (16 bytes) are exchanged, followed by the two flag
            // bytes, so each object keeps its contents and flag together.
            for (int index = 0; index < 4; index++)
            {
                int word = leftWords[index];
                leftWords[index] = rightWords[index];
                rightWords[index] = word;
            }
            // The left flag is saved as a bool before it is overwritten. Writing it back through
            // bool* stores 1 for any non-zero original value.
            bool flag = *leftFlag != 0;
            *leftFlag = *rightFlag;
            *(bool*)rightFlag = flag;
        }
        return left;
    }

    internal static unsafe void DisposeReadAccessor(MiviLin.Memory.Buffer.ReadDataAccessor* accessor)
    {
        ResetDataAccessor((MiviLin.Memory.Buffer.DataAccessor*)accessor);
    }

    internal static unsafe void DisposeWriteAccessor(MiviLin.Memory.Buffer.WriteDataAccessor* accessor)
    {
        ResetDataAccessor((MiviLin.Memory.Buffer.DataAccessor*)accessor);
    }

    internal static unsafe void DestroyPathResolver(Peldavel.PathResolver* resolver)
    {
        // The resolver is passed to cnb as a flag vector, the same routine DestroyFlagVector uses.
        cnb((std.FlagVector*)resolver);
    }

    internal static unsafe void DisposeZipHandle(ZipHandleRef* handle)
    {
        ResetContainer((ZipContainer*)handle);
    }

    internal static unsafe void DisposeZipContainerBase(ZipContainerSubtypeBase* container)
    {
        ResetContainer((ZipContainer*)container);
    }

    internal static unsafe List<string> ReadStringList(std.NativeBufferHandle* list)
    {
        List<string> strings = new List<string>();
        byte* item = (byte*)((int*)list)[0];
        byte* last = (byte*)((int*)list)[1];
        for (; item != last; item += 4)
        {
            // Each 4-byte element is read as an ATL string and copied, and the native order is
            // kept.
            string text = new string(GetAtlStringChars((ATL.AtlBstr*)item));
            strings.Add(text);
        }
        return strings;
    }

    internal static unsafe void DestroyVersion(MiviLin.Version* version)
    {
        ReleaseFourByteBuffer((std.NativeVectorHandle*)version);
    }

    internal static unsafe void DisposeFillContainer(FillContainer* container)
    {
        ResetContainer((ZipContainer*)container);
    }

    internal static unsafe void ReleaseBufferHolder(std.BufferHolder* holder)
    {
        // Only the second word is checked and passed to crh. The first word is not touched, and
        // the second is not cleared.
        uint buffer = (uint)((int*)holder)[1];
        if (buffer != 0u)
        {
            crh((void*)buffer);
        }
    }

    internal static unsafe void DestroyFmVector(std.FmVector* vector)
    {
        ReleaseSixteenByteBuffer(vector);
    }

    internal static unsafe std.FmVector* MoveFmVector(std.FmVector* target, std.FmVector* source)
    {
        // This check is needed because releasing target when it is the same object as source would
        // free the storage being moved.
        if (target != source)
        {
            // Target's old storage is released before it takes over source's three words. Source
            // is then cleared so it no longer owns them.
            ReleaseSixteenByteBuffer(target);
            int* targetFields = (int*)target;
            int* sourceFields = (int*)source;
            targetFields[0] = sourceFields[0];
            targetFields[1] = sourceFields[1];
            targetFields[2] = sourceFields[2];
            sourceFields[0] = 0;
            sourceFields[1] = 0;
            sourceFields[2] = 0;
        }
        return target;
    }

    internal static unsafe void ReserveVersionCapacity(std.NativeVectorHandle* vector, uint newCapacity)
    {
        int* fields = (int*)vector;
        // Reservation only grows: a requested capacity at or below the current one, counted in
        // 4-byte elements, leaves the vector unchanged.
        if (newCapacity > (uint)((fields[2] - fields[0]) >> 2))
        {
            // 1073741823 is uint.MaxValue / 4, and larger requests call css before csw is reached.
            if (newCapacity > 1073741823u)
            {
                css();
            }
            csw(vector, newCapacity);
        }
    }
}
