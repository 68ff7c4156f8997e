internal partial class Module1{
	/// <summary>
	/// Reinterprets the pointer as PlaceDatabaseBase and forwards it, with the same checker, to
	/// ValidatePlaceBase. The cast only reads the right fields while a PlaceDatabase begins with
	/// the PlaceDatabaseBase layout.
	/// </summary>
	internal static unsafe void ValidatePlaceDatabase(PlaceDatabase* database, SanityChecker* checker) {
		ValidatePlaceBase((PlaceDatabaseBase*)database, checker);
	}
	
	internal static unsafe void ClearPlaceId(PlaceID* placeId) {
	}
	
	internal static unsafe void NotifyMonitorChannel(PlaceMonitor* monitor, NotificationChannel* channel) {
		// The arguments reach kcv in reverse order: channel first, monitor second, each
		// reinterpreted as its base pointer type.
		kcv((Channel*)channel, (Monitor*)monitor);
	}
	
	internal static unsafe void OnPlaceAdded(PlaceMonitor* monitor, PlaceRecord* newPlace) {
	}
	
	internal static unsafe void ReleasePlaceName(PlaceMonitor* monitor, PlaceRecord* place, LBWindowsPlatform.String* newName) {
		// The first four bytes of the platform string hold a 32-bit GCHandle value. It is widened
		// to IntPtr here so the explicit conversion can rebuild the GCHandle.
		nint handlePointer = new System.IntPtr(*(int*)newName);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
		// Freeing the handle lets the collector reclaim the managed string. The slot is then
		// zeroed, and converting IntPtr.Zero to GCHandle throws InvalidOperationException, so a
		// second release of the same string throws rather than freeing anything.
		handle.Free();
		*(int*)newName = 0;
	}
	
	internal static unsafe void OnPlaceRemoved(PlaceMonitor* monitor, PlaceRecord* place) {
	}
	
	internal static unsafe void OnPlaceReplaced(PlaceMonitor* monitor, PlaceID oldPlace, PlaceID replacement) {
	}
	
	internal static unsafe void OnPlaceReassigned(PlaceMonitor* monitor, PlaceID oldPlace, PlaceID replacement) {
	}
	
	internal static unsafe void OnPlaceUpdated(PlaceMonitor* monitor, PlaceRecord* place) {
	}
	
	internal static unsafe void OnPlaceChanged(PlaceMonitor* monitor, PlaceRecord* place) {
	}
	
	internal static unsafe void OnPlaceRefreshed(PlaceMonitor* monitor, PlaceRecord* place) {
	}
	
	internal static unsafe void OnMonitorReset(PlaceMonitor* monitor) {
	}
	
	internal static unsafe void InitFavoritesCache() {
		// Stores GetGenericCategory's result in the static fav. Every Init method below is the
		// same single assignment: it fills its own static field from either GetGenericCategory or
		// GetSystemCategory, and that field stays unset until the method is called.
		fav = GetGenericCategory();
	}
	
	internal static unsafe void InitPlaceCache() {
		fat = GetSystemCategory();
	}
	
	internal static unsafe void InitRemindersCache() {
		far = GetSystemCategory();
	}
	
	internal static unsafe void InitFilterCache() {
		faz = GetSystemCategory();
	}
	
	internal static unsafe void InitAlertCache() {
		fax = GetGenericCategory();
	}
	
	/// <summary>
	/// Resolves both handle slots to managed strings and compares them with case-sensitive
	/// string.Compare. The result is true only when the texts differ, so two equal strings give
	/// false despite the name.
	/// </summary>
	internal static unsafe bool AreStringHandlesEqual(LBWindowsPlatform.String* text, LBWindowsPlatform.String* other) {
		nint textPointer;
		string otherText;
		nint otherPointer = new System.IntPtr(*(int*)other);
		System.Runtime.InteropServices.GCHandle textHandle;
		System.Runtime.InteropServices.GCHandle otherHandle = (System.Runtime.InteropServices.GCHandle)otherPointer;
		otherText = (string)otherHandle.Target;
		textPointer = new System.IntPtr(*(int*)text);
		textHandle = (System.Runtime.InteropServices.GCHandle)textPointer;
		int result;
		// This overload uses the current culture and orders null before any string, so two null
		// targets compare equal. For example "Home" against "home" gives a non-zero result, result
		// becomes 1, and the method returns true.
		if (string.Compare((string)textHandle.Target, otherText, false) != 0) {
			result = 1;
		}
		else {
			result = 0;
		}
		return result != 0;
	}
	
	internal static unsafe byte GetRepeatStartOfWeek(AppointmentRecord* record) {
		// Reads the byte at offset 103, the same slot SetRepeatStartOfWeek writes.
		return *(byte*)((nint)record + 103);
	}
	
	internal static unsafe void InitDayCache() {
		fcx = GetGenericCategory();
	}
	
	internal static unsafe void InitTaskCache() {
		fct = GetSystemCategory();
	}
	
	internal static unsafe void InitContactCache() {
		fco = GetSystemCategory();
	}
	
	internal static unsafe void InitNoteCache() {
		fde = GetSystemCategory();
	}
	
	internal static unsafe void InitTagCache() {
		fcz = GetGenericCategory();
	}
	
	/// <summary>
	/// Scans from bit 31 down and returns the first set index, or -1 for zero. For n = 12 (binary
	/// 1100) bit 3 is the first hit. Any negative n returns 31, because 1 &lt;&lt; 31 is the sign
	/// bit.
	/// </summary>
	internal static int FindHighestSetBit(int n) {
		int bit = 31;
		do {
			if ((1 << bit & n) != 0) {
				return bit;
			}
			bit = bit - 1;
		}
		while (bit >= 0);
		return -1;
	}
	
	/// <summary>
	/// Scans upward from bit 0 with the same test. For n = 12 it returns 2, for int.MinValue it
	/// returns 31, and for zero it tests all 32 bits and returns -1.
	/// </summary>
	internal static int FindLowestSetBit(int n) {
		int bit = 0;
		do {
			if ((1 << bit & n) != 0) {
				return bit;
			}
			bit = bit + 1;
		}
		while (bit <= 31);
		return -1;
	}
	
	internal static unsafe int RotateDaysOfWeek(AppointmentRecord* record, int startDay) {
		// This is the weekday mask stored at offset 102 by SetRepeatDaysOfWeek.
		byte days = *(byte*)((nint)record + 102);
		// Subtraction binds tighter than the shift, so this is a 7-bit right rotation by startDay:
		// bit k moves to bit (k - startDay) mod 7, and the mask drops bit 7 of the stored byte.
		// With days = 2 and startDay = 1, 2 << 6 is 128 and 2 >>> 1 is 1, so 129 & 127 gives 1.
		// The rotation holds for startDay from 0 to 7, and 0 returns the low seven bits unchanged.
		return (days << 7 - startDay | days >>> (byte)startDay) & 127;
	}
	
	/// <summary>
	/// Builds a flag word from two record fields. It starts from 2 when the modification stamp at
	/// offset 128 is not newer than lastSync, otherwise 1, then adds one existence bit.
	/// </summary>
	internal static unsafe ushort ComputeSyncFlags(AppointmentRecord* record, uint lastSync) {
		ushort stateFlag;
		// SetModificationStamp stores the stamp as int, but it is compared unsigned here. A stamp
		// above int.MaxValue therefore counts as newer than any smaller lastSync.
		if ((uint)(*(int*)((nint)record + 128)) <= lastSync) {
			stateFlag = 2;
		}
		else {
			stateFlag = 1;
		}
		ushort flags;
		ushort baseFlags = stateFlag;
		// The existence code comes from SetExistence: 1 adds 8, 2 adds 16, and every other value,
		// including 0 and negatives, adds 4. For example stamp 50, lastSync 40 and existence 2
		// give 1 | 16 = 17.
		int existence = *(int*)((nint)record + 132);
		if (existence == 1) {
			flags = (ushort)(baseFlags | 8u);
		}
		else if (existence == 2) {
			flags = (ushort)(baseFlags | 16u);
		}
		else {
			flags = (ushort)(baseFlags | 4u);
		}
		return flags;
	}
	
	internal static unsafe DataOutputStream* WriteUInt16(DataOutputStream* stream, int value) {
		// The value is truncated to 16 bits before kds, so 70000 is written as 4464. The stream
		// pointer is returned so writes can be chained.
		kds(stream, (ushort)value);
		return stream;
	}
	
	internal static unsafe bool HasPendingChanges(AppointmentRecord* record) {
		return false;
	}
	
	internal static unsafe void UpdateIfChanged(AppointmentRecord* record, uint @when) {
		// lli runs only when llk reports true, and both receive the same record and the same when
		// value.
		if (llk(record, @when)) {
			lli(record, @when);
		}
	}
	
	internal static unsafe void RestoreScheduleMemento(AppointmentRecord.ScheduleMemento* memento) {
		// Every call gets the int at offset 12 as its first argument, plus one saved value read
		// from a fixed offset: a Time at 16, a ushort at 20, bytes at 22 and 23, and an sbyte at
		// 24. The calls run in the order shown, which is not field order.
		ljt(*(int*)((nint)memento + 12), *(Time*)((nint)memento + 16));
		lkd(*(int*)((nint)memento + 12), *(byte*)((nint)memento + 22));
		lkf(*(int*)((nint)memento + 12), *(sbyte*)((nint)memento + 24));
		lke(*(int*)((nint)memento + 12), *(byte*)((nint)memento + 23));
		lkc(*(int*)((nint)memento + 12), *(ushort*)((nint)memento + 20));
	}
	
	internal static unsafe void ReleaseDataCorruption(AppointmentRecord.DataCorruption* corruption) {
		// The corruption object is passed as a std.exception pointer, so its layout must start
		// with that base.
		mqh((std.exception*)corruption);
	}
	
	/// <summary>
	/// Copies the 8-byte context ID in one long write to offsets 144 through 151, directly below
	/// the repeat count at 152.
	/// </summary>
	internal static unsafe void SetContextId(AppointmentRecord* record, ContextID* contextID) {
		*(long*)((nint)record + 144) = *(long*)contextID;
	}
	
	/// <summary>
	/// Offset 88 holds the specific-time flag as a one-byte bool.
	/// </summary>
	internal static unsafe void SetSpecificTime(AppointmentRecord* record, bool specificTime) {
		*(bool*)((nint)record + 88) = specificTime;
	}
	
	/// <summary>
	/// The repeat type fills the int at offset 92, and the value is stored without a range check.
	/// </summary>
	internal static unsafe void SetRepeatType(AppointmentRecord* record, int repeatType) {
		*(int*)((nint)record + 92) = repeatType;
	}
	
	/// <summary>
	/// Offset 100 is a 16-bit slot just before the weekday mask at 102.
	/// </summary>
	internal static unsafe void SetRepeatFrequency(AppointmentRecord* record, ushort repeatFrequency) {
		*(ushort*)((nint)record + 100) = repeatFrequency;
	}
	
	/// <summary>
	/// RotateDaysOfWeek later reads this mask and uses only its low seven bits.
	/// </summary>
	internal static unsafe void SetRepeatDaysOfWeek(AppointmentRecord* record, byte repeatDaysOfWeek) {
		*(byte*)((nint)record + 102) = repeatDaysOfWeek;
	}
	
	/// <summary>
	/// Offset 103 is the byte GetRepeatStartOfWeek returns.
	/// </summary>
	internal static unsafe void SetRepeatStartOfWeek(AppointmentRecord* record, byte repeatStartOfWeek) {
		*(byte*)((nint)record + 103) = repeatStartOfWeek;
	}
	
	/// <summary>
	/// This is the signed byte at offset 104, so it holds values from -128 to 127.
	/// </summary>
	internal static unsafe void SetRepeatOccurrence(AppointmentRecord* record, sbyte repeatOccurrence) {
		*(sbyte*)((nint)record + 104) = repeatOccurrence;
	}
	
	internal static unsafe void SetExceptions(AppointmentRecord* record, ExceptionList* exceptions) {
		// The record's embedded time list starts at offset 108, and AssignTimeVector copies the
		// caller's list into it.
		AssignTimeVector((ExceptionList*)((nint)record + 108), exceptions);
	}
	
	internal static unsafe void ClearExceptions(AppointmentRecord* record) {
		// Clears the same embedded list at offset 108 through lmv, which AssignTimeVector also
		// calls when the source is empty.
		lmv((ExceptionList*)((nint)record + 108));
	}
	
	/// <summary>
	/// Allocates no handle. It reads the source string through the handle in notes and retargets
	/// the record's existing handle at offset 124. That slot must already hold an allocated
	/// GCHandle, because a zero slot makes the conversion throw InvalidOperationException. The
	/// caller keeps ownership of the source handle.
	/// </summary>
	internal static unsafe void SetNotes(AppointmentRecord* record, LBWindowsPlatform.String* notes) {
		nint notesPointer;
		string text;
		nint sourcePointer = new System.IntPtr(*(int*)notes);
		System.Runtime.InteropServices.GCHandle notesHandle;
		System.Runtime.InteropServices.GCHandle sourceHandle = (System.Runtime.InteropServices.GCHandle)sourcePointer;
		text = (string)sourceHandle.Target;
		notesPointer = new System.IntPtr(*(int*)((nint)record + 124));
		notesHandle = (System.Runtime.InteropServices.GCHandle)notesPointer;
		// Both handles now reference one string object. Strings are immutable, so neither side can
		// alter the other's text.
		notesHandle.Target = (object)text;
	}
	
	/// <summary>
	/// Offset 128 is the stamp ComputeSyncFlags compares against lastSync, and the uint is stored
	/// bit for bit as int.
	/// </summary>
	internal static unsafe void SetModificationStamp(AppointmentRecord* record, uint modificationStamp) {
		*(int*)((nint)record + 128) = (int)modificationStamp;
	}
	
	/// <summary>
	/// Offset 132 holds the existence code that ComputeSyncFlags maps to 8, 16 or 4.
	/// </summary>
	internal static unsafe void SetExistence(AppointmentRecord* record, int existence) {
		*(int*)((nint)record + 132) = existence;
	}
	
	/// <summary>
	/// The creation stamp goes to offset 136 with the same int bit pattern as the other stamps.
	/// </summary>
	internal static unsafe void SetCreationStamp(AppointmentRecord* record, uint creationStamp) {
		*(int*)((nint)record + 136) = (int)creationStamp;
	}
	
	/// <summary>
	/// The deletion stamp goes to offset 140, between the creation stamp and the context ID.
	/// </summary>
	internal static unsafe void SetDeletionStamp(AppointmentRecord* record, uint deletionStamp) {
		*(int*)((nint)record + 140) = (int)deletionStamp;
	}
	
	/// <summary>
	/// Offset 152 follows the 8-byte context ID.
	/// </summary>
	internal static unsafe void SetRepeatCount(AppointmentRecord* record, int repeat) {
		*(int*)((nint)record + 152) = repeat;
	}
	
	/// <summary>
	/// Copies one time list into another. Each list keeps a begin pointer at offset 4, an end
	/// pointer at 8 and a storage-end pointer at 12, with 4-byte Time elements, so each count is
	/// its byte span shifted right by 2.
	/// </summary>
	internal static unsafe ExceptionList* AssignTimeVector(ExceptionList* list, ExceptionList* _Right) {
		// Assigning a list to itself returns at once, so the copy helpers never read and write the
		// same storage.
		if ((nint)list == (nint)_Right) {
			return list;
		}
		uint rightFirst = (uint)(*(int*)((nint)_Right + 4));
		int rightLast = 0;
		int rightCount = 0;
		// A null begin pointer means the list has no storage, and the count stays 0.
		if (rightFirst != 0u) {
			rightLast = *(int*)((nint)_Right + 8);
			rightCount = rightLast - (int)rightFirst >> 2;
		}
		// An empty source empties the target through lmv, the same call ClearExceptions makes.
		if (rightCount == 0) {
			lmv(list);
			return list;
		}
		uint first = (uint)(*(int*)((nint)list + 4));
		int count = first == 0u ? 0 : *(int*)((nint)list + 8) - (int)first >> 2;
		// Three cases follow by size. Take a target holding 3 times with room for 4. A source of 2
		// overwrites in place and moves the end pointer to begin + 8, a source of 4 fits the
		// existing capacity, and a source of 6 needs new storage.
		if ((uint)rightCount <= (uint)count) {
			lnb(rightFirst, rightLast, first);
			*(int*)((nint)list + 8) = rightCount * 4 + *(int*)((nint)list + 4);
		}
		else {
			int capacity = first == 0u ? 0 : *(int*)((nint)list + 12) - (int)first >> 2;
			if ((uint)rightCount <= (uint)capacity) {
				// middle splits the source at ikq(list) elements. lnb overwrites the existing
				// target elements with the part before middle, then lnc places the rest after them
				// and returns the new end pointer.
				Time* middle = (Time*)(ikq(list) * 4u + rightFirst);
				lnb(rightFirst, middle, first);
				*(int*)((nint)list + 8) = lnc(list, middle, *(int*)((nint)_Right + 8), *(int*)((nint)list + 8));
			}
			else {
				// The old buffer is deleted before iku is asked for room for ikq(_Right) elements.
				// The whole source is copied in through lnc only when iku returns true.
				if (first != 0u) {
					delete(first);
				}
				if (iku(list, ikq(_Right))) {
					*(int*)((nint)list + 8) = lnc(list, *(int*)((nint)_Right + 4), *(int*)((nint)_Right + 8), *(int*)((nint)list + 4));
				}
			}
		}
		return list;
	}
	
	internal static unsafe bool NotEqualTimeVector(ExceptionList* _Left, ExceptionList* _Right) {
		// Returns the negation of lnh for the same pair of lists.
		return !lnh(_Left, _Right);
	}
	
	/// <summary>
	/// Binary search over 4-byte Time values compared as signed ints. It returns the first element
	/// not less than *_Val, or _Last when every element is smaller. The range must be sorted
	/// ascending by that int, and an empty range returns _First.
	/// </summary>
	internal static unsafe Time* FindTimeLowerBound(Time* _First, Time* _Last, Time* _Val, int* unused) {
		int count = (int)((nint)_Last - (nint)_First >> 2);
		if (0 < count) {
			int half;
			Time* middle;
			int target = *(int*)_Val;
			do {
				half = count / 2;
				middle = (Time*)(half * 4 + (nint)_First);
				if (*(int*)middle < target) {
					_First = (Time*)((nint)middle + 4);
					// Drops middle and everything before it, so the remaining count is the old
					// count minus half minus one. Tracing [10, 20, 20, 30] for 20: count 4 checks
					// index 2 and keeps 2; count 2 checks index 1 and keeps 1; count 1 checks
					// index 0, which is 10, so _First moves to index 1 and the first 20 is
					// returned.
					count = -1 - half + count;
				}
				else {
					count = half;
				}
			}
			while (0 < count);
		}
		return _First;
	}
	
	/// <summary>
	/// Same search and result as FindTimeLowerBound, step for step.
	/// </summary>
	internal static unsafe Time* FindTimeLowerBoundAlt(Time* _First, Time* _Last, Time* _Val, int* unused) {
		int count = (int)((nint)_Last - (nint)_First >> 2);
		if (0 < count) {
			int half;
			Time* middle;
			int target = *(int*)_Val;
			do {
				half = count / 2;
				middle = (Time*)(half * 4 + (nint)_First);
				if (*(int*)middle < target) {
					_First = (Time*)((nint)middle + 4);
					count = -1 - half + count;
				}
				else {
					count = half;
				}
			}
			while (0 < count);
		}
		return _First;
	}
	
	/// <summary>
	/// Compares each Time in [_First1, _Last1) with the value at the same position from _First2,
	/// using one fixed byte offset between the ranges. It returns false at the first mismatch. An
	/// empty first range returns true, and the second range must hold at least as many elements.
	/// </summary>
	internal static unsafe bool SequenceStartsWithRange(Time* _First1, Time* _Last1, Time* _First2, std.forward_iterator_tag iteratorCategory, std._Range_checked_iterator_tag rangeChecked) {
		int offset = (int)((nint)_First2 - (nint)_First1);
		for (Time* current = _First1; (nint)current != (nint)_Last1; current = (Time*)((nint)current + 4)) {
			if (*(int*)current != *(int*)(offset + (nint)current)) {
				return false;
			}
		}
		return true;
	}
	
	internal static unsafe void InitHoursCache() {
		fei = GetGenericCategory();
	}
	
	internal static unsafe void InitScheduleCache() {
		fec = GetSystemCategory();
	}
	
	internal static unsafe void InitSlotCache() {
		fdw = GetSystemCategory();
	}
	
	internal static unsafe void InitWindowCache() {
		few = GetSystemCategory();
	}
	
	internal static unsafe void InitBlockCache() {
		fel = GetGenericCategory();
	}
	
	internal static unsafe void ClearWishEntry(AppointmentDatabaseBase* database, WishID id) {
	}
	
	internal static unsafe void ReleaseAppointmentHandle(AppointmentHandle* handle) {
		// The record pointer is the 32-bit slot at offset 12 of the handle, and jdu receives it
		// only when it is non-null. The slot is left as it is, so each handle must be released
		// once.
		AppointmentRecord* record = (AppointmentRecord*)*(int*)((nint)handle + 12);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe void ReleaseAppointmentHandleConst(AppointmentHandleConst* handle) {
		// The const handle keeps its record at the same offset 12 and is released the same way.
		AppointmentRecord* record = (AppointmentRecord*)*(int*)((nint)handle + 12);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe uint GetAppointmentCount(AppointmentDatabaseBase* database) {
		// Reads the int at offset 120 and returns it as uint.
		return (uint)(*(int*)((nint)database + 120));
	}
	
	internal static unsafe bool HasCurrentAppointment(AppointmentDatabaseBase.Iterator* iterator) {
		int result;
		// A non-zero int at offset 36 counts as having a current appointment.
		if (*(int*)((nint)iterator + 36) == 0) {
			result = 0;
		}
		else {
			result = 1;
		}
		return result != 0;
	}
	
	internal static unsafe bool IsAppointmentsByIdAtEnd(AppointmentDatabaseBase.AppointmentsByIDEnumerator* enumerator) {
		// The enumerator holds two iterators, the current one at offset 4 and the end one at 12,
		// each a container pointer followed by a node pointer. The CRT invalid-parameter handler
		// runs when the current iterator has no container or the two name different containers.
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		// Compares the two node pointers. The result is true while they differ, meaning items
		// remain, and false once the current node reaches the end node.
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceAppointmentsById(AppointmentDatabaseBase.AppointmentsByIDEnumerator* enumerator) {
		// Advances only the current iterator at offset 4 and leaves the end iterator at 12 alone.
		hpn((AppointmentIdSet.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe bool IsAppointmentsByWishAtEnd(AppointmentDatabaseBase.AppointmentsByWishIDEnumerator* enumerator) {
		// Same container check and node comparison as IsAppointmentsByIdAtEnd, so true means items
		// remain.
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceAppointmentsByWish(AppointmentDatabaseBase.AppointmentsByWishIDEnumerator* enumerator) {
		hpm((AppointmentWishMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe bool IsAppointmentAnnotationsAtEnd(AppointmentDatabaseBase.AnnotationsEnumerator* enumerator) {
		// Same check again; all the enumerators in this class share this two-iterator layout.
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceAppointmentAnnotations(AppointmentDatabaseBase.AnnotationsEnumerator* enumerator) {
		hpo((AppointmentAnnotationMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe AppointmentID* GetAppointmentIdFromNode(AppointmentIdTree._Node* _Pnode) {
		// The ID sits at offset 16 of each tree node, past the links at 0, 4 and 8.
		return (AppointmentID*)((nint)_Pnode + 16);
	}
	
	internal static unsafe AppointmentID* GetAppointmentIdFromValue(AppointmentIdValue* _Val) {
		// The value begins with the ID, so the same address serves as both.
		return (AppointmentID*)_Val;
	}
	
	internal static unsafe bool LessAppointmentId(AppointmentIdComparer* comparer, AppointmentID* _Left, AppointmentID* _Right) {
		int result;
		// IDs are compared as unsigned 64-bit values, so an ID with its top bit set sorts after
		// every ID without it.
		if ((ulong)(*(long*)_Left) < (ulong)(*(long*)_Right)) {
			result = 1;
		}
		else {
			result = 0;
		}
		return result != 0;
	}
	
	internal static unsafe AppointmentIdSet.iterator* AdvanceAppointmentIdIterator(AppointmentIdSet.iterator* iterator) {
		// Steps the iterator in place with lra and returns the same pointer, so the call chains
		// like a prefix increment.
		lra((AppointmentIdSet.const_iterator*)iterator);
		return iterator;
	}
	
	internal static unsafe void InitCompletionCacheA() {
		fgf = GetGenericCategory();
	}
	
	internal static unsafe void InitCompletionCacheB() {
		fgc = GetSystemCategory();
	}
	
	internal static unsafe void InitCompletionCacheC() {
		ffy = GetSystemCategory();
	}
	
	internal static unsafe void InitCompletionCacheD() {
		fgm = GetSystemCategory();
	}
	
	internal static unsafe void InitCompletionCacheE() {
		fgh = GetGenericCategory();
	}
	
	internal static unsafe CompletionsByModStampEnumerator* GetCompletionsByModStamp(DesktopContext* context, uint modStamp) {
		// The completion database is embedded in the context at offset 1216, and hjy receives that
		// address together with the stamp.
		return hjy((CompletionDatabaseBase*)((nint)context + 1216), modStamp);
	}
	
	internal static unsafe void InitCommandCacheA() {
		fhf = GetGenericCategory();
	}
	
	internal static unsafe void InitCommandCacheB() {
		fhb = GetSystemCategory();
	}
	
	internal static unsafe void InitCommandCacheC() {
		fgx = GetSystemCategory();
	}
	
	internal static unsafe void InitCommandCacheD() {
		fhq = GetSystemCategory();
	}
	
	internal static unsafe void InitCommandCacheE() {
		fhj = GetGenericCategory();
	}
	
	internal static unsafe ushort GetPlaceCount(PlaceDatabaseBase* database) {
		// The place list at offset 168 keeps its begin pointer at +4 and its end at +8, with
		// 8-byte entries, hence the shift by 3. A null begin counts as empty.
		uint first = (uint)(*(int*)((nint)database + 168 + 4));
		int count;
		if (first == 0u) {
			count = 0;
		}
		else {
			count = *(int*)((nint)database + 168 + 8) - (int)first >> 3;
		}
		// The cast keeps only 16 bits, so 70000 entries report 4464.
		return (ushort)count;
	}
	
	internal static unsafe void ReleasePlaceRecord(PlaceHolder* holder) {
		PlaceRecord* record;
		// The Place sits at offset 8 of the holder, with its record pointer at offset 4 inside it.
		// jdu runs only for a non-null record, and the pointer is not cleared.
		Place* place = (Place*)((nint)holder + 8);
		record = (PlaceRecord*)*(int*)((nint)place + 4);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe void ReleasePlaceRecordAlt(PlaceValue* value) {
		PlaceRecord* record;
		// PlaceValue uses the same layout as PlaceHolder, so the record is found and released
		// identically.
		Place* place = (Place*)((nint)value + 8);
		record = (PlaceRecord*)*(int*)((nint)place + 4);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe void ValidatePlaceBase(PlaceDatabaseBase* database, SanityChecker* checker) {
	}
	
	internal static unsafe bool IsPlacesByIdAtEnd(PlaceDatabaseBase.PlacesByIDEnumerator* enumerator) {
		// Same container check as the appointment enumerators; true means items remain.
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvancePlacesById(PlaceDatabaseBase.PlacesByIDEnumerator* enumerator) {
		lvl((PlaceMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe bool IsPlaceAnnotationsAtEnd(PlaceDatabaseBase.AnnotationsEnumerator* enumerator) {
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvancePlaceAnnotations(PlaceDatabaseBase.AnnotationsEnumerator* enumerator) {
		lvn((PlaceAnnotationMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe bool IsPlacesByNameAtEnd(PlaceDatabaseBase.PlacesByNameEnumerator* enumerator) {
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	/// <summary>
	/// Sets the iterator's node word to the pointer stored at offset 4 of the map, and its
	/// container word to the map itself. These are the two words EqualsPlaceMapConstIterator
	/// compares.
	/// </summary>
	internal static unsafe PlaceMap.iterator* CopyPlaceMapIterator(PlaceMap* map, PlaceMap.iterator* iterator) {
		*(int*)((nint)iterator + 4) = *(int*)((nint)map + 4);
		*(int*)iterator = (int)map;
		return iterator;
	}
	
	internal static unsafe bool EqualsPlaceMapConstIterator(PlaceMap.const_iterator* iterator, PlaceMap.const_iterator* _Right) {
		// Both iterators must name the same non-null container, or the CRT invalid-parameter
		// handler runs. Equality then depends only on the node pointers.
		uint container = (uint)(*(int*)iterator);
		if (container == 0u || (int)container != *(int*)_Right) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)iterator + 4) == *(int*)((nint)_Right + 4);
	}
	
	internal static unsafe PlaceMap.iterator* AdvancePlaceMapIterator(PlaceMap.iterator* iterator) {
		lvl((PlaceMap.const_iterator*)iterator);
		return iterator;
	}
	
	internal static unsafe PlaceID* GetPlaceIdFromNode(PlaceIdTree._Node* _Pnode) {
		return (PlaceID*)((nint)_Pnode + 16);
	}
	
	internal static unsafe sbyte* GetPlaceNameFromNode(PlaceNameTree._Node* _Pnode) {
		// Returns offset 32 of a name-tree node as a byte pointer.
		return (sbyte*)((nint)_Pnode + 32);
	}
	
	internal static unsafe PlaceNameTree._Node** GetPlaceNameNodeHead(PlaceNameTree._Node* _Pnode) {
		return (PlaceNameTree._Node**)_Pnode;
	}
	
	internal static unsafe PlaceNameTree._Node** GetPlaceNameNodeLeft(PlaceNameTree._Node* _Pnode) {
		return (PlaceNameTree._Node**)((nint)_Pnode + 4);
	}
	
	internal static unsafe PlaceNameTree._Node** GetPlaceNameNodeRight(PlaceNameTree._Node* _Pnode) {
		return (PlaceNameTree._Node**)((nint)_Pnode + 8);
	}
	
	internal static unsafe PlaceNameTree._Node** GetPlaceAnnotationRoot(PlaceAnnotationMap* map) {
		// Follows the map's node pointer at offset 4 and returns the address of the link slot at
		// offset 4 inside that node. GetPlaceMapLeftRoot does the same for PlaceMap, and
		// GetPlaceMapRightRoot uses offset 8.
		return (PlaceNameTree._Node**)(*(int*)((nint)map + 4) + 4);
	}
	
	internal static unsafe void FreePlaceNameNode(PlaceNameAllocator* allocator, PlaceNameTree._Node* _Ptr, uint count) {
		// Deletes only the node storage. The record inside must already have gone through
		// ReleasePlaceNameNode, as DestroyPlaceNameTree does before each delete.
		delete((void*)_Ptr);
	}
	
	internal static unsafe void ReleasePlaceNameNode(PlaceNameAllocator* allocator, PlaceNameTree._Node* _Ptr) {
		PlaceRecord* record;
		Place* place;
		// The record pointer lies 28 bytes into the node: the value starts at 16, the Place at 8
		// inside it, and the record pointer at 4 inside the Place.
		PlaceValue* value = (PlaceValue*)((nint)_Ptr + 16);
		place = (Place*)((nint)value + 8);
		record = (PlaceRecord*)*(int*)((nint)place + 4);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe PlaceIdTree._Node* GetPlaceMapIteratorNode(PlaceMap.const_iterator* iterator) {
		// Returns the node word at offset 4 of the iterator, which follows the container word at
		// 0.
		return (PlaceIdTree._Node*)*(int*)((nint)iterator + 4);
	}
	
	internal static unsafe sbyte* GetPlaceIdNodeIsNil(PlaceIdTree._Node* _Pnode) {
		// A non-zero byte at offset 33 is where DestroyPlaceIdTree stops, so that node is never
		// freed by it.
		return (sbyte*)((nint)_Pnode + 33);
	}
	
	internal static unsafe PlaceIdTree._Node** GetPlaceIdNodeHead(PlaceIdTree._Node* _Pnode) {
		return (PlaceIdTree._Node**)_Pnode;
	}
	
	internal static unsafe PlaceIdTree._Node** GetPlaceIdNodeLeft(PlaceIdTree._Node* _Pnode) {
		return (PlaceIdTree._Node**)((nint)_Pnode + 4);
	}
	
	internal static unsafe PlaceIdTree._Node** GetPlaceIdNodeRight(PlaceIdTree._Node* _Pnode) {
		return (PlaceIdTree._Node**)((nint)_Pnode + 8);
	}
	
	internal static unsafe PlaceIdTree._Node** GetPlaceMapRightRoot(PlaceMap* map) {
		return (PlaceIdTree._Node**)(*(int*)((nint)map + 4) + 8);
	}
	
	internal static unsafe PlaceIdTree._Node** GetPlaceMapLeftRoot(PlaceMap* map) {
		return (PlaceIdTree._Node**)(*(int*)((nint)map + 4) + 4);
	}
	
	internal static unsafe PlaceID* GetPlaceIdFromValue(PlaceValue* _Val) {
		return (PlaceID*)_Val;
	}
	
	internal static unsafe void FreePlaceIdNode(PlaceIdAllocator* allocator, PlaceIdTree._Node* _Ptr, uint count) {
		delete((void*)_Ptr);
	}
	
	internal static unsafe PlaceMap.iterator* AdvancePlaceMapIteratorAlt(PlaceMap.iterator* iterator) {
		// Uses lwm where AdvancePlaceMapIterator uses lvl. Both step in place and return the same
		// iterator.
		lwm((PlaceMap.const_iterator*)iterator);
		return iterator;
	}
	
	internal static unsafe sbyte* GetPlaceIdNodeValue(PlaceIdTree._Node* _Pnode) {
		return (sbyte*)((nint)_Pnode + 32);
	}
	
	/// <summary>
	/// Frees a subtree. For each node it recurses into the link at offset 8, follows the link at
	/// offset 0 in a loop, releases the node's record through jdu and deletes the node. It stops at
	/// any node whose byte at 33 is set, and does nothing when the root already has that byte set.
	/// </summary>
	internal static unsafe void DestroyPlaceIdTree(PlaceMap* map, PlaceIdTree._Node* _Rootnode) {
		PlaceIdTree._Node* next = _Rootnode;
		if (*(sbyte*)((nint)_Rootnode + 33) == 0) {
			do {
				DestroyPlaceIdTree(map, (PlaceIdTree._Node*)*(int*)((nint)next + 8));
				// The offset-0 link must be read before the delete, because the node's memory is
				// gone afterwards. Recursion depth grows only along offset-8 links, since the loop
				// handles the offset-0 direction.
				next = (PlaceIdTree._Node*)*(int*)next;
				PlaceRecord* record;
				Place* place;
				PlaceValue* value = (PlaceValue*)((nint)_Rootnode + 16);
				place = (Place*)((nint)value + 8);
				record = (PlaceRecord*)*(int*)((nint)place + 4);
				if (record != null) {
					jdu((RefcountedObject*)record);
				}
				delete((void*)_Rootnode);
				_Rootnode = next;
			}
			while (*(sbyte*)((nint)next + 33) == 0);
		}
	}
	
	internal static unsafe void ReleasePlaceIdNode(PlaceIdAllocator* allocator, PlaceIdTree._Node* _Ptr) {
		PlaceRecord* record;
		Place* place;
		PlaceValue* value = (PlaceValue*)((nint)_Ptr + 16);
		place = (Place*)((nint)value + 8);
		record = (PlaceRecord*)*(int*)((nint)place + 4);
		if (record != null) {
			jdu((RefcountedObject*)record);
		}
	}
	
	internal static unsafe void DestroyPlaceNameTree(PlaceAnnotationMap* map, PlaceNameTree._Node* _Rootnode) {
		// Same teardown as DestroyPlaceIdTree for name-tree nodes, with the record at the same
		// 28-byte offset.
		PlaceNameTree._Node* next = _Rootnode;
		if (*(sbyte*)((nint)_Rootnode + 33) == 0) {
			do {
				DestroyPlaceNameTree(map, (PlaceNameTree._Node*)*(int*)((nint)next + 8));
				next = (PlaceNameTree._Node*)*(int*)next;
				PlaceRecord* record;
				Place* place;
				PlaceValue* value = (PlaceValue*)((nint)_Rootnode + 16);
				place = (Place*)((nint)value + 8);
				record = (PlaceRecord*)*(int*)((nint)place + 4);
				if (record != null) {
					jdu((RefcountedObject*)record);
				}
				delete((void*)_Rootnode);
				_Rootnode = next;
			}
			while (*(sbyte*)((nint)next + 33) == 0);
		}
	}
	
	internal static unsafe void InitRecordCacheA() {
		fio = GetGenericCategory();
	}
	
	internal static unsafe void InitRecordCacheB() {
		fik = GetSystemCategory();
	}
	
	internal static unsafe void InitRecordCacheC() {
		fif = GetSystemCategory();
	}
	
	internal static unsafe void InitRecordCacheD() {
		fiw = GetSystemCategory();
	}
	
	internal static unsafe void InitRecordCacheE() {
		fiq = GetGenericCategory();
	}
	
	internal static unsafe int GetRecordLocalStamp(PlaceRecordBase* record) {
		// Reads offset 144, the same int that ComputePlaceRecordFlags treats as the existence
		// code.
		return *(int*)((nint)record + 144);
	}
	
	internal static unsafe bool IsWhenInHours(PlaceRecordBase* record, Time @when) {
		// The hours block is embedded at offset 96 of the record and is checked with IsSlotOpen.
		return IsSlotOpen((Hours*)((nint)record + 96), @when);
	}
	
	/// <summary>
	/// Same flag scheme as ComputeSyncFlags, but with the stamp at 140 and existence at 144. For
	/// stamp 30, lastSync 30 and existence 0 the result is 2 | 4 = 6.
	/// </summary>
	internal static unsafe ushort ComputePlaceRecordFlags(PlaceRecordBase* record, uint lastSync) {
		ushort stateFlag;
		if ((uint)(*(int*)((nint)record + 140)) <= lastSync) {
			stateFlag = 2;
		}
		else {
			stateFlag = 1;
		}
		ushort flags;
		ushort baseFlags = stateFlag;
		int existence = *(int*)((nint)record + 144);
		switch (existence) {
			case 1:
				flags = (ushort)(baseFlags | 8u);
				break;
			case 2:
				flags = (ushort)(baseFlags | 16u);
				break;
			default:
				flags = (ushort)(baseFlags | 4u);
				break;
		}
		return flags;
	}
	
	internal static unsafe bool HasPendingUpdate(PlaceRecordBase* record) {
		return false;
	}
	
	internal static unsafe bool IsPlaceRecordLocked(PlaceRecordBase* record) {
		return false;
	}
	
	/// <summary>
	/// The counter at offset 32 is bumped in place. In the default unchecked context, int.MaxValue
	/// wraps to int.MinValue.
	/// </summary>
	internal static unsafe void IncrementSyncVersion(SyncDatabaseBase* database) {
		*(int*)((nint)database + 32) = *(int*)((nint)database + 32) + 1;
	}
	
	internal static unsafe bool IsContextEnumAtEnd(SyncDatabaseBase.ByContextIDEnumerator* enumerator) {
		// Same container check and node comparison as the other enumerators; true means items
		// remain.
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceContextEnum(SyncDatabaseBase.ByContextIDEnumerator* enumerator) {
		htz((ContextMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe ContextID* GetContextIdFromNode(ContextIdTree._Node* _Pnode) {
		return (ContextID*)((nint)_Pnode + 16);
	}
	
	internal static unsafe ContextID* GetContextIdFromValue(ContextIdValue* _Val) {
		return (ContextID*)_Val;
	}
	
	internal static unsafe ContextMap.iterator* AdvanceContextIterator(ContextMap.iterator* iterator) {
		lzl((ContextMap.const_iterator*)iterator);
		return iterator;
	}
	
	internal static unsafe void InitSyncCacheA() {
		fkf = GetGenericCategory();
	}
	
	internal static unsafe void InitSyncCacheB() {
		fkd = GetSystemCategory();
	}
	
	internal static unsafe void InitSyncCacheC() {
		fkb = GetSystemCategory();
	}
	
	internal static unsafe void InitSyncCacheD() {
		fkq = GetSystemCategory();
	}
	
	internal static unsafe void InitSyncCacheE() {
		fki = GetGenericCategory();
	}
	
	internal static unsafe uint GetWishCounter(WishDatabaseBase* database) {
		// GetWishVersion reads this same int at offset 172, so the two always agree.
		return (uint)(*(int*)((nint)database + 172));
	}
	
	internal static unsafe void ReleaseWishHolder(WishHolder* holder) {
		// The Wish lives at offset 8 of the holder and is passed to jhc.
		jhc((Wish*)((nint)holder + 8));
	}
	
	internal static unsafe void ValidateWishDatabase(WishDatabaseBase* database, SanityChecker* checker) {
	}
	
	internal static unsafe uint GetWishVersion(WishDatabaseBase* database) {
		return (uint)(*(int*)((nint)database + 172));
	}
	
	internal static unsafe bool IsWishesByIdAtEnd(WishDatabaseBase.WishesByIDEnumerator* enumerator) {
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceWishesById(WishDatabaseBase.WishesByIDEnumerator* enumerator) {
		// Advances the current iterator at offset 4 with hye; the end iterator stays fixed.
		hye((ForwardList.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe bool IsWishAnnotationsAtEnd(WishDatabaseBase.AnnotationsByWishIDEnumerator* enumerator) {
		uint container = (uint)(*(int*)((nint)enumerator + 4));
		if (container == 0u || (int)container != *(int*)((nint)enumerator + 12)) {
			_invalid_parameter_noinfo();
		}
		return *(int*)((nint)enumerator + 4 + 4) != *(int*)((nint)enumerator + 12 + 4);
	}
	
	internal static unsafe void AdvanceWishAnnotations(WishDatabaseBase.AnnotationsByWishIDEnumerator* enumerator) {
		hyf((WishAnnotationMap.const_iterator*)((nint)enumerator + 4));
	}
	
	internal static unsafe WishID* GetWishIdFromNode(WishIdTree._Node* _Pnode) {
		// Wish IDs sit at offset 16 of each node, as in the other ID trees.
		return (WishID*)((nint)_Pnode + 16);
	}
	
	internal static unsafe WishID* GetWishIdFromValue(WishIdValue* _Val) {
		return (WishID*)_Val;
	}
}
