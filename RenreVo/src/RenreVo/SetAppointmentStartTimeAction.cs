/*
 * Moves the selected occurrence to startTime, the same day at another time of day; as far as the
 * modification flag reaches, the appointment moves with it. Update moves it again while the edit is
 * pending.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentStartTimeAction : ModifyAppointmentAction
    {
        public SetAppointmentStartTimeAction(Context context, DateTime startTime) : base(context)
        {
            mStartTime = startTime;
        }

        public unsafe bool Update(Context context, DateTime startTime)
        {
            mStartTime = startTime;
            return Reapply(context.Unwrap());
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            return Move(state, time, mStartTime);
        }

        private DateTime mStartTime;
    }
}
