internal partial class Module1 {
    /// <summary>
    /// Advances the iterator in place by passing the same memory to AdvanceConstIterator, then
    /// returns the same pointer so the call can be chained like a prefix increment.
    /// </summary>
    internal static unsafe std.ForwardList.iterator* AdvanceIterator(std.ForwardList.iterator* iterator) {
        AdvanceConstIterator((std.ForwardList.const_iterator*)iterator);
        return iterator;
    }

    /// <summary>
    /// The Reset functions each refill one static field from a category getter, and every group
    /// follows one pattern. Here the search and cache fields take GetGenericCategory while sort,
    /// filter and display take GetSystemCategory. In the ledger, route, tally, place, stage and
    /// budget groups, the state and cursor fields take the generic category, and the count, totals,
    /// index and limit fields take the system one. A new field added to a group should use the same
    /// getter as its siblings.
    /// </summary>
    internal static unsafe void ResetSearchState() {
        searchState = GetGenericCategory();
    }

    internal static unsafe void ResetSortOrder() {
        sortOrder = GetSystemCategory();
    }

    internal static unsafe void ResetFilterMode() {
        filterMode = GetSystemCategory();
    }

    internal static unsafe void ResetDisplayFlag() {
        displayFlag = GetSystemCategory();
    }

    internal static unsafe void ResetCacheFlag() {
        cacheFlag = GetGenericCategory();
    }

    /// <summary>
    /// The four tag writers all narrow the int to its low 16 bits before WriteUInt16, so a tag of
    /// 0x12345 is written as 0x2345. Each returns the stream it was given so writes can be chained.
    /// </summary>
    internal static unsafe DataOutputStream* WriteBlockTag(DataOutputStream* stream, int bt) {
        WriteUInt16(stream, (ushort)bt);
        return stream;
    }

    internal static unsafe DataOutputStream* WriteRecordTag(DataOutputStream* stream, int re) {
        WriteUInt16(stream, (ushort)re);
        return stream;
    }

    internal static unsafe DataOutputStream* WriteStateTag(DataOutputStream* stream, int st) {
        WriteUInt16(stream, (ushort)st);
        return stream;
    }

    internal static unsafe DataOutputStream* WriteDefaultTag(DataOutputStream* stream, int df) {
        WriteUInt16(stream, (ushort)df);
        return stream;
    }

