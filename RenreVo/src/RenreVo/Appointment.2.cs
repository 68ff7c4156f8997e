/*
 * Appointment is a read-only managed view over a native appointment record, reached through a raw
 * pointer. The enums give its repeat fields their meaning, and each property casts the raw value
 * it reads. Instances come only from Wrap, which maps a null pointer to null. The constructor adds
 * a reference, so the native record stays alive while the view holds it.
 */
using System;
using System.Runtime.InteropServices;
namespace RenreVo {
    public sealed class Appointment {
	[ Flags ]
	    public enum DaysOfWeek : byte {
	    /// <summary>
	    /// Single-bit flags, Sunday = 1 up to Saturday = 64, so days combine with bitwise OR.
	    /// Monday | Wednesday gives 10.
	    /// </summary>
	    Saturday = 64,
		Friday = 32,
		Thursday = 16,
		Wednesday = 8,
		Tuesday = 4,
		Monday = 2,
		Sunday = 1,
		None = 0
		};
		
    	public enum RepeatType {
    	    Yearly = 5,
                DateOfMonth = 4,
                WeekOfMonth = 3,
                Weekly = 2,
                EveryNDays = 1,
                Once = 0
                };
    	
                public enum WeekOfMonth {
                /// <summary>
                /// Last sits outside the 0..3 run so that "last week" stays distinct from "fourth
                /// week", even in months with five weeks.
                /// </summary>
                Last = -1,
		Fourth = 3,
		Third = 2,
		Second = 1,
		First = 0
		}
		unsafe private AppointmentRecord* mAppointment;
		public unsafe bool IsSpecificTime {[return: MarshalAs(UnmanagedType.U1)] get { return mAppointment->isSpecificTime(); } }
		public unsafe RepeatType AppointmentRepeatType {get {return (RepeatType)mAppointment->howOften;} }
		public unsafe int RepeatFrequency {get {return mAppointment->frequency; } }
		public unsafe WeekOfMonth RepeatWeek {get { return (WeekOfMonth)mAppointment->weekOfMonth; } }
		public unsafe DaysOfWeek RepeatDaysOfWeek {get {return (DaysOfWeek)mAppointment->daysOfWeek; } }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasAnnotations() {return mAppointment->hasAnnotations();}
		
		public unsafe void UpdateModificationStamp() {mAppointment->updateModificationStamp(); }
		/// <summary>
		/// Unwrap returns this same pointer to interop calls.
		/// </summary>
		internal static unsafe Appointment Wrap(AppointmentRecord* appt) { 
		    return appt == null ? null : new Appointment(appt);
		}
		internal unsafe AppointmentRecord* Unwrap() {return mAppointment;}
		/// <summary>
		/// The cast to RefcountedObject relies on the record type deriving from it.
		/// </summary>
		private unsafe Appointment(AppointmentRecord* appt) { mAppointment = appt; ((RefcountedObject*)mAppointment)->addRef(); }

    }
}
