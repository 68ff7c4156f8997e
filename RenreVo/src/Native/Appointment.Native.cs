/*
 * The native appointment records (the events of the calendar) and the rules of their repeats.
 * A record holds the start of its first occurrence, its duration, whether it has a specific time,
 * how it repeats (once, every N days, every N weeks on chosen days, every N months on a week of the
 * month or on a date of the month, every N years), the last day it may occur (0 ticks: it repeats
 * for ever), its notes, the wish it belongs to and its exceptions: the dates of occurrences left out
 * of the repeats (an occurrence edited on its own, or deleted on its own). Every occurrence keeps
 * the time of day of the start, and there is at most one a day. A date a repeat asks for that the
 * month lacks (the 31st of a short month, 29 February in a common year) has no occurrence.
 * AppointmentState is a copy of a record's fields through which the actions change a record, so
 * that undo and redo only put a copy back; SetState reports each change to the wrappers, and
 * brings the due time of the task the appointment belongs to up to date.
 * Appointments stay in the context's list when deleted, with their existence changed, for undo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>A native appointment record with the repeat fields the Appointment wrapper reads.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe partial struct AppointmentRecord
{
    internal RefcountedObject mRefcount;
    internal Context* mContext;
    internal ulong mID;
    internal int mExistence;
    internal uint mModificationStamp;
    internal WishRecord* mWish;
    internal LBWindowsPlatform.String mNotes;
    internal long mStartTime;
    internal long mDuration;
    internal long mRepeatLastTime;
    internal byte mIsSpecificTime;
    internal int mRepeatType;
    internal ushort mFrequency;
    internal int mWeek;
    internal byte mDaysOfWeek;
    /// <summary>A List&lt;DateTime&gt; of the dates whose occurrence is left out.</summary>
    internal LBWindowsPlatform.String mExceptions;

    /// <summary>A new appointment of context for wish, happening once at start, that does not exist yet.</summary>
    internal static AppointmentRecord* New(Context* context, WishRecord* wish, DateTime start, bool isSpecificTime)
    {
        AppointmentRecord* record = (AppointmentRecord*)NativeHeap.New((uint)sizeof(AppointmentRecord));
        record->mRefcount.mRefCount = 1;
        record->mContext = context;
        record->mID = ContextData.Of(context).NewID();
        record->mExistence = (int)RenreVo.RecordExistence.DoesNotExist;
        record->mWish = wish;
        record->mStartTime = start.Ticks;
        record->mIsSpecificTime = (byte)(isSpecificTime ? 1 : 0);
        record->mRepeatType = (int)RenreVo.Appointment.RepeatType.Once;
        record->mFrequency = 1;
        LBWindowsPlatform.String.Assign(&record->mNotes, "");
        LBWindowsPlatform.String.Assign(&record->mExceptions, new List<DateTime>());
        return record;
    }

    internal static List<DateTime> Exceptions(AppointmentRecord* record)
    {
        return (List<DateTime>)LBWindowsPlatform.String.Target(&record->mExceptions);
    }

    internal static bool Exists(AppointmentRecord* record)
    {
        return record->mExistence == (int)RenreVo.RecordExistence.Exists;
    }

    // ------------------------------------------------------------------ the repeat rules

    /// <summary>The Sunday that begins date's week.</summary>
    private static DateTime WeekStart(DateTime date)
    {
        return date.Date.AddDays(-(int)date.DayOfWeek);
    }

    private static int FloorDiv(int a, int b)
    {
        return a >= 0 ? a / b : -((-a + b - 1) / b);
    }

    /// <summary>The bit of DaysOfWeek for a day.</summary>
    internal static byte DayBit(DayOfWeek day)
    {
        return (byte)(1 << (int)day);
    }

    /// <summary>The week of the month a date falls in: First to Fourth, or Last for days after the 28th.</summary>
    internal static int WeekOfMonth(DateTime date)
    {
        int week = (date.Day - 1) / 7;
        return week < 4 ? week : (int)RenreVo.Appointment.WeekOfMonth.Last;
    }

    /// <summary>
    /// The index of the repeat period that holds date, counted in periods of the frequency from
    /// the first occurrence's: a span of N days, N weeks (Sunday to Saturday), N months or N years.
    /// </summary>
    private static int PeriodOf(AppointmentRecord* a, DateTime date)
    {
        DateTime first = new DateTime(a->mStartTime).Date;
        int n = Math.Max(1, (int)a->mFrequency);
        switch ((RenreVo.Appointment.RepeatType)a->mRepeatType)
        {
            case RenreVo.Appointment.RepeatType.EveryNDays:
                return FloorDiv((date.Date - first).Days, n);
            case RenreVo.Appointment.RepeatType.Weekly:
                return FloorDiv((WeekStart(date) - WeekStart(first)).Days / 7, n);
            case RenreVo.Appointment.RepeatType.WeekOfMonth:
            case RenreVo.Appointment.RepeatType.DateOfMonth:
                return FloorDiv((date.Year - first.Year) * 12 + date.Month - first.Month, n);
            case RenreVo.Appointment.RepeatType.Yearly:
                return FloorDiv(date.Year - first.Year, n);
            default:
                return 0;
        }
    }

    /// <summary>The dates the repeat asks for in a period, in order, before the first date and the ending are applied.</summary>
    private static List<DateTime> PeriodDates(AppointmentRecord* a, int period)
    {
        List<DateTime> dates = new List<DateTime>();
        DateTime first = new DateTime(a->mStartTime).Date;
        int n = Math.Max(1, (int)a->mFrequency);
        switch ((RenreVo.Appointment.RepeatType)a->mRepeatType)
        {
            case RenreVo.Appointment.RepeatType.EveryNDays:
                dates.Add(first.AddDays((double)period * n));
                break;
            case RenreVo.Appointment.RepeatType.Weekly:
            {
                // With no day chosen the event repeats on the day of the week it starts on.
                byte days = a->mDaysOfWeek != 0 ? a->mDaysOfWeek : DayBit(first.DayOfWeek);
                DateTime week = WeekStart(first).AddDays(7.0 * period * n);
                for (int i = 0; i < 7; i++)
                {
                    if ((days & (1 << i)) != 0)
                    {
                        dates.Add(week.AddDays(i));
                    }
                }
                break;
            }
            case RenreVo.Appointment.RepeatType.DateOfMonth:
            {
                DateTime month = new DateTime(first.Year, first.Month, 1).AddMonths(period * n);
                if (first.Day <= DateTime.DaysInMonth(month.Year, month.Month))
                {
                    dates.Add(month.AddDays(first.Day - 1));
                }
                break;
            }
            case RenreVo.Appointment.RepeatType.WeekOfMonth:
            {
                DateTime month = new DateTime(first.Year, first.Month, 1).AddMonths(period * n);
                dates.Add(NthWeekday(month, a->mWeek, a->mDaysOfWeek != 0 ? a->mDaysOfWeek : DayBit(first.DayOfWeek)));
                break;
            }
            case RenreVo.Appointment.RepeatType.Yearly:
            {
                int year = first.Year + period * n;
                if (first.Day <= DateTime.DaysInMonth(year, first.Month))
                {
                    dates.Add(new DateTime(year, first.Month, first.Day));
                }
                break;
            }
            default:
                dates.Add(first);
                break;
        }
        return dates;
    }

    /// <summary>The first, second, third, fourth or last day in month that is the lowest day set in days.</summary>
    private static DateTime NthWeekday(DateTime month, int week, byte days)
    {
        int day = 0;
        while ((days & (1 << day)) == 0)
        {
            day++;
        }
        if (week == (int)RenreVo.Appointment.WeekOfMonth.Last)
        {
            DateTime last = month.AddMonths(1).AddDays(-1);
            return last.AddDays(-((7 + (int)last.DayOfWeek - day) % 7));
        }
        DateTime firstSuch = month.AddDays((7 + day - (int)month.DayOfWeek) % 7);
        return firstSuch.AddDays(7 * week);
    }

    /// <summary>The start times of the appointment's occurrences from start until before end, in order.</summary>
    internal static List<DateTime> Occurrences(AppointmentRecord* appointment, DateTime start, DateTime end)
    {
        List<DateTime> result = new List<DateTime>();
        DateTime first = new DateTime(appointment->mStartTime);
        if (start < first)
        {
            start = first;
        }
        if (end <= start)
        {
            return result;
        }
        if (appointment->mRepeatType == (int)RenreVo.Appointment.RepeatType.Once)
        {
            if (first == start)
            {
                result.Add(first);
            }
            return result;
        }
        // The last day that can hold an occurrence in the range.
        DateTime lastDay = end.AddTicks(-1).Date;
        if (appointment->mRepeatLastTime != 0 && new DateTime(appointment->mRepeatLastTime).Date < lastDay)
        {
            lastDay = new DateTime(appointment->mRepeatLastTime).Date;
        }
        List<DateTime> exceptions = Exceptions(appointment);
        TimeSpan timeOfDay = first.TimeOfDay;
        int lastPeriod = PeriodOf(appointment, lastDay);
        for (int period = Math.Max(0, PeriodOf(appointment, start)); period <= lastPeriod; period++)
        {
            foreach (DateTime date in PeriodDates(appointment, period))
            {
                DateTime time = date + timeOfDay;
                if (date >= first.Date && date <= lastDay && time >= start && time < end && !exceptions.Contains(date))
                {
                    result.Add(time);
                }
            }
        }
        return result;
    }

    /// <summary>The latest date a search for occurrences goes to.</summary>
    private static readonly DateTime kSearchLimit = new DateTime(9990, 1, 1);

    /// <summary>The first occurrence after time, or DateTime.MinValue when there is none.</summary>
    internal static DateTime NextOccurrence(AppointmentRecord* appointment, DateTime time)
    {
        DateTime first = new DateTime(appointment->mStartTime);
        if (time >= kSearchLimit)
        {
            return DateTime.MinValue;
        }
        if (appointment->mRepeatType == (int)RenreVo.Appointment.RepeatType.Once)
        {
            return first > time ? first : DateTime.MinValue;
        }
        DateTime from = time < first ? first : time.AddTicks(1);
        DateTime limit = kSearchLimit;
        if (appointment->mRepeatLastTime != 0)
        {
            limit = new DateTime(appointment->mRepeatLastTime).Date.AddDays(1);
        }
        // Looks a year at a time, so a long repeat is not expanded from its start.
        while (from < limit)
        {
            DateTime to = from.AddDays(366) < limit ? from.AddDays(366) : limit;
            List<DateTime> found = Occurrences(appointment, from, to);
            if (found.Count > 0)
            {
                return found[0];
            }
            from = to;
        }
        return DateTime.MinValue;
    }

    /// <summary>The last occurrence before time, or DateTime.MinValue when there is none.</summary>
    internal static DateTime PrevOccurrence(AppointmentRecord* appointment, DateTime time)
    {
        DateTime first = new DateTime(appointment->mStartTime);
        if (appointment->mRepeatType == (int)RenreVo.Appointment.RepeatType.Once)
        {
            return first < time ? first : DateTime.MinValue;
        }
        DateTime to = time < kSearchLimit ? time : kSearchLimit;
        if (appointment->mRepeatLastTime != 0 && new DateTime(appointment->mRepeatLastTime).Date.AddDays(1) < to)
        {
            to = new DateTime(appointment->mRepeatLastTime).Date.AddDays(1);
        }
        while (to > first)
        {
            DateTime from = to.AddDays(-366) > first ? to.AddDays(-366) : first;
            List<DateTime> found = Occurrences(appointment, from, to);
            if (found.Count > 0)
            {
                return found[found.Count - 1];
            }
            to = from;
        }
        return DateTime.MinValue;
    }

    /// <summary>True when the appointment repeats and time's date is not its first occurrence's.</summary>
    internal static bool IsLaterOccurrence(AppointmentRecord* appointment, DateTime time)
    {
        return appointment->mRepeatType != (int)RenreVo.Appointment.RepeatType.Once
            && time.Date > new DateTime(appointment->mStartTime).Date;
    }
}

/// <summary>
/// A copy of an appointment record's fields. The actions change a copy and hand it to SetState;
/// undo and redo hand back the copies they kept.
/// </summary>
internal sealed unsafe class AppointmentState
{
    internal int mExistence;
    internal DateTime mStartTime;
    internal TimeSpan mDuration;
    internal DateTime mRepeatLastTime;
    internal bool mIsSpecificTime;
    internal int mRepeatType;
    internal ushort mFrequency;
    internal int mWeek;
    internal byte mDaysOfWeek;
    internal string mNotes;
    internal List<DateTime> mExceptions;

    internal static AppointmentState Of(AppointmentRecord* record)
    {
        AppointmentState state = new AppointmentState();
        state.mExistence = record->mExistence;
        state.mStartTime = new DateTime(record->mStartTime);
        state.mDuration = new TimeSpan(record->mDuration);
        state.mRepeatLastTime = new DateTime(record->mRepeatLastTime);
        state.mIsSpecificTime = record->mIsSpecificTime != 0;
        state.mRepeatType = record->mRepeatType;
        state.mFrequency = record->mFrequency;
        state.mWeek = record->mWeek;
        state.mDaysOfWeek = record->mDaysOfWeek;
        state.mNotes = (string)LBWindowsPlatform.String.Target(&record->mNotes);
        state.mExceptions = new List<DateTime>(AppointmentRecord.Exceptions(record));
        return state;
    }

    internal AppointmentState Clone()
    {
        AppointmentState state = (AppointmentState)MemberwiseClone();
        state.mExceptions = new List<DateTime>(mExceptions);
        return state;
    }

    /// <summary>True when the two differ in when the appointment occurs or how long it lasts.</summary>
    private bool ScheduleDiffers(AppointmentState other)
    {
        if (mStartTime != other.mStartTime || mDuration != other.mDuration || mRepeatLastTime != other.mRepeatLastTime
            || mIsSpecificTime != other.mIsSpecificTime || mRepeatType != other.mRepeatType || mFrequency != other.mFrequency
            || mWeek != other.mWeek || mDaysOfWeek != other.mDaysOfWeek || mExceptions.Count != other.mExceptions.Count)
        {
            return true;
        }
        for (int i = 0; i < mExceptions.Count; i++)
        {
            if (mExceptions[i] != other.mExceptions[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives the record these fields and reports what changed: a record that comes into
    /// existence as created, one that leaves it as deleting then deleted, a change of schedule
    /// as changing then changed (with the start time and the duration on their own), notes as
    /// changed notes.
    /// </summary>
    internal void SetState(AppointmentRecord* record)
    {
        ContextData data = ContextData.Of(record->mContext);
        RenreVo.Appointment appointment = RenreVo.Appointment.Wrap(record);
        AppointmentState old = Of(record);
        bool exists = old.mExistence == (int)RenreVo.RecordExistence.Exists;
        bool willExist = mExistence == (int)RenreVo.RecordExistence.Exists;
        if (exists && !willExist)
        {
            data.BroadcastAppointment(c => c.broadcast_OnDeletingAppointment(appointment));
        }
        bool scheduleChanges = exists && willExist && ScheduleDiffers(old);
        if (scheduleChanges)
        {
            data.BroadcastAppointment(c => c.broadcast_OnAppointmentScheduleChanging(appointment));
        }
        record->mExistence = mExistence;
        record->mStartTime = mStartTime.Ticks;
        record->mDuration = mDuration.Ticks;
        record->mRepeatLastTime = mRepeatLastTime.Ticks;
        record->mIsSpecificTime = (byte)(mIsSpecificTime ? 1 : 0);
        record->mRepeatType = mRepeatType;
        record->mFrequency = mFrequency;
        record->mWeek = mWeek;
        record->mDaysOfWeek = mDaysOfWeek;
        LBWindowsPlatform.String.ReleaseHandle(&record->mNotes);
        LBWindowsPlatform.String.Assign(&record->mNotes, mNotes ?? "");
        List<DateTime> exceptions = AppointmentRecord.Exceptions(record);
        exceptions.Clear();
        exceptions.AddRange(mExceptions);
        record->mModificationStamp = data.NewModificationStamp();
        // A task scheduled by the calendar is next due at the next occurrence of its events.
        if (record->mWish != null)
        {
            long scheduled = record->mWish->mScheduledTime;
            Schedule.UpdateScheduledTime(record->mWish);
            if (record->mWish->mScheduledTime != scheduled)
            {
                data.ChangedWish(record->mWish, ContextData.WishChange.Schedule);
            }
        }
        if (!exists && willExist)
        {
            data.BroadcastAppointment(c => c.broadcast_OnCreatedAppointment(appointment));
        }
        else if (exists && !willExist)
        {
            data.BroadcastAppointment(c => c.broadcast_OnDeletedAppointment(appointment));
        }
        if (!willExist)
        {
            return;
        }
        if (scheduleChanges)
        {
            data.BroadcastAppointment(c => c.broadcast_OnAppointmentScheduleChanged(appointment));
            if (old.mStartTime != mStartTime || old.mIsSpecificTime != mIsSpecificTime)
            {
                data.BroadcastAppointment(c => c.broadcast_OnAppointmentStartTimeChanged(appointment));
            }
            if (old.mDuration != mDuration)
            {
                data.BroadcastAppointment(c => c.broadcast_OnAppointmentDurationChanged(appointment));
            }
        }
        if (exists && old.mNotes != mNotes)
        {
            data.BroadcastAppointment(c => c.broadcast_OnAppointmentNotesChanged(appointment));
        }
    }
}

/// <summary>A native appointment edit.</summary>
internal struct ModifyAppointmentAction { }

internal struct SetAppointmentFrequencyAction { }

namespace RenreVo
{
    /// <summary>Reports problems found while reading an exchange file.</summary>
    internal struct WinExchangeFileErrorHandler { }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>True when a sync left other versions of the appointment to choose from.</summary>
    internal static bool appointment_has_annotations(AppointmentRecord* appointment)
    {
        return ContextData.Of(appointment->mContext).HasAnnotations((IntPtr)appointment);
    }

    /// <summary>Marks the appointment as changed now, for sync.</summary>
    internal static void appointment_update_modification_stamp(AppointmentRecord* appointment)
    {
        appointment->mModificationStamp = ContextData.Of(appointment->mContext).NewModificationStamp();
    }

    /// <summary>Merges a new frequency into a frequency edit that is still pending; false when it cannot.</summary>
    internal static bool set_appointment_frequency_action_update(SetAppointmentFrequencyAction* action, Context* context, ushort frequency)
    {
        RenreVo.SetAppointmentFrequencyAction managed = Module1.ProxyActionTarget((global::Action*)action) as RenreVo.SetAppointmentFrequencyAction;
        return managed != null && managed.UpdateFrequency(context, frequency);
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>The occurrences of the context's appointments that start from start until before end, in order.</summary>
    internal static List<KeyValuePair<IntPtr, DateTime>> appointment_occurrences(Context* context, DateTime start, DateTime end)
    {
        List<KeyValuePair<IntPtr, DateTime>> result = new List<KeyValuePair<IntPtr, DateTime>>();
        foreach (IntPtr p in ContextData.Of(context).mAppointments)
        {
            AppointmentRecord* appointment = (AppointmentRecord*)p;
            // The events of a deleted or archived task go with it.
            if (!AppointmentRecord.Exists(appointment) || (appointment->mWish != null && !WishRecord.Exists(appointment->mWish)))
            {
                continue;
            }
            foreach (DateTime time in AppointmentRecord.Occurrences(appointment, start, end))
            {
                result.Add(new KeyValuePair<IntPtr, DateTime>(p, time));
            }
        }
        // A stable sort: occurrences at the same time keep the order of the appointments.
        List<KeyValuePair<IntPtr, DateTime>> sorted = new List<KeyValuePair<IntPtr, DateTime>>(result.Count);
        foreach (KeyValuePair<IntPtr, DateTime> occurrence in System.Linq.Enumerable.OrderBy(result, o => o.Value))
        {
            sorted.Add(occurrence);
        }
        return sorted;
    }
}

internal static unsafe partial class NativeMethods
{
    internal static DateTime appointment_next_occurrence(AppointmentRecord* appointment, DateTime time)
    {
        return AppointmentRecord.NextOccurrence(appointment, time);
    }

    internal static DateTime appointment_prev_occurrence(AppointmentRecord* appointment, DateTime time)
    {
        return AppointmentRecord.PrevOccurrence(appointment, time);
    }

    /// <summary>Takes the schedule and notes of another version of the appointment, keeping its task and existence.</summary>
    internal static void appointment_copy_from(AppointmentRecord* appointment, AppointmentRecord* other)
    {
        AppointmentState state = AppointmentState.Of(other);
        state.mExistence = appointment->mExistence;
        state.SetState(appointment);
    }

    /// <summary>
    /// The first occurrence after time (next) or the last before it (not next) of the existing
    /// appointments of wish, with its appointment; DateTime.MinValue and null when there is none.
    /// </summary>
    private static DateTime WishOccurrence(Context* context, WishRecord* wish, DateTime time, AppointmentRecord** appointment, bool next)
    {
        DateTime best = DateTime.MinValue;
        *appointment = null;
        foreach (IntPtr p in ContextData.Of(context).mAppointments)
        {
            AppointmentRecord* a = (AppointmentRecord*)p;
            if (a->mWish != wish || !AppointmentRecord.Exists(a))
            {
                continue;
            }
            DateTime occurrence = next ? AppointmentRecord.NextOccurrence(a, time) : AppointmentRecord.PrevOccurrence(a, time);
            if (occurrence != DateTime.MinValue && (best == DateTime.MinValue || (next ? occurrence < best : occurrence > best)))
            {
                best = occurrence;
                *appointment = a;
            }
        }
        return best;
    }

    internal static DateTime wish_next_occurrence(Context* context, WishRecord* wish, DateTime time, AppointmentRecord** appointment)
    {
        return WishOccurrence(context, wish, time, appointment, true);
    }

    internal static DateTime wish_prev_occurrence(Context* context, WishRecord* wish, DateTime time, AppointmentRecord** appointment)
    {
        return WishOccurrence(context, wish, time, appointment, false);
    }
}