    /// <summary>
    /// The wish record checks give fixed answers whatever the record holds: valid is always true,
    /// while dirty and locked are always false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecordValid(WishRecordBase* record) {
        return true;
    }

    /// <summary>
    /// Decays the first credits block, which sits 152 bytes into the record. The time and half-life
    /// reach DecayCredits unchanged, so the two decay functions differ only in which block they
    /// read.
    /// </summary>
    internal static unsafe double ComputeFirstCreditDecay(WishRecordBase* record, Time @when, Minutes halfLife) {
        return DecayCredits((Credits*)((nint)record + 152), @when, halfLife);
    }

    /// <summary>
    /// Reads the credits block at offset 168, 16 bytes after the one ComputeFirstCreditDecay uses.
    /// Both offsets have to move together with the native record layout.
    /// </summary>
    internal static unsafe double ComputeSecondCreditDecay(WishRecordBase* record, Time @when, Minutes halfLife) {
        return DecayCredits((Credits*)((nint)record + 168), @when, halfLife);
    }

    internal static unsafe void ValidateRecord(WishRecordBase* record, SanityChecker* checker) {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecordDirty(WishRecordBase* record) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecordLocked(WishRecordBase* record) {
        return false;
    }

    internal static unsafe void ResetLedgerState() {
        ledgerState = GetGenericCategory();
    }

    internal static unsafe void ResetLedgerTotals() {
        ledgerTotals = GetSystemCategory();
    }

    internal static unsafe void ResetLedgerIndex() {
        ledgerIndex = GetSystemCategory();
    }

    internal static unsafe void ResetLedgerLimit() {
        ledgerLimit = GetSystemCategory();
    }

    internal static unsafe void ResetLedgerCursor() {
        ledgerCursor = GetGenericCategory();
    }

    /// <summary>
    /// Each settings setter writes its field at a fixed offset and then sets the byte at offset 32
    /// to 1, marking that some setting was assigned; a new setter should raise that byte too. Here
    /// the alias goes through AssignAlias into the field at offset 28 rather than by a plain store.
    /// </summary>
    internal static unsafe void SetSettingsAlias(LBConduitSettingsFile* settings, BradeRo.FileSystemAlias* @alias) {
        AssignAlias((BradeRo.FileSystemAlias*)((nint)settings + 28), @alias);
        *(sbyte*)((nint)settings + 32) = 1;
    }

    /// <summary>
    /// Stores the encoding as a 4-byte int at offset 36, then raises the shared byte at 32.
    /// </summary>
    internal static unsafe void SetSettingsEncoding(LBConduitSettingsFile* settings, int encoding) {
        *(int*)((nint)settings + 36) = encoding;
        *(sbyte*)((nint)settings + 32) = 1;
    }

    /// <summary>
    /// The save flag is a single bool at offset 40, and the parameter is marshalled as one byte to
    /// match it.
    /// </summary>
    internal static unsafe void SetSettingsSaveFlag(LBConduitSettingsFile* settings, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool save) {
        *(bool*)((nint)settings + 40) = save;
        *(sbyte*)((nint)settings + 32) = 1;
    }

    /// <summary>
    /// The keep count is a 16-bit value at offset 42, which follows the one-byte save flag and one
    /// unused byte.
    /// </summary>
    internal static unsafe void SetSettingsKeepCount(LBConduitSettingsFile* settings, short keep) {
        *(short*)((nint)settings + 42) = keep;
        *(sbyte*)((nint)settings + 32) = 1;
    }

    internal static unsafe void ResetRouteState() {
        routeState = GetGenericCategory();
    }

    internal static unsafe void ResetRouteCount() {
        routeCount = GetSystemCategory();
    }

    internal static unsafe void ResetRouteIndex() {
        routeIndex = GetSystemCategory();
    }

    internal static unsafe void ResetRouteLimit() {
        routeLimit = GetSystemCategory();
    }

    internal static unsafe void ResetRouteCursor() {
        routeCursor = GetGenericCategory();
    }

    /// <summary>
    /// Packs the first four bytes of the creator code into a uint, most significant first, so the
    /// bytes 0x61 0x62 0x63 0x64 give 0x61626364. The pointer must reach at least four bytes, and
    /// no terminator is checked.
    /// </summary>
    internal static unsafe uint ReadCreatorId(sbyte* creatorID) {
        return (uint)(((*creatorID << 8 | *(sbyte*)((nint)creatorID + 1)) << 8 | *(sbyte*)((nint)creatorID + 2)) << 8 | *(sbyte*)((nint)creatorID + 3));
    }

    /// <summary>
    /// Chooses the removal call by the Conduit Manager library version. System removal needs
    /// version 3 or later with isSystem set; ordinary removal needs version 2 or later; anything
    /// older returns -1000 without calling the library. For example, version 2 with isSystem true
    /// still takes the ordinary path, and so does version 4 with isSystem false.
    /// </summary>
    internal static unsafe int RemoveConduitByCreator(sbyte* creatorID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isSystem) {
        int result, systemResult;

        uint version = CmGetLibVersion();
        if (version >= 3u && isSystem) {
            systemResult = CmRemoveSystemConduitByCreatorID(creatorID);
            // A library result of 1 is folded into 0, so callers see both as the same outcome, and
            // every other code passes through unchanged. The ordinary path below does the same.
            if (systemResult == 1) {
                systemResult = 0;
            }
            return systemResult;
        }
        if (version >= 2u) {
            result = CmRemoveConduitByCreatorID(creatorID);
            if (result == 1) {
                result = 0;
            }
            return result;
        }
        return -1000;
    }

    internal static unsafe void ResetTallyState() {
        tallyState = GetGenericCategory();
    }
    internal static unsafe void ResetTallyCount() {
        tallyCount = GetSystemCategory();
    }

    internal static unsafe void ResetTallyIndex() {
        tallyIndex = GetSystemCategory();
    }

    internal static unsafe void ResetTallyLimit() {
        tallyLimit = GetSystemCategory();
    }

    internal static unsafe void ResetTallyCursor() {
        tallyCursor = GetGenericCategory();
    }

    /// <summary>
    /// Both appointment key lookups return 0 for every id without reading the synchronizer.
    /// </summary>
    internal static unsafe ulong LookupAppointmentKey(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer, ulong id) {
        return 0ul;
    }

    internal static unsafe ulong ResolveAppointmentKey(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer, ulong id) {
        return 0ul;
    }

    /// <summary>
    /// The appointment predicates return fixed values: busy, stale and conflict are false, and only
    /// CanSyncAppointment is true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsAppointmentBusy(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsAppointmentStale(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanSyncAppointment(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAppointmentConflict(Raltenex.LifeBalance.AppointmentSynchronizer* synchronizer) {
        return false;
    }

    internal static unsafe void ResetPlaceState() {
        placeState = GetGenericCategory();
    }

    internal static unsafe void ResetPlaceCount() {
        placeCount = GetSystemCategory();
    }

    internal static unsafe void ResetPlaceIndex() {
        placeIndex = GetSystemCategory();
    }

    internal static unsafe void ResetPlaceLimit() {
        placeLimit = GetSystemCategory();
    }

    internal static unsafe void ResetPlaceCursor() {
        placeCursor = GetGenericCategory();
    }

    /// <summary>
    /// Place key lookups likewise return 0 for any record id.
    /// </summary>
    internal static unsafe ulong LookupPlaceKey(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer, ulong recordID) {
        return 0ul;
    }

    internal static unsafe ulong ResolvePlaceKey(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer, ulong recordID) {
        return 0ul;
    }

    /// <summary>
    /// The place predicates mirror the appointment ones: only CanSyncPlace is true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsPlaceBusy(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsPlaceStale(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanSyncPlace(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasPlaceConflict(Raltenex.LifeBalance.PlaceSynchronizer* synchronizer) {
        return false;
    }

    /// <summary>
    /// Scans the id vector held 16 bytes into the synchronizer and reports whether recordID occurs
    /// at least once. The vector keeps its first and last pointers at offsets 4 and 8 as 32-bit
    /// values and holds 8-byte ids. With ids 5, 7, 5 and recordID 5, the loop counts 2 and returns
    /// true. An empty vector returns false without entering the loop.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ContainsRecordId(Raltenex.Synchronizer* synchronizer, ulong recordID) {
        ulong* current;
        int count;
        ulong* first, last;
        int found;
        std.RawVector* firstVector, lastVector;

        Raltenex.Synchronizer* ids = (Raltenex.Synchronizer*)((nint)synchronizer + 16);
        lastVector = (std.RawVector*)ids;
        last = (ulong*)(*(int*)((nint)lastVector + 8));
        // Both bounds checks require that the first pointer not exceed the last. A vector whose
        // first lies past its last goes to _invalid_parameter_noinfo before any element is read.
        if (!((uint)(*(int*)((nint)lastVector + 4)) <= (nuint)(nint)last)) {
            _invalid_parameter_noinfo();
        }
        firstVector = (std.RawVector*)ids;
        first = (ulong*)(*(int*)((nint)firstVector + 4));
        if (!((nuint)(nint)first <= (uint)(*(int*)((nint)firstVector + 8)))) {
            _invalid_parameter_noinfo();
        }
        current = first;
        count = 0;
        found = 0;
        if ((nint)first != (nint)last) {
            do {
                // The loop visits every element even after a match and counts them all, so the
                // cost is always linear in the vector size.
                if (*(long*)current == (long)recordID) {
                    count = count + 1;
                }
                current = (ulong*)((nint)current + 8);
            } while ((nint)current != (nint)last);
            if (count > 0) {
                found = 1;
            }
        }
        return (byte)found != 0;
    }

    /// <summary>
    /// Frees the element storage if there is any, then zeroes first, last and end at offsets 4, 8
    /// and 12, leaving an empty vector. The zeroing keeps a second clear from freeing the block
    /// again, and GetRawVectorSize then reports 0.
    /// </summary>
    internal static unsafe void ClearRawVector(std.RawVector* vector) {
        uint  storage = (uint)(*(int*)((nint)vector + 4));
        if (storage != 0u) {
            delete((void*)storage);
        }
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        *(int*)((nint)vector + 12) = 0;
    }

    /// <summary>
    /// Builds an iterator whose owner word is the set itself and whose node is the head pointer
    /// stored at offset 4 of the set. IteratorEquals depends on that owner word.
    /// </summary>
    internal static unsafe std.OrderedSet.iterator* GetOrderedSetBegin(std.OrderedSet* set, std.OrderedSet.iterator* iterator) {
        *(int*)((nint)iterator + 4) = *(int*)((nint)set + 4);
        *(int*)iterator = (int)set;
        return iterator;
    }

    /// <summary>
    /// Compares two iterators by the node at offset 4, but first checks that the left one has an
    /// owner and that both name the same owner. Iterators from different sets, or one with owner 0,
    /// go to _invalid_parameter_noinfo.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(std.OrderedSet.const_iterator* left, std.OrderedSet.const_iterator* _Right) {
        uint owner = (uint)(*(int*)left);
        if (owner == 0u || (int)owner != *(int*)_Right) {
            _invalid_parameter_noinfo();
        }
        return (byte)(*(int*)((nint)left + 4) == *(int*)((nint)_Right + 4) ? 1 : 0) != 0;
    }

    /// <summary>
    /// The list node accessors return addresses of fields inside a node: offset 0 from
    /// GetListNodeLink, 4 from GetListNodeLeft and 8 from GetListNodeNext. The stored value is at
    /// 24, and a flag byte at 25 is what DestroyListTree tests.
    /// </summary>
    internal static unsafe std.ListContainer._Node** GetListNodeLink(std.ListContainer._Node* _Pnode) {
        return (std.ListContainer._Node**)_Pnode;
    }

    internal static unsafe std.ListContainer._Node** GetListNodeNext(std.ListContainer._Node* _Pnode) {
        return (std.ListContainer._Node**)((nint)_Pnode + 8);
    }

    /// <summary>
    /// Follows the head pointer at offset 4 of the holder and returns the address of the link 4
    /// bytes into that head node.
    /// </summary>
    internal static unsafe std.ListContainer._Node** GetNodeTreeRoot(std.TreeRootHolder* holder) {
        return (std.ListContainer._Node**)(*(int*)((nint)holder + 4) + 4);
    }

    /// <summary>
    /// Computes the element count as the byte distance from first to last shifted right by 3, since
    /// each element is 8 bytes. First at 0x1000 and last at 0x1018 give 3. A null first gives 0
    /// without reading last.
    /// </summary>
    internal static unsafe uint GetRawVectorSize(std.RawVector* vector) {
        uint first = (uint)(*(int*)((nint)vector + 4));
        int size;
        if (first == 0u) {
            size = 0;
        }
        else {
            size = *(int*)((nint)vector + 8) - (int)first >> 3;
        }
        return (uint)size;
    }

    /// <summary>
    /// Writes *_Val into _Count consecutive 8-byte slots starting at _Ptr and returns the address
    /// one past the last slot written. A count of 0 writes nothing and returns _Ptr. The vector
    /// argument is not read.
    /// </summary>
    internal static unsafe ulong* FillRawVector(std.RawVector* vector, ulong* _Ptr, uint _Count, ulong* _Val) {
        ulong* target;
        uint remaining = _Count;
        target = _Ptr;
        if (0u < _Count) {
            do {
                *(long*)target = *(long*)_Val;
                remaining = remaining - 1u;
                target = (ulong*)((nint)target + 8);
            } while(remaining > 0u);
        }
        return (ulong*)((int)(_Count * 8u) + (nint)_Ptr);
    }

    /// <summary>
    /// The tree node accessors use offsets 0, 4 and 8 for the links named left, right and parent,
    /// offset 16 for the stored value, 32 for the color byte, and 33 for the flag byte that
    /// DestroyTreeNodes tests.
    /// </summary>
    internal static unsafe ulong* GetTreeNodeValue(std.TreeContainer._Node* _Pnode) {
        return (ulong*)((nint)_Pnode + 16);
    }

    /// <summary>
    /// Reads the node pointer from offset 4 of the iterator, the same slot GetOrderedSetBegin
    /// fills.
    /// </summary>
    internal static unsafe std.TreeContainer._Node* GetOrderedSetIteratorNode(std.OrderedSet.const_iterator* iterator) {
        return (std.TreeContainer._Node*)(*(int*)((nint)iterator + 4));
    }

    internal static unsafe sbyte* GetListNodeValue(std.ListContainer._Node* _Pnode) {
        return (sbyte*)((nint)_Pnode + 24);
    }

    internal static unsafe std.ListContainer._Node** GetListNodeLeft(std.ListContainer._Node* _Pnode) {
        return (std.ListContainer._Node**)((nint)_Pnode + 4);
    }

    /// <summary>
    /// The three deallocators free the block with delete and ignore both the allocator and the
    /// count, so one call releases a whole allocation however many elements it held.
    /// </summary>
    internal static unsafe void DeallocateElements(std.NativeIteratorOps* allocator, ulong* _Ptr, uint count) {
        delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateListNode(std.NodeAllocator* allocator, std.ListContainer._Node* _Ptr, uint count) {
        delete((void*)_Ptr);
    }

    internal static unsafe sbyte* GetTreeNodeFlag(std.TreeContainer._Node* _Pnode) {
        return (sbyte*)((nint)_Pnode + 33);
    }

    internal static unsafe std.TreeContainer._Node** GetTreeNodeLeft(std.TreeContainer._Node* _Pnode) {
        return (std.TreeContainer._Node**)_Pnode;
    }

    internal static unsafe std.TreeContainer._Node** GetTreeNodeRight(std.TreeContainer._Node* _Pnode) {
        return (std.TreeContainer._Node**)((nint)_Pnode + 4);
    }

    internal static unsafe std.TreeContainer._Node** GetTreeNodeParent(std.TreeContainer._Node* _Pnode) {
        return (std.TreeContainer._Node**)((nint)_Pnode + 8);
    }

    /// <summary>
    /// Follows the set's head pointer at offset 4 and returns the link 8 bytes into the head node.
    /// GetOrderedSetHeadLink returns the link at 4 of that same node.
    /// </summary>
    internal static unsafe std.TreeContainer._Node** GetOrderedSetRoot(std.OrderedSet* set) {
        return (std.TreeContainer._Node**)(*(int*)((nint)set + 4) + 8);
    }

    internal static unsafe ulong* GetValueHolderPointer(std.ValueHolder* _Val) {
        return (ulong*)_Val;
    }

    internal static unsafe void DeallocateTreeNode(std.TreeAllocator* allocator, std.TreeContainer._Node* _Ptr, uint count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Increment and decrement work in place through the const iterator functions and return the
    /// iterator for chaining.
    /// </summary>
    internal static unsafe std.OrderedSet.iterator* IncrementOrderedSetIterator(std.OrderedSet.iterator* iterator) {
        IncrementConstIterator((std.OrderedSet.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe std.OrderedSet.iterator* DecrementOrderedSetIterator(std.OrderedSet.iterator* iterator) {
        DecrementConstIterator((std.OrderedSet.const_iterator*)iterator);
        return iterator;
    }

    /// <summary>
    /// Frees a subtree without recursing on both links. It recurses into the node at offset 8, then
    /// steps along the link at offset 0 and deletes the node it came from. It stops at the first
    /// node whose byte at 25 is nonzero, so recursion depth follows only the offset-8 links. A root
    /// whose flag is already set is not deleted.
    /// </summary>
    internal static unsafe void DestroyListTree(std.TreeRootHolder* holder, std.ListContainer._Node* _Rootnode) {
        std.ListContainer._Node* next = _Rootnode;
        if (*(sbyte*)((nint)_Rootnode + 25) == 0) {
            do {
                DestroyListTree(holder, (std.ListContainer._Node*)(*(int*)((nint)next + 8)));
                // The link is read into next before the node is deleted; reversing these two steps
                // would read freed memory.
                next = (std.ListContainer._Node*)(*(int*)next);
                delete((void*)_Rootnode);
                _Rootnode = next;
            } while(*(sbyte*)((nint)next + 25) == 0);
        }
    }

    internal static unsafe sbyte* GetTreeNodeColor(std.TreeContainer._Node* _Pnode) {
        return (sbyte*)((nint)_Pnode + 32);
    }

    internal static unsafe std.TreeContainer._Node** GetOrderedSetHeadLink(std.OrderedSet* set) {
        return (std.TreeContainer._Node**)(*(int*)((nint)set + 4) + 4);
    }

    /// <summary>
    /// Same teardown for tree nodes: it recurses into offset 8, walks offset 0, and stops at a node
    /// whose byte at 33 is set.
    /// </summary>
    internal static unsafe void DestroyTreeNodes(std.OrderedSet* set, std.TreeContainer._Node* _Rootnode) {
        std.TreeContainer._Node* next = _Rootnode;
        if (*(sbyte*)((nint)_Rootnode + 33) == 0) {
            do {
                DestroyTreeNodes(set, (std.TreeContainer._Node*)(*(int*)((nint)next + 8)));
                // As in DestroyListTree, the link at offset 0 must be read before delete frees the
                // node.
                next = (std.TreeContainer._Node*)(*(int*)next);
                delete((void*)_Rootnode);
                _Rootnode = next;
            } while(*(sbyte*)((nint)next + 33) == 0);
        }
    }

    /// <summary>
    /// Copies the 8-byte elements in the range from _First up to _Last to _Ptr with memmove_s,
    /// which tolerates overlapping ranges, and returns the end of the copied block. Five elements
    /// copied to 0x3000 return 0x3028. An empty range copies nothing and returns _Ptr.
    /// </summary>
    internal static unsafe ulong* CopyRangeForward(std.RawVector* vector, ulong* _First, ulong* _Last, ulong* _Ptr) {
        int byteCount;
        uint elementCount = (uint)(int)((nint)_Last - (nint)_First >> 3);
        byteCount = (int)elementCount * 8;
        nint end = byteCount + (nint)_Ptr;
        if (elementCount > 0u) {
            memmove_s((void*)_Ptr, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return (ulong*)end;
    }

    /// <summary>
    /// Copies the range so that it ends at _Dest and returns where it begins, so three elements
    /// with _Dest at 0x2018 start at 0x2000. Because memmove_s allows overlap, this can shift
    /// elements toward higher addresses within one buffer.
    /// </summary>
    internal static unsafe ulong* CopyRangeBackward(ulong* _First, ulong* _Last, ulong* _Dest) {
        int byteCount;
        ulong* start;
        int elementCount = (int)((nint)_Last - (nint)_First >> 3);
        byteCount = elementCount * 8;
        start = (ulong*)((nint)_Dest - byteCount);
        if (elementCount > 0) {
            memmove_s((void*)start, (uint)byteCount, (void*)_First, (uint)byteCount);
        }
        return start;
    }

    internal static unsafe void ResetStageState() {
        stageState = GetGenericCategory();
    }

    internal static unsafe void ResetStageCount() {
        stageCount = GetSystemCategory();
    }

    internal static unsafe void ResetStageIndex() {
        stageIndex = GetSystemCategory();
    }

    internal static unsafe void ResetStageLimit() {
        stageLimit = GetSystemCategory();
    }

    internal static unsafe void ResetStageCursor() {
        stageCursor = GetGenericCategory();
    }

    /// <summary>
    /// Wish key lookups return 0 for any record id, and the four wish predicates below all return
    /// true.
    /// </summary>
    internal static unsafe ulong LookupWishKey(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer, ulong recordID) {
        return 0ul;
    }

    internal static unsafe ulong ResolveWishKey(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer, ulong recordID) {
        return 0ul;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWishDataReady(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWishDataPending(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanSyncWishData(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasWishDataChanges(Raltenex.LifeBalance.WishDataSynchronizer* synchronizer) {
        return true;
    }

    /// <summary>
    /// Returns true when the two values differ by more than 0.001953125 and false when they lie
    /// within it. For 1.0 and 1.001 the difference 0.001 is inside the tolerance, giving false,
    /// while 1.0 and 1.01 give true. Equal inputs give false, and the sign of the difference does
    /// not matter.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreDoublesNearlyEqual(double first, double second) {
        double difference = first - second;
        double magnitude;
        if (difference < 0d) {
            magnitude = -difference;
        }
        else {
            magnitude = difference;
        }
        int exceeds;
        if (magnitude > 0.001953125) {
            exceeds = 1;
        }
        else {
            exceeds = 0;
        }
        return (byte)exceeds != 0;
    }

    internal static unsafe void ResetBudgetState() {
        budgetState = GetGenericCategory();
    }

    internal static unsafe void ResetBudgetCount() {
        budgetCount = GetSystemCategory();
    }

    internal static unsafe void ResetBudgetIndex() {
        budgetIndex = GetSystemCategory();
    }

    internal static unsafe void ResetBudgetLimit() {
        budgetLimit = GetSystemCategory();
    }

    internal static unsafe void ResetBudgetCursor() {
        budgetCursor = GetGenericCategory();
    }

    /// <summary>
    /// The location predicates return fixed values: ready, pending, can-sync and changes are true,
    /// and busy, stale and both record checks are false.
    /// </summary>
    internal static unsafe void InitializeWishLocation(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocationReady(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocationPending(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanSyncLocation(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasLocationChanges(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return true;
    }

    internal static unsafe void OnLocationAdded(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationRemoved(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationUpdated(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationMoved(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationSelected(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationCleared(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationSaved(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    internal static unsafe void OnLocationLoaded(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong id) {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocationBusy(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocationStale(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasLocationRecord(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong recordID) {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ContainsLocationRecord(Raltenex.LifeBalance.WishLocationSynchronizer* synchronizer, ulong recordID) {
        return false;
    }

    /// <summary>
    /// Returns false only when the DllMain reason has been recorded as 0 or 1 and the vcclrit
    /// reason is still at its unset value, uint.MaxValue. An unset DllMain reason, a recorded
    /// vcclrit reason, or any other DllMain reason returns true. For example, a DllMain reason of 1
    /// with vcclrit unset gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldSkipNativeExit() {
        int dllMainSet;
        if (__native_dllmain_reason == uint.MaxValue) {
            dllMainSet = 0;
        }
        else {
            dllMainSet = 1;
        }
        if ((byte)dllMainSet == 0) {
            return true;
        }
        int vcclritSet;
        if (__native_vcclrit_reason == uint.MaxValue) {
            vcclritSet = 0;
        }
        else {
            vcclritSet = 1;
        }
        if ((byte)vcclritSet != 0) {
            return true;
        }
        int otherReason;
        if ((byte)(__native_dllmain_reason == 1u ? 1 : 0) == 0 && (byte)(__native_dllmain_reason == 0u ? 1 : 0) == 0) {
            otherReason = 1;
        }
        else {
            otherReason = 0;
        }
        return (byte)otherReason != 0;
    }

    /// <summary>
    /// Ignores the cookie, keeps a boxed int alive through the call, and always returns 0.
    /// </summary>
    internal static unsafe int KeepAliveCookie(void* cookie) {
        System.GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// By C# precedence, this reads as the process initializing and not yet marked initialized, or
    /// the vtables initializing, not yet marked, and native startup still uninitialized. The
    /// startup state applies only to the second part.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNativeStartupPending() {
        int pending;
        if (IsProcessInitializing() && !isProcessInitialized || IsVtableInitializing() && !isVtableInitialized && __native_startup_state == __enative_startup_state.__uninitialized) {
            pending = 1;
        }
        else {
            pending = 0;
        }
        return (byte)pending != 0;
    }

    /// <summary>
    /// Clears retryCount, which OnAppDomainUnload must find nonzero before it does any work.
    /// </summary>
    internal static void ResetDomainRefCount() {
        retryCount = 0;
    }

    /// <summary>
    /// Clears pendingFrameCount, the once-only latch that OnAppDomainUnload sets with
    /// Interlocked.Exchange; clearing it lets that handler run again.
    /// </summary>
    internal static void ResetExitGuard() {
        pendingFrameCount = 0;
    }

    internal static void ClearExitFlag() {
        isSyncEnabled = false;
    }

    /// <summary>
    /// The four progress resets each return one stage state to NotStarted, independently of the
    /// others.
    /// </summary>
    internal static void ResetLoadProgress() {
        stateMain = f.Progress.State.NotStarted;
    }

    internal static void ResetUnloadProgress() {
        stateHeld = f.Progress.State.NotStarted;
    }

    internal static void ResetRegisterProgress() {
        statePending = f.Progress.State.NotStarted;
    }

    internal static void ResetInitProgress() {
        stateCurrent = f.Progress.State.NotStarted;
    }

    /// <summary>
    /// The message is stored in the slot before the step runs, so a failure in
    /// InitializeDefaultDomain can be described by the text the slot then holds. LoadNativeModule
    /// reads that text through GetHandleText.
    /// </summary>
    internal static unsafe void ReportAppDomainInitFailure(f.LanguageSupport* support) {
        SetHandleText((HandleSlot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    /// <summary>
    /// Same pattern for the unload stage: the text is set first, and OnAppDomainUnload is then
    /// registered for domain unload.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ReportUnloadRegistrationFailure(f.LanguageSupport* support) {
        SetHandleText((HandleSlot*)support, "The C++ module failed to load during registration for the unload events.\n");
        AddDomainUnloadHandler(new System.EventHandler(Module1.OnAppDomainUnload));
    }

    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }

    /// <summary>
    /// Shuts down in a fixed order. The exit callback runs first, then the process flag is cleared.
    /// _cexit runs, and the startup state returns to uninitialized, only when ownsNativeStartup is
    /// set, so a module that did not start the native runtime does not tear it down. The vtable
    /// flag is cleared last, and the result is always 0.
    /// </summary>
    internal static unsafe int RunNativeExit(void* cookie) {
        _exit_callback();
        isProcessInitialized = false;
        if (ownsNativeStartup) {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            ownsNativeStartup = false;
        }
        isVtableInitialized = false;
        return 0;
    }

    /// <summary>
    /// Runs the unload work only when retryCount is nonzero and this call wins the
    /// Interlocked.Exchange that flips pendingFrameCount from 0 to 1. It then drops one module
    /// reference and runs the app exit callback. It releases the native module only if that
    /// reference was the last one.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnAppDomainUnload(object source, System.EventArgs arguments) {
        if (retryCount != 0 && System.Threading.Interlocked.Exchange(ref pendingFrameCount, 1) == 0) {
            // The decrement result is captured before the callback, so the release decision
            // reflects this handler's own decrement.
            bool isLast = System.Threading.Interlocked.Decrement(ref moduleRefCount) == 0;
            _app_exit_callback();
            if ((byte)(isLast ? 1 : 0) != 0) {
                ReleaseNativeModule();
            }
        }
    }

    /// <summary>
    /// Undoes the reference taken in LoadNativeModule after a load failure. If the cleanup itself
    /// throws, ThrowCleanupException receives both the original failure and the cleanup exception.
    /// The second catch handles thrown objects that are not Exception and passes null for the
    /// cleanup part.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void ReleaseAfterLoadFailure(f.LanguageSupport* support, System.Exception innerException) {
        try {
            bool isLast = (byte)(System.Threading.Interlocked.Decrement(ref Module1.moduleRefCount) == 0 ? 1 : 0) != 0;
            Module1.RunAppExitCallback();
            if (isLast) {
                Module1.ReleaseNativeModule();
            }
        }
        catch (System.Exception cleanupException) {
            Module1.ThrowCleanupException(innerException, cleanupException);
        }
        catch {
            Module1.ThrowCleanupException(innerException, null);
        }
    }

    /// <summary>
    /// Takes one module reference and initializes the module. Any failure becomes a module load
    /// exception that carries the slot's current message and the cause.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void LoadNativeModule(f.LanguageSupport* support) {
        bool isCounted = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            Module1.SetHandleText((HandleSlot*)support, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in the finally of an empty try inside a constrained region, so
            // the increment and isCounted are set together with no asynchronous abort between
            // them. The catch blocks then undo the reference only when it was really taken.
            try {
            }
            finally {
                System.Threading.Interlocked.Increment(ref Module1.moduleRefCount);
                isCounted = true;
            }
            Module1.InitializeModule(support);
        }
        catch (System.Exception loadException) {
            if (isCounted) {
                Module1.ReleaseAfterLoadFailure(support, loadException);
            }
            Module1.ThrowModuleLoadException(Module1.GetHandleText((HandleSlot*)support), loadException);
        }
        catch {
            if (isCounted) {
                Module1.ReleaseAfterLoadFailure(support, null);
            }
            Module1.ThrowModuleLoadException(Module1.GetHandleText((HandleSlot*)support), (System.Exception)null);
        }
    }

    /// <summary>
    /// Allocates the handle in the support block's slot and returns the block.
    /// FinalizeLanguageSupport frees that handle, and the two calls must be paired once each.
    /// </summary>
    internal static unsafe f.LanguageSupport* InitializeLanguageSupport(f.LanguageSupport* support) {
        AllocateHandle((HandleSlot*)support);
        return support;
    }

    internal static unsafe void FinalizeLanguageSupport(f.LanguageSupport* support) {
        FreeHandle((HandleSlot*)support);
    }

    internal static unsafe void RegisterAppDomainExit() {
        _atexit_m_appdomain((delegate*<void>)(&Module1.RunDomainExitList));
    }

    /// <summary>
    /// Initializes the exit list only when it is not ready, then reports the state as read
    /// afterward, so it returns false if initialization did not take.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnsureExitListReady() {
        if (!Module1.IsExitListInitialized()) {
            Module1.InitializeExitList();
        }
        return Module1.IsExitListInitialized();
    }

    /// <summary>
    /// Sets up the module exit list only when EnsureExitListReady succeeds, returning 1 in that
    /// case and 0 otherwise.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        bool expected = true;
        int result = 0;
        if (Module1.EnsureExitListReady() == expected) {
            // The 128 bytes hold 32 entries of 4 bytes each, matching the 32-bit pointers used
            // throughout, which is why the size is set to 32. Begin is stored encoded and end
            // starts equal to it, so the list starts empty.
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            Module1.exitListBegin = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
            Module1.exitListEnd = Module1.exitListBegin;
            Module1.exitListSize = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the app-domain exit list, except it returns 1 even when the list is not ready
    /// and its fields stay unset.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain() {
        bool expected = true;
        if (Module1.EnsureExitListReady() == expected) {
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            Module1.__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Returns null for a zero slot. Otherwise it rebuilds the GCHandle from the stored 32-bit
    /// value and returns the handle itself, boxed, rather than the object it refers to.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetObjectFromHandle(f.GcHandleValue* handle) {
        uint value = (uint)(*(int*)handle);
        if (value != 0u) {
            nint pointer = new System.IntPtr(value);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
        }
        return null;
    }

    /// <summary>
    /// Takes the module through the f.ThisModule type, so ResolveFunctionPointer resolves tokens
    /// against this module's metadata.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle() {
        return typeof(f.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the value passed in as a metadata token, resolves it to a method in this module, and
    /// returns that method's native entry point. ResolveMethodHandle throws for a token that does
    /// not name a method here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken) {
        System.IntPtr functionPointer;
        System.RuntimeMethodHandle methodHandle;
        System.ModuleHandle module = Module1.GetThisModuleHandle();
        methodHandle = module.ResolveMethodHandle((int)methodToken);
        functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
