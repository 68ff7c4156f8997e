/*
 * The native wish records: a wish record holds the fields the Wish wrapper reads by name, and a
 * native Wish is a handle to a record. Records are reference counted.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A counted reference to a native record.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct RefcountedObject
{
    internal int mRefCount;

    internal void addRef()
    {
        mRefCount++;
    }
}

/// <summary>The part of a wish record shared with the other kinds of record.</summary>
internal struct WishRecordBase { }

/// <summary>A handle to a wish record.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct Wish
{
    internal int mKind;
    internal WishRecord* mRecord;
}

/// <summary>A native wish record.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct WishRecord
{
    internal RefcountedObject mRefcount;
    internal WishData Wish;

    /// <summary>The wish's own fields.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WishData
    {
        internal int mLevel;
        internal double mWishImportance;
        internal bool mWishIsDone;
        internal int mHue;
        internal double mEffort;
        internal double mDesiredCredits;
        internal int mWishScheduleType;
        internal bool mWishIsStaged;
        internal int mWasSpawned;
        internal int mDueFlag;
    }
}

internal static unsafe partial class Module
{
    /// <summary>Takes a reference to a record.</summary>
    internal static void dak(RefcountedObject* record)
    {
        record->addRef();
    }

    internal static Context* fdx(WishRecordBase* record) { throw new NotImplementedException("Module.fdx"); }
    internal static int gli(WishRecord* record) { throw new NotImplementedException("Module.gli"); }
    internal static bool glj(WishRecord* record) { throw new NotImplementedException("Module.glj"); }
    internal static void glo(WishRecord* record, Context* context) { throw new NotImplementedException("Module.glo"); }
    internal static void fep(WishRecordBase* record) { throw new NotImplementedException("Module.fep"); }
    internal static void glp(WishRecord* record) { throw new NotImplementedException("Module.glp"); }
    internal static bool gls(WishRecord* record) { throw new NotImplementedException("Module.gls"); }
    internal static void fdm(WishRecordBase* record, double importance) { throw new NotImplementedException("Module.fdm"); }
    internal static void fdo(WishRecordBase* record, double effort) { throw new NotImplementedException("Module.fdo"); }
    internal static void fek(WishRecordBase* record, bool staged) { throw new NotImplementedException("Module.fek"); }
    internal static bool gll(WishRecord* record) { throw new NotImplementedException("Module.gll"); }
    internal static void gmp(WishRecord* record) { throw new NotImplementedException("Module.gmp"); }
    internal static int gmc(WishRecord* record) { throw new NotImplementedException("Module.gmc"); }
    internal static bool fer(WishRecordBase* record) { throw new NotImplementedException("Module.fer"); }
    internal static void fdy(WishRecordBase* record) { throw new NotImplementedException("Module.fdy"); }
}

internal static unsafe partial class NativeMethods
{
    internal static string wish_name(WishRecord* record) { throw new NotImplementedException("NativeMethods.wish_name"); }
}
