/*
 * Marks a task done, or not done again (its check box, Space in a list, Task > Mark as Done):
 * being done earns the task its credit now. Undo takes the completion back, or gives back the
 * one taken, and puts back the task's schedule and last time done as they were; Redo does the same change at the same
 * time as Do.
 */
using System;
using System.Collections.Generic;

namespace RenreVo
{
	public unsafe class CheckBoxAction : Action
	{
        public CheckBoxAction(Context context, Wish wish)
        {
            mWish = wish.Unwrap();
        }

        public override void Do()
        {
            ContextData data = WishEdits.Data(mWish);
            mWasDone = mWish->Wish.mWishIsDone;
            mScheduledTime = mWish->mScheduledTime;
            mLastDone = mWish->mLastDone;
            mDueFlag = mWish->Wish.mDueFlag;
            List<DateTime> completions = WishRecord.Completions(mWish);
            if (mWasDone)
            {
                mTime = completions.Count > 0 ? completions[completions.Count - 1] : DateTime.Now;
            }
            else if (mTime == DateTime.MinValue)
            {
                mTime = DateTime.Now;
            }
            data.SetDone(mWish, !mWasDone, mTime);
        }

        public override void Undo()
        {
            ContextData data = WishEdits.Data(mWish);
            data.SetDone(mWish, mWasDone, mTime);
            mWish->Wish.mDueFlag = mDueFlag;
            if (mWish->mLastDone != mLastDone)
            {
                mWish->mLastDone = mLastDone;
                data.ChangedWish(mWish, ContextData.WishChange.LastDone);
            }
            if (mWish->mScheduledTime != mScheduledTime)
            {
                mWish->mScheduledTime = mScheduledTime;
                data.ChangedWish(mWish, ContextData.WishChange.Schedule);
            }
        }

        private readonly WishRecord* mWish;
        private bool mWasDone;
        private DateTime mTime;
        private long mScheduledTime;
        private long mLastDone;
        private int mDueFlag;
	}
}
