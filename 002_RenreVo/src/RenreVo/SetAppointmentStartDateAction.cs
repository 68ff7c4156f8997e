/*
 * An empty subclass of ModifyAppointmentAction, with all behaviour coming from its base.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentStartDateAction : ModifyAppointmentAction
    {
        public SetAppointmentStartDateAction(Context context, DateTime startDate)
        {
            throw new NotImplementedException("SetAppointmentStartDateAction");
        }

        public bool Update(Context context, DateTime startDate)
        {
            throw new NotImplementedException("SetAppointmentStartDateAction");
        }

    }
}
