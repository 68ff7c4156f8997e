/*
 * Sends a new repeat frequency, narrowed from uint to ushort, to the native action together with
 * the unwrapped context, and returns the native result.
 * The edit repeats the selected appointment every so many days, weeks, months or years (at least
 * one), as far as the modification flag reaches.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentFrequencyAction : ModifyAppointmentAction
    {
        public SetAppointmentFrequencyAction(Context context, uint frequency) : base(context)
        {
            mFrequency = (ushort)frequency;
        }

        public unsafe bool Update(Context context, uint frequency)
        {
            return NativeMethods.set_appointment_frequency_action_update(
                (global::SetAppointmentFrequencyAction*)this.Unwrap(),
                context.Unwrap(), (ushort)frequency);
        }

        /// <summary>What the native update does: merges frequency into this pending edit.</summary>
        internal unsafe bool UpdateFrequency(global::Context* context, ushort frequency)
        {
            mFrequency = frequency;
            return Reapply(context);
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mFrequency = Math.Max((ushort)1, mFrequency);
            return time;
        }

        private ushort mFrequency;
    }
}
