/*
 * Catches up a past-due repeating task without doing it, so no credit is earned: the occurrences
 * it missed are dropped and it counts from now (a routine task is next due a period from now, a task
 * by calendar at the event's next occurrence from now), showing as caught up until that occurrence
 * comes due. Undo puts the schedule back.
 */
using System;

namespace RenreVo
{
	public unsafe class CatchUpAction : Action
	{
        public CatchUpAction(Wish wish)
        {
            mWish = wish.Unwrap();
        }

        /// <summary>True for an existing repeating task not done that is past due.</summary>
        public static bool CanCatchUp(Wish wish)
        {
            return (object)wish != null && wish.Exists && !wish.WishIsDone && Schedule.IsRepeating(wish.Unwrap())
                && Schedule.Compute(wish.Unwrap(), DateTime.Now) == Wish.DueFlag.kPastDueFlag;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->mLastDone = DateTime.Now.Ticks;
            Schedule.UpdateScheduledTime(mWish);
            mWish->Wish.mDueFlag = (int)Wish.DueFlag.kCaughtUpFlag;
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
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
