/*
 * Sets how the selected appointment repeats, as far as the modification flag reaches. A weekly
 * repeat with no day chosen takes the start's day of the week; a repeat on a week of the month
 * takes the start's week and day.
 */
using System;

namespace RenreVo {
    public class SetAppointmentRepeatTypeAction : ModifyAppointmentAction
    {
        public SetAppointmentRepeatTypeAction(Context context, Appointment.RepeatType repeatType) : base(context)
        {
            mRepeatType = repeatType;
        }

        internal override DateTime Change(AppointmentState state, DateTime time)
        {
            state.mRepeatType = (int)mRepeatType;
            state.mFrequency = Math.Max((ushort)1, state.mFrequency);
            if (mRepeatType == Appointment.RepeatType.Weekly && state.mDaysOfWeek == 0)
            {
                state.mDaysOfWeek = AppointmentRecord.DayBit(state.mStartTime.DayOfWeek);
            }
            else if (mRepeatType == Appointment.RepeatType.WeekOfMonth)
            {
                SetWeekOfMonthFromStart(state);
            }
            return time;
        }

        private readonly Appointment.RepeatType mRepeatType;
    }
}
