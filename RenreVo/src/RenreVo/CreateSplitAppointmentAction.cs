/*
 * Splits a repeating appointment at its selected occurrence: the repeats end on the day before it,
 * and a new appointment with the same repeats, duration, time choice, notes and exceptions goes on
 * from it, for the same task and up to the same ending. The new appointment becomes the selection,
 * as a replica of the occurrence. An edit of an occurrence and all later ones does this first.
 */
using System;

namespace RenreVo 
{
    public partial class CreateSplitAppointmentAction : Action
    {
        /// <summary>A split at the selected occurrence in context.</summary>
        internal CreateSplitAppointmentAction(Context context)
        {
            mContext = context;
        }

        public override unsafe void Do()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            if (mOriginal == null)
            {
                mSelection = new SelectionMemo(data);
                mOriginal = (AppointmentRecord*)data.mSelectedAppointment;
                mTime = data.mSelectedAppointmentTime;
                mOriginalBefore = AppointmentState.Of(mOriginal);
                mOriginalAfter = mOriginalBefore.Clone();
                mOriginalAfter.mRepeatLastTime = mTime.Date.AddDays(-1);
                mCreated = AppointmentRecord.New(mContext.Unwrap(), mOriginal->mWish, mTime, mOriginalBefore.mIsSpecificTime);
                data.mAppointments.Add((IntPtr)mCreated);
                mCreatedAfter = mOriginalBefore.Clone();
                mCreatedAfter.mExistence = (int)RecordExistence.Exists;
                mCreatedAfter.mStartTime = mTime;
            }
            mOriginalAfter.SetState(mOriginal);
            mCreatedAfter.SetState(mCreated);
            data.SelectAppointment(mCreated, mTime, true);
        }

        public override unsafe void Undo()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            AppointmentState gone = mCreatedAfter.Clone();
            gone.mExistence = (int)RecordExistence.DoesNotExist;
            gone.SetState(mCreated);
            mOriginalBefore.SetState(mOriginal);
            mSelection.Restore(data);
        }

        private readonly Context mContext;
        private SelectionMemo mSelection;
        private unsafe AppointmentRecord* mOriginal;
        private unsafe AppointmentRecord* mCreated;
        private DateTime mTime;
        private AppointmentState mOriginalBefore;
        private AppointmentState mOriginalAfter;
        private AppointmentState mCreatedAfter;
    }
}
