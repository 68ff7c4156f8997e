/*
 * Sets how long the selected appointment lasts, as far as the modification flag reaches. Update
 * sets it again while the edit is pending.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentDurationAction : ModifyAppointmentAction
    {
        public SetAppointmentDurationAction(Context context, TimeSpan duration) : base(context)
        {
            mDuration = duration;
        }

        public unsafe bool Update(Context context, TimeSpan duration)
        {
            mDuration = duration;
            return Reapply(context.Unwrap());
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mDuration = mDuration;
            return time;
        }

        private TimeSpan mDuration;
    }
}
