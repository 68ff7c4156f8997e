/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
using System;

namespace RenreVo {
    public class SetAppointmentRepeatTypeAction : ModifyAppointmentAction
    {
        public SetAppointmentRepeatTypeAction(Context context, Appointment.RepeatType repeatType)
        {
            throw new NotImplementedException("SetAppointmentRepeatTypeAction");
        }

    }
}
