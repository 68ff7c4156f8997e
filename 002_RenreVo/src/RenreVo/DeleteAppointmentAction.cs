/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class DeleteAppointmentAction : ModifyAppointmentAction
    {
        public DeleteAppointmentAction(Context context)
        {
            throw new NotImplementedException("DeleteAppointmentAction");
        }

    }
}
