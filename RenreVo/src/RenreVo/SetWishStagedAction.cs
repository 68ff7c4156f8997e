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
            Module.WishSetStaged((WishRecordBase*)mWish, mStaged);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
        }

        public override void Undo()
        {
            Module.WishSetStaged((WishRecordBase*)mWish, mOldStaged);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
        }

        private readonly WishRecord* mWish;
        private readonly bool mStaged;
        private bool mOldStaged;
	}
}
