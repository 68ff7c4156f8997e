/*
 * Walks the occurrences of a document's appointments that fall in a time range, in order of
 * start time. Current is the appointment of the occurrence at hand and AppointmentStartTime its
 * start. Reset (and so each foreach) looks the occurrences up again, so an iterator made before
 * a change walks the appointments as they are after it.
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
            mContext = context;
            mStart = start;
            mEnd = end;
            Reset();
        }

        public IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }

        public unsafe void Reset()
        {
            mOccurrences = NativeMethods.appointment_occurrences(mContext.Unwrap(), mStart, mEnd);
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

        private readonly Context mContext;
        private readonly DateTime mStart;
        private readonly DateTime mEnd;
        private List<KeyValuePair<IntPtr, DateTime>> mOccurrences;
        private int mIndex;
    }
}
