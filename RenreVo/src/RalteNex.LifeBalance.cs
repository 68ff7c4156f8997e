/*
 * Reads and writes fields of native context, enumerator, record, action and red-black tree
 * structures at fixed byte offsets, so managed callers can reach them without the native
 * declarations. Keys are compared as pairs of 64-bit words. Enumerators and cursors report whether
 * they have a current item by testing the same slot they return as the record pointer. The Create
 * helpers allocate memory, construct an object in it, and free it if construction throws. Tree
 * helpers share one node layout: left, parent and right pointers at 0, 4 and 8, the key at 16,
 * then colour and nil bytes. Context setters store a value and then send a numbered notification
 * through kps or kpu.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Orders keys lexicographically on two unsigned 64-bit words, the first at offset 0 and the
    /// second at offset 8. For keys {1, 9} and {1, 12}, the first words tie and 9 &lt; 12, so the
    /// result is true. For {2, 0} and {1, 99}, the first word alone decides and the result is
    /// false. Equal keys give false in both directions, as a strict ordering needs.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WishKeyLess(
      SQLiteContext.WishKey* key,
      SQLiteContext.WishKey* other)
    {
        ulong left = *(ulong*)key;
        ulong right = *(ulong*)other;
        if (left < right)
            return true;
        return left == right && *(ulong*)((byte*)key + 8) < *(ulong*)((byte*)other + 8);
    }

    /// <summary>
    /// Uses the same two-word lexicographic order as WishKeyLess, applied to place keys;
    /// ComparePlaceKeys defers to it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PlaceKeyLess(
      SQLiteContext.PlaceKey* key,
      SQLiteContext.PlaceKey* other)
    {
        ulong left = *(ulong*)key;
        ulong right = *(ulong*)other;
        if (left < right)
            return true;
        return left == right && *(ulong*)((byte*)key + 8) < *(ulong*)((byte*)other + 8);
    }

    /// <summary>
    /// Uses the same two-word order for appointment keys; CompareAppointmentKeys defers to it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AppointmentKeyLess(
      SQLiteContext.AppointmentKey* key,
      SQLiteContext.AppointmentKey* other)
    {
        ulong left = *(ulong*)key;
        ulong right = *(ulong*)other;
        if (left < right)
            return true;
        return left == right && *(ulong*)((byte*)key + 8) < *(ulong*)((byte*)other + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WishEnumeratorHasCurrent(SQLiteContext.SQLiteWishEnumerator* enumerator)
    {
        // The word at offset 24 is the slot that WishEnumeratorCurrent returns as the record
        // pointer, so this is true exactly when that pointer is non-null.
        return *(int*)((byte*)enumerator + 24) != 0;
    }

    internal static unsafe WishRecord* WishEnumeratorCurrent(
      SQLiteContext.SQLiteWishEnumerator* enumerator)
    {
        // Returns the pointer in the slot that WishEnumeratorHasCurrent tests; it is null whenever
        // that test is false.
        return *(WishRecord**)((byte*)enumerator + 24);
    }

    internal static unsafe uint GetContextVersion(SQLiteContext* context)
    {
        // Reads the stamp that IncrementChangeStamp advances, as unsigned, so a stamp that has
        // wrapped past int.MaxValue reads as 2147483648 or more.
        return *(uint*)((byte*)context + 816);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PlaceEnumeratorHasCurrent(SQLiteContext.SQLitePlaceEnumerator* enumerator)
    {
        // Tests the same offset-24 slot that PlaceEnumeratorCurrent returns, so this is true
        // exactly when a current place record is held.
        return *(int*)((byte*)enumerator + 24) != 0;
    }

    internal static unsafe PlaceRecord* PlaceEnumeratorCurrent(
      SQLiteContext.SQLitePlaceEnumerator* enumerator)
    {
        return *(PlaceRecord**)((byte*)enumerator + 24);
    }

    internal static unsafe void FlushChannel(NotificationChannel* channel)
    {
        kcu((Channel*)channel);
    }

    internal static unsafe ct* GetPendingBuffer(SQLiteContext* context)
    {
        // Returns the address of the member at context offset 588, not a copy, so writes through
        // the result change the context.
        return (ct*)((byte*)context + 588);
    }

    internal static unsafe void ReleaseWishRecord(SQLiteContext* context, WishRecord* wish)
    {
        // The context argument is not used; only the wish, cast to SQLiteWishRecord, reaches lda.
        lda((SQLiteWishRecord*)wish);
    }

    internal static unsafe void ReleasePrioritizerClient(SQLitePrioritizerClient* client)
    {
        jcy((Prioritizer.Client*)client);
    }

    internal static unsafe ushort CountPlaces(SQLiteContext* context)
    {
        // The place list at context offset 964 keeps its first-element pointer at +4 and its end
        // pointer at +8, and each element takes 8 bytes. A null first pointer means no storage and
        // yields 0. Otherwise the byte span shifted right by 3 is the count; for example, first
        // 1000 and end 1024 give 3. The ushort cast keeps only the low 16 bits, so 70000 places
        // report 4464.
        uint first = *(uint*)((byte*)context + 964 + 4);
        int count = first == 0u
            ? 0
            : (*(int*)((byte*)context + 964 + 8) - (int)first) >> 3;
        return (ushort)count;
    }

    internal static unsafe im* GetEventSink(SQLiteContext* context)
    {
        // Returns the address of the sink embedded at offset 820. PostPlaceEvent takes a sink of
        // this type and also uses a second channel 64 bytes into it.
        return (im*)((byte*)context + 820);
    }

    internal static unsafe PlaceEnumerator* CreatePlaceEnumerator(SQLiteContext* context)
    {
        // Allocates 16 bytes for the enumerator and hands them to ksb, which constructs it over
        // the context.
        SQLiteContext.AlphabeticPlaceEnumerator* memory = (SQLiteContext.AlphabeticPlaceEnumerator*)@new(16u);
        // The flag turns true only after ksb returns. If ksb throws, the finally block frees the
        // raw memory instead of leaking it, and the exception still propagates.
        bool constructed = false;
        SQLiteContext.AlphabeticPlaceEnumerator* result;
        try
        {
            // If the allocation is null, construction is skipped and the method returns null.
            if (memory != null)
                result = ksb(memory, context);
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)memory);
        }
        return (PlaceEnumerator*)result;
    }

    internal static unsafe void ReleasePlaceRecord(SQLiteContext* context, PlaceRecord* place)
    {
        // The context is not used. lbb is also the second step of DestroyPlaceRecord.
        lbb((SQLitePlaceRecord*)place);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAlphabeticPlaceAtEnd(
      SQLiteContext.AlphabeticPlaceEnumerator* enumerator)
    {
        // The enumerator holds the context pointer at offset 4, and the context's place list sits
        // at 964, the same list CountPlaces measures. The list's begin pointer at +4 must not
        // exceed its end pointer at +8; otherwise the CRT invalid-parameter handler runs.
        std.qh* places = (std.qh*)(*(byte**)((byte*)enumerator + 4) + 964);
        Place* last = *(Place**)((byte*)places + 8);
        if (!(*(Place**)((byte*)places + 4) <= last))
            _invalid_parameter_noinfo();
        // The enumerator's owner slot at offset 8 must point at that same list. A null or
        // different owner runs the invalid-parameter handler before any positions are compared.
        std.qh* owner = *(std.qh**)((byte*)enumerator + 8);
        if (owner == null || owner != places)
            _invalid_parameter_noinfo();
        // Returns true while the enumerator's position at offset 12 differs from the list's end
        // pointer, and false once they are equal. A true result therefore means the position has
        // not reached the end.
        return *(Place**)((byte*)enumerator + 8 + 4) != last;
    }

    internal static unsafe dv* GetAppointmentStore(SQLiteContext* context)
    {
        // Returns the address of the member at context offset 980, by reference rather than by
        // copy.
        return (dv*)((byte*)context + 980);
    }

    internal static unsafe void ReleaseAppointmentRecord(
      SQLiteContext* context,
      AppointmentRecord* appt)
    {
        // The context is not used; the record goes to kmu. DisposeAppointmentRecord calls a
        // different function, kmt, so the two are not interchangeable.
        kmu((SQLiteAppointmentRecord*)appt);
    }

    internal static unsafe void DisposeAppointmentRecord(
      SQLiteContext* context,
      AppointmentRecord* appt)
    {
        // The context is not used; the record goes to kmt.
        kmt((SQLiteAppointmentRecord*)appt);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AppointmentEnumeratorHasCurrent(
      SQLiteContext.SQLiteAppointmentEnumerator* enumerator)
    {
        // Tests the offset-24 slot that AppointmentEnumeratorCurrent returns, so this is true
        // exactly when a record is held.
        return *(int*)((byte*)enumerator + 24) != 0;
    }

    internal static unsafe AppointmentRecord* AppointmentEnumeratorCurrent(
      SQLiteContext.SQLiteAppointmentEnumerator* enumerator)
    {
        return *(AppointmentRecord**)((byte*)enumerator + 24);
    }

    /// <summary>
    /// Advances the stamp at context offset 816 by one and announces the new value. For example, a
    /// stamp of 41 becomes 42, and kps receives code 10 and 42.
    /// </summary>
    internal static unsafe void IncrementChangeStamp(SQLiteContext* context)
    {
        *(int*)((byte*)context + 816) = *(int*)((byte*)context + 816) + 1;
        // The stamp is read again after the increment so the notification carries the new value.
        // With C#'s default unchecked arithmetic, int.MaxValue wraps to int.MinValue.
        uint stamp = *(uint*)((byte*)context + 816);
        kps(context, 10, (int)stamp);
    }

    internal static unsafe SyncInfoEnumerator* CreateSyncInfoEnumerator(SQLiteContext* context)
    {
        // Allocates 28 bytes and constructs the enumerator through ktc with the context. It
        // follows the same pattern as CreatePlaceEnumerator: memory is freed if construction
        // throws, and null is returned if the allocation is null.
        SQLiteContext.SQLiteSyncInfoEnumerator* memory = (SQLiteContext.SQLiteSyncInfoEnumerator*)@new(28u);
        bool constructed = false;
        SQLiteContext.SQLiteSyncInfoEnumerator* result;
        try
        {
            if (memory != null)
                result = ktc(memory, context);
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)memory);
        }
        return (SyncInfoEnumerator*)result;
    }

    internal static unsafe SQLiteSyncInfoRecord* FindSyncInfo(
      SQLiteContext* context,
      ContextID* remoteContextID)
    {
        // kuz looks up remoteContextID in the structure at context offset 1060 and returns a slot.
        // That slot is dereferenced, so the result is whatever record pointer the slot holds.
        return *(SQLiteSyncInfoRecord**)kuz((std.vz*)((byte*)context + 1060), remoteContextID);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SyncInfoEnumeratorHasCurrent(
      SQLiteContext.SQLiteSyncInfoEnumerator* enumerator)
    {
        // Tests the offset-24 slot that SyncInfoEnumeratorCurrent returns.
        return *(int*)((byte*)enumerator + 24) != 0;
    }

    internal static unsafe SyncInfoRecord* SyncInfoEnumeratorCurrent(
      SQLiteContext.SQLiteSyncInfoEnumerator* enumerator)
    {
        return *(SyncInfoRecord**)((byte*)enumerator + 24);
    }

    internal static unsafe CompletionsByModStampEnumerator* CreateCompletionsEnumerator(
      SQLiteContext* context,
      uint modStamp)
    {
        // Allocates 28 bytes and constructs through ktp, which also receives the modification
        // stamp. It frees the memory on a throw and returns null on a null allocation, like the
        // other Create helpers.
        SQLiteContext.SQLiteCompletionsEnumerator* memory = (SQLiteContext.SQLiteCompletionsEnumerator*)@new(28u);
        bool constructed = false;
        SQLiteContext.SQLiteCompletionsEnumerator* result;
        try
        {
            if (memory != null)
                result = ktp(memory, context, modStamp);
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)memory);
        }
        return (CompletionsByModStampEnumerator*)result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompletionsEnumeratorHasCurrent(
      SQLiteContext.SQLiteCompletionsEnumerator* enumerator)
    {
        // Tests the offset-24 slot that CompletionsEnumeratorCurrent returns, so this is true
        // exactly when a completion record is held.
        return *(int*)((byte*)enumerator + 24) != 0;
    }

    internal static unsafe CompletionRecord* CompletionsEnumeratorCurrent(
      SQLiteContext.SQLiteCompletionsEnumerator* enumerator)
    {
        return *(CompletionRecord**)((byte*)enumerator + 24);
    }

    internal static unsafe uint GetNullVersion(SQLiteContext* context)
    {
        // Always returns 0, whatever the context holds. It does not read the field that
        // GetContextVersion uses.
        return 0u;
    }

    internal static unsafe Raltenex.LifeBalance.Transaction* CreateTransaction(SQLiteContext* context)
    {
        // lck builds the transaction over the database at context offset 560.
        // GetPlaceRecordDatabase and GetWishRecordDatabase compute the same address from a
        // record's context.
        SQLiteTransaction* memory = (SQLiteTransaction*)@new(16u);
        bool constructed = false;
        SQLiteTransaction* result;
        try
        {
            if (memory != null)
                result = lck(memory, (Raltenex.SQLite.Database*)((byte*)context + 560));
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)memory);
        }
        return (Raltenex.LifeBalance.Transaction*)result;
    }

    /// <summary>
    /// Stores the weight at context offset 160 and the stamp at offset 200, but only when the new
    /// weight differs from the stored one. Setting 0.5 over 0.5 does nothing and leaves the stamp
    /// unchanged. Setting 0.75 over 0.5 stores both values and sends kpu code 3 with 0.75 and the
    /// stamp. A NaN on either side makes the comparison unequal, so it always writes and notifies.
    /// </summary>
    internal static unsafe void SetWeight(
      SQLiteContext* context,
      double weight,
      uint stamp)
    {
        double* current = (double*)((byte*)context + 160);
        if (*current != weight)
        {
            *current = weight;
            *(uint*)((byte*)context + 200) = stamp;
            kpu(context, 3, weight, stamp);
        }
    }

    /// <summary>
    /// Unlike SetWeight, this writes the flag at offset 156 and sends code 2 on every call, even
    /// when the value is unchanged. The bool is sent as 1 or 0.
    /// </summary>
    internal static unsafe void SetIncluded(SQLiteContext* context, [MarshalAs(UnmanagedType.U1)] bool include)
    {
        *(bool*)((byte*)context + 156) = include;
        kps(context, 2, include ? 1 : 0);
    }

    /// <summary>
    /// Fills a caller-supplied iterator instead of allocating one. The node slot at offset 4 gets
    /// the tree's head node pointer, read from tree offset 4, and the container slot at offset 0
    /// gets the tree itself. GetWishRootSlot and GetWishMaxSlot read the parent and right slots of
    /// that head node, and WishIteratorEquals checks the container slot.
    /// </summary>
    internal static unsafe std.vi.iterator* CreateWishIterator(
      std.vi* tree,
      std.vi.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)tree + 4);
        *(std.vi**)result = tree;
        return result;
    }

    /// <summary>
    /// Builds a place iterator the same way, on the tree's head node with the tree as container.
    /// </summary>
    internal static unsafe std.vk.iterator* CreatePlaceIterator(std.vk* tree, std.vk.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)tree + 4);
        *(std.vk**)result = tree;
        return result;
    }

    /// <summary>
    /// Builds an appointment iterator the same way, on the tree's head node with the tree as
    /// container.
    /// </summary>
    internal static unsafe std.vp.iterator* CreateAppointmentIterator(std.vp* tree, std.vp.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)tree + 4);
        *(std.vp**)result = tree;
        return result;
    }

    /// <summary>
    /// Advances the iterator in place through kyq and returns the same pointer, so calls can be
    /// chained. StepWishIteratorPost uses kzk instead.
    /// </summary>
    internal static unsafe std.vi.iterator* StepWishIterator(std.vi.iterator* iterator)
    {
        kyq((std.vi.const_iterator*)iterator);
        return iterator;
    }

    /// <summary>
    /// Advances in place through kys; StepPlaceIteratorPost uses kzl.
    /// </summary>
    internal static unsafe std.vk.iterator* StepPlaceIterator(std.vk.iterator* iterator)
    {
        kys((std.vk.const_iterator*)iterator);
        return iterator;
    }

    /// <summary>
    /// Advances in place through kyu; StepAppointmentIteratorPost uses kzm.
    /// </summary>
    internal static unsafe std.vp.iterator* StepAppointmentIterator(std.vp.iterator* iterator)
    {
        kyu((std.vp.const_iterator*)iterator);
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ContextIdLess(
      std.vv* comparer,
      ContextID* _Left,
      ContextID* _Right)
    {
        // Compares only the first 64 bits of each ID, as unsigned values, and ignores the comparer
        // argument. IDs whose first 64 bits match give false in both directions.
        return *(ulong*)_Left < *(ulong*)_Right;
    }

    internal static unsafe SQLiteContext.WishKey* GetWishNodeKey(
      std.wd._Node* _Pnode)
    {
        // The key starts 16 bytes into a node, after the left, parent and right pointers at 0, 4
        // and 8.
        return (SQLiteContext.WishKey*)((byte*)_Pnode + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompareWishKeys(
      std.vs* comparer,
      SQLiteContext.WishKey* _Left,
      SQLiteContext.WishKey* _Right)
    {
        // Ignores the comparer object and applies WishKeyLess directly.
        return WishKeyLess(_Left, _Right);
    }

    internal static unsafe SQLiteContext.PlaceKey* GetPlaceNodeKey(
      std.wf._Node* _Pnode)
    {
        return (SQLiteContext.PlaceKey*)((byte*)_Pnode + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ComparePlaceKeys(
      std.vt* comparer,
      SQLiteContext.PlaceKey* _Left,
      SQLiteContext.PlaceKey* _Right)
    {
        return PlaceKeyLess(_Left, _Right);
    }

    internal static unsafe SQLiteContext.AppointmentKey* GetAppointmentNodeKey(
      std.wh._Node* _Pnode)
    {
        return (SQLiteContext.AppointmentKey*)((byte*)_Pnode + 16);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompareAppointmentKeys(
      std.vu* comparer,
      SQLiteContext.AppointmentKey* _Left,
      SQLiteContext.AppointmentKey* _Right)
    {
        return AppointmentKeyLess(_Left, _Right);
    }

    internal static unsafe ContextID* GetCompletionNodeId(std.wj._Node* _Pnode)
    {
        // Completion nodes also keep their value at offset 16; here it is a context ID.
        return (ContextID*)((byte*)_Pnode + 16);
    }

    /// <summary>
    /// Builds a completion iterator the same way as CreateWishIterator: head node in the node slot,
    /// tree in the container slot.
    /// </summary>
    internal static unsafe std.vr.iterator* CreateCompletionIterator(std.vr* tree, std.vr.iterator* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)tree + 4);
        *(std.vr**)result = tree;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WishIteratorEquals(std.vi.const_iterator* iterator, std.vi.const_iterator* _Right)
    {
        // Both iterators must belong to the same non-null container, read from offset 0. A null or
        // mismatched container runs _invalid_parameter_noinfo before anything else is compared.
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)_Right)
            _invalid_parameter_noinfo();
        // Once the containers match, equality means the node pointers at offset 4 are the same.
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static unsafe std.wd._Node* GetWishIteratorNode(std.vi.const_iterator* iterator)
    {
        // Returns the node pointer at offset 4, the slot that WishIteratorEquals compares.
        return *(std.wd._Node**)((byte*)iterator + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PlaceIteratorEquals(std.vk.const_iterator* iterator, std.vk.const_iterator* _Right)
    {
        // Applies the same container check as WishIteratorEquals before comparing the place node
        // pointers.
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)_Right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static unsafe std.wf._Node* GetPlaceIteratorNode(std.vk.const_iterator* iterator)
    {
        return *(std.wf._Node**)((byte*)iterator + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AppointmentIteratorEquals(std.vp.const_iterator* iterator, std.vp.const_iterator* _Right)
    {
        // Applies the same container check before comparing the appointment node pointers.
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)_Right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static unsafe std.wh._Node* GetAppointmentIteratorNode(std.vp.const_iterator* iterator)
    {
        return *(std.wh._Node**)((byte*)iterator + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompletionIteratorEquals(std.vr.const_iterator* iterator, std.vr.const_iterator* _Right)
    {
        // Applies the same container check before comparing the completion node pointers.
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)_Right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static unsafe std.wj._Node* GetCompletionIteratorNode(std.vr.const_iterator* iterator)
    {
        return *(std.wj._Node**)((byte*)iterator + 4);
    }

    internal static unsafe sbyte* GetWishNodeIsRed(std.wd._Node* _Pnode)
    {
        // Wish nodes keep the colour byte at 40 and the nil byte at 41, after a key starting at
        // 16. Completion nodes keep them at 32 and 33.
        return (sbyte*)((byte*)_Pnode + 40);
    }

    internal static unsafe sbyte* GetWishNodeIsNil(std.wd._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 41);
    }

    internal static unsafe std.wd._Node** GetWishNodeLeftSlot(std.wd._Node* _Pnode)
    {
        // The left slot is at offset 0, so the node's own address is the address of its left
        // pointer.
        return (std.wd._Node**)_Pnode;
    }

    internal static unsafe std.wd._Node** GetWishNodeParentSlot(std.wd._Node* _Pnode)
    {
        return (std.wd._Node**)((byte*)_Pnode + 4);
    }

    internal static unsafe std.wd._Node** GetWishNodeRightSlot(std.wd._Node* _Pnode)
    {
        return (std.wd._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Frees every non-nil node below _Rootnode. It recurses into the right child, then deletes the
    /// current node and continues with the left child in the loop, so only right branches add stack
    /// depth. A nil sentinel (byte 41 non-zero) ends each walk and is never freed. For example,
    /// take root R with left L and right S, both having nil children: the call on S frees S, then R
    /// is freed and the loop moves to L, frees it, and stops at L's nil left child.
    /// </summary>
    internal static unsafe void ClearWishTree(
      std.vi* tree,
      std.wd._Node* _Rootnode)
    {
        while (*((sbyte*)_Rootnode + 41) == 0)
        {
            ClearWishTree(tree, *(std.wd._Node**)((byte*)_Rootnode + 8));
            // The left child is read before the delete, because the node's memory cannot be read
            // after it is freed.
            std.wd._Node* left = *(std.wd._Node**)_Rootnode;
            delete((void*)_Rootnode);
            _Rootnode = left;
        }
    }

    internal static unsafe std.wd._Node** GetWishMaxSlot(std.vi* tree)
    {
        // The head node pointer is at tree offset 4. This returns the address of the head's right
        // slot, which is where the tree's maximum is kept.
        return (std.wd._Node**)(*(byte**)((byte*)tree + 4) + 8);
    }

    internal static unsafe std.wd._Node** GetWishRootSlot(std.vi* tree)
    {
        // Returns the address of the head's parent slot, which holds the root.
        return (std.wd._Node**)(*(byte**)((byte*)tree + 4) + 4);
    }

    internal static unsafe SQLiteContext.WishKey* CastToWishKey(std.wa* _Val)
    {
        // Only reinterprets the pointer and copies nothing, so the value must already have the
        // wish key layout.
        return (SQLiteContext.WishKey*)_Val;
    }

    internal static unsafe void FreeWishNode(
      std.wn* allocator,
      std.wd._Node* _Ptr,
      uint count)
    {
        // The allocator and count are not used; exactly one node is deleted whatever count says.
        delete((void*)_Ptr);
    }

    internal static unsafe sbyte* GetPlaceNodeIsRed(std.wf._Node* _Pnode)
    {
        // Place nodes use the same layout as wish nodes: colour at 40, nil at 41.
        return (sbyte*)((byte*)_Pnode + 40);
    }

    internal static unsafe sbyte* GetPlaceNodeIsNil(std.wf._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 41);
    }

    internal static unsafe std.wf._Node** GetPlaceNodeLeftSlot(std.wf._Node* _Pnode)
    {
        return (std.wf._Node**)_Pnode;
    }

    internal static unsafe std.wf._Node** GetPlaceNodeParentSlot(std.wf._Node* _Pnode)
    {
        return (std.wf._Node**)((byte*)_Pnode + 4);
    }

    internal static unsafe std.wf._Node** GetPlaceNodeRightSlot(std.wf._Node* _Pnode)
    {
        return (std.wf._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Uses the same right-recursive, left-looping release as ClearWishTree, stopping at nodes
    /// whose byte 41 is non-zero.
    /// </summary>
    internal static unsafe void ClearPlaceTree(
      std.vk* tree,
      std.wf._Node* _Rootnode)
    {
        while (*((sbyte*)_Rootnode + 41) == 0)
        {
            ClearPlaceTree(tree, *(std.wf._Node**)((byte*)_Rootnode + 8));
            std.wf._Node* left = *(std.wf._Node**)_Rootnode;
            delete((void*)_Rootnode);
            _Rootnode = left;
        }
    }

    internal static unsafe std.wf._Node** GetPlaceMaxSlot(std.vk* tree)
    {
        // The head node is at tree offset 4; this returns its right slot, which holds the maximum.
        return (std.wf._Node**)(*(byte**)((byte*)tree + 4) + 8);
    }

    internal static unsafe std.wf._Node** GetPlaceRootSlot(std.vk* tree)
    {
        return (std.wf._Node**)(*(byte**)((byte*)tree + 4) + 4);
    }

    internal static unsafe SQLiteContext.PlaceKey* CastToPlaceKey(std.wb* _Val)
    {
        return (SQLiteContext.PlaceKey*)_Val;
    }

    internal static unsafe void FreePlaceNode(
      std.wp* allocator,
      std.wf._Node* _Ptr,
      uint count)
    {
        // Ignores the allocator and count and deletes the single node.
        delete((void*)_Ptr);
    }

    internal static unsafe sbyte* GetAppointmentNodeIsRed(std.wh._Node* _Pnode)
    {
        // Appointment nodes use the same layout again: colour at 40, nil at 41.
        return (sbyte*)((byte*)_Pnode + 40);
    }

    internal static unsafe sbyte* GetAppointmentNodeIsNil(std.wh._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 41);
    }

    internal static unsafe std.wh._Node** GetAppointmentNodeLeftSlot(std.wh._Node* _Pnode)
    {
        return (std.wh._Node**)_Pnode;
    }

    internal static unsafe std.wh._Node** GetAppointmentNodeParentSlot(std.wh._Node* _Pnode)
    {
        return (std.wh._Node**)((byte*)_Pnode + 4);
    }

    internal static unsafe std.wh._Node** GetAppointmentNodeRightSlot(std.wh._Node* _Pnode)
    {
        return (std.wh._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Uses the same release walk as ClearWishTree over appointment nodes.
    /// </summary>
    internal static unsafe void ClearAppointmentTree(
      std.vp* tree,
      std.wh._Node* _Rootnode)
    {
        while (*((sbyte*)_Rootnode + 41) == 0)
        {
            ClearAppointmentTree(tree, *(std.wh._Node**)((byte*)_Rootnode + 8));
            std.wh._Node* left = *(std.wh._Node**)_Rootnode;
            delete((void*)_Rootnode);
            _Rootnode = left;
        }
    }

    internal static unsafe std.wh._Node** GetAppointmentMaxSlot(std.vp* tree)
    {
        return (std.wh._Node**)(*(byte**)((byte*)tree + 4) + 8);
    }

    internal static unsafe std.wh._Node** GetAppointmentRootSlot(std.vp* tree)
    {
        return (std.wh._Node**)(*(byte**)((byte*)tree + 4) + 4);
    }

    internal static unsafe SQLiteContext.AppointmentKey* CastToAppointmentKey(std.wc* _Val)
    {
        return (SQLiteContext.AppointmentKey*)_Val;
    }

    internal static unsafe void FreeAppointmentNode(
      std.wr* allocator,
      std.wh._Node* _Ptr,
      uint count)
    {
        // Ignores the allocator and count and deletes the single node.
        delete((void*)_Ptr);
    }

    internal static unsafe sbyte* GetCompletionNodeIsNil(std.wj._Node* _Pnode)
    {
        // Completion nodes are smaller. The ID at 16 is followed by the colour byte at 32 and the
        // nil byte at 33, instead of the flags at 40 and 41 used by the other trees.
        return (sbyte*)((byte*)_Pnode + 33);
    }

    internal static unsafe std.wj._Node** GetCompletionNodeLeftSlot(std.wj._Node* _Pnode)
    {
        return (std.wj._Node**)_Pnode;
    }

    internal static unsafe std.wj._Node** GetCompletionNodeParentSlot(std.wj._Node* _Pnode)
    {
        return (std.wj._Node**)((byte*)_Pnode + 4);
    }

    internal static unsafe std.wj._Node** GetCompletionNodeRightSlot(std.wj._Node* _Pnode)
    {
        return (std.wj._Node**)((byte*)_Pnode + 8);
    }

    internal static unsafe std.wj._Node** GetCompletionMaxSlot(std.vr* tree)
    {
        return (std.wj._Node**)(*(byte**)((byte*)tree + 4) + 8);
    }

    internal static unsafe ContextID* CastToContextId(std.wk* _Val)
    {
        return (ContextID*)_Val;
    }

    internal static unsafe void FreeCompletionNode(
      std.wt* allocator,
      std.wj._Node* _Ptr,
      uint count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe std.vi.iterator* StepWishIteratorPost(std.vi.iterator* iterator)
    {
        // Uses kzk, a different function from the kyq that StepWishIterator uses. Both advance in
        // place and return the pointer they were given, not a copy of the earlier position.
        kzk((std.vi.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe std.vk.iterator* StepPlaceIteratorPost(std.vk.iterator* iterator)
    {
        kzl((std.vk.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe std.vp.iterator* StepAppointmentIteratorPost(std.vp.iterator* iterator)
    {
        kzm((std.vp.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe std.vr.iterator* StepCompletionIterator(std.vr.iterator* iterator)
    {
        // Advances the completion iterator in place through kzo; the Post variant below uses kzn.
        kzo((std.vr.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe std.vr.iterator* StepCompletionIteratorPost(std.vr.iterator* iterator)
    {
        kzn((std.vr.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe sbyte* GetCompletionNodeIsRed(std.wj._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 32);
    }

    internal static unsafe void ClearCompletionTree(std.vr* tree, std.wj._Node* _Rootnode)
    {
        // Uses the same right-recursive, left-looping release as ClearWishTree, but tests the nil
        // flag at byte 33.
        while (*((sbyte*)_Rootnode + 33) == 0)
        {
            ClearCompletionTree(tree, *(std.wj._Node**)((byte*)_Rootnode + 8));
            std.wj._Node* left = *(std.wj._Node**)_Rootnode;
            delete((void*)_Rootnode);
            _Rootnode = left;
        }
    }

    internal static unsafe std.wj._Node** GetCompletionRootSlot(std.vr* tree)
    {
        return (std.wj._Node**)(*(byte**)((byte*)tree + 4) + 4);
    }

    /// <summary>
    /// Builds a node in caller-provided memory. The links go to 0, 4 and 8, and the 12-byte value
    /// is copied to offset 16 as one 8-byte and one 4-byte move. The colour byte at 32 comes from
    /// _Carg and the nil byte at 33 is cleared, so every node built here counts as a real, non-nil
    /// node.
    /// </summary>
    internal static unsafe std.wj._Node* InitCompletionNode(
      std.wj._Node* node,
      std.wj._Node* _Larg,
      std.wj._Node* _Parg,
      std.wj._Node* _Rarg,
      std.wk* _Val,
      sbyte _Carg)
    {
        *(std.wj._Node**)node = _Larg;
        *(std.wj._Node**)((byte*)node + 4) = _Parg;
        *(std.wj._Node**)((byte*)node + 8) = _Rarg;
        *(long*)((byte*)node + 16) = *(long*)_Val;
        *(int*)((byte*)node + 16 + 8) = *(int*)((byte*)_Val + 8);
        *((sbyte*)node + 32) = _Carg;
        *((sbyte*)node + 33) = 0;
        return node;
    }

    internal static unsafe void PostPlaceEvent(im* sink, d.vl message, PlaceID arg1, PlaceID arg2)
    {
        // The same message and place IDs go first to the channel at the start of the sink and then
        // to the object 64 bytes into it, always in that order.
        lah((NotificationChannel*)sink, message, arg1, arg2);
        lai((dw*)((byte*)sink + 64), message, arg1, arg2);
    }

    internal static unsafe void ReleaseAppointmentRef(wu* reference)
    {
        // The record pointer sits at offset 4 of the reference. A null record is skipped, so an
        // empty reference can be released without calling jdu.
        SQLiteAppointmentRecord* record = *(SQLiteAppointmentRecord**)((byte*)reference + 4);
        if (record != null)
            jdu((RefcountedObject*)record);
    }

    internal static unsafe void ReleaseSyncInfoRef(wv* reference)
    {
        // Applies the same null check on the offset-4 record before jdu.
        SQLiteSyncInfoRecord* record = *(SQLiteSyncInfoRecord**)((byte*)reference + 4);
        if (record != null)
            jdu((RefcountedObject*)record);
    }

    internal static unsafe void ReleaseCompletionRef(ww* reference)
    {
        // Applies the same null check on the offset-4 record before jdu.
        SQLiteCompletionRecord* record = *(SQLiteCompletionRecord**)((byte*)reference + 4);
        if (record != null)
            jdu((RefcountedObject*)record);
    }

    internal static unsafe Place* CopyPlaces(
      Place* _First,
      Place* _Last,
      Place* _Dest)
    {
        // Elements are 8 bytes each, and the end is computed before the loop as the destination
        // plus the element count times 8. For example, three places from 1000 to 1024 copied to
        // 2000 give an end of 2024.
        Place* end = (Place*)((byte*)_Dest + (((byte*)_Last - (byte*)_First) >> 3) * 8);
        // The fixed distance between source and destination lets each step address its matching
        // destination slot as source plus offset. In the example the offset is 1000, so the
        // element at 1008 maps to 2008, and fxw receives that slot together with the int at the
        // source element's offset 4.
        int offset = (int)((byte*)_Dest - (byte*)_First);
        for (Place* source = _First; source != _Last; source = (Place*)((byte*)source + 8))
            fxw((ds*)((byte*)source + offset), *(int*)((byte*)source + 4));
        return end;
    }

    internal static unsafe void SetStaticEsmMqy()
    {
        // Each SetStatic helper stores one category into one static field. As the bodies show,
        // names ending in Mqy take GetGenericCategory and names ending in Mqx take
        // GetSystemCategory.
        esm = GetGenericCategory();
    }

    internal static unsafe void SetStaticEsjMqx()
    {
        esj = GetSystemCategory();
    }

    internal static unsafe void SetStaticEsgMqx()
    {
        esg = GetSystemCategory();
    }

    internal static unsafe void SetStaticEsrMqx()
    {
        esr = GetSystemCategory();
    }

    internal static unsafe void SetStaticEsoMqy()
    {
        eso = GetGenericCategory();
    }

    internal static unsafe SQLiteContext* GetPlaceRecordContext(SQLitePlaceRecord* record)
    {
        // The owning context pointer is kept at record offset 60; wish records use the same
        // offset.
        return *(SQLiteContext**)((byte*)record + 60);
    }

    internal static unsafe Raltenex.SQLite.Database* GetPlaceRecordDatabase(
      SQLitePlaceRecord* record)
    {
        // Adds 560 to the context pointer read from offset 60, giving the database address that
        // CreateTransaction passes to lck.
        return (Raltenex.SQLite.Database*)(*(byte**)((byte*)record + 60) + 560);
    }

    internal static unsafe void InitPlaceRecord(
      SQLitePlaceRecord* record,
      std.cl* other)
    {
        // Sets up the base part from other through hqy first, then runs lbq on the full record.
        hqy((PlaceRecordBase*)record, other);
        lbq(record);
    }

    internal static unsafe void ReleasePlaceRecordBase(SQLitePlaceRecord* record)
    {
        lxd((PlaceRecordBase*)record);
    }

    internal static unsafe void DestroyPlaceRecord(SQLitePlaceRecord* record)
    {
        // Calls lxe on the base part first, then lbb, the same call that ReleasePlaceRecord makes.
        lxe((PlaceRecordBase*)record);
        lbb(record);
    }

    internal static unsafe void SetStaticEtpMqy()
    {
        etp = GetGenericCategory();
    }

    internal static unsafe void SetStaticEtnMqx()
    {
        etn = GetSystemCategory();
    }

    internal static unsafe void SetStaticEtkMqx()
    {
        etk = GetSystemCategory();
    }

    internal static unsafe void SetStaticEtuMqx()
    {
        etu = GetSystemCategory();
    }

    internal static unsafe void SetStaticEtrMqy()
    {
        etr = GetGenericCategory();
    }

    internal static unsafe void DisposeTransactionBase(SQLiteTransaction* transaction)
    {
        // The SQLite transaction is embedded 4 bytes into this object. This helper passes it to
        // msc, and EndTransactionBase passes the same address to mxh.
        msc((Raltenex.SQLite.Transaction*)((byte*)transaction + 4));
    }

    internal static unsafe void EndTransactionBase(SQLiteTransaction* transaction)
    {
        mxh((Raltenex.SQLite.Transaction*)((byte*)transaction + 4));
    }

    internal static unsafe void SetStaticEwbMqy()
    {
        ewb = GetGenericCategory();
    }

    internal static unsafe void SetStaticEvzMqx()
    {
        evz = GetSystemCategory();
    }

    internal static unsafe void SetStaticEvvMqx()
    {
        evv = GetSystemCategory();
    }

    internal static unsafe void SetStaticEwhMqx()
    {
        ewh = GetSystemCategory();
    }

    internal static unsafe void SetStaticEwdMqy()
    {
        ewd = GetGenericCategory();
    }

    internal static unsafe SQLiteContext* GetWishRecordContext(SQLiteWishRecord* record)
    {
        // Reads the context pointer from offset 60, as for place records.
        return *(SQLiteContext**)((byte*)record + 60);
    }

    internal static unsafe Raltenex.SQLite.Database* GetWishRecordDatabase(
      SQLiteWishRecord* record)
    {
        // Adds 560 to the context pointer at offset 60, the same database address used for place
        // records and transactions.
        return (Raltenex.SQLite.Database*)(*(byte**)((byte*)record + 60) + 560);
    }

    internal static unsafe void SetStaticExpMqy()
    {
        exp = GetGenericCategory();
    }

    internal static unsafe void SetStaticExgMqx()
    {
        exg = GetSystemCategory();
    }

    internal static unsafe void SetStaticEwvMqx()
    {
        ewv = GetSystemCategory();
    }

    internal static unsafe void SetStaticEyhMqx()
    {
        eyh = GetSystemCategory();
    }

    internal static unsafe void SetStaticExtMqy()
    {
        ext = GetGenericCategory();
    }

    internal static unsafe void ApplyPlaceSelection(SelectPlaceAction* action)
    {
        // Passes the int at action offset 12 and the address of the selection embedded at offset
        // 24.
        ipc(*(int*)((byte*)action + 12), (Selection*)((byte*)action + 24));
    }

    internal static unsafe void ApplySetIncludedPlace(SetIncludedPlaceAction* action)
    {
        lfl(action);
    }

    internal static unsafe void ApplyDeletePlace(DeletePlaceAction* action)
    {
        // Calls ipd with the int at offset 12 first, then lxb with the int at offset 28 and the
        // place ID at offset 16. ApplyRemovePlace uses only the int at offset 28.
        ipd(*(int*)((byte*)action + 12));
        lxb(*(int*)((byte*)action + 28), *(PlaceID*)((byte*)action + 16));
    }

    internal static unsafe void ApplyRemovePlace(DeletePlaceAction* action)
    {
        // Passes the int at offset 28 with false as the second argument.
        lio(*(int*)((byte*)action + 28), false);
    }

    internal static unsafe void ApplySetPlaceHoursShort(SetPlaceHoursAction* action)
    {
        // The Short and Repeat variants read the hours at action offset 62 and the Direct variant
        // at offset 20; all three pass the int at offset 16.
        lxs(*(int*)((byte*)action + 16), (Hours*)((byte*)action + 62));
    }

    internal static unsafe void ApplySetPlaceHoursDirect(SetPlaceHoursAction* action)
    {
        lxs(*(int*)((byte*)action + 16), (Hours*)((byte*)action + 20));
    }

    internal static unsafe void ApplySetPlaceHoursRepeat(SetPlaceHoursAction* action)
    {
        lxs(*(int*)((byte*)action + 16), (Hours*)((byte*)action + 62));
    }

    internal static unsafe void SetStaticEzeMqy()
    {
        eze = GetGenericCategory();
    }

    internal static unsafe void SetStaticEzcMqx()
    {
        ezc = GetSystemCategory();
    }

    internal static unsafe void SetStaticEzaMqx()
    {
        eza = GetSystemCategory();
    }

    internal static unsafe void SetStaticEziMqx()
    {
        ezi = GetSystemCategory();
    }

    internal static unsafe void SetStaticEzgMqy()
    {
        ezg = GetGenericCategory();
    }

    internal static unsafe void ReleasePlaceCursor(PlaceCursor* cursor)
    {
        // Follows the same pattern as the Release*Ref helpers: the record at offset 4 goes to jdu
        // only when it is non-null.
        PlaceRecord* record = *(PlaceRecord**)((byte*)cursor + 4);
        if (record != null)
            jdu((RefcountedObject*)record);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PlaceCursorHasCurrent(PlaceCursor* cursor)
    {
        // Tests the same offset-4 slot that ReleasePlaceCursor reads as the record pointer, so
        // this is true exactly when a record is held.
        return *(int*)((byte*)cursor + 4) != 0;
    }

    internal static unsafe void SetStaticEzpMqy()
    {
        ezp = GetGenericCategory();
    }

    internal static unsafe void SetStaticEznMqx()
    {
        ezn = GetSystemCategory();
    }

    internal static unsafe void SetStaticEzlMqx()
    {
        ezl = GetSystemCategory();
    }

    internal static unsafe void SetStaticEzuMqx()
    {
        ezu = GetSystemCategory();
    }

    internal static unsafe void SetStaticEzrMqy()
    {
        ezr = GetGenericCategory();
    }
}
