/*
 * Base for appointment edits; its constructor upcasts the native pointer for the Action base.
 */
using System;

namespace RenreVo 
{
    public class ModifyAppointmentAction : Action
    {
        internal unsafe ModifyAppointmentAction(global::ModifyAppointmentAction *action) : base((global::Action*)action) {}

        public ModifyAppointmentAction() {}

        public void SetModificationFlag(AppointmentModification flag)
        {
            throw new NotImplementedException("ModifyAppointmentAction");
        }
    }
}
