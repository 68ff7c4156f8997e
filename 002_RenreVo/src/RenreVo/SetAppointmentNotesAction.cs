/*
 * Derives straight from Action, not ModifyAppointmentAction, and adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentNotesAction : Action
    {
        public SetAppointmentNotesAction(Context context, string notes)
        {
            throw new NotImplementedException("SetAppointmentNotesAction");
        }

    }
}
