/*
 * Creates an appointment for a task that happens once at start, with or without a specific time,
 * and selects it so that its details show. Undo takes it out of existence again and puts back the
 * selection it replaced; redo brings the same appointment back.
 */
using System;

namespace RenreVo 
{
    public partial class CreateAppointmentAction : Action
    {
        public CreateAppointmentAction(Context context, Wish wish, DateTime start, bool isSpecificTime)
        {
            mContext = context;
            mWish = wish;
            mStart = start;
            mIsSpecificTime = isSpecificTime;
        }

        public override unsafe void Do()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            mSelection = new SelectionMemo(data);
            if (mRecord == null)
            {
                mRecord = AppointmentRecord.New(mContext.Unwrap(), mWish.Unwrap(), mStart, mIsSpecificTime);
                data.mAppointments.Add((IntPtr)mRecord);
            }
            AppointmentState state = AppointmentState.Of(mRecord);
            state.mExistence = (int)RecordExistence.Exists;
            state.SetState(mRecord);
            data.SelectAppointment(mRecord, mStart, false);
        }

        public override unsafe void Undo()
        {
            AppointmentState state = AppointmentState.Of(mRecord);
            state.mExistence = (int)RecordExistence.DoesNotExist;
            state.SetState(mRecord);
            mSelection.Restore(ContextData.Of(mContext.Unwrap()));
        }

        private readonly Context mContext;
        private readonly Wish mWish;
        private readonly DateTime mStart;
        private readonly bool mIsSpecificTime;
        private unsafe AppointmentRecord* mRecord;
        private SelectionMemo mSelection;
    }
}
