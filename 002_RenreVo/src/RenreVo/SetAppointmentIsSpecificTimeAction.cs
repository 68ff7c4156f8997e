/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentIsSpecificTimeAction : ModifyAppointmentAction
    {
        public SetAppointmentIsSpecificTimeAction(Context context, bool isSpecificTime)
        {
            throw new NotImplementedException("SetAppointmentIsSpecificTimeAction");
        }

    }
}
