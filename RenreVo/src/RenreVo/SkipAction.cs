/*
 * Skips the occurrence of a repeating task that is at hand (coming due, due or past due) without
 * doing it, so no credit is earned: the task counts from that occurrence (a routine task from its
 * due time, a task by calendar from the event's occurrence), and shows as skipped until its next
 * occurrence comes due. Undo puts the schedule back.
 */
using System;

namespace RenreVo
{
	public unsafe class SkipAction : Action
	{
        public SkipAction(Wish wish)
        {
            mWish = wish.Unwrap();
        }

        /// <summary>True for an existing repeating task not done whose occurrence is at hand.</summary>
        public static bool CanSkip(Wish wish)
        {
            if ((object)wish == null || !wish.Exists || wish.WishIsDone || !Schedule.IsRepeating(wish.Unwrap()))
            {
                return false;
            }
            switch (Schedule.Compute(wish.Unwrap(), DateTime.Now))
            {
                case Wish.DueFlag.kComingDueFlag:
                case Wish.DueFlag.kDueFlag:
                case Wish.DueFlag.kPastDueFlag:
                    return true;
            }
            return false;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            Schedule.UpdateScheduledTime(mWish);
            mWish->mLastDone = mWish->mScheduledTime;
            Schedule.UpdateScheduledTime(mWish);
            mWish->Wish.mDueFlag = (int)Wish.DueFlag.kSkippedFlag;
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
