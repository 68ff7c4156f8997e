/*
 * What the program reads of an appointment (an event on the calendar): the task it belongs to,
 * its start, duration, notes and the end of its repeats, and its occurrences.
 */
using System;

namespace RenreVo
{
    public sealed unsafe partial class Appointment
    {
        /// <summary>The task the event is for.</summary>
        public Wish Wish
        {
            get
            {
                return Wish.Wrap(mAppointment->mWish);
            }
        }

        /// <summary>The start of the first occurrence.</summary>
        public DateTime StartTime
        {
            get
            {
                return new DateTime(mAppointment->mStartTime);
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return new TimeSpan(mAppointment->mDuration);
            }
        }

        /// <summary>The last day a repeating event may occur on; DateTime.MinValue when it repeats for ever.</summary>
        public DateTime RepeatLastTime
        {
            get
            {
                return new DateTime(mAppointment->mRepeatLastTime);
            }
        }

        public string Notes
        {
            get
            {
                return (string)LBWindowsPlatform.String.Target(&mAppointment->mNotes);
            }
        }

        /// <summary>True when an occurrence starts from start until before end.</summary>
        public bool OccursBetween(DateTime start, DateTime end)
        {
            return AppointmentRecord.Occurrences(mAppointment, start, end).Count > 0;
        }

        /// <summary>The first occurrence after time, or DateTime.MinValue when there is none.</summary>
        public DateTime NextOccurrence(DateTime time)
        {
            return NativeMethods.appointment_next_occurrence(mAppointment, time);
        }

        /// <summary>The last occurrence before time, or DateTime.MinValue when there is none.</summary>
        public DateTime PrevOccurrence(DateTime time)
        {
            return NativeMethods.appointment_prev_occurrence(mAppointment, time);
        }

        /// <summary>Takes the data of another version of this event (a sync annotation).</summary>
        public void CopyFrom(Appointment other)
        {
            NativeMethods.appointment_copy_from(mAppointment, other.mAppointment);
        }

        public static bool operator ==(Appointment lhs, Appointment rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if ((object)lhs == null || (object)rhs == null)
            {
                return false;
            }
            return lhs.mAppointment == rhs.mAppointment;
        }

        public static bool operator !=(Appointment lhs, Appointment rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Appointment);
        }

        public override int GetHashCode()
        {
            return ((IntPtr)mAppointment).GetHashCode();
        }
    }
}
