/*
 * Implements the low-level storage behind the planner. It manages growable native arrays of
 * wishes, places, appointments, purge entries and plain integers, each laid out as a header whose
 * pointers at offsets 4, 8 and 12 mark the first element, one past the last element, and the end
 * of capacity. Checked iterator comparisons report misuse through _invalid_parameter_noinfo.
 * Credits are a double followed by an int and are streamed in that order. Dates are five
 * consecutive ints that can step month by month. Opening hours are a 336-bit mask of 42 bytes,
 * seven days of 48 half-hour slots, which is set, cleared, tested and compared bit by bit.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe WishID* GetEndPointer(std.qg* list)
    {
        // Returns the pointer stored at offset 4. Whenever that pointer is not strictly below the
        // value at offset 8, it is reported through _invalid_parameter_noinfo.
        WishID* end = (WishID*)*(int*)((nint)list + 4);
        if ((uint)(*(int*)((nint)list + 8)) < (nuint)(nint)end)
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)list + 8)) <= (nuint)(nint)end)
        {
            _invalid_parameter_noinfo();
        }
        return end;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameKey(std.ql* key, std.ql* _Right)
    {
        // Both iterators must belong to the same non-zero container at offset 0, or the call is
        // reported. Only then are the positions at offset 4 compared.
        uint container = (uint)(*(int*)key);
        if (container == 0 || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((nint)key + 4) == *(int*)((nint)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDifferentKey(std.ql* key, std.ql* _Right)
    {
        // This uses the same container check as IsSameKey, but it returns true when the positions
        // at offset 4 differ.
        uint container = (uint)(*(int*)key);
        if (container == 0 || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return !(*(int*)((nint)key + 4) == *(int*)((nint)_Right + 4));
    }

    /// <summary>
    /// Only the first, last and capacity pointers are zeroed. Nothing is freed, so this is meant
    /// for a header that owns no storage yet; calling it on a filled vector would lose its buffer.
    /// It returns the same pointer so it can be chained.
    /// </summary>
    internal static unsafe std.qi* ResetVector(std.qi* vector)
    {
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
        return vector;
    }

    internal static unsafe void ReleaseVector(std.qi* vector)
    {
        // This delegates entirely to ClearWishes, which passes every element to jhc, frees the
        // buffer and zeroes the header.
        ClearWishes(vector);
    }

    internal static unsafe uint GetSize(std.qi* vector)
    {
        // An unallocated vector has a null first pointer and counts as empty without reading the
        // last pointer. Otherwise the byte distance is shifted right by 3 because each Wish is 8
        // bytes, so a 24-byte span gives 3.
        uint first = (uint)(*(int*)((nint)vector + 4));
        int size;
        if (first == 0)
        {
            size = 0;
        }
        else
        {
            size = *(int*)((nint)vector + 8) - (int)first >> 3;
        }
        return (uint)size;
    }

    internal static unsafe Wish* GetElementAt(std.qi* vector, uint _Pos)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        // Reports an empty vector or a position at or past the count. For example, with 3
        // elements, position 3 is rejected.
        if (first == 0 || _Pos >= (uint)(*(int*)((nint)vector + 8) - (int)first >> 3))
        {
            _invalid_parameter_noinfo();
        }
        // The address is first + _Pos * 8, so position 2 lies 16 bytes past the first element.
        return (Wish*)(nint)((int)(_Pos * 8u) + *(int*)((nint)vector + 4));
    }

    internal static unsafe void RemoveLast(std.qi* vector)
    {
        uint first = (uint)(*(int*)((nint)vector + 4));
        // Nothing happens on an unallocated or empty vector.
        if (first != 0 && (*(int*)((nint)vector + 8) - (int)first >> 3) != 0)
        {
            int last = *(int*)((nint)vector + 8);
            Wish* end = (Wish*)last;
            // current starts one element before the end, so the loop runs exactly once and hands
            // only the final Wish to jhc.
            Wish* current = (Wish*)(last - 8);
            if (current != end)
            {
                do
                {
                    jhc(current);
                    current = (Wish*)((nint)current + 8);
                }
                while ((nint)current != (nint)end);
            }
            *(int*)((nint)vector + 8) = *(int*)((nint)vector + 8) - 8;
        }
    }

    internal static unsafe std.qb* CreateIterator(std.pf* vector, std.qb* iterator)
    {
        // The iterator records the owning vector and its end pointer at offset 8, so the result
        // marks the end position. If first lies beyond last, this is reported before the iterator
        // is filled.
        PlaceRecordHandle* end = (PlaceRecordHandle*)*(int*)((nint)vector + 8);
        *(int*)iterator = 0;
        if ((uint)(*(int*)((nint)vector + 4)) > (nuint)(nint)end)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)iterator = (int)vector;
        *(int*)((nint)iterator + 4) = (int)end;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameSlot(std.qm* slot, std.qm* _Right)
    {
        // Like IsDifferentKey, this rejects iterators from different or null containers. It
        // returns true when the positions at offset 4 differ, and false when they are equal.
        uint container = (uint)(*(int*)slot);
        if (container == 0 || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return !(*(int*)((nint)slot + 4) == *(int*)((nint)_Right + 4));
    }

    internal static unsafe void ResetBuffer(std.gi* buffer)
    {
        // Only the buffer is freed. The 4-byte elements need no per-element release. All three
        // pointers are zeroed even when nothing was allocated.
        uint first = (uint)(*(int*)((nint)buffer + 4));
        if (first != 0)
        {
            delete((void*)first);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    internal static unsafe uint GetCount(std.qj* buffer)
    {
        uint first = (uint)(*(int*)((nint)buffer + 4));
        int count;
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            // The byte span is shifted right by 2 because the elements are 4-byte ints, so 40
            // bytes give 10.
            count = *(int*)((nint)buffer + 8) - (int)first >> 2;
        }
        return (uint)count;
    }

    internal static unsafe void FreeBuffer(std.qj* buffer)
    {
        uint first = (uint)(*(int*)((nint)buffer + 4));
        if (first != 0)
        {
            delete((void*)first);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    /// <summary>
    /// Counts 8-byte Place elements. An unallocated list yields 0.
    /// </summary>
    internal static unsafe uint GetItemCount(std.qh* places)
    {
        uint first = (uint)(*(int*)((nint)places + 4));
        int count;
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((nint)places + 8) - (int)first >> 3;
        }
        return (uint)count;
    }

    internal static unsafe void ClearPlaces(std.qh* places)
    {
        // Each Place holds its record pointer at offset 4. A non-null record is passed to jdu
        // before the whole array is freed, and null entries are skipped.
        uint first = (uint)(*(int*)((nint)places + 4));
        if (first != 0)
        {
            Place* end = (Place*)*(int*)((nint)places + 8);
            Place* current = (Place*)first;
            if (current != end)
            {
                do
                {
                    PlaceRecord* record = (PlaceRecord*)*(int*)((nint)current + 4);
                    if (record != null)
                    {
                        jdu((RefcountedObject*)record);
                    }
                    current = (Place*)((nint)current + 8);
                }
                while ((nint)current != (nint)end);
            }
            delete(*(void**)((nint)places + 4));
        }
        *(int*)((nint)places + 4) = 0;
        *(int*)((nint)places + 8) = 0;
        *(int*)((nint)places + 12) = 0;
    }

    /// <summary>
    /// Walks 12-byte PurgeInfo entries and passes each one to jhc, viewed as a Wish. The storage
    /// itself is left allocated, and the caller keeps ownership of it.
    /// </summary>
    internal static unsafe void DestroyPurgeRange(std.qf* purgeInfos, Context.PurgeInfo* _First, Context.PurgeInfo* _Last)
    {
        Context.PurgeInfo* current = _First;
        if (current != _Last)
        {
            do
            {
                jhc((Wish*)current);
                current = (Context.PurgeInfo*)((nint)current + 12);
            }
            while (current != _Last);
        }
    }

    internal static unsafe void ClearPurgeInfos(std.qf* purgeInfos)
    {
        // Releases every 12-byte entry through jhc and then frees the buffer. The header is zeroed
        // afterward, so calling it twice is harmless.
        uint first = (uint)(*(int*)((nint)purgeInfos + 4));
        if (first != 0)
        {
            Context.PurgeInfo* end = (Context.PurgeInfo*)*(int*)((nint)purgeInfos + 8);
            Context.PurgeInfo* current = (Context.PurgeInfo*)first;
            if (current != end)
            {
                do
                {
                    jhc((Wish*)current);
                    current = (Context.PurgeInfo*)((nint)current + 12);
                }
                while (current != end);
            }
            delete(*(void**)((nint)purgeInfos + 4));
        }
        *(int*)((nint)purgeInfos + 4) = 0;
        *(int*)((nint)purgeInfos + 8) = 0;
        *(int*)((nint)purgeInfos + 12) = 0;
    }

    /// <summary>
    /// Passes each Wish in [_First, _Last) to jhc without freeing the memory. An empty range does
    /// nothing.
    /// </summary>
    internal static unsafe void DestroyWishRange(std.qi* wishes, Wish* _First, Wish* _Last)
    {
        Wish* current = _First;
        if (current != _Last)
        {
            do
            {
                jhc(current);
                current = (Wish*)((nint)current + 8);
            }
            while ((nint)current != (nint)_Last);
        }
    }

    /// <summary>
    /// Releases each element before deleting the buffer, then zeroes the header so the vector reads
    /// as empty.
    /// </summary>
    internal static unsafe void ClearWishes(std.qi* wishes)
    {
        uint first = (uint)(*(int*)((nint)wishes + 4));
        if (first != 0)
        {
            Wish* end = (Wish*)*(int*)((nint)wishes + 8);
            Wish* current = (Wish*)first;
            if (current != end)
            {
                do
                {
                    jhc(current);
                    current = (Wish*)((nint)current + 8);
                }
                while ((nint)current != (nint)end);
            }
            delete(*(void**)((nint)wishes + 4));
        }
        *(int*)((nint)wishes + 4) = 0;
        *(int*)((nint)wishes + 8) = 0;
        *(int*)((nint)wishes + 12) = 0;
    }

    /// <summary>
    /// The count for the std.pf layout uses the same 8-byte element size as the wish vector.
    /// </summary>
    internal static unsafe uint GetWishCount(std.pf* wishes)
    {
        uint first = (uint)(*(int*)((nint)wishes + 4));
        int count;
        if (first == 0)
        {
            count = 0;
        }
        else
        {
            count = *(int*)((nint)wishes + 8) - (int)first >> 3;
        }
        return (uint)count;
    }

    internal static unsafe void FreeWishBuffer(std.gi* buffer)
    {
        uint first = (uint)(*(int*)((nint)buffer + 4));
        if (first != 0)
        {
            delete((void*)first);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    /// <summary>
    /// The header is zeroed before any checks, so a zero capacity returns false with an empty,
    /// unallocated buffer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocateIntBuffer(std.qj* buffer, uint _Capacity)
    {
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
        if (_Capacity == 0)
        {
            return false;
        }
        // Requests above 1073741823 elements are passed to iuh. This limit keeps the capacity
        // times 4 bytes within 32 bits.
        if (1073741823 < _Capacity)
        {
            iuh();
        }
        // After allocation, first and last both point at the start, because the buffer holds no
        // elements yet. The capacity end is storage + _Capacity*4; for example, 10 ints end 40
        // bytes in.
        int* storage = (int*)iui((NativeStringOps*)buffer, _Capacity);
        *(int*)((nint)buffer + 4) = (int)storage;
        *(int*)((nint)buffer + 8) = (int)storage;
        *(int*)((nint)buffer + 12) = (int)((int)_Capacity * 4 + (nint)storage);
        return true;
    }

    internal static unsafe int* FillInts(std.qj* buffer, int* _Ptr, uint _Count, int* _Val)
    {
        // Copies the value at *_Val into _Count consecutive ints, rereading it on every pass. It
        // returns the address just past the last written int. For example, a count of 3 returns
        // _Ptr plus 12 bytes, and a count of 0 writes nothing and returns _Ptr.
        int* current = _Ptr;
        uint remaining = _Count;
        if (0 < _Count)
        {
            do
            {
                *current = *_Val;
                remaining--;
                current = (int*)((nint)current + 4);
            }
            while (remaining > 0);
        }
        return (int*)((int)(_Count * 4) + (nint)_Ptr);
    }

    /// <summary>
    /// The allocator object and the count are not consulted. The block is simply deleted.
    /// </summary>
    internal static unsafe void FreeIntBuffer(NativeStringOps* ops, int* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe void FreeWishIdBuffer(NativeLinkOps* ops, WishID* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Releases the record of each Place in the range through jdu when it is non-null. The array
    /// memory is left to the caller.
    /// </summary>
    internal static unsafe void ReleasePlaceRange(std.qh* places, Place* _First, Place* _Last)
    {
        Place* current = _First;
        if (current != _Last)
        {
            do
            {
                PlaceRecord* record = (PlaceRecord*)*(int*)((nint)current + 4);
                if (record != null)
                {
                    jdu((RefcountedObject*)record);
                }
                current = (Place*)((nint)current + 8);
            }
            while ((nint)current != (nint)_Last);
        }
    }

    internal static unsafe void FreePlaceBuffer(NativeVectorOps* ops, Place* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// This follows the same pattern as AllocateIntBuffer, with 12-byte PurgeInfo elements and iuj
    /// and iuk as the overflow and allocation calls.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocatePurgeInfos(std.qf* purgeInfos, uint _Capacity)
    {
        *(int*)((nint)purgeInfos + 4) = 0;
        *(int*)((nint)purgeInfos + 8) = 0;
        *(int*)((nint)purgeInfos + 12) = 0;
        if (_Capacity == 0)
        {
            return false;
        }
        // The 357913941 limit keeps _Capacity*12 from passing 32 bits.
        if (357913941 < _Capacity)
        {
            iuj();
        }
        Context.PurgeInfo* storage = iuk((NativeQueueOps*)purgeInfos, _Capacity);
        *(int*)((nint)purgeInfos + 4) = (int)storage;
        *(int*)((nint)purgeInfos + 8) = (int)storage;
        *(int*)((nint)purgeInfos + 12) = (int)((int)_Capacity * 12 + (nint)storage);
        return true;
    }

    internal static unsafe void FreePurgeInfoBuffer(NativeQueueOps* ops, Context.PurgeInfo* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe void FreeWishStorage(NativeStackOps* ops, Wish* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Allocates uint storage through ium with the same zero-capacity and 1073741823-element rules
    /// as the int buffer. It leaves first and last equal and the capacity end at storage +
    /// _Capacity*4.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocateUintBuffer(std.gi* buffer, uint _Capacity)
    {
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
        if (_Capacity == 0)
        {
            return false;
        }
        if (1073741823 < _Capacity)
        {
            iul();
        }
        uint* storage = (uint*)ium((CopyOnlyRecordD*)buffer, _Capacity);
        *(int*)((nint)buffer + 4) = (int)storage;
        *(int*)((nint)buffer + 8) = (int)storage;
        *(int*)((nint)buffer + 12) = (int)((int)_Capacity * 4 + (nint)storage);
        return true;
    }

    /// <summary>
    /// This is the uint twin of FillInts. It copies each value as a raw 32-bit int and returns _Ptr
    /// plus _Count*4 bytes.
    /// </summary>
    internal static unsafe uint* FillUints(std.gi* buffer, uint* _Ptr, uint _Count, uint* _Val)
    {
        uint* current = _Ptr;
        uint remaining = _Count;
        if (0 < _Count)
        {
            do
            {
                *(int*)current = *(int*)_Val;
                remaining--;
                current = (uint*)((nint)current + 4);
            }
            while (remaining > 0);
        }
        return (uint*)((int)(_Count * 4) + (nint)_Ptr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDifferentId(du* id, du* other)
    {
        int result;
        // Only the field at offset 4 is compared. Whatever lies at offset 0 does not affect the
        // result.
        if (*(int*)((nint)id + 4) == *(int*)((nint)other + 4))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    internal static unsafe Wish* CopyWishesBackward(Wish* _First, Wish* _Last, Wish* _Dest)
    {
        // The result is the start of the destination span. The byte distance is rounded down to
        // whole 8-byte elements and subtracted from _Dest, so 3 elements ending at _Dest start 24
        // bytes earlier.
        Wish* result = (Wish*)((nint)_Dest - ((nint)_Last - (nint)_First >> 3 << 3));
        Wish* current = _Last;
        if (_First != _Last)
        {
            // The distance between destination and source is constant, so each source element maps
            // to current + offset. Copying from the last element down means a destination that
            // overlaps the source on the right is never overwritten before it is read.
            int offset = (int)((nint)_Dest - (nint)_Last);
            do
            {
                current = (Wish*)((nint)current - 8);
                // Each destination Wish is assigned through idy from the source's field at offset
                // 4.
                idy((du*)(offset + (nint)current), *(int*)((nint)current + 4));
            }
            while (current != _First);
        }
        return result;
    }

    internal static unsafe Place* CopyPlacesBackward(Place* _First, Place* _Last, Place* _Dest)
    {
        // This is the same backward copy as CopyWishesBackward for 8-byte Place elements,
        // assigning each destination through fxw.
        Place* result = (Place*)((nint)_Dest - ((nint)_Last - (nint)_First >> 3 << 3));
        Place* current = _Last;
        if (_First != _Last)
        {
            int offset = (int)((nint)_Dest - (nint)_Last);
            do
            {
                current = (Place*)((nint)current - 8);
                fxw((ds*)(offset + (nint)current), *(int*)((nint)current + 4));
            }
            while (current != _First);
        }
        return result;
    }

    internal static unsafe void FillPurgeInfos(Context.PurgeInfo* _First, Context.PurgeInfo* _Last, Context.PurgeInfo* _Val)
    {
        Context.PurgeInfo* current = _First;
        if (_First != _Last)
        {
            // The three source fields are located once. Each 12-byte entry then gets the id
            // assigned through idy and the two flag bytes at offsets 8 and 9 copied directly.
            int* id = (int*)((nint)_Val + 4);
            byte* secondFlag = (byte*)((nint)_Val + 9);
            byte* firstFlag = (byte*)((nint)_Val + 8);
            do
            {
                idy((du*)current, *id);
                *(byte*)((nint)current + 8) = *firstFlag;
                *(byte*)((nint)current + 9) = *secondFlag;
                current = (Context.PurgeInfo*)((nint)current + 12);
            }
            while (current != _Last);
        }
    }

    internal static unsafe PlaceRecordHandle* CopyAppointmentsBackward(PlaceRecordHandle* _First, PlaceRecordHandle* _Last, PlaceRecordHandle* _Dest)
    {
        // This is the backward copy for 8-byte appointment handles, assigning each destination
        // through ila from the source field at offset 4.
        PlaceRecordHandle* result = (PlaceRecordHandle*)((nint)_Dest - ((nint)_Last - (nint)_First >> 3 << 3));
        PlaceRecordHandle* current = _Last;
        if (_First != _Last)
        {
            int offset = (int)((nint)_Dest - (nint)_Last);
            do
            {
                current = (PlaceRecordHandle*)((nint)current - 8);
                ila((PlaceRecordHandle*)(offset + (nint)current), *(int*)((nint)current + 4));
            }
            while (current != _First);
        }
        return result;
    }

    internal static unsafe void DisposeChannel(eb* channel)
    {
        // Passes the channel to kcu, viewed as a Channel.
        kcu((Channel*)channel);
    }

    internal static unsafe void ConstructPlace(NativeVectorOps* ops, Place* _Ptr, Place* _Val)
    {
        // Constructs a Place in place from _Val through fvx. A null _Ptr skips construction but
        // still counts as success.
        Place* target = _Ptr;
        void* memory = (void*)_Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                fvx(_Ptr, _Val);
            }
            constructed = true;
        }
        finally
        {
            // This runs only if fvx throws. The slot is then handed to the two-argument delete
            // with the target and its raw memory, and the exception continues to propagate.
            if (!constructed)
            {
                delete((void*)target, memory);
            }
        }
    }

    internal static unsafe void ReleasePlaceRecord(NativeVectorOps* ops, Place* _Ptr)
    {
        // Only the record pointer at offset 4 is released. The Place slot itself is left for the
        // caller to free.
        PlaceRecord* record = (PlaceRecord*)*(int*)((nint)_Ptr + 4);
        if (record != null)
        {
            jdu((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// This follows the same guarded in-place construction as ConstructPlace, using fvw for a Wish.
    /// </summary>
    internal static unsafe void ConstructWish(NativeStackOps* ops, Wish* _Ptr, Wish* _Val)
    {
        Wish* target = _Ptr;
        void* memory = (void*)_Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                fvw(_Ptr, _Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)target, memory);
            }
        }
    }

    /// <summary>
    /// This follows the same guarded in-place construction, using fxo for an appointment handle.
    /// </summary>
    internal static unsafe void ConstructAppointment(NativeSetOps* ops, PlaceRecordHandle* _Ptr, PlaceRecordHandle* _Val)
    {
        PlaceRecordHandle* target = _Ptr;
        void* memory = (void*)_Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                fxo(_Ptr, _Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)target, memory);
            }
        }
    }

    internal static unsafe Context.PurgeInfo* MoveBackwardPurgeInfos(Context.PurgeInfo* _First, Context.PurgeInfo* _Last,
        Context.PurgeInfo* _Dest, std.random_access_iterator_tag iteratorCategory, std._Nonscalar_ptr_iterator_tag pointerCategory,
        std._Range_checked_iterator_tag rangeCategory)
    {
        // The span length is divided by the 12-byte entry size and multiplied back, so the result
        // is _Dest minus whole entries. For example, 2 entries give _Dest minus 24.
        Context.PurgeInfo* result = (Context.PurgeInfo*)((nint)_Dest - ((nint)_Last - (nint)_First) / 12 * 12);
        if (_First != _Last)
        {
            // source starts at the first flag byte of the slot past _Last, and target starts at
            // the second flag byte past _Dest. Each step moves both back 12, so target-9 is the
            // destination entry's start and source-4 is the source id.
            nint source = (nint)_Last + 8;
            nint target = (nint)_Dest + 9;
            int offset = (int)((nint)_Last - (nint)_Dest);
            do
            {
                source -= 12;
                target -= 12;
                // Copies the id through idy, then the flag at offset 8. The flag at offset 9 is
                // reached as offset + target, which lands on source + 1.
                idy((du*)(target - 9), *(int*)(source - 4));
                *(byte*)(target - 1) = *(byte*)source;
                *(byte*)target = *(byte*)(offset + target);
            }
            while (source - 8 != (nint)_First);
        }
        return result;
    }

    /// <summary>
    /// Stores the two pointed-to Place pointers side by side and returns the pair for chaining.
    /// </summary>
    internal static unsafe std.qw* MakePlacePair(std.qw* pair, Place** _Val1, Place** _Val2)
    {
        *(int*)pair = *(int*)_Val1;
        *(int*)((nint)pair + 4) = *(int*)_Val2;
        return pair;
    }

    internal static unsafe void SortPlaces(Place* _First, Place* _Mid, Place* _Last,
        Raltenex.LifeBalance.PlaceNameLessThan _Pred)
    {
        // _Last is passed to iwr as an element itself, so it addresses the final element. The
        // count here is the distance in 8-byte elements from the first to that final element.
        int count = (int)((nint)_Last - (nint)_First >> 3);
        if (40 < count)
        {
            // For larger spans, iwr is applied to three evenly spaced triples at the start, middle
            // and end, and then to their middle elements. For example, with a count of 100 the
            // step is 12, so the triples are 0/12/24, mid-12/mid/mid+12 and last-24/last-12/last,
            // followed by 12/mid/last-12.
            uint step = (uint)((count + 1) / 8);
            int doubleStep = (int)step * 16;
            Place* firstMid = (Place*)((int)(step * 8) + (nint)_First);
            iwr(_First, firstMid, (Place*)(doubleStep + (nint)_First), _Pred);
            iwr((Place*)((nint)_Mid - (int)(step * 8)), _Mid, (Place*)((int)(step * 8) + (nint)_Mid), _Pred);
            Place* lastMid = (Place*)((nint)_Last - (int)(step * 8));
            iwr((Place*)((nint)_Last - doubleStep), lastMid, _Last, _Pred);
            iwr(firstMid, _Mid, lastMid, _Pred);
        }
        else
        {
            // With 40 or fewer elements, a single iwr over first, middle and last is used.
            iwr(_First, _Mid, _Last, _Pred);
        }
    }

    internal static unsafe void SwapPlaces(Place* _Left, Place* _Right)
    {
        iws(_Left, _Right);
    }

    /// <summary>
    /// The five InitializeTable methods each store one category object in a static field. Tables
    /// one and five take the generic category, and tables two to four take the system category.
    /// </summary>
    internal static unsafe void InitializeTableOne()
    {
        czi = GetGenericCategory();
    }

    internal static unsafe void InitializeTableTwo()
    {
        czg = GetSystemCategory();
    }

    internal static unsafe void InitializeTableThree()
    {
        czc = GetSystemCategory();
    }

    internal static unsafe void InitializeTableFour()
    {
        czw = GetSystemCategory();
    }

    internal static unsafe void InitializeTableFive()
    {
        czl = GetGenericCategory();
    }

    internal static unsafe void DeselectActionCleanup(DeselectAction* action)
    {
        // The value at offset 12 is passed to ipd. ResetDeselectAction does the same.
        ipd(*(int*)((nint)action + 12));
    }

    internal static unsafe void ResetDeselectAction(DeselectAction* action)
    {
        ipd(*(int*)((nint)action + 12));
    }

    internal static unsafe void ThrowNotFound(FindAction.NotFound* notFound)
    {
        mqh((std.exception*)notFound);
    }

    internal static unsafe void ReleaseFindAction(FindAction* action)
    {
        // Passes the action together with the value at offset 12 plus 384 to iyl.
        iyl(action, *(int*)((nint)action + 12) + 384);
    }

    internal static unsafe void ReleaseFirstSelection(FindAction* action)
    {
        // The two selection release methods differ only in the Selection embedded at offset 24 or
        // offset 64 of the action.
        ipc(*(int*)((nint)action + 12), (Selection*)((nint)action + 24));
    }

    internal static unsafe void ReleaseSecondSelection(FindAction* action)
    {
        ipc(*(int*)((nint)action + 12), (Selection*)((nint)action + 64));
    }

    internal static unsafe PlaceRecordHandle* GetAppointmentAt(std.pf* appointments, uint _Pos)
    {
        // This uses the same bounds check and 8-byte indexing as GetElementAt, applied to the
        // std.pf list.
        uint first = (uint)(*(int*)((nint)appointments + 4));
        if (first == 0 || _Pos >= (uint)(*(int*)((nint)appointments + 8) - (int)first >> 3))
        {
            _invalid_parameter_noinfo();
        }
        return (PlaceRecordHandle*)(nint)((int)(_Pos * 8u) + *(int*)((nint)appointments + 4));
    }

    internal static unsafe void UnsubscribeChannel(ContextMonitor* monitor, eb* channel)
    {
        kgj((Monitor*)monitor, (Channel*)channel);
    }

    /// <summary>
    /// ReleaseWishFromMonitor and DiscardWish behave the same and ignore the monitor.
    /// </summary>
    internal static unsafe void ReleaseWishFromMonitor(ContextMonitor* monitor, Wish* wish)
    {
        jhc(wish);
    }

    internal static unsafe void DiscardWish(ContextMonitor* monitor, Wish* wish)
    {
        jhc(wish);
    }

    internal static unsafe void ReleasePlaceOfMonitor(ContextMonitor* monitor, Place* place)
    {
        PlaceRecord* record = (PlaceRecord*)*(int*)((nint)place + 4);
        if (record != null)
        {
            jdu((RefcountedObject*)record);
        }
    }

    internal static unsafe void DiscardPlace(ContextMonitor* monitor, Place* place)
    {
        PlaceRecord* record = (PlaceRecord*)*(int*)((nint)place + 4);
        if (record != null)
        {
            jdu((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// Only the record pointer at offset 4 is released when it is non-null. The time and the
    /// isReplica flag do not change the outcome.
    /// </summary>
    internal static unsafe void ReleaseAppointment(ContextMonitor* monitor, PlaceRecordHandle* appt, Time apptTime, [MarshalAs(UnmanagedType.U1)] bool isReplica)
    {
        AppointmentRecord* record = (AppointmentRecord*)*(int*)((nint)appt + 4);
        if (record != null)
        {
            jdu((RefcountedObject*)record);
        }
    }

    internal static unsafe void ReleaseAppointmentRecord(ContextMonitor* monitor, PlaceRecordHandle* appt, Time apptTime)
    {
        AppointmentRecord* record = (AppointmentRecord*)*(int*)((nint)appt + 4);
        if (record != null)
        {
            jdu((RefcountedObject*)record);
        }
    }

    internal static unsafe void EmptyMonitorHandler(ContextMonitor* monitor)
    {
    }

    /// <summary>
    /// Sets both the double amount and the int count to zero, and returns the same pointer.
    /// </summary>
    internal static unsafe Credits* ResetCredits(Credits* credits)
    {
        *(double*)credits = 0.0;
        *(int*)((nint)credits + 8) = 0;
        return credits;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreCreditsEqual(Credits* credits, Credits* other)
    {
        int result;
        // Both the double at offset 0 and the int at offset 8 must match. A NaN amount never
        // compares equal, so it always yields false here.
        if (*(double*)credits == *(double*)other && *(int*)((nint)credits + 8) == *(int*)((nint)other + 8))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CreditsMatch(Credits* credits, Credits* other)
    {
        // Starts at true and drops to false only when both the amount and the count match. The
        // result is therefore the opposite of AreCreditsEqual, and a NaN amount always yields
        // true.
        int result = 1;
        if (*(double*)credits == *(double*)other)
        {
            int countDiffers;
            if (*(int*)((nint)credits + 8) == *(int*)((nint)other + 8))
            {
                countDiffers = 0;
            }
            else
            {
                countDiffers = 1;
            }
            if ((byte)countDiffers == 0)
            {
                result = 0;
            }
        }
        return (byte)result != 0;
    }

    internal static unsafe DataInputStream* ReadCredits(DataInputStream* stream, Credits* credits)
    {
        // The double is read before the int. This matches the order used by WriteCredits, so
        // changing one without the other would misread the stream.
        kee(stream, (double*)credits);
        kee(stream, (int*)((nint)credits + 8));
        return stream;
    }

    internal static unsafe DataOutputStream* WriteCredits(DataOutputStream* stream, Credits* credits)
    {
        // The double is written before the int, in the order ReadCredits expects.
        kds(stream, *(double*)credits);
        kds(stream, *(int*)((nint)credits + 8));
        return stream;
    }

    /// <summary>
    /// The layout is year, month, day, hour and minute as consecutive ints at offsets 0 to 16. The
    /// values are not validated.
    /// </summary>
    internal static unsafe Date* CreateDate(Date* date, int year, int month, int day, int hour, int minute)
    {
        *(int*)date = year;
        *(int*)((nint)date + 4) = month;
        *(int*)((nint)date + 8) = day;
        *(int*)((nint)date + 12) = hour;
        *(int*)((nint)date + 16) = minute;
        return date;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLeapYear(int year)
    {
        // This applies the Gregorian rule. For example, 2024 is a leap year, 1900 is not because
        // it divides by 100 but not by 400, and 2000 is.
        if (year % 4 != 0)
        {
            return false;
        }
        // The remainder is computed by subtracting year/100*100 from the year. A non-zero
        // remainder means the year is divisible by 4 but not by 100, so it is a leap year.
        if (year - unchecked(year / 100 * 100) != 0)
        {
            return true;
        }
        int result;
        if (year - unchecked(year / 400 * 400) == 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    internal static int DaysBeforeYear(int year)
    {
        // Counts the days from the start of 1601 to the start of the given year, adding a leap day
        // for every fourth year and correcting for centuries. For example, 2001 gives 400 years,
        // and 146000 + 100 - 4 + 1 = 146097.
        int years = year - 1601;
        return years / 400 + years * 365 - years / 100 + years / 4;
    }

    internal static unsafe void AdvanceToNextMonth(Date* date)
    {
        int month = *(int*)((nint)date + 4);
        // Only December rolls the year forward. month % 12 + 1 then maps 12 to 1 and any other
        // month m to m+1.
        if (month == 12)
        {
            *(int*)date = *(int*)date + 1;
        }
        *(int*)((nint)date + 4) = month % 12 + 1;
        *(int*)((nint)date + 8) = 1;
        *(int*)((nint)date + 12) = 0;
        *(int*)((nint)date + 16) = 0;
    }

    /// <summary>
    /// The day, hour and minute are reset, and the year and month stay the same.
    /// </summary>
    internal static unsafe void ResetToFirstOfMonth(Date* date)
    {
        *(int*)((nint)date + 8) = 1;
        *(int*)((nint)date + 12) = 0;
        *(int*)((nint)date + 16) = 0;
    }

    internal static unsafe void RetreatToPreviousMonth(Date* date)
    {
        int month = *(int*)((nint)date + 4);
        // January steps back to December of the previous year. Every other month decrements, and
        // the day and time then reset to day 1 at 0:00.
        if (month == 1)
        {
            *(int*)date = *(int*)date + -1;
            *(int*)((nint)date + 4) = 12;
        }
        else
        {
            *(int*)((nint)date + 4) = month - 1;
        }
        *(int*)((nint)date + 8) = 1;
        *(int*)((nint)date + 12) = 0;
        *(int*)((nint)date + 16) = 0;
    }

    internal static unsafe void SetBit(byte* chunk, int bit)
    {
        // Bits are numbered least significant first within each byte. For example, bit 13 lands in
        // byte 1 with mask 1 << 5.
        chunk += bit / 8;
        *(sbyte*)chunk = (sbyte)(1 << bit % 8 | *chunk);
    }

    internal static unsafe void ClearBit(byte* chunk, int bit)
    {
        // Clears the same bit that SetBit would set, leaving the others in its byte unchanged.
        chunk += bit / 8;
        *(sbyte*)chunk = (sbyte)(~(1 << bit % 8) & *chunk);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TestBit(byte* chunk, int bit)
    {
        // Shifts the addressed byte right by bit % 8 and keeps the low bit.
        return (sbyte)(*(byte*)(bit / 8 + (nint)chunk) >>> (byte)(bit % 8) & 1) != 0;
    }

    internal static unsafe void SetHoursRange(Hours* hours, int startDay, int endDay, int startTime, int endTime, [MarshalAs(UnmanagedType.U1)] bool isOpen)
    {
        // The times are divided by 30 to give half-hour slot indexes, so 540 becomes slot 18. If
        // both ends land in the same slot, for example 600 and 615 both giving 20, nothing is
        // changed.
        startTime /= 30;
        endTime /= 30;
        if (startTime != endTime)
        {
            // Reversed day or time ranges are swapped, so the order of the arguments does not
            // matter.
            if (startDay > endDay)
            {
                int swapDay = startDay;
                startDay = endDay;
                endDay = swapDay;
            }
            if (startTime > endTime)
            {
                int swapTime = startTime;
                startTime = endTime;
                endTime = swapTime;
            }
            if (isOpen)
            {
                if (startDay <= endDay)
                {
                    uint dayCount = (uint)(endDay - startDay + 1);
                    // Each day owns 48 consecutive bits starting at day*48. The range is
                    // half-open, so times 540 to 1020 on day 2 set bits 114 to 129, which are 16
                    // slots.
                    int slot = startDay * 48 + startTime;
                    int length = endTime - startTime;
                    do
                    {
                        int end = slot + length;
                        if (slot < end)
                        {
                            int bit = slot;
                            do
                            {
                                byte* chunk = (byte*)(bit / 8 + (nint)hours);
                                *(sbyte*)chunk = (sbyte)(1 << bit % 8 | *chunk);
                                bit++;
                            }
                            while (bit < end);
                        }
                        // The same slot span is repeated for each day from startDay to endDay
                        // inclusive.
                        slot += 48;
                        dayCount--;
                    }
                    while (dayCount > 0);
                }
            }
            else if (startDay <= endDay)
            {
                uint dayCount = (uint)(endDay - startDay + 1);
                // The closing branch walks exactly the same bits as the opening branch, but clears
                // them instead of setting them.
                int slot = startDay * 48 + startTime;
                int length = endTime - startTime;
                do
                {
                    int end = length + slot;
                    if (slot < end)
                    {
                        int bit = slot;
                        do
                        {
                            byte* chunk = (byte*)(bit / 8 + (nint)hours);
                            *(sbyte*)chunk = (sbyte)(~(1 << bit % 8) & *chunk);
                            bit++;
                        }
                        while (bit < end);
                    }
                    slot += 48;
                    dayCount--;
                }
                while (dayCount > 0);
            }
        }
    }

    /// <summary>
    /// Unlike SetHoursRange, this takes slot indexes directly and includes endSlot. Equal slots
    /// therefore mark exactly one slot, and slots 18 to 34 mark 17 bits per day.
    /// </summary>
    internal static unsafe void SetSlotRange(Hours* hours, int startDay, int endDay, int startSlot, int endSlot, [MarshalAs(UnmanagedType.U1)] bool isOpen)
    {
        if (startDay > endDay)
        {
            int swapDay = startDay;
            startDay = endDay;
            endDay = swapDay;
        }
        if (startSlot > endSlot)
        {
            int swapSlot = startSlot;
            startSlot = endSlot;
            endSlot = swapSlot;
        }
        if (isOpen)
        {
            if (startDay <= endDay)
            {
                uint dayCount = (uint)(endDay - startDay + 1);
                int slot = startDay * 48 + startSlot;
                int length = endSlot - startSlot;
                do
                {
                    int end = slot + length;
                    // The test uses <=, so a zero-length span still touches its single slot.
                    if (slot <= end)
                    {
                        int bit = slot;
                        do
                        {
                            byte* chunk = (byte*)(bit / 8 + (nint)hours);
                            *(sbyte*)chunk = (sbyte)(1 << bit % 8 | *chunk);
                            bit++;
                        }
                        while (bit <= end);
                    }
                    slot += 48;
                    dayCount--;
                }
                while (dayCount > 0);
            }
        }
        else if (startDay <= endDay)
        {
            uint dayCount = (uint)(endDay - startDay + 1);
            int slot = startDay * 48 + startSlot;
            int length = endSlot - startSlot;
            do
            {
                int end = length + slot;
                if (slot <= end)
                {
                    int bit = slot;
                    do
                    {
                        byte* chunk = (byte*)(bit / 8 + (nint)hours);
                        *(sbyte*)chunk = (sbyte)(~(1 << bit % 8) & *chunk);
                        bit++;
                    }
                    while (bit <= end);
                }
                slot += 48;
                dayCount--;
            }
            while (dayCount > 0);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSlotOpen(Hours* hours, int day, int timeSlot)
    {
        // For example, day 1 and slot 20 give bit 68, which is byte 8, bit 4.
        int bit = day * 48 + timeSlot;
        return (sbyte)(*(byte*)(bit / 8 + (nint)hours) >>> (byte)(bit % 8) & 1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConflictsWith(Hours* hours, Hours* otherHours)
    {
        byte* current = (byte*)hours;
        // Each byte of the other mask is reached at the same offset from current. Any byte where
        // the two masks share a set bit means some half-hour is open in both.
        int offset = (int)((nint)otherHours - (nint)hours);
        int index = 0;
        do
        {
            if ((*(byte*)(offset + (nint)current) & *current) != 0)
            {
                return true;
            }
            index++;
            current++;
        }
        while (index < 42);
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFullyOpen(Hours* hours)
    {
        // Every one of the 336 slots, seven days of 48, must be set. The first clear bit ends the
        // scan with false.
        int i = 0;
        do
        {
            if ((*(byte*)(i / 8 + (nint)hours) >>> (byte)(i % 8) & 1) == 0)
            {
                return false;
            }
            i++;
        }
        while (i < 336);
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFullyClosed(Hours* hours)
    {
        // The first set bit ends the scan with false. A mask reads as fully closed only when all
        // 336 slots are clear.
        int i = 0;
        do
        {
            if ((*(byte*)(i / 8 + (nint)hours) >>> (byte)(i % 8) & 1) != 0)
            {
                return false;
            }
            i++;
        }
        while (i < 336);
        return true;
    }
}
