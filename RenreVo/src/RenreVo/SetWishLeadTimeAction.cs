/*
 * Sets a task's lead time: how long before its due time it counts as due (and, one lead time
 * earlier still, as coming due). Undo gives it its former lead time.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishLeadTimeAction : Action
	{
        public SetWishLeadTimeAction(Wish wish, TimeSpan leadTime)
        {
            mWish = wish.Unwrap();
            mLeadTime = leadTime;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->mLeadTime = mLeadTime.Ticks;
            Schedule.Changed(mWish, ContextData.WishChange.LeadTime);
            mAfter = new Schedule.State(mWish);
        }

        public override void Undo()
        {
            mBefore.Restore(mWish, ContextData.WishChange.LeadTime);
        }

        public override void Redo()
        {
            mAfter.Restore(mWish, ContextData.WishChange.LeadTime);
        }

        private readonly WishRecord* mWish;
        private readonly TimeSpan mLeadTime;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
