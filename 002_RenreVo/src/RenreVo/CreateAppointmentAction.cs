/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class CreateAppointmentAction : Action
    {
        public CreateAppointmentAction(Context context, Wish wish, DateTime start, bool isSpecificTime)
        {
            throw new NotImplementedException("CreateAppointmentAction");
        }

    }
}
