/*
 * Sets whether a task's subtasks are completed in order ("Complete subtasks in order"): while set,
 * the to-do list offers only the first subtask not yet completely done. Undo sets it back.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishStagedAction : Action
	{
        public SetWishStagedAction(Wish wish, bool staged)
        {
            mWish = wish.Unwrap();
            mStaged = staged;
        }

        public override void Do()
        {
            mOldStaged = mWish->Wish.mWishIsStaged;
            Module.fek((WishRecordBase*)mWish, mStaged);
            Module.fdy((WishRecordBase*)mWish);
        }

        public override void Undo()
        {
            Module.fek((WishRecordBase*)mWish, mOldStaged);
            Module.fdy((WishRecordBase*)mWish);
        }

        private readonly WishRecord* mWish;
        private readonly bool mStaged;
        private bool mOldStaged;
	}
}
