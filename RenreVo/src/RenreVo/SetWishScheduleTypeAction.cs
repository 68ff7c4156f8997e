/*
 * Sets how a task happens: once, routinely, by due date or by calendar. The scheduled time follows
 * the new schedule (see Schedule.UpdateScheduledTime); a task given a due date for the first time is
 * due by the end of today. Undo and Redo put the whole schedule back as it was before and after.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishScheduleTypeAction : Action
	{
        public SetWishScheduleTypeAction(Wish wish, Wish.ScheduleType scheduleType)
        {
            mWish = wish.Unwrap();
            mType = scheduleType;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->Wish.mWishScheduleType = Wish.UnwrapScheduleType(mType);
            if (mType == Wish.ScheduleType.kDueDate && mWish->mScheduledTime == 0)
            {
                mWish->mScheduledTime = DateTime.Today.AddDays(1).Ticks;
            }
            Schedule.UpdateScheduledTime(mWish);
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
        private readonly Wish.ScheduleType mType;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
