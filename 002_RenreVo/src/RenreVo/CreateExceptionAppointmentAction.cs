/*
 * An empty subclass of Action, with all behaviour coming from the base.
 */
using System;

namespace RenreVo 
{
    public class CreateExceptionAppointmentAction : Action
    {
    }
}
