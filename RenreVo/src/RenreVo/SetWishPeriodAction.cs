/*
 * Sets how often a routine task happens ("Every"): it is next due that long after it was last
 * done. Undo gives it its former period and due time.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishPeriodAction : Action
	{
        public SetWishPeriodAction(Wish wish, TimeSpan period)
        {
            mWish = wish.Unwrap();
            mPeriod = period;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->mPeriod = mPeriod.Ticks;
            Schedule.UpdateScheduledTime(mWish);
            Schedule.Changed(mWish, ContextData.WishChange.Period);
            mAfter = new Schedule.State(mWish);
        }

        public override void Undo()
        {
            mBefore.Restore(mWish, ContextData.WishChange.Period);
        }

        public override void Redo()
        {
            mAfter.Restore(mWish, ContextData.WishChange.Period);
        }

        private readonly WishRecord* mWish;
        private readonly TimeSpan mPeriod;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
