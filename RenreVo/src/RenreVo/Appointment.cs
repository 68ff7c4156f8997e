/*
 * Exposes a native appointment record to managed code through read-only properties that read its
 * recurrence fields from the stored pointer on every call and cast them to the enums declared
 * here. Wrap turns a native pointer into a managed wrapper, and Unwrap hands the stored pointer
 * back for native calls.
 */
using System;

namespace RenreVo 
{
    public sealed unsafe partial class Appointment
    {
        /// <summary>
        /// One bit per day with Sunday lowest, so Monday and Wednesday together give 2 | 8 = 10 and
        /// None is 0.
        /// </summary>
        [Flags]
        public enum DaysOfWeek : byte
        {
            None      = 0,
            Sunday    = 1 << 0,
            Monday    = 1 << 1,
            Tuesday   = 1 << 2,
            Wednesday = 1 << 3,
            Thursday  = 1 << 4,
            Friday    = 1 << 5,
            Saturday  = 1 << 6,
        }

        public enum WeekOfMonth
        {
            First  = 0,
            Second = 1,
            Third  = 2,
            Fourth = 3,
            /// <summary>
            /// Last is -1, so it stays apart from the zero-based counts First (0) to Fourth (3).
            /// </summary>
            Last   = -1
        }

        public enum RepeatType
        {
            Once        = 0,
            EveryNDays  = 1,
            Weekly      = 2,
            WeekOfMonth = 3,
            DateOfMonth = 4,
            Yearly      = 5,
            Never       = Once,
            NoRepeat    = Once,
            Daily       = EveryNDays,
            NthWeek     = WeekOfMonth,
            Monthly     = DateOfMonth,
        }

        public bool IsSpecificTime
        {
            // Any nonzero native value counts as true, not just 1.
            get { return mAppointment->mIsSpecificTime != 0; }
        }

        public RepeatType AppointmentRepeatType
        {
            get { return (RepeatType)mAppointment->mRepeatType; }
        }

        public int RepeatFrequency
        {
            get { return mAppointment->mFrequency; }
        }

        public WeekOfMonth RepeatWeek
        {
            get { return (WeekOfMonth)mAppointment->mWeek; }
        }

        public DaysOfWeek RepeatDaysOfWeek
        {
            get { return (DaysOfWeek)mAppointment->mDaysOfWeek; }
        }

        public bool HasAnnotations()
        {
	        return NativeMethods.appointment_has_annotations( mAppointment );
        }

        public void UpdateModificationStamp()
        {
            NativeMethods.appointment_update_modification_stamp(mAppointment);
        }
        
        internal static unsafe Appointment Wrap(AppointmentRecord *appt)
        {
            // A null record yields null rather than a wrapper, so callers must check the result
            // before use.
            return appt != null ? new Appointment(appt) : null;
        }

        internal unsafe AppointmentRecord * Unwrap()
        {
            return mAppointment;
        }

        private unsafe Appointment(AppointmentRecord* appt) { mAppointment = appt; ((RefcountedObject*)mAppointment)->addRef(); }

        private unsafe AppointmentRecord *mAppointment;
    }
}
