/*
 * Connects a native object model to managed objects by reading and writing raw offsets inside
 * native structures. Managed objects are reached through GCHandle values stored as 32-bit integers
 * in native slots; the ProxyAction, ProxyFilter, ProxyMemento, Repeat and Forward methods turn
 * such a slot back into a GCHandle and call the managed Action, ActionFilter, Memento, Context or
 * DesktopContext. Wish, place, appointment and sync-info handles share one layout: a thread ID at
 * offset 0 and a reference-counted record pointer at offset 4. Every Construct or copy that adds a
 * reference must be paired with the matching Destroy that releases it. The rest covers
 * inline-buffer string layouts, license text formatting and parsing, and small accessors for
 * fields at fixed offsets.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>
    /// Copy-constructs a string wrapper by giving the target its own new GCHandle to the same
    /// managed string, so the target must later be freed with DestroyString.
    /// </summary>
    public static unsafe LBWindowsPlatform.String* CopyConstructString(LBWindowsPlatform.String* target, LBWindowsPlatform.String* source)
    {
        CopyHandle((z*)target, (z*)source);
        return target;
    }

    /// <summary>
    /// The mutex storage is used directly as a Windows critical section.
    /// </summary>
    public static unsafe void DestroyMutex(Raltenex.Mutex* mutex)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)mutex);
    }

    /// <summary>
    /// The lock's first field points at the critical section. The thread-local value in slot cqr is
    /// decremented by one before LeaveCriticalSection, so it is adjusted while the section is still
    /// held.
    /// </summary>
    public static unsafe void ReleaseMutexLock(Raltenex.MutexLock* mutexLock)
    {
        _RTL_CRITICAL_SECTION* section = *(_RTL_CRITICAL_SECTION**)mutexLock;
        TlsSetValue(cqr, (void*)((nint)TlsGetValue(cqr) - 1));
        LeaveCriticalSection(section);
    }

    /// <summary>
    /// Zeroes all eight bytes of the ID.
    /// </summary>
    public static unsafe WishID* InitWishID(WishID* wishId)
    {
        *(long*)wishId = 0L;
        return wishId;
    }

    public static unsafe ContextID* CopyContextID(ContextID* contextId, ContextID* other)
    {
        *(long*)contextId = *(long*)other;
        return contextId;
    }

    /// <summary>
    /// Copy constructor for the shared handle layout. Offset 0 gets the calling thread's ID, not
    /// the source's. The record at offset 4 is shared and gains one reference, so each call needs a
    /// later DestroyWish. A null record is copied without touching any count.
    /// </summary>
    public static unsafe Wish* ConstructWish(Wish* wish, Wish* source)
    {
        *(int*)wish = (int)GetCurrentThreadId();
        RefcountedObject* record = *(RefcountedObject**)((nint)source + 4);
        *(RefcountedObject**)((nint)wish + 4) = record;
        if (record != null)
        {
            AddReference(record);
        }
        return wish;
    }

    /// <summary>
    /// Same copy pattern as ConstructWish; pair each call with DestroyPlace.
    /// </summary>
    public static unsafe Place* ConstructPlace(Place* place, Place* source)
    {
        *(int*)place = (int)GetCurrentThreadId();
        RefcountedObject* record = *(RefcountedObject**)((nint)source + 4);
        *(RefcountedObject**)((nint)place + 4) = record;
        if (record != null)
        {
            AddReference(record);
        }
        return place;
    }

    /// <summary>
    /// Allocates a second, independent GCHandle to the same managed object and stores its value as
    /// a 32-bit integer in target. Any handle already in target is overwritten, not freed, so
    /// target should be unconstructed storage. The new handle must be freed exactly once.
    /// </summary>
    public static unsafe z* CopyHandle(z* target, z* source)
    {
        GCHandle sourceHandle = (GCHandle)new System.IntPtr(*(int*)source);
        GCHandle copy = GCHandle.Alloc(sourceHandle.Target);
        System.IntPtr copyPointer = (System.IntPtr)copy;
        *(int*)target = copyPointer.ToInt32();
        return target;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot so the holder reads as empty. Converting a zero slot
    /// back into a GCHandle throws, so this must only run on a live handle.
    /// </summary>
    public static unsafe void FreeHandle(z* handleHolder)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)handleHolder);
        handle.Free();
        *(int*)handleHolder = 0;
    }

    /// <summary>
    /// Capacity is stored at offset 24. A capacity of 16 or more means offset 4 holds a heap
    /// pointer; otherwise the characters sit inline starting at offset 4. For example, capacity 15,
    /// the empty state set by ConstructNarrowString, yields the inline address str + 4.
    /// </summary>
    public static unsafe sbyte* GetNarrowStringData(std.j* str)
    {
        nint data;
        if (16u <= (uint)(*(int*)((nint)str + 24)))
        {
            data = *(int*)((nint)str + 4);
        }
        else
        {
            data = (nint)str + 4;
        }
        return (sbyte*)data;
    }

    /// <summary>
    /// Returns the record pointer at offset 4 without adding a reference, so the caller must not
    /// release it.
    /// </summary>
    public static unsafe WishRecord* GetWishRecord(ay* wish)
    {
        return *(WishRecord**)((nint)wish + 4);
    }

    /// <summary>
    /// Same copy pattern as ConstructWish; pair each call with DestroyAppointment.
    /// </summary>
    public static unsafe aa* ConstructAppointment(aa* appointment, aa* other)
    {
        *(int*)appointment = (int)GetCurrentThreadId();
        RefcountedObject* record = *(RefcountedObject**)((nint)other + 4);
        *(RefcountedObject**)((nint)appointment + 4) = record;
        if (record != null)
        {
            AddReference(record);
        }
        return appointment;
    }

    public static unsafe PlaceRecord* GetPlaceRecord(az* place)
    {
        return *(PlaceRecord**)((nint)place + 4);
    }

    /// <summary>
    /// Frees the GCHandle made by CopyConstructString or CopyHandle and zeroes the slot.
    /// </summary>
    public static unsafe void DestroyString(LBWindowsPlatform.String* str)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)str);
        handle.Free();
        *(int*)str = 0;
    }

    /// <summary>
    /// Reads the action pointer stored at offset 92 of the queue; no reference is taken.
    /// </summary>
    public static unsafe Action* GetCurrentAction(ActionQueue* queue)
    {
        return *(Action**)((nint)queue + 92);
    }

    /// <summary>
    /// The filter keeps its managed-object handle at offset 4; only that slot is freed and zeroed.
    /// </summary>
    public static unsafe void DestroyProxyFilter(RenreVo.ActionFilter.ProxyFilter* filter)
    {
        RenreVo.ActionFilter.ProxyFilter* handleHolder = (RenreVo.ActionFilter.ProxyFilter*)((nint)filter + 4);
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)handleHolder);
        handle.Free();
        *(int*)handleHolder = 0;
    }

    /// <summary>
    /// Forwards to the managed ActionFilter behind the handle at offset 4, wrapping the native
    /// action first. The managed result is returned as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ProxyFilterRemoveAction(RenreVo.ActionFilter.ProxyFilter* filter, Action* action)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)filter + 4));
        return ((RenreVo.ActionFilter)handle.Target).RemoveAction(RenreVo.Action.Wrap(action));
    }

    /// <summary>
    /// The memento's managed handle sits at offset 8.
    /// </summary>
    public static unsafe void ProxyMementoRestore(RenreVo.Memento.ProxyMemento* memento)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)memento + 8));
        ((RenreVo.Memento)handle.Target).Restore();
    }

    public static unsafe void DestroyManagedActionMixin(RenreVo.ManagedActionMixin* mixin)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)mixin);
        handle.Free();
        *(int*)mixin = 0;
    }

    /// <summary>
    /// The managed Action is reached through the handle at offset 8. DisownProxy runs before Do,
    /// and the slot is read again for the second call.
    /// </summary>
    public static unsafe void ProxyActionDo(RenreVo.Action.ProxyAction* proxy)
    {
        GCHandle ownerHandle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)ownerHandle.Target).DisownProxy();
        GCHandle actionHandle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)actionHandle.Target).Do();
    }

    /// <summary>
    /// Redo, Undo, Commit and Rollback each forward straight to the managed Action at offset 8 with
    /// no extra step.
    /// </summary>
    public static unsafe void ProxyActionRedo(RenreVo.Action.ProxyAction* proxy)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)handle.Target).Redo();
    }

    public static unsafe void ProxyActionUndo(RenreVo.Action.ProxyAction* proxy)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)handle.Target).Undo();
    }

    public static unsafe void ProxyActionCommit(RenreVo.Action.ProxyAction* proxy)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)handle.Target).Commit();
    }

    public static unsafe void ProxyActionRollback(RenreVo.Action.ProxyAction* proxy)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)handle.Target).Rollback();
    }

    /// <summary>
    /// Wraps the native queue and the new action in managed wrappers before calling Finish.
    /// </summary>
    public static unsafe void ProxyActionFinish(RenreVo.Action.ProxyAction* proxy, ActionQueue* queue, Action* newAction)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 8));
        ((RenreVo.Action)handle.Target).Finish(new RenreVo.ActionQueue(queue), RenreVo.Action.Wrap(newAction));
    }

    /// <summary>
    /// Returns 1, meaning success, for every reason code, and does no per-process or per-thread
    /// setup.
    /// </summary>
    public static unsafe int DllMain(HINSTANCE__* hModule, uint dwReason, void* lpvReserved)
    {
        return 1;
    }

    /// <summary>
    /// Raw reads of appointment record fields at fixed offsets 92, 100, 102, 104 and 88. They take
    /// no reference and do no checks.
    /// </summary>
    public static unsafe int GetAppointmentFlags(AppointmentRecord* record)
    {
        return *(int*)((nint)record + 92);
    }

    public static unsafe ushort GetAppointmentWord(AppointmentRecord* record)
    {
        return *(ushort*)((nint)record + 100);
    }

    public static unsafe byte GetAppointmentByte(AppointmentRecord* record)
    {
        return *(byte*)((nint)record + 102);
    }

    public static unsafe sbyte GetAppointmentSignedByte(AppointmentRecord* record)
    {
        return *(sbyte*)((nint)record + 104);
    }

    /// <summary>
    /// Any non-zero byte at offset 88 reads as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool GetAppointmentBoolean(AppointmentRecord* record)
    {
        return *(byte*)((nint)record + 88) != 0;
    }

    /// <summary>
    /// Releases the one reference held by a wish handle and skips a null record. Offset 4 is left
    /// as is, so this must run exactly once per construction.
    /// </summary>
    public static unsafe void DestroyWish(Wish* wish)
    {
        WishRecord* record = *(WishRecord**)((nint)wish + 4);
        if (record != null)
        {
            ReleaseReference((RefcountedObject*)record);
        }
    }

    public static unsafe void DestroyAppointment(aa* appointment)
    {
        AppointmentRecord* record = *(AppointmentRecord**)((nint)appointment + 4);
        if (record != null)
        {
            ReleaseReference((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// Stores the flag in the int at offset 12 of the action.
    /// </summary>
    public static unsafe void SetModifyAppointmentFlag(ModifyAppointmentAction* action, int flag)
    {
        *(int*)((nint)action + 12) = flag;
    }

    /// <summary>
    /// Both setter-action destructors tear down through flb on their ModifyAppointmentAction base.
    /// The repeat-last-time action goes through gpk on its Action base instead.
    /// </summary>
    public static unsafe void DestroySetAppointmentDurationAction(SetAppointmentDurationAction* action)
    {
        flb((ModifyAppointmentAction*)action);
    }

    public static unsafe void DestroySetAppointmentFrequencyAction(SetAppointmentFrequencyAction* action)
    {
        flb((ModifyAppointmentAction*)action);
    }

    public static unsafe void DestroySetAppointmentRepeatLastTimeAction(SetAppointmentRepeatLastTimeAction* action)
    {
        gpk((Action*)action);
    }

    /// <summary>
    /// Copies the iterator's current record, stored at offset 28, into result as a new handle with
    /// one added reference. Result is treated as unconstructed and must later go through
    /// DestroyAppointment.
    /// </summary>
    public static unsafe aa* GetIteratorAppointment(AppointmentDatabaseBase.Iterator* iterator, aa* result)
    {
        *(int*)result = (int)GetCurrentThreadId();
        RefcountedObject* record = *(RefcountedObject**)((nint)iterator + 28);
        *(RefcountedObject**)((nint)result + 4) = record;
        if (record != null)
        {
            AddReference(record);
        }
        return result;
    }

    /// <summary>
    /// Releases the iterator's own reference to its current record at offset 28.
    /// </summary>
    public static unsafe void DestroyAppointmentIterator(AppointmentDatabaseBase.Iterator* iterator)
    {
        AppointmentRecord* record = *(AppointmentRecord**)((nint)iterator + 28);
        if (record != null)
        {
            ReleaseReference((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// Progress reports are ignored; this callback and ProgressMonitorFinish have empty bodies.
    /// </summary>
    public static unsafe void ProgressMonitorReport(ProgressMonitor* monitor, ushort value)
    {
    }

    public static unsafe void ProgressMonitorFinish(ProgressMonitor* monitor)
    {
    }

    /// <summary>
    /// Builds a place handle directly from a record pointer and adds a reference, so the handle
    /// owns one count. Passing null yields an empty handle.
    /// </summary>
    public static unsafe Place* ConstructPlace(Place* place, PlaceRecord* record)
    {
        *(int*)place = (int)GetCurrentThreadId();
        *(PlaceRecord**)((nint)place + 4) = record;
        if (record != null)
        {
            AddReference((RefcountedObject*)record);
        }
        return place;
    }

    /// <summary>
    /// Builds an empty wish handle, holding the current thread ID and a null record, so DestroyWish
    /// on it releases nothing.
    /// </summary>
    public static unsafe Wish* ConstructWish(Wish* wish)
    {
        *(int*)wish = (int)GetCurrentThreadId();
        *(int*)((nint)wish + 4) = 0;
        return wish;
    }

    /// <summary>
    /// Copies the selection's appointment pointer at offset 20 into result with one added
    /// reference.
    /// </summary>
    public static unsafe aa* GetSelectedAppointment(Selection* selection, aa* result)
    {
        *(int*)result = (int)GetCurrentThreadId();
        RefcountedObject* record = *(RefcountedObject**)((nint)selection + 20);
        *(RefcountedObject**)((nint)result + 4) = record;
        if (record != null)
        {
            AddReference(record);
        }
        return result;
    }

    public static unsafe void DestroyPlace(Place* place)
    {
        PlaceRecord* record = *(PlaceRecord**)((nint)place + 4);
        if (record != null)
        {
            ReleaseReference((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// The selection lives at offset 256 of the context. ddl fills result, which the caller must
    /// later destroy.
    /// </summary>
    public static unsafe Wish* GetContextSelectedWish(Context* context, Wish* result)
    {
        ddl((Selection*)((nint)context + 256), result);
        return result;
    }

    public static unsafe Place* GetContextSelectedPlace(Context* context, Place* result)
    {
        ddm((Selection*)((nint)context + 256), result);
        return result;
    }

    public static unsafe aa* GetContextSelectedAppointment(Context* context, aa* result)
    {
        GetSelectedAppointment((Selection*)((nint)context + 256), result);
        return result;
    }

    /// <summary>
    /// Returns an address inside the context, not a separate allocation, so the queue lives only as
    /// long as the context.
    /// </summary>
    public static unsafe ActionQueue* GetContextActionQueue(Context* context)
    {
        return (ActionQueue*)((nint)context + 312);
    }

    /// <summary>
    /// Each monitor destructor hands the object to gsq as its Monitor base.
    /// </summary>
    public static unsafe void DestroyAppointmentMonitor(AppointmentMonitor* monitor)
    {
        gsq((Monitor*)monitor);
    }

    public static unsafe void DestroyContextMonitor(ContextMonitor* monitor)
    {
        gsq((Monitor*)monitor);
    }

    public static unsafe void DestroyPlaceMonitor(PlaceMonitor* monitor)
    {
        gsq((Monitor*)monitor);
    }

    /// <summary>
    /// Repeaters hold the managed Context handle at offset 32 and rebroadcast native monitor
    /// callbacks to it. The renamed place is wrapped before broadcasting.
    /// </summary>
    public static unsafe void RepeatRenamedPlace(RenreVo.Context.PlaceMonitorRepeater* repeater, PlaceRecord* place)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)repeater + 32));
        ((RenreVo.Context)handle.Target).broadcast_OnRenamedPlace(RenreVo.Place.Wrap(place));
    }

    public static unsafe void DestroyWishMonitor(WishMonitor* monitor)
    {
        gsq((Monitor*)monitor);
    }

    /// <summary>
    /// Same forwarding as RepeatRenamedPlace, with no arguments.
    /// </summary>
    public static unsafe void RepeatPurgedWishes(RenreVo.Context.WishMonitorRepeater* repeater)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)repeater + 32));
        ((RenreVo.Context)handle.Target).broadcast_OnPurgedWishes();
    }

    public static unsafe void RepeatChangedDesiredCredits(RenreVo.Context.WishMonitorRepeater* repeater)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)repeater + 32));
        ((RenreVo.Context)handle.Target).broadcast_OnChangedDesiredCredits();
    }

    public static unsafe void RepeatImportedWishes(RenreVo.Context.WishMonitorRepeater* repeater)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)repeater + 32));
        ((RenreVo.Context)handle.Target).broadcast_OnImportedWishes();
    }

    public static unsafe void DestroyActionQueueMonitor(ActionQueueMonitor* monitor)
    {
        gsq((Monitor*)monitor);
    }

    public static unsafe void RepeatChangedActionQueueSerialNumber(RenreVo.Context.ActionQueueMonitorRepeater* repeater)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)repeater + 32));
        ((RenreVo.Context)handle.Target).broadcast_OnChangedActionQueueSerialNumber();
    }

    /// <summary>
    /// Frees the managed reference handle and zeroes its slot.
    /// </summary>
    public static unsafe void DestroyManagedReference(cv* reference)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)reference);
        handle.Free();
        *(int*)reference = 0;
    }

    /// <summary>
    /// Same read as GetWishRecord; no reference is taken.
    /// </summary>
    public static unsafe WishRecord* GetWishRecordPointer(ay* wish)
    {
        return *(WishRecord**)((nint)wish + 4);
    }

    /// <summary>
    /// Empty appointment handle with a null record, so DestroyAppointment on it releases nothing.
    /// </summary>
    public static unsafe aa* ConstructAppointment(aa* appointment)
    {
        *(int*)appointment = (int)GetCurrentThreadId();
        *(int*)((nint)appointment + 4) = 0;
        return appointment;
    }

    public static unsafe AppointmentRecord* GetAppointmentRecord(aa* appointment)
    {
        return *(AppointmentRecord**)((nint)appointment + 4);
    }

    public static unsafe PlaceRecord* GetPlaceRecordPointer(az* place)
    {
        return *(PlaceRecord**)((nint)place + 4);
    }

    /// <summary>
    /// Releases the sync-info record at offset 4 if present.
    /// </summary>
    public static unsafe void DestroySyncInfo(ct* syncInfo)
    {
        SyncInfoRecord* record = *(SyncInfoRecord**)((nint)syncInfo + 4);
        if (record != null)
        {
            ReleaseReference((RefcountedObject*)record);
        }
    }

    /// <summary>
    /// The fields are first set to the empty inline state (capacity 7, size 0, zero terminator at
    /// offset 4) so dgw starts from a valid empty string. dgw is then called with offset 0 and
    /// count uint.MaxValue.
    /// </summary>
    public static unsafe std.dp* ConstructWideString(std.dp* str, std.dp* _Right)
    {
        *(int*)((nint)str + 24) = 7;
        *(int*)((nint)str + 20) = 0;
        *(short*)((nint)str + 4) = 0;
        dgw(str, _Right, 0u, uint.MaxValue);
        return str;
    }

    /// <summary>
    /// Frees the heap buffer only when capacity is 8 or more, then restores the empty inline state.
    /// A later destroy or data read therefore sees no heap pointer.
    /// </summary>
    public static unsafe void DestroyWideString(std.dp* str)
    {
        if (8u <= (uint)(*(int*)((nint)str + 24)))
        {
            delete(*(void**)((nint)str + 4));
        }
        *(int*)((nint)str + 24) = 7;
        *(int*)((nint)str + 20) = 0;
        *(short*)((nint)str + 4) = 0;
    }

    /// <summary>
    /// Wide counterpart of GetNarrowStringData. With 2-byte characters the inline area holds 8, so
    /// a capacity of 8 or more means heap storage.
    /// </summary>
    public static unsafe ushort* GetWideStringData(std.dp* str)
    {
        nint data;
        if (8u <= (uint)(*(int*)((nint)str + 24)))
        {
            data = *(int*)((nint)str + 4);
        }
        else
        {
            data = (nint)str + 4;
        }
        return (ushort*)data;
    }

    /// <summary>
    /// Writes the bool as a single byte, 1 or 0.
    /// </summary>
    public static unsafe DataOutputStream* WriteBoolean(DataOutputStream* stream, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        return ftx(stream, (byte)(value ? 1 : 0));
    }

    /// <summary>
    /// These database accessors return addresses at fixed offsets 416, 568, 752 and 884 inside the
    /// desktop context. They are borrowed, not separately owned.
    /// </summary>
    public static unsafe DesktopWishDatabase* GetWishDatabase(DesktopContext* context)
    {
        return (DesktopWishDatabase*)((nint)context + 416);
    }

    public static unsafe DesktopPlaceDatabase* GetPlaceDatabase(DesktopContext* context)
    {
        return (DesktopPlaceDatabase*)((nint)context + 568);
    }

    public static unsafe DesktopAppointmentDatabase* GetAppointmentDatabase(DesktopContext* context)
    {
        return (DesktopAppointmentDatabase*)((nint)context + 752);
    }

    public static unsafe DesktopSyncDatabase* GetSyncDatabase(DesktopContext* context)
    {
        return (DesktopSyncDatabase*)((nint)context + 884);
    }

    /// <summary>
    /// Uses the wide-string layout embedded at offset 4: frees heap storage at capacity 8 or more,
    /// then resets to the empty inline state.
    /// </summary>
    public static unsafe void DestroyFileSpecification(BradeRo.FileSpecification* specification)
    {
        int* capacity = (int*)((nint)specification + 24);
        if (8u <= (uint)(*capacity))
        {
            delete(*(void**)((nint)specification + 4));
        }
        *capacity = 7;
        *(int*)((nint)specification + 20) = 0;
        *(short*)((nint)specification + 4) = 0;
    }

    /// <summary>
    /// The stream embeds a buffer at offset 8 whose data pointer is at buffer + 4. The data is
    /// deleted if present, and the three words from buffer + 4 are zeroed, leaving the buffer
    /// empty.
    /// </summary>
    public static unsafe void DestroyFileInputStream(FileInputStream* stream)
    {
        nint buffer = (nint)stream + 8;
        void* data = *(void**)(buffer + 4);
        if (data != null)
        {
            delete(data);
        }
        *(int*)(buffer + 4) = 0;
        *(int*)(buffer + 8) = 0;
        *(int*)(buffer + 12) = 0;
    }

    /// <summary>
    /// Calls the native DesktopContext slot reader elb on the proxy itself, treating the proxy as
    /// its native base.
    /// </summary>
    public static unsafe void ReadDesktopContextSlot(RenreVo.DesktopContext.WinDesktopContextProxy* proxy, DataInputStream* stream, uint code, uint length)
    {
        elb((DesktopContext*)proxy, stream, code, length);
    }

    public static unsafe void WriteDesktopContextSlots(RenreVo.DesktopContext.WinDesktopContextProxy* proxy, DataOutputStream* stream)
    {
        elc((DesktopContext*)proxy, stream);
    }

    /// <summary>
    /// The managed DesktopContext handle sits at offset 984 of the proxy. The stream is wrapped,
    /// and code and length pass through unchanged.
    /// </summary>
    public static unsafe void ForwardReadSlot(RenreVo.DesktopContext.WinDesktopContextProxy* proxy, DataInputStream* stream, uint code, uint length)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 984));
        ((RenreVo.DesktopContext)handle.Target).ReadSlot(new RenreVo.DataInputStream(stream), code, length);
    }

    public static unsafe void ForwardWriteSlots(RenreVo.DesktopContext.WinDesktopContextProxy* proxy, DataOutputStream* stream)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)((nint)proxy + 984));
        ((RenreVo.DesktopContext)handle.Target).WriteSlots(new RenreVo.DataOutputStream(stream));
    }

    /// <summary>
    /// Same teardown as the buffer inside DestroyFileInputStream, applied to a standalone buffer.
    /// </summary>
    public static unsafe void DestroyInputFileBuffer(std.ao* buffer)
    {
        void* data = *(void**)((nint)buffer + 4);
        if (data != null)
        {
            delete(data);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    public static unsafe void DestroyFileBuffer(std.ao* buffer)
    {
        void* data = *(void**)((nint)buffer + 4);
        if (data != null)
        {
            delete(data);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    /// <summary>
    /// Unlike copy construction, assignment keeps the target's existing GCHandle and only repoints
    /// it, so no new handle is allocated.
    /// </summary>
    public static unsafe LBWindowsPlatform.String* AssignString(LBWindowsPlatform.String* target, LBWindowsPlatform.String* source)
    {
        AssignHandleTarget((z*)target, (z*)source);
        return target;
    }

    /// <summary>
    /// Frees heap storage when capacity is 16 or more, then resets to the empty inline state:
    /// capacity 15, size 0, zero terminator.
    /// </summary>
    public static unsafe void DestroyNarrowString(std.j* str)
    {
        if (16u <= (uint)(*(int*)((nint)str + 24)))
        {
            delete(*(void**)((nint)str + 4));
        }
        *(int*)((nint)str + 24) = 15;
        *(int*)((nint)str + 20) = 0;
        *(sbyte*)((nint)str + 4) = 0;
    }

    /// <summary>
    /// Same logic as GetNarrowStringData.
    /// </summary>
    public static unsafe sbyte* GetNarrowStringPointer(std.j* str)
    {
        nint data;
        if (16u <= (uint)(*(int*)((nint)str + 24)))
        {
            data = *(int*)((nint)str + 4);
        }
        else
        {
            data = (nint)str + 4;
        }
        return (sbyte*)data;
    }

    /// <summary>
    /// Both slots must hold live handles. The source's target is cast to string, which throws
    /// InvalidCastException for any other type, and the target handle is then redirected to that
    /// string object.
    /// </summary>
    public static unsafe z* AssignHandleTarget(z* target, z* source)
    {
        GCHandle sourceHandle = (GCHandle)new System.IntPtr(*(int*)source);
        string text = (string)sourceHandle.Target;
        GCHandle targetHandle = (GCHandle)new System.IntPtr(*(int*)target);
        targetHandle.Target = (object)text;
        return target;
    }

    /// <summary>
    /// Returns the managed string behind the handle, or null if the handle targets nothing.
    /// </summary>
    public static unsafe string GetHandleString(z* handleHolder)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)handleHolder);
        return (string)handle.Target;
    }

    /// <summary>
    /// wcslen gives the character count passed to dgw, so the terminator is not counted.
    /// </summary>
    public static unsafe std.dp* ConstructWideString(std.dp* str, ushort* text)
    {
        *(int*)((nint)str + 24) = 7;
        *(int*)((nint)str + 20) = 0;
        *(short*)((nint)str + 4) = 0;
        dgw(str, text, wcslen(text));
        return str;
    }

    /// <summary>
    /// True when start &lt;= text &lt; start + size. For example, with inline storage at address
    /// 100, size 3 and 2-byte characters, end is 106, so address 104 is inside and 106 is not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsInsideWideString(std.dp* str, ushort* text)
    {
        uint capacity = (uint)(*(int*)((nint)str + 24));
        ushort* start;
        if (8u <= capacity)
        {
            start = *(ushort**)((nint)str + 4);
        }
        else
        {
            start = (ushort*)((nint)str + 4);
        }
        if (!(text < start))
        {
            ushort* end = start + *(int*)((nint)str + 20);
            if (!(end <= text))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the text backward from bufferEnd and returns its start: four prefix letters, a dash,
    /// the decimal number, a dash, then the serial. The serial becomes exactly seven base-26
    /// letters, the least significant written first. Because 26^7 exceeds 2^32, every serial fits.
    /// Up to 10 digits plus 14 other bytes means at least 24 bytes must lie before bufferEnd.
    /// </summary>
    public static unsafe sbyte* FormatWindowsLicense(fd* license, sbyte* bufferEnd)
    {
        sbyte* cursor = bufferEnd - 1;
        *cursor = 0;
        // A zero number yields just the terminator, an empty string.
        if (*(int*)license != 0)
        {
            uint serial = (uint)(*(int*)((nint)license + 4));
            uint remaining = 7u;
            // Example: serial 27 writes B, then B, then five A, giving AAAAABB; with number 42 the
            // result is LBWI-42-AAAAABB.
            do
            {
                cursor--;
                *cursor = (sbyte)((int)(serial % 26u) + 'A');
                serial = serial / 26u;
                remaining = remaining - 1u;
            } while (remaining > 0u);
            cursor--;
            *cursor = (sbyte)'-';
            uint number = (uint)(*(int*)license);
            if (number != 0u)
            {
                do
                {
                    cursor--;
                    *cursor = (sbyte)((int)(number % 10u) + '0');
                    number = number / 10u;
                } while (number != 0u);
            }
            cursor--;
            *cursor = (sbyte)'-';
            cursor--;
            *cursor = (sbyte)'I';
            cursor--;
            *cursor = (sbyte)'W';
            cursor--;
            *cursor = (sbyte)'B';
            cursor--;
            *cursor = (sbyte)'L';
        }
        return cursor;
    }

    /// <summary>
    /// Same as FormatWindowsLicense, but with the letters L B D T before the first dash.
    /// </summary>
    public static unsafe sbyte* FormatDesktopLicense(fe* license, sbyte* bufferEnd)
    {
        sbyte* cursor = bufferEnd - 1;
        *cursor = 0;
        if (*(int*)license != 0)
        {
            uint serial = (uint)(*(int*)((nint)license + 4));
            uint remaining = 7u;
            do
            {
                cursor--;
                *cursor = (sbyte)((int)(serial % 26u) + 'A');
                serial = serial / 26u;
                remaining = remaining - 1u;
            } while (remaining > 0u);
            cursor--;
            *cursor = (sbyte)'-';
            uint number = (uint)(*(int*)license);
            if (number != 0u)
            {
                do
                {
                    cursor--;
                    *cursor = (sbyte)((int)(number % 10u) + '0');
                    number = number / 10u;
                } while (number != 0u);
            }
            cursor--;
            *cursor = (sbyte)'-';
            cursor--;
            *cursor = (sbyte)'T';
            cursor--;
            *cursor = (sbyte)'D';
            cursor--;
            *cursor = (sbyte)'B';
            cursor--;
            *cursor = (sbyte)'L';
        }
        return cursor;
    }

    /// <summary>
    /// Parses case-insensitively into the number at offset 0 and the serial at offset 4. The first
    /// four letters must match the bytes of prefix, top byte first. Each match shifts prefix left
    /// by 8, so after four matches it is zero and later letters build the serial in base 26. Digits
    /// anywhere build the decimal number, and other characters such as dashes are skipped.
    /// </summary>
    public static unsafe void ParseWindowsLicense(fd* license, sbyte* licenseCode)
    {
        // The expected prefix letters, packed with the first letter in the top byte.
        uint prefix = 1279416137u;
        uint serial = 0u;
        uint number = 0u;
        sbyte ch = *licenseCode;
        while (ch != 0)
        {
            // Lowercase letters become uppercase by subtracting 32.
            if (ch >= 'a' && ch <= 'z')
            {
                ch = (sbyte)(ch - 32);
            }
            if (ch >= 'A' && ch <= 'Z')
            {
                if (prefix == 0u)
                {
                    serial = (uint)ch + serial * 26u - 'A';
                }
                else
                {
                    // A wrong prefix letter zeroes both fields and stops; FormatWindowsLicense
                    // renders that zero number as an empty string.
                    if ((sbyte)(prefix >> 24) != ch)
                    {
                        *(int*)license = 0;
                        *(int*)((nint)license + 4) = 0;
                        return;
                    }
                    prefix = prefix << 8;
                }
            }
            else if (ch >= '0' && ch <= '9')
            {
                // Example: if the leading letters pass the prefix check, digits 4 then 2 give 42,
                // and serial letters AAAAABB give 1*26+1 = 27, matching FormatWindowsLicense.
                number = (uint)ch + number * 10u - '0';
            }
            licenseCode++;
            ch = *licenseCode;
        }
        *(int*)license = (int)number;
        *(int*)((nint)license + 4) = (int)serial;
    }

    /// <summary>
    /// Same parser as ParseWindowsLicense with a different expected prefix.
    /// </summary>
    public static unsafe void ParseDesktopLicense(fe* license, sbyte* licenseCode)
    {
        // The expected prefix letters, packed with the first letter in the top byte.
        uint prefix = 1279411284u;
        uint serial = 0u;
        uint number = 0u;
        sbyte ch = *licenseCode;
        while (ch != 0)
        {
            if (ch >= 'a' && ch <= 'z')
            {
                ch = (sbyte)(ch - 32);
            }
            if (ch >= 'A' && ch <= 'Z')
            {
                if (prefix == 0u)
                {
                    serial = (uint)ch + serial * 26u - 'A';
                }
                else
                {
                    if ((sbyte)(prefix >> 24) != ch)
                    {
                        *(int*)license = 0;
                        *(int*)((nint)license + 4) = 0;
                        return;
                    }
                    prefix = prefix << 8;
                }
            }
            else if (ch >= '0' && ch <= '9')
            {
                number = (uint)ch + number * 10u - '0';
            }
            licenseCode++;
            ch = *licenseCode;
        }
        *(int*)license = (int)number;
        *(int*)((nint)license + 4) = (int)serial;
    }

    /// <summary>
    /// Computes the element count from begin at offset 4 and end at offset 8, assuming 4-byte
    /// elements. A null begin means size 0. Example: begin 0x1000 and end 0x100C give 12 &gt;&gt; 2
    /// = 3.
    /// </summary>
    public static unsafe uint GetVectorSize(std.ff* vector)
    {
        uint begin = (uint)(*(int*)((nint)vector + 4));
        int count;
        if (begin == 0u)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((nint)vector + 8) - (int)begin) >> 2;
        }
        return (uint)count;
    }

    /// <summary>
    /// The message is a narrow string embedded at offset 12 of the error object.
    /// </summary>
    public static unsafe sbyte* GetErrorMessage(std.logic_error* error)
    {
        return GetNarrowStringData((std.j*)((nint)error + 12));
    }

    /// <summary>
    /// Sets the empty inline state before das copies strlen(text) bytes, so the terminator is not
    /// counted.
    /// </summary>
    public static unsafe std.j* ConstructNarrowString(std.j* str, sbyte* text)
    {
        *(int*)((nint)str + 24) = 15;
        *(int*)((nint)str + 20) = 0;
        *(sbyte*)((nint)str + 4) = 0;
        uint length = strlen(text);
        das(str, text, length);
        return str;
    }

    /// <summary>
    /// Deletes a subtree. A nonzero byte at offset 33 marks the sentinel node and ends the walk.
    /// Each node's subtree at offset 8 is erased recursively, then the walk moves to the child at
    /// offset 0 and the node is deleted. Recursion therefore follows one side and the loop follows
    /// the other; the tree argument is only passed along.
    /// </summary>
    public static unsafe void EraseTree(std.fm* tree, std.fo._Node* rootNode)
    {
        std.fo._Node* node = rootNode;
        if (*(sbyte*)((nint)rootNode + 33) == 0)
        {
            do
            {
                EraseTree(tree, *(std.fo._Node**)((nint)node + 8));
                node = *(std.fo._Node**)node;
                // The next node was read on the line above, before this delete, because a deleted
                // node can no longer be read.
                delete((void*)rootNode);
                rootNode = node;
            } while (*(sbyte*)((nint)node + 33) == 0);
        }
    }

    /// <summary>
    /// Same walk for a second node type with the same layout.
    /// </summary>
    public static unsafe void EraseTree(std.fn* tree, std.fr._Node* rootNode)
    {
        std.fr._Node* node = rootNode;
        if (*(sbyte*)((nint)rootNode + 33) == 0)
        {
            do
            {
                EraseTree(tree, *(std.fr._Node**)((nint)node + 8));
                node = *(std.fr._Node**)node;
                delete((void*)rootNode);
                rootNode = node;
            } while (*(sbyte*)((nint)node + 33) == 0);
        }
    }

    public static unsafe void SwapChars(sbyte* _Left, sbyte* _Right)
    {
        sbyte ch = *_Left;
        *_Left = *_Right;
        *_Right = ch;
    }

    /// <summary>
    /// Returns the addresses of the aliases embedded at offsets 4 and 8 of the info; nothing is
    /// copied.
    /// </summary>
    public static unsafe BradeRo.FileSystemAlias* GetDocumentAlias(OpenDocumentInfo* info)
    {
        return (BradeRo.FileSystemAlias*)((nint)info + 4);
    }

    public static unsafe BradeRo.FileSystemAlias* GetDocumentFolderAlias(OpenDocumentInfo* info)
    {
        return (BradeRo.FileSystemAlias*)((nint)info + 8);
    }

    /// <summary>
    /// Nothing to release; the body is empty.
    /// </summary>
    public static unsafe void DestroyThreadChecker(Raltenex.ThreadChecker* checker)
    {
    }

    public static unsafe PlaceID* ConstructPlaceID(PlaceID* placeId, ulong id)
    {
        *(long*)placeId = (long)id;
        return placeId;
    }

    public static unsafe ulong GetPlaceIDValue(PlaceID* placeId)
    {
        return (ulong)(*(long*)placeId);
    }

    /// <summary>
    /// Only 0 counts as null, while IsValidPlaceID also rejects 1, so 1 is neither null nor valid.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsNullPlaceID(PlaceID* placeId)
    {
        return *(long*)placeId == 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool IsValidPlaceID(PlaceID* placeId)
    {
        ulong value = (ulong)(*(long*)placeId);
        return value != 0ul && value != 1ul;
    }

    public static unsafe PlaceID* ClearPlaceID(PlaceID* placeId)
    {
        *(long*)placeId = 0L;
        return placeId;
    }

    /// <summary>
    /// The hours are embedded at offset 88 of the record.
    /// </summary>
    public static unsafe Hours* GetPlaceHours(PlaceRecordBase* record)
    {
        return (Hours*)((nint)record + 88);
    }

    /// <summary>
    /// Reassigns the shared record while keeping counts correct. When both handles already share
    /// the record, nothing changes, so self-assignment cannot drop the last reference. Otherwise
    /// the new pointer is stored and referenced before the old one is released. The thread ID at
    /// offset 0 is left unchanged.
    /// </summary>
    public static unsafe Place* AssignPlace(Place* place, Place* source)
    {
        RefcountedObject* newRecord = *(RefcountedObject**)((nint)source + 4);
        RefcountedObject* oldRecord = *(RefcountedObject**)((nint)place + 4);
        if (oldRecord != newRecord)
        {
            *(RefcountedObject**)((nint)place + 4) = newRecord;
            if (newRecord != null)
            {
                AddReference(newRecord);
            }
            if (oldRecord != null)
            {
                ReleaseReference(oldRecord);
            }
        }
        return place;
    }
}
