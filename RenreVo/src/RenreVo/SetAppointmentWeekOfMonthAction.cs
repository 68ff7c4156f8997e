/*
 * Sets the week of the month (first to fourth, or last) a monthly-by-week appointment repeats in,
 * as far as the modification flag reaches.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentWeekOfMonthAction : ModifyAppointmentAction
    {
        public SetAppointmentWeekOfMonthAction(Context context, Appointment.WeekOfMonth week) : base(context)
        {
            mWeek = week;
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mWeek = (int)mWeek;
            return time;
        }

        private readonly Appointment.WeekOfMonth mWeek;
    }
}
