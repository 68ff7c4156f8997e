/*
 * Selects one occurrence of an appointment, the one that starts at time, in place of whatever was
 * selected; undo selects that again.
 */
using System;

namespace RenreVo
{
    public class SelectAppointmentAction : Action
    {
        public SelectAppointmentAction(Context context, Appointment appointment, DateTime time)
        {
            mContext = context;
            mAppointment = appointment;
            mTime = time;
        }

        public override unsafe void Do()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            mSelection = new SelectionMemo(data);
            data.SelectAppointment(mAppointment.Unwrap(), mTime, false);
        }

        public override unsafe void Undo()
        {
            mSelection.Restore(ContextData.Of(mContext.Unwrap()));
        }

        private readonly Context mContext;
        private readonly Appointment mAppointment;
        private readonly DateTime mTime;
        private SelectionMemo mSelection;
    }
}
