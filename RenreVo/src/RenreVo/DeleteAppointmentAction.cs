/*
 * Deletes the selected appointment, as far as its modification flag reaches: the whole appointment,
 * just the selected occurrence, or it and all later ones. The deleted appointment is deselected;
 * undo brings it back and selects it again.
 */
using System;

namespace RenreVo 
{
    public partial class DeleteAppointmentAction : ModifyAppointmentAction
    {
        public DeleteAppointmentAction(Context context) : base(context)
        {
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mExistence = (int)RecordExistence.Deleted;
            return time;
        }
    }
}
