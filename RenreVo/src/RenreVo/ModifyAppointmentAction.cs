/*
 * Base for appointment edits; its constructor upcasts the native pointer for the Action base.
 * An edit acts on the selected occurrence of the selected appointment. Its modification flag says
 * how far it reaches in a repeating appointment: the whole appointment (ModifyExisting, also what
 * NeedToAskUser and a non-repeating appointment get), just this occurrence (CreateException: the
 * occurrence leaves the repeats and becomes an appointment of its own, which the edit then changes),
 * or this occurrence and all later ones (Split: the repeats end before it and go on in a new
 * appointment from it, which the edit then changes; at the first occurrence this is the whole
 * appointment). A subclass says what its edit does to the fields in Change; Update merges a
 * later value into the edit while it is still the pending action.
 */
using System;

namespace RenreVo 
{
    public class ModifyAppointmentAction : Action
    {
        internal unsafe ModifyAppointmentAction(global::ModifyAppointmentAction *action) : base((global::Action*)action) {}

        public ModifyAppointmentAction() {}

        /// <summary>An edit of the selected occurrence in context.</summary>
        internal ModifyAppointmentAction(Context context)
        {
            mContext = context;
        }

        public void SetModificationFlag(AppointmentModification flag)
        {
            mFlag = flag;
        }

        /// <summary>
        /// Changes state, the fields of the appointment whose occurrence at time is edited, and
        /// returns the time that occurrence has afterwards.
        /// </summary>
        internal virtual DateTime Change(AppointmentState state, DateTime time)
        {
            return time;
        }

        public override unsafe void Do()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            if (mEdit == null)
            {
                AppointmentRecord* selected = (AppointmentRecord*)data.mSelectedAppointment;
                if (selected == null)
                {
                    return;
                }
                DateTime time = data.mSelectedAppointmentTime;
                if (mFlag == AppointmentModification.CreateException
                    && selected->mRepeatType != (int)Appointment.RepeatType.Once)
                {
                    mStep = new CreateExceptionAppointmentAction(mContext);
                }
                else if (mFlag == AppointmentModification.Split && AppointmentRecord.IsLaterOccurrence(selected, time))
                {
                    mStep = new CreateSplitAppointmentAction(mContext);
                }
                if (mStep != null)
                {
                    mStep.Do();
                }
                mEdit = new AppointmentEdit(data);
                mEdit.mTimeAfter = Change(mEdit.mAfter, mEdit.mTimeBefore);
            }
            else if (mStep != null)
            {
                mStep.Redo();
            }
            mEdit.Redo();
        }

        public override void Undo()
        {
            if (mEdit == null)
            {
                return;
            }
            mEdit.Undo();
            if (mStep != null)
            {
                mStep.Undo();
            }
        }

        /// <summary>
        /// Changes the edited appointment again, from how it is now, when this edit is done and
        /// its appointment is still the selected one; false otherwise.
        /// </summary>
        internal unsafe bool Reapply(global::Context* context)
        {
            if (mEdit == null || context != mContext.Unwrap())
            {
                return false;
            }
            ContextData data = ContextData.Of(mContext.Unwrap());
            if (data.mSelectedAppointment != (IntPtr)mEdit.mRecord)
            {
                return false;
            }
            AppointmentState state = AppointmentState.Of(mEdit.mRecord);
            mEdit.mTimeAfter = Change(state, data.mSelectedAppointmentTime);
            mEdit.mAfter = state;
            mEdit.Redo();
            return true;
        }

        /// <summary>
        /// Moves an appointment so that its occurrence at time comes at newTime: the whole
        /// repeat shifts with it, its exceptions too; weekly days turn with it, and a week of the
        /// month follows the new start.
        /// </summary>
        internal static DateTime Move(AppointmentState state, DateTime time, DateTime newTime)
        {
            int days = (newTime.Date - time.Date).Days;
            state.mStartTime += newTime - time;
            for (int i = 0; i < state.mExceptions.Count; i++)
            {
                state.mExceptions[i] = state.mExceptions[i].AddDays(days);
            }
            if (state.mRepeatType == (int)Appointment.RepeatType.Weekly && state.mDaysOfWeek != 0)
            {
                int turn = ((days % 7) + 7) % 7;
                int mask = state.mDaysOfWeek << turn;
                state.mDaysOfWeek = (byte)((mask | (mask >> 7)) & 0x7f);
            }
            else if (state.mRepeatType == (int)Appointment.RepeatType.WeekOfMonth)
            {
                SetWeekOfMonthFromStart(state);
            }
            return newTime;
        }

        /// <summary>A week-of-month repeat on the week and day of the week of the start.</summary>
        internal static void SetWeekOfMonthFromStart(AppointmentState state)
        {
            state.mWeek = AppointmentRecord.WeekOfMonth(state.mStartTime);
            state.mDaysOfWeek = AppointmentRecord.DayBit(state.mStartTime.DayOfWeek);
        }

        internal Context mContext;
        private AppointmentModification mFlag = AppointmentModification.NeedToAskUser;
        /// <summary>The exception or split made before the edit, or null.</summary>
        private Action mStep;
        private AppointmentEdit mEdit;
    }
}
