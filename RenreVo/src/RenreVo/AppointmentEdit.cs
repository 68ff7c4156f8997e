/*
 * What the appointment actions keep to undo and redo themselves. SelectionMemo is the selection of
 * a context (a wish, a place, or an occurrence of an appointment, or nothing) and puts it back.
 * AppointmentEdit is one change of one appointment record: its fields before and after and the
 * selected occurrence's time before and after, so that undo and redo hand the record a kept copy.
 */
using System;

namespace RenreVo
{
    /// <summary>The selection of a context at one moment.</summary>
    internal sealed unsafe class SelectionMemo
    {
        private readonly IntPtr mWish;
        private readonly IntPtr mPlace;
        private readonly IntPtr mAppointment;
        private readonly DateTime mTime;

        internal SelectionMemo(ContextData data)
        {
            mWish = data.mSelectedWish;
            mPlace = data.mSelectedPlace;
            mAppointment = data.mSelectedAppointment;
            mTime = data.mSelectedAppointmentTime;
        }

        /// <summary>Selects again what was selected, telling the wrappers unless it is selected already.</summary>
        internal void Restore(ContextData data)
        {
            if (mAppointment != IntPtr.Zero)
            {
                if (data.mSelectedAppointment != mAppointment || data.mSelectedAppointmentTime != mTime)
                {
                    data.SelectAppointment((AppointmentRecord*)mAppointment, mTime, false);
                }
            }
            else if (mWish != IntPtr.Zero)
            {
                if (data.mSelectedWish != mWish)
                {
                    data.SelectWish((WishRecord*)mWish);
                }
            }
            else if (mPlace != IntPtr.Zero)
            {
                if (data.mSelectedPlace != mPlace)
                {
                    data.SelectPlace((PlaceRecord*)mPlace);
                }
            }
            else
            {
                data.Deselect();
            }
        }
    }

    /// <summary>One change of one appointment, kept for undo and redo.</summary>
    internal sealed unsafe class AppointmentEdit
    {
        internal readonly AppointmentRecord* mRecord;
        internal readonly AppointmentState mBefore;
        internal AppointmentState mAfter;
        internal readonly DateTime mTimeBefore;
        internal DateTime mTimeAfter;

        /// <summary>A change of the selected appointment, starting from how it is now.</summary>
        internal AppointmentEdit(ContextData data)
        {
            mRecord = (AppointmentRecord*)data.mSelectedAppointment;
            mBefore = AppointmentState.Of(mRecord);
            mAfter = mBefore.Clone();
            mTimeBefore = data.mSelectedAppointmentTime;
            mTimeAfter = mTimeBefore;
        }

        internal void Redo()
        {
            Apply(mAfter, mTimeAfter);
        }

        internal void Undo()
        {
            Apply(mBefore, mTimeBefore);
        }

        /// <summary>
        /// Gives the record state. The selected occurrence moves to time first, so that what is
        /// told of the change finds it there; a record that leaves existence is deselected, and one
        /// that exists and is not selected is selected at time.
        /// </summary>
        private void Apply(AppointmentState state, DateTime time)
        {
            ContextData data = ContextData.Of(mRecord->mContext);
            bool selected = data.mSelectedAppointment == (IntPtr)mRecord;
            if (selected)
            {
                data.mSelectedAppointmentTime = time;
            }
            state.SetState(mRecord);
            if (state.mExistence == (int)RecordExistence.Exists)
            {
                if (!selected)
                {
                    data.SelectAppointment(mRecord, time, false);
                }
            }
            else if (selected)
            {
                data.Deselect();
            }
        }
    }
}
