/*
 * Sets the time a task was last done, from which its next due time follows (the "Next:" popup of a
 * task by calendar sets it to the occurrence before the one chosen; DateTime.MinValue for never).
 * No credit is earned or taken. Undo gives the task its former time and due time.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishLastDoneAction : Action
	{
        public SetWishLastDoneAction(Wish wish, DateTime lastDone)
        {
            mWish = wish.Unwrap();
            mLastDone = lastDone;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->mLastDone = mLastDone.Ticks;
            Schedule.UpdateScheduledTime(mWish);
            Schedule.Changed(mWish, ContextData.WishChange.LastDone);
            mAfter = new Schedule.State(mWish);
        }

        public override void Undo()
        {
            mBefore.Restore(mWish, ContextData.WishChange.LastDone);
        }

        public override void Redo()
        {
            mAfter.Restore(mWish, ContextData.WishChange.LastDone);
        }

        private readonly WishRecord* mWish;
        private readonly DateTime mLastDone;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
