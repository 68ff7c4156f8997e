/*
 * Moves the selected occurrence to the day (and time) of startDate; as far as the modification
 * flag reaches, the appointment moves with it. Update moves it again while the edit is pending.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentStartDateAction : ModifyAppointmentAction
    {
        public SetAppointmentStartDateAction(Context context, DateTime startDate) : base(context)
        {
            mStartDate = startDate;
        }

        public unsafe bool Update(Context context, DateTime startDate)
        {
            mStartDate = startDate;
            return Reapply(context.Unwrap());
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            return Move(state, time, mStartDate);
        }

        private DateTime mStartDate;
    }
}
