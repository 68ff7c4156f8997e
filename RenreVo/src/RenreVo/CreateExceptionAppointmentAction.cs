/*
 * Takes the selected occurrence of a repeating appointment out of its repeats (an exception on
 * that date) and makes it an appointment of its own that happens once, at the same time, with the
 * same duration, time choice and notes, for the same task. The new appointment becomes the
 * selection, as a replica of the occurrence. An edit of just one occurrence does this first.
 */
using System;

namespace RenreVo 
{
    public partial class CreateExceptionAppointmentAction : Action
    {
        /// <summary>An exception for the selected occurrence in context.</summary>
        internal CreateExceptionAppointmentAction(Context context)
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
                mOriginalAfter.mExceptions.Add(mTime.Date);
                mCreated = AppointmentRecord.New(mContext.Unwrap(), mOriginal->mWish, mTime, mOriginalBefore.mIsSpecificTime);
                data.mAppointments.Add((IntPtr)mCreated);
                mCreatedAfter = AppointmentState.Of(mCreated);
                mCreatedAfter.mExistence = (int)RecordExistence.Exists;
                mCreatedAfter.mDuration = mOriginalBefore.mDuration;
                mCreatedAfter.mNotes = mOriginalBefore.mNotes;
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
