/*
 * The collections of a native context, reached through Context.mData: the wishes in outline order,
 * the places, the appointments, the selection, the document's settings, the cursors to refresh and
 * the monitor repeaters through which changes reach the managed Context wrappers.
 */
using System;
using System.Collections.Generic;

internal sealed unsafe partial class ContextData
{
    internal readonly Context* mContext;
    internal readonly List<IntPtr> mWishes = new List<IntPtr>();
    internal readonly List<IntPtr> mPlaces = new List<IntPtr>();
    internal readonly List<IntPtr> mAppointments = new List<IntPtr>();
    internal readonly List<IntPtr> mWishMonitors = new List<IntPtr>();
    internal readonly List<IntPtr> mPlaceMonitors = new List<IntPtr>();
    internal readonly List<IntPtr> mAppointmentMonitors = new List<IntPtr>();
    internal readonly List<IntPtr> mContextMonitors = new List<IntPtr>();
    internal readonly List<IntPtr> mCursors = new List<IntPtr>();
    internal readonly Dictionary<IntPtr, List<IntPtr>> mAnnotations = new Dictionary<IntPtr, List<IntPtr>>();

    internal IntPtr mSelectedWish;
    internal IntPtr mSelectedPlace;
    internal IntPtr mSelectedAppointment;
    internal DateTime mSelectedAppointmentTime;

    internal DateTime mCreationTime;
    internal TimeSpan mLastTrialWarning;
    internal TimeSpan mCreditHalfLife;
    internal TimeSpan mPurgeHorizon;
    internal TimeSpan mDefaultAppointmentStartTime;

    private ulong mNextID;
    private uint mModificationStamp;

    /// <summary>The kinds of change a wish reports.</summary>
    internal enum WishChange
    {
        Name, Notes, Importance, Effort, IsStaged, Done, LastDone, Place, Schedule, Period, LeadTime, Credits, Hue
    }

    internal ContextData(Context* context)
    {
        mContext = context;
        mNextID = 2;
        mCreationTime = DateTime.UtcNow;
        mLastTrialWarning = TimeSpan.FromDays(30);
        mCreditHalfLife = TimeSpan.FromDays(14);
        mPurgeHorizon = TimeSpan.FromDays(30);
        mDefaultAppointmentStartTime = TimeSpan.FromHours(9);
    }

    internal static ContextData Of(Context* context)
    {
        return (ContextData)LBWindowsPlatform.String.Target(&context->mData);
    }

    /// <summary>A new identifier, unique in the context; 0 and 1 stand for Anywhere and All Places.</summary>
    internal ulong NewID()
    {
        return mNextID++;
    }

    /// <summary>Makes later identifiers follow id, after a record is read with it.</summary>
    internal void UsedID(ulong id)
    {
        if (id >= mNextID)
        {
            mNextID = id + 1;
        }
    }

    internal uint NewModificationStamp()
    {
        return ++mModificationStamp;
    }

    // ------------------------------------------------------------------ the wish tree

    internal int IndexOf(WishRecord* record)
    {
        return mWishes.IndexOf((IntPtr)record);
    }

    /// <summary>The index just past the wish's section.</summary>
    internal int SectionEnd(int index)
    {
        int level = ((WishRecord*)mWishes[index])->Wish.mLevel;
        int end = index + 1;
        while (end < mWishes.Count && ((WishRecord*)mWishes[end])->Wish.mLevel > level)
        {
            end++;
        }
        return end;
    }

    /// <summary>The wish and every record below it, in outline order.</summary>
    internal List<IntPtr> Section(WishRecord* record)
    {
        int index = IndexOf(record);
        if (index < 0)
        {
            return new List<IntPtr>();
        }
        return mWishes.GetRange(index, SectionEnd(index) - index);
    }

