/*
 * The native appointment records and the appointment actions' native parts.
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

    /// <summary>The start times of the appointment's occurrences from start until before end.</summary>
    internal static List<DateTime> Occurrences(AppointmentRecord* appointment, DateTime start, DateTime end)
    {
        List<DateTime> result = new List<DateTime>();
        DateTime first = new DateTime(appointment->mStartTime);
        if (appointment->mRepeatType == (int)RenreVo.Appointment.RepeatType.Once && first >= start && first < end)
        {
            result.Add(first);
        }
        return result;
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
    internal static bool appointment_has_annotations(AppointmentRecord* appointment) { throw new NotImplementedException("NativeMethods.appointment_has_annotations"); }
    internal static void appointment_update_modification_stamp(AppointmentRecord* appointment) { throw new NotImplementedException("NativeMethods.appointment_update_modification_stamp"); }
    internal static bool set_appointment_frequency_action_update(SetAppointmentFrequencyAction* action, Context* context, ushort frequency) { throw new NotImplementedException("NativeMethods.set_appointment_frequency_action_update"); }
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
            if (appointment->mExistence != (int)RenreVo.RecordExistence.Exists)
            {
                continue;
            }
            foreach (DateTime time in AppointmentRecord.Occurrences(appointment, start, end))
            {
                result.Add(new KeyValuePair<IntPtr, DateTime>(p, time));
            }
        }
        result.Sort((a, b) => a.Value.CompareTo(b.Value));
        return result;
    }
}

internal static unsafe partial class NativeMethods
{
    internal static DateTime appointment_next_occurrence(AppointmentRecord* appointment, DateTime time) { throw new NotImplementedException("NativeMethods.appointment_next_occurrence"); }
    internal static DateTime appointment_prev_occurrence(AppointmentRecord* appointment, DateTime time) { throw new NotImplementedException("NativeMethods.appointment_prev_occurrence"); }
    internal static void appointment_copy_from(AppointmentRecord* appointment, AppointmentRecord* other) { throw new NotImplementedException("NativeMethods.appointment_copy_from"); }
}
