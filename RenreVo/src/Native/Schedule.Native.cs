/*
 * The schedule of a wish: when it is next due and its due state. A wish that happens once has no
 * due date of its own; one that happens routinely is due a period after it was last done; one by
 * due date is due at the time it was given; one by calendar is due at the next occurrence, after
 * it was last done, of the events linked to it. A wish without a schedule of its own keeps the
 * schedule of its nearest ancestor that has one (its governor). Against its due time a wish is,
 * as the lists tint it, coming due from two lead times before, due from one lead time before, and
 * past due from the due time on. Skipping, catching up and postponing set a due state that holds
 * until the next occurrence comes due (skipped, caught up) or until the day chosen (postponed, with
 * the wishes of its section).
 * A done repeating wish comes back, not done, with the done wishes of its section, once its next
 * occurrence is due; the credit it earned stays.
 */
using System;
using System.Collections.Generic;

internal static unsafe class Schedule
{
    /// <summary>True for the schedules that come back after the wish is done: routinely and by calendar.</summary>
    internal static bool IsRepeating(WishRecord* record)
    {
        RenreVo.Wish.ScheduleType type = (RenreVo.Wish.ScheduleType)record->Wish.mWishScheduleType;
        return type == RenreVo.Wish.ScheduleType.kRoutinely || type == RenreVo.Wish.ScheduleType.kAccordingToDates;
    }

