/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentDaysOfWeekAction : ModifyAppointmentAction
    {
        public SetAppointmentDaysOfWeekAction(Context context, Appointment.DaysOfWeek daysOfWeek)
        {
            throw new NotImplementedException("SetAppointmentDaysOfWeekAction");
        }

    }
}
