/*
 * Walks the occurrences of a document's appointments that fall in a time range, in order of
 * start time. Current is the appointment of the occurrence at hand and AppointmentStartTime its
 * start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenreVo
{
    public unsafe class AppointmentIterator : IEnumerator, IEnumerable
    {
        public AppointmentIterator(Context context, DateTime start, DateTime end)
        {
            mOccurrences = NativeMethods.appointment_occurrences(context.Unwrap(), start, end);
            mIndex = -1;
        }

        public IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }

        public void Reset()
        {
            mIndex = -1;
        }

        public bool MoveNext()
        {
            if (mIndex < mOccurrences.Count)
            {
                mIndex++;
            }
            return mIndex < mOccurrences.Count;
        }

        public Appointment Current
        {
            get
            {
                return mIndex >= 0 && mIndex < mOccurrences.Count ? Appointment.Wrap((AppointmentRecord*)mOccurrences[mIndex].Key) : null;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>The start of the occurrence at hand.</summary>
        public DateTime AppointmentStartTime
        {
            get
            {
                return mOccurrences[mIndex].Value;
            }
        }

        private readonly List<KeyValuePair<IntPtr, DateTime>> mOccurrences;
        private int mIndex;
    }
}
