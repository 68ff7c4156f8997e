/*
 * The native wish records. A context keeps its wishes in one list in outline order: each record
 * holds its level (1 for a top-level task), so a task's section is the task and the records after
 * it with a deeper level. A record stays in the list when its section is deleted or archived, with
 * its existence changed, so that undo can bring it back. Strings live in handle slots; times are
 * kept as ticks. The fields the Wish wrapper reads by name are in WishData.
 */
using System;
using System.Collections.Generic;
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
internal unsafe partial struct WishRecord
{
    internal RefcountedObject mRefcount;
    internal WishData Wish;
    internal Context* mContext;
    internal ulong mID;
    internal int mExistence;
    internal uint mModificationStamp;
    internal LBWindowsPlatform.String mName;
    internal LBWindowsPlatform.String mNotes;
    internal LBWindowsPlatform.String mCompletions;
    internal PlaceRecord* mPlace;
    internal long mLastDone;
    internal long mScheduledTime;
    internal long mPeriod;
    internal long mLeadTime;
    internal long mDueDate;
    /// <summary>The day a postponed wish is offered again (ticks); 0 when it is not postponed.</summary>
    internal long mPostponedUntil;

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

    /// <summary>The times the wish was done, oldest first.</summary>
    internal static List<DateTime> Completions(WishRecord* record)
    {
        return (List<DateTime>)LBWindowsPlatform.String.Target(&record->mCompletions);
    }

    /// <summary>A new record of context at level, named name, with default fields.</summary>
    internal static WishRecord* New(Context* context, string name, int level)
    {
        WishRecord* record = (WishRecord*)NativeHeap.New((uint)sizeof(WishRecord));
        record->mRefcount.mRefCount = 1;
        record->mContext = context;
        record->mID = ContextData.Of(context).NewID();
        record->Wish.mLevel = level;
        record->Wish.mWishImportance = 0.5;
        record->Wish.mEffort = 0.1;
        record->Wish.mHue = 0;
        record->mExistence = (int)RenreVo.RecordExistence.Exists;
        LBWindowsPlatform.String.Assign(&record->mName, name);
        LBWindowsPlatform.String.Assign(&record->mNotes, "");
        LBWindowsPlatform.String.Assign(&record->mCompletions, new List<DateTime>());
        record->mPlace = null;
        return record;
    }

    internal static string Name(WishRecord* record)
    {
        return (string)LBWindowsPlatform.String.Target(&record->mName);
    }

    internal static void SetName(WishRecord* record, string name)
    {
        LBWindowsPlatform.String.ReleaseHandle(&record->mName);
        LBWindowsPlatform.String.Assign(&record->mName, name);
    }

    internal static string Notes(WishRecord* record)
    {
        return (string)LBWindowsPlatform.String.Target(&record->mNotes);
    }

    internal static void SetNotes(WishRecord* record, string notes)
    {
        LBWindowsPlatform.String.ReleaseHandle(&record->mNotes);
        LBWindowsPlatform.String.Assign(&record->mNotes, notes);
    }

    internal static bool Exists(WishRecord* record)
    {
        return record->mExistence == (int)RenreVo.RecordExistence.Exists;
    }
}

internal static unsafe partial class Module
{
    /// <summary>Takes a reference to a record.</summary>
    internal static void AddReference(RefcountedObject* record)
    {
        record->addRef();
    }

    /// <summary>The context a wish belongs to.</summary>
    internal static Context* WishGetContext(WishRecordBase* record)
    {
        return ((WishRecord*)record)->mContext;
    }

    /// <summary>How many levels the wish's section spans below and including the wish.</summary>
    internal static int WishSectionLevels(WishRecord* record)
    {
        ContextData data = ContextData.Of(record->mContext);
        int deepest = record->Wish.mLevel;
        foreach (IntPtr p in data.Section(record))
        {
            WishRecord* w = (WishRecord*)p;
            if (WishRecord.Exists(w) && w->Wish.mLevel > deepest)
            {
                deepest = w->Wish.mLevel;
            }
        }
        return deepest - record->Wish.mLevel + 1;
    }

    /// <summary>True for a top-level wish.</summary>
    internal static bool WishIsTopLevel(WishRecord* record)
    {
        return record->Wish.mLevel == 1;
    }

    /// <summary>Marks the wish done, or not done again; being done earns its credit now.</summary>
    internal static void WishToggleDone(WishRecord* record, Context* context)
    {
        ContextData.Of(context).SetDone(record, !record->Wish.mWishIsDone, DateTime.Now);
    }

    /// <summary>Brings the scheduled time up to date with the schedule and the last time done.</summary>
    internal static void WishUpdateScheduledTime(WishRecordBase* record)
    {
        ContextData.UpdateScheduledTime((WishRecord*)record);
    }

    /// <summary>Clears the scheduled time.</summary>
    internal static void WishClearScheduledTime(WishRecord* record)
    {
        record->mScheduledTime = 0;
    }

    /// <summary>True when the wish and every existing wish in its section are done.</summary>
    internal static bool WishSectionIsDone(WishRecord* record)
    {
        foreach (IntPtr p in ContextData.Of(record->mContext).Section(record))
        {
            WishRecord* w = (WishRecord*)p;
            if (WishRecord.Exists(w) && !w->Wish.mWishIsDone)
            {
                return false;
            }
        }
        return true;
    }

    internal static void WishSetImportance(WishRecordBase* record, double importance)
    {
        ((WishRecord*)record)->Wish.mWishImportance = importance;
        ContextData.Of(((WishRecord*)record)->mContext).ChangedWish((WishRecord*)record, ContextData.WishChange.Importance);
    }

    internal static void WishSetEffort(WishRecordBase* record, double effort)
    {
        ((WishRecord*)record)->Wish.mEffort = effort;
        ContextData.Of(((WishRecord*)record)->mContext).ChangedWish((WishRecord*)record, ContextData.WishChange.Effort);
    }

    internal static void WishSetStaged(WishRecordBase* record, bool staged)
    {
        ((WishRecord*)record)->Wish.mWishIsStaged = staged;
        ContextData.Of(((WishRecord*)record)->mContext).ChangedWish((WishRecord*)record, ContextData.WishChange.IsStaged);
    }

    /// <summary>True when the wish has a child that exists.</summary>
    internal static bool WishHasExistingChildren(WishRecord* record)
    {
        foreach (IntPtr p in ContextData.Of(record->mContext).Section(record))
        {
            if ((WishRecord*)p != record && WishRecord.Exists((WishRecord*)p))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Brings a deleted or archived wish's section back into existence.</summary>
    internal static void WishRestoreSection(WishRecord* record)
    {
        ContextData.Of(record->mContext).SetSectionExistence(record, RenreVo.RecordExistence.Exists);
    }

    /// <summary>The wish's existence: 0 while it exists.</summary>
    internal static int WishExistence(WishRecord* record)
    {
        return record->mExistence;
    }

    /// <summary>True when a sync left other versions of the wish to choose from.</summary>
    internal static bool WishHasAnnotations(WishRecordBase* record)
    {
        return ContextData.Of(((WishRecord*)record)->mContext).HasAnnotations((IntPtr)record);
    }

    /// <summary>Marks the wish as changed now, for sync.</summary>
    internal static void WishUpdateModificationStamp(WishRecordBase* record)
    {
        ((WishRecord*)record)->mModificationStamp = ContextData.Of(((WishRecord*)record)->mContext).NewModificationStamp();
    }
}
