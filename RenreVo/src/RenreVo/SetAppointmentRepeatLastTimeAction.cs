/*
 * Derives straight from Action, not ModifyAppointmentAction: sets the last day the selected
 * appointment may repeat on, for the whole appointment; DateTime.MinValue lets it repeat for ever.
 * Update sets it again while the edit is pending.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentRepeatLastTimeAction : Action
    {
        public SetAppointmentRepeatLastTimeAction(Context context, DateTime lastTime)
        {
            mContext = context;
            mLastTime = lastTime;
        }

        public unsafe bool Update(Context context, DateTime lastTime)
        {
            if (mEdit == null || context.Unwrap() != mContext.Unwrap()
                || ContextData.Of(mContext.Unwrap()).mSelectedAppointment != (IntPtr)mEdit.mRecord)
            {
                return false;
            }
            mEdit.mAfter = AppointmentState.Of(mEdit.mRecord);
            mEdit.mAfter.mRepeatLastTime = lastTime;
            mEdit.Redo();
            return true;
        }

        public override unsafe void Do()
        {
            if (mEdit == null)
            {
                ContextData data = ContextData.Of(mContext.Unwrap());
                if (data.mSelectedAppointment == IntPtr.Zero)
                {
                    return;
                }
                mEdit = new AppointmentEdit(data);
                mEdit.mAfter.mRepeatLastTime = mLastTime;
            }
            mEdit.Redo();
        }

        public override void Undo()
        {
            if (mEdit != null)
            {
                mEdit.Undo();
            }
        }

        private readonly Context mContext;
        private readonly DateTime mLastTime;
        private AppointmentEdit mEdit;
    }
}
