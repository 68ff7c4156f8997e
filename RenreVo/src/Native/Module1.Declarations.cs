/*
 * What the decompiled Module1.cs names and no other file declares, so that the file builds and its
 * opening-hours routines (SetSlotRange, IsSlotOpen, IsFullyOpen, IsFullyClosed, ConflictsWith) serve
 * the places. The native types its other routines pass around are declared here: the ones only
 * pointed at as empty structs, Credits and Date with the layout the file reads. The small helpers
 * those routines call do what their callers expect of them, on the file's own layout (a handle of
 * 8 bytes holding its record at offset 4, vectors with first/last/end at offsets 4, 8 and 12);
 * nothing else in the engine calls those routines.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A handle to a place record (8 bytes, the record at offset 4).</summary>
internal struct Place { }

/// <summary>A handle to an appointment record (8 bytes, the record at offset 4).</summary>
internal struct PlaceRecordHandle { }

/// <summary>A handle to a wish identifier (8 bytes, the value at offset 4).</summary>
internal struct du { }

/// <summary>A handle to a place identifier (8 bytes, the value at offset 4).</summary>
internal struct ds { }

internal struct WishID { }
internal struct eb { }
internal struct Channel { }
internal struct Monitor { }
internal struct ContextMonitor { }
internal struct Selection { }
internal struct Time { }
internal struct CopyOnlyRecordD { }
internal struct DeselectAction { }
internal struct NativeStringOps { }
internal struct NativeLinkOps { }
internal struct NativeVectorOps { }
internal struct NativeQueueOps { }
internal struct NativeStackOps { }
internal struct NativeSetOps { }

/// <summary>A std::error_category, the generic or the system one.</summary>
internal struct ErrorCategory { }

/// <summary>The native find action; NotFound is what it throws when nothing matches.</summary>
internal struct FindAction
{
    internal struct NotFound { }
}

/// <summary>Credits: an amount (a double) and a count (an int at offset 8).</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct Credits
{
    internal double mAmount;
    internal int mCount;
}

/// <summary>A date: year, month, day, hour and minute as five ints.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct Date
{
    internal int mYear;
    internal int mMonth;
    internal int mDay;
    internal int mHour;
    internal int mMinute;
}

internal partial struct Context
{
    /// <summary>A wish to purge: its identifier handle and two flags (12 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct PurgeInfo { }
}

namespace std
{
    internal struct qg { }
    internal struct ql { }
    internal struct qi { }
    internal struct qb { }
    internal struct pf { }
    internal struct qm { }
    internal struct gi { }
    internal struct qj { }
    internal struct qh { }
    internal struct qf { }
    internal struct qw { }
    internal struct exception { }
    internal struct random_access_iterator_tag { }
    internal struct _Nonscalar_ptr_iterator_tag { }
    internal struct _Range_checked_iterator_tag { }
}

namespace Raltenex.LifeBalance
{
    /// <summary>Orders places by name.</summary>
    internal struct PlaceNameLessThan { }
}

internal static unsafe partial class Module1
{
    private static ErrorCategory* czi;
    private static ErrorCategory* czg;
    private static ErrorCategory* czc;
    private static ErrorCategory* czw;
    private static ErrorCategory* czl;

    private static readonly ErrorCategory* sGenericCategory = (ErrorCategory*)NativeHeap.New(1u);
    private static readonly ErrorCategory* sSystemCategory = (ErrorCategory*)NativeHeap.New(1u);

    internal static ErrorCategory* GetGenericCategory() { return sGenericCategory; }
    internal static ErrorCategory* GetSystemCategory() { return sSystemCategory; }

    /// <summary>Reports a checked iterator or index used out of its range.</summary>
    internal static void _invalid_parameter_noinfo()
    {
        throw new ArgumentException("Invalid parameter");
    }

    /// <summary>Reports a vector asked to grow past its largest size (int, purge info, uint).</summary>
    internal static void iuh() { throw new OutOfMemoryException("vector<int> too long"); }
    internal static void iuj() { throw new OutOfMemoryException("vector<PurgeInfo> too long"); }
    internal static void iul() { throw new OutOfMemoryException("vector<uint> too long"); }

    /// <summary>Storage for count elements of 4, 12 and 4 bytes.</summary>
    internal static void* iui(NativeStringOps* ops, uint count) { return NativeHeap.New(count * 4); }
    internal static Context.PurgeInfo* iuk(NativeQueueOps* ops, uint count) { return (Context.PurgeInfo*)NativeHeap.New(count * 12); }
    internal static void* ium(CopyOnlyRecordD* ops, uint count) { return NativeHeap.New(count * 4); }

    /// <summary>Frees memory, given with the object built in it.</summary>
    internal static void delete(void* target, void* memory) { NativeHeap.Delete(memory); }

    /// <summary>Drops one reference to a record.</summary>
    internal static void jdu(RefcountedObject* record)
    {
        record->mRefCount--;
    }

    /// <summary>Lets go of a wish handle: drops its record's reference.</summary>
    internal static void jhc(Wish* wish)
    {
        if (wish->mRecord != null)
        {
            jdu(&wish->mRecord->mRefcount);
        }
    }

    /// <summary>Sets the value (offset 4) of an identifier or record handle.</summary>
    internal static void idy(du* id, int value) { *(int*)((nint)id + 4) = value; }
    internal static void fxw(ds* id, int value) { *(int*)((nint)id + 4) = value; }
    internal static void ila(PlaceRecordHandle* handle, int value) { *(int*)((nint)handle + 4) = value; }

    /// <summary>Builds a handle as a copy of another (8 bytes).</summary>
    internal static void fvx(Place* target, Place* source) { *(long*)target = *(long*)source; }
    internal static void fvw(Wish* target, Wish* source) { *target = *source; }
    internal static void fxo(PlaceRecordHandle* target, PlaceRecordHandle* source) { *(long*)target = *(long*)source; }

    /// <summary>Swaps two place handles (8 bytes).</summary>
    internal static void iws(Place* left, Place* right)
    {
        long swap = *(long*)left;
        *(long*)left = *(long*)right;
        *(long*)right = swap;
    }

    /// <summary>Puts three place handles in name order.</summary>
    internal static void iwr(Place* first, Place* mid, Place* last, Raltenex.LifeBalance.PlaceNameLessThan pred)
    {
        if (PlaceNameLess(mid, first)) iws(mid, first);
        if (PlaceNameLess(last, mid)) iws(last, mid);
        if (PlaceNameLess(mid, first)) iws(mid, first);
    }

    private static bool PlaceNameLess(Place* lhs, Place* rhs)
    {
        string left = PlaceRecord.Name((PlaceRecord*)*(int*)((nint)lhs + 4));
        string right = PlaceRecord.Name((PlaceRecord*)*(int*)((nint)rhs + 4));
        return string.Compare(left, right, StringComparison.CurrentCultureIgnoreCase) < 0;
    }

    /// <summary>A channel or its subscription ends; channels hold nothing to free.</summary>
    internal static void kcu(Channel* channel) { }
    internal static void kgj(Monitor* monitor, Channel* channel) { }

    /// <summary>Releases what a deselect or find action holds of its context (none is held here).</summary>
    internal static void ipd(int context) { }
    internal static void ipc(int context, Selection* selection) { }
    internal static void iyl(FindAction* action, int state) { }

    /// <summary>Throws the find action's not-found exception.</summary>
    internal static void mqh(std.exception* exception)
    {
        throw new InvalidOperationException("Not found");
    }

    /// <summary>Reads a double or an int from a native input stream.</summary>
    internal static void kee(DataInputStream* stream, double* value) { *value = new RenreVo.DataInputStream(stream).ReadDouble(); }
    internal static void kee(DataInputStream* stream, int* value) { *value = new RenreVo.DataInputStream(stream).ReadInt32(); }

    /// <summary>Writes a double or an int to a native output stream.</summary>
    internal static void kds(DataOutputStream* stream, double value) { new RenreVo.DataOutputStream(stream).WriteData(value); }
    internal static void kds(DataOutputStream* stream, int value) { new RenreVo.DataOutputStream(stream).WriteData(value); }
}
