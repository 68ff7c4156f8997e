/*
 * Sets the time a task is due by (the date and time pickers of a task by due date); Undo gives it
 * its former time. While the pickers change, Update takes each new time into the same action, so
 * one undo step covers them.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishScheduledTimeAction : Action
	{
        public SetWishScheduledTimeAction(Wish wish, DateTime scheduledTime)
        {
            mWish = wish.Unwrap();
            mTime = scheduledTime;
        }

        /// <summary>Takes scheduledTime as the new time when the action is for wish; false for another wish.</summary>
        public bool Update(Wish wish, DateTime scheduledTime)
        {
            if ((object)wish == null || wish.Unwrap() != mWish)
            {
                return false;
            }
            mTime = scheduledTime;
            Apply();
            return true;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            Apply();
        }

        private void Apply()
        {
            mWish->mScheduledTime = mTime.Ticks;
            Schedule.Changed(mWish, ContextData.WishChange.Schedule);
            mAfter = new Schedule.State(mWish);
        }

        public override void Undo()
        {
            mBefore.Restore(mWish, ContextData.WishChange.Schedule);
        }

        public override void Redo()
        {
            mAfter.Restore(mWish, ContextData.WishChange.Schedule);
        }

        private readonly WishRecord* mWish;
        private DateTime mTime;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
