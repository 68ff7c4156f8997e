/*
 * Postpones a task until a day (Task > Postpone Until...): until then it shows as postponed and the
 * to-do list leaves it out; from that day on it is offered again with its due state. Its schedule
 * is not changed. Undo takes the postponement back.
 */
using System;

namespace RenreVo
{
	public unsafe class PostponeAction : Action
	{
        public PostponeAction(Wish wish, DateTime until)
        {
            mWish = wish.Unwrap();
            mUntil = until;
        }

        /// <summary>True for an existing task not done.</summary>
        public static bool CanPostpone(Wish wish)
        {
            return (object)wish != null && wish.Exists && !wish.WishIsDone;
        }

        public override void Do()
        {
            mBefore = new Schedule.State(mWish);
            mWish->mPostponedUntil = mUntil.Ticks;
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
        private readonly DateTime mUntil;
        private Schedule.State mBefore;
        private Schedule.State mAfter;
	}
}