    /// <summary>The wish whose section holds this one directly, or null for a top-level wish.</summary>
    internal WishRecord* Parent(WishRecord* record)
    {
        int index = IndexOf(record);
        for (int i = index - 1; i >= 0; i--)
        {
            WishRecord* w = (WishRecord*)mWishes[i];
            if (w->Wish.mLevel < record->Wish.mLevel)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>The existing wishes, in outline order.</summary>
    internal List<IntPtr> ExistingWishes()
    {
        List<IntPtr> result = new List<IntPtr>();
        foreach (IntPtr p in mWishes)
        {
            if (WishRecord.Exists((WishRecord*)p))
            {
                result.Add(p);
            }
        }
        return result;
    }

    /// <summary>The existing top-level wishes, in outline order.</summary>
    internal List<IntPtr> ToplevelWishes()
    {
        List<IntPtr> result = new List<IntPtr>();
        foreach (IntPtr p in mWishes)
        {
            WishRecord* w = (WishRecord*)p;
            if (w->Wish.mLevel == 1 && WishRecord.Exists(w))
            {
                result.Add(p);
            }
        }
        return result;
    }

    /// <summary>Puts records into the outline at index.</summary>
    internal void InsertWishes(int index, List<IntPtr> records)
    {
        mWishes.InsertRange(index, records);
        ChangedCursors();
    }

    /// <summary>Takes a section's records out of the outline and returns them.</summary>
    internal List<IntPtr> RemoveSection(WishRecord* record)
    {
        int index = IndexOf(record);
        int end = SectionEnd(index);
        List<IntPtr> section = mWishes.GetRange(index, end - index);
        mWishes.RemoveRange(index, end - index);
        return section;
    }

    /// <summary>Sets the existence of a wish's whole section, telling the wrappers before and after.</summary>
    internal void SetSectionExistence(WishRecord* record, RenreVo.RecordExistence existence)
    {
        RenreVo.RecordExistence old = (RenreVo.RecordExistence)record->mExistence;
        RenreVo.Wish wish = RenreVo.Wish.Wrap(record);
        BroadcastWish(c => c.broadcast_OnChangingWishSectionExistence(wish, old, existence));
        foreach (IntPtr p in Section(record))
        {
            ((WishRecord*)p)->mExistence = (int)existence;
        }
        ChangedCursors();
        BroadcastWish(c => c.broadcast_OnChangedWishSectionExistence(wish, old, existence));
    }

    /// <summary>Marks a wish done at when, or not done again, as a change for sync, and reports the change.</summary>
    internal void SetDone(WishRecord* record, bool done, DateTime when)
    {
        List<DateTime> completions = WishRecord.Completions(record);
        record->mModificationStamp = NewModificationStamp();
        if (done)
        {
            completions.Add(when);
            record->mLastDone = when.Ticks;
        }
        else if (completions.Count > 0)
        {
            completions.RemoveAt(completions.Count - 1);
            record->mLastDone = completions.Count > 0 ? completions[completions.Count - 1].Ticks : 0;
        }
        record->Wish.mWishIsDone = done;
        UpdateScheduledTime(record);
        ChangedCursors();
        ChangedWish(record, WishChange.Done);
        ChangedWish(record, WishChange.Credits);
    }

    /// <summary>
    /// A routine wish is next due one period after it was last done; other wishes keep the time
    /// they were given.
    /// </summary>
    internal static void UpdateScheduledTime(WishRecord* record)
    {
        if (record->Wish.mWishScheduleType == (int)RenreVo.Wish.ScheduleType.kRoutinely && record->mLastDone != 0)
        {
            record->mScheduledTime = record->mLastDone + record->mPeriod;
        }
    }

    internal bool HasAnnotations(IntPtr record)
    {
        List<IntPtr> annotations;
        return mAnnotations.TryGetValue(record, out annotations) && annotations.Count > 0;
    }

    // ------------------------------------------------------------------ the selection

    /// <summary>Clears the selection: a wish, a place or an appointment, telling the wrappers.</summary>
    internal void Deselect()
    {
        if (mSelectedWish != IntPtr.Zero)
        {
            RenreVo.Wish wish = RenreVo.Wish.Wrap((WishRecord*)mSelectedWish);
            mSelectedWish = IntPtr.Zero;
            BroadcastContext(c => c.broadcast_OnDeselectedWish(wish));
        }
        if (mSelectedPlace != IntPtr.Zero)
        {
            RenreVo.Place place = RenreVo.Place.Wrap((PlaceRecord*)mSelectedPlace);
            mSelectedPlace = IntPtr.Zero;
            BroadcastContext(c => c.broadcast_OnDeselectedPlace(place));
        }
        if (mSelectedAppointment != IntPtr.Zero)
        {
            RenreVo.Appointment appointment = RenreVo.Appointment.Wrap((AppointmentRecord*)mSelectedAppointment);
            DateTime time = mSelectedAppointmentTime;
            mSelectedAppointment = IntPtr.Zero;
            BroadcastContext(c => c.broadcast_OnDeselectedAppointment(appointment, time));
        }
    }

    /// <summary>Selects a wish in place of whatever was selected.</summary>
    internal void SelectWish(WishRecord* record)
    {
        Deselect();
        if (record != null)
        {
            mSelectedWish = (IntPtr)record;
            RenreVo.Wish wish = RenreVo.Wish.Wrap(record);
            BroadcastContext(c => c.broadcast_OnSelectedWish(wish));
        }
    }

    /// <summary>Selects a place in place of whatever was selected.</summary>
    internal void SelectPlace(PlaceRecord* record)
    {
        Deselect();
        if (record != null)
        {
            mSelectedPlace = (IntPtr)record;
            RenreVo.Place place = RenreVo.Place.Wrap(record);
            BroadcastContext(c => c.broadcast_OnSelectedPlace(place));
        }
    }

    /// <summary>Selects the occurrence of an appointment at time in place of whatever was selected.</summary>
    internal void SelectAppointment(AppointmentRecord* record, DateTime time, bool isReplica)
    {
        Deselect();
        if (record != null)
        {
            mSelectedAppointment = (IntPtr)record;
            mSelectedAppointmentTime = time;
            RenreVo.Appointment appointment = RenreVo.Appointment.Wrap(record);
            BroadcastContext(c => c.broadcast_OnSelectedAppointment(appointment, time, isReplica));
        }
    }

    // ------------------------------------------------------------------ notification

    /// <summary>Tells every cursor over this context to recompute its list.</summary>
    internal void ChangedCursors()
    {
        foreach (IntPtr cursor in mCursors.ToArray())
        {
            NativeMethods.wish_cursor_refresh((WishCursor*)cursor);
        }
    }

    internal void BroadcastWish(Action<RenreVo.Context> call)
    {
        foreach (IntPtr monitor in mWishMonitors.ToArray())
        {
            call((RenreVo.Context)LBWindowsPlatform.String.Target(&((Context.WishMonitorRepeater*)monitor)->mContext));
        }
    }

    internal void BroadcastPlace(Action<RenreVo.Context> call)
    {
        foreach (IntPtr monitor in mPlaceMonitors.ToArray())
        {
            call((RenreVo.Context)LBWindowsPlatform.String.Target(&((Context.PlaceMonitorRepeater*)monitor)->mContext));
        }
    }

    internal void BroadcastAppointment(Action<RenreVo.Context> call)
    {
        foreach (IntPtr monitor in mAppointmentMonitors.ToArray())
        {
            call((RenreVo.Context)LBWindowsPlatform.String.Target(&((Context.AppointmentMonitorRepeater*)monitor)->mContext));
        }
    }

    internal void BroadcastContext(Action<RenreVo.Context> call)
    {
        foreach (IntPtr monitor in mContextMonitors.ToArray())
        {
            call((RenreVo.Context)LBWindowsPlatform.String.Target(&((Context.ContextMonitorRepeater*)monitor)->mContext));
        }
    }

    /// <summary>Reports one kind of change to a wish.</summary>
    internal void ChangedWish(WishRecord* record, WishChange change)
    {
        RenreVo.Wish wish = RenreVo.Wish.Wrap(record);
        switch (change)
        {
            case WishChange.Name: BroadcastWish(c => c.broadcast_OnChangedWishName(wish)); break;
            case WishChange.Notes: BroadcastWish(c => c.broadcast_OnChangedWishNotes(wish)); break;
            case WishChange.Importance: BroadcastWish(c => c.broadcast_OnChangedWishImportance(wish)); break;
            case WishChange.Effort: BroadcastWish(c => c.broadcast_OnChangedWishEffort(wish)); break;
            case WishChange.IsStaged: BroadcastWish(c => c.broadcast_OnChangedWishIsStaged(wish)); break;
            case WishChange.Done: BroadcastWish(c => c.broadcast_OnChangedWishDone(wish)); break;
            case WishChange.LastDone: BroadcastWish(c => c.broadcast_OnChangedWishLastDone(wish)); break;
            case WishChange.Place: BroadcastWish(c => c.broadcast_OnChangedWishPlace(wish)); break;
            case WishChange.Schedule: BroadcastWish(c => c.broadcast_OnChangedWishSchedule(wish)); break;
            case WishChange.Period: BroadcastWish(c => c.broadcast_OnChangedWishPeriod(wish)); break;
            case WishChange.LeadTime: BroadcastWish(c => c.broadcast_OnChangedWishLeadTime(wish)); break;
            case WishChange.Credits: BroadcastWish(c => c.broadcast_OnChangedWishCredits(wish)); break;
            case WishChange.Hue: BroadcastWish(c => c.broadcast_OnChangedWishHue(wish)); break;
        }
    }
}

internal static unsafe partial class NativeMethods
{
}
