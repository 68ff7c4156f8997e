/*
 * Sets the days of the week a weekly appointment repeats on, as far as the modification flag
 * reaches.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentDaysOfWeekAction : ModifyAppointmentAction
    {
        public SetAppointmentDaysOfWeekAction(Context context, Appointment.DaysOfWeek daysOfWeek) : base(context)
        {
            mDaysOfWeek = daysOfWeek;
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mDaysOfWeek = (byte)mDaysOfWeek;
            return time;
        }

        private readonly Appointment.DaysOfWeek mDaysOfWeek;
    }
}
