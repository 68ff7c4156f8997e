/*
 * Derives straight from Action, not ModifyAppointmentAction, and adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentRepeatLastTimeAction : Action
    {
        public SetAppointmentRepeatLastTimeAction(Context context, DateTime lastTime)
        {
            throw new NotImplementedException("SetAppointmentRepeatLastTimeAction");
        }

        public bool Update(Context context, DateTime lastTime)
        {
            throw new NotImplementedException("SetAppointmentRepeatLastTimeAction");
        }

    }
}
