/*
 * An empty subclass of ModifyAppointmentAction, with all behaviour coming from its base.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentWeekOfMonthAction : ModifyAppointmentAction
    {
        public SetAppointmentWeekOfMonthAction(Context context, Appointment.WeekOfMonth week)
        {
            throw new NotImplementedException("SetAppointmentWeekOfMonthAction");
        }

    }
}
