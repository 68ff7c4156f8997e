/*
 * Sends a new repeat frequency, narrowed from uint to ushort, to the native action together with
 * the unwrapped context, and returns the native result.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentFrequencyAction : ModifyAppointmentAction
    {
        public SetAppointmentFrequencyAction(Context context, uint frequency)
        {
            throw new NotImplementedException("SetAppointmentFrequencyAction");
        }

        public unsafe bool Update(Context context, uint frequency)
        {
            return NativeMethods.set_appointment_frequency_action_update(
                (global::SetAppointmentFrequencyAction*)this.Unwrap(),
                context.Unwrap(), (ushort)frequency);
        }
    }
}
