/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo
{
    public class SelectAppointmentAction : Action
    {
        public SelectAppointmentAction(Context context, Appointment appointment, DateTime time)
        {
            throw new NotImplementedException("SelectAppointmentAction");
        }

    }
}
