/*
 * Gives the selected appointment a specific time of day, or takes it away (the event then lasts
 * the day), as far as the modification flag reaches.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentIsSpecificTimeAction : ModifyAppointmentAction
    {
        public SetAppointmentIsSpecificTimeAction(Context context, bool isSpecificTime) : base(context)
        {
            mIsSpecificTime = isSpecificTime;
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mIsSpecificTime = mIsSpecificTime;
            return time;
        }

        private readonly bool mIsSpecificTime;
    }
}
