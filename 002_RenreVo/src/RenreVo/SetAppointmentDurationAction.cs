/*
 * An empty subclass of ModifyAppointmentAction, with all behaviour coming from its base.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentDurationAction : ModifyAppointmentAction
    {
        public SetAppointmentDurationAction(Context context, TimeSpan duration)
        {
            throw new NotImplementedException("SetAppointmentDurationAction");
        }

        public bool Update(Context context, TimeSpan duration)
        {
            throw new NotImplementedException("SetAppointmentDurationAction");
        }

    }
}
