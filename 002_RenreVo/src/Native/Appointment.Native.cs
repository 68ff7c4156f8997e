/*
 * The native appointment records and the appointment actions' native parts.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A native appointment record with the repeat fields the Appointment wrapper reads.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct AppointmentRecord
{
    internal RefcountedObject mRefcount;
    internal byte mIsSpecificTime;
    internal int mRepeatType;
    internal ushort mFrequency;
    internal int mWeek;
    internal byte mDaysOfWeek;
}

/// <summary>A native appointment edit.</summary>
public struct ModifyAppointmentAction { }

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

/// <summary>A native place record.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct PlaceRecord
{
    internal RefcountedObject mRefcount;
}

internal static unsafe partial class NativeMethods
{
    internal static PlaceRecord* place_anywhere() { throw new NotImplementedException("NativeMethods.place_anywhere"); }
}