    /// <summary>The wish whose schedule governs record: itself or its nearest ancestor that does not happen once; null when none does.</summary>
    internal static WishRecord* Governor(WishRecord* record)
    {
        ContextData data = ContextData.Of(record->mContext);
        for (WishRecord* w = record; w != null; w = data.Parent(w))
        {
            if (w->Wish.mWishScheduleType != (int)RenreVo.Wish.ScheduleType.kOnce)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>
    /// Brings the scheduled time up to date with the schedule: a routine wish is due one period
    /// after it was last done (the time it was given stays while it was never done), a calendar
    /// wish at the first occurrence of its events after it was last done (0 when there is none);
    /// the others keep the time they were given.
    /// </summary>
    internal static void UpdateScheduledTime(WishRecord* record)
    {
        switch ((RenreVo.Wish.ScheduleType)record->Wish.mWishScheduleType)
        {
            case RenreVo.Wish.ScheduleType.kRoutinely:
                if (record->mLastDone != 0)
                {
                    record->mScheduledTime = record->mLastDone + record->mPeriod;
                }
                break;
            case RenreVo.Wish.ScheduleType.kAccordingToDates:
                AppointmentRecord* appointment;
                DateTime next = NativeMethods.wish_next_occurrence(record->mContext, record, new DateTime(record->mLastDone), &appointment);
                record->mScheduledTime = next == DateTime.MinValue ? 0 : next.Ticks;
                break;
        }
    }

    /// <summary>The due state at now of a wish due at end with lead time lead.</summary>
    internal static RenreVo.Wish.DueFlag DueState(DateTime end, TimeSpan lead, DateTime now)
    {
        if (now >= end)
        {
            return RenreVo.Wish.DueFlag.kPastDueFlag;
        }
        if (now >= end - lead)
        {
            return RenreVo.Wish.DueFlag.kDueFlag;
        }
        if (now >= end - lead - lead)
        {
            return RenreVo.Wish.DueFlag.kComingDueFlag;
        }
        return RenreVo.Wish.DueFlag.kNotDueFlag;
    }

    /// <summary>
    /// The due state of record at now, from its governor's scheduled time and lead time, without
    /// changing the record: postponed until the day chosen for it or for a wish whose section holds
    /// it; skipped or caught up while the next
    /// occurrence is not yet due; not due when no due time governs it.
    /// </summary>
    internal static RenreVo.Wish.DueFlag Compute(WishRecord* record, DateTime now)
    {
        ContextData data = ContextData.Of(record->mContext);
        for (WishRecord* w = record; w != null; w = data.Parent(w))
        {
            if (w->mPostponedUntil != 0 && now.Ticks < w->mPostponedUntil)
            {
                return RenreVo.Wish.DueFlag.kPostponedFlag;
            }
        }
        WishRecord* governor = Governor(record);
        if (governor == null || governor->mScheduledTime == 0)
        {
            return RenreVo.Wish.DueFlag.kNotDueFlag;
        }
        DateTime end = new DateTime(governor->mScheduledTime);
        TimeSpan lead = new TimeSpan(governor->mLeadTime);
        RenreVo.Wish.DueFlag state = DueState(end, lead, now);
        RenreVo.Wish.DueFlag old = (RenreVo.Wish.DueFlag)record->Wish.mDueFlag;
        if ((old == RenreVo.Wish.DueFlag.kSkippedFlag || old == RenreVo.Wish.DueFlag.kCaughtUpFlag)
            && (state == RenreVo.Wish.DueFlag.kNotDueFlag || state == RenreVo.Wish.DueFlag.kComingDueFlag))
        {
            return old;
        }
        return state;
    }

    /// <summary>
    /// Brings record's schedule and due state up to date at now: a calendar wish takes its next
    /// occurrence, a postponement that has ended is dropped, and a done repeating wish whose next
    /// occurrence is due comes back, not done, with the done wishes of its section.
    /// </summary>
    internal static void Refresh(WishRecord* record, DateTime now)
    {
        if (record->Wish.mWishScheduleType == (int)RenreVo.Wish.ScheduleType.kAccordingToDates)
        {
            UpdateScheduledTime(record);
        }
        if (record->mPostponedUntil != 0 && now.Ticks >= record->mPostponedUntil)
        {
            record->mPostponedUntil = 0;
        }
        record->Wish.mDueFlag = (int)Compute(record, now);
        if (record->Wish.mWishIsDone && IsRepeating(record) && record->mScheduledTime != 0
            && now >= new DateTime(record->mScheduledTime) - new TimeSpan(record->mLeadTime))
        {
            ContextData data = ContextData.Of(record->mContext);
            foreach (IntPtr p in data.Section(record))
            {
                WishRecord* w = (WishRecord*)p;
                if (WishRecord.Exists(w) && w->Wish.mWishIsDone)
                {
                    w->Wish.mWishIsDone = false;
                    data.ChangedWish(w, ContextData.WishChange.Done);
                }
            }
        }
    }

    /// <summary>
    /// After an action changed record's schedule: record is marked as changed for sync, the due
    /// states of record and of the wishes it governs are computed again (record's own unless
    /// keepOwn), and the views are told of change and of the schedule.
    /// </summary>
    internal static void Changed(WishRecord* record, ContextData.WishChange change, bool keepOwn = false)
    {
        DateTime now = DateTime.Now;
        ContextData data = ContextData.Of(record->mContext);
        Module.WishUpdateModificationStamp((WishRecordBase*)record);
        foreach (IntPtr p in data.Section(record))
        {
            WishRecord* w = (WishRecord*)p;
            if (WishRecord.Exists(w) && !(keepOwn && w == record))
            {
                w->Wish.mDueFlag = (int)Compute(w, now);
            }
        }
        data.ChangedWish(record, change);
        if (change != ContextData.WishChange.Schedule)
        {
            data.ChangedWish(record, ContextData.WishChange.Schedule);
        }
    }

    /// <summary>What an action that changes a wish's schedule restores on undo and redo.</summary>
    internal sealed class State
    {
        private readonly int mType;
        private readonly long mScheduledTime;
        private readonly long mPeriod;
        private readonly long mLeadTime;
        private readonly long mLastDone;
        private readonly long mPostponedUntil;
        private readonly int mDueFlag;

        internal State(WishRecord* record)
        {
            mType = record->Wish.mWishScheduleType;
            mScheduledTime = record->mScheduledTime;
            mPeriod = record->mPeriod;
            mLeadTime = record->mLeadTime;
            mLastDone = record->mLastDone;
            mPostponedUntil = record->mPostponedUntil;
            mDueFlag = record->Wish.mDueFlag;
        }

        /// <summary>Puts the schedule back as it was and tells the views of change.</summary>
        internal void Restore(WishRecord* record, ContextData.WishChange change)
        {
            record->Wish.mWishScheduleType = mType;
            record->mScheduledTime = mScheduledTime;
            record->mPeriod = mPeriod;
            record->mLeadTime = mLeadTime;
            record->mLastDone = mLastDone;
            record->mPostponedUntil = mPostponedUntil;
            record->Wish.mDueFlag = mDueFlag;
            Changed(record, change, true);
        }
    }
}
