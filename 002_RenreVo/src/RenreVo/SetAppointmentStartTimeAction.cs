/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentStartTimeAction : ModifyAppointmentAction
    {
        public SetAppointmentStartTimeAction(Context context, DateTime startTime)
        {
            throw new NotImplementedException("SetAppointmentStartTimeAction");
        }

        public bool Update(Context context, DateTime startTime)
        {
            throw new NotImplementedException("SetAppointmentStartTimeAction");
        }

    }
}
