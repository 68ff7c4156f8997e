/*
 * Sets how important a task is (0 none to 1 essential), from the importance slider; Undo gives it
 * its former importance. While the slider moves, Update takes each new value into the same action,
 * so one undo step covers the whole drag.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishImportanceAction : Action
	{
        public SetWishImportanceAction(Wish wish, double importance)
        {
            mWish = wish.Unwrap();
            mImportance = importance;
        }

        /// <summary>Takes importance as the new value when the action is for wish; false for another wish.</summary>
        public bool Update(Wish wish, double importance)
        {
            if ((object)wish == null || wish.Unwrap() != mWish)
            {
                return false;
            }
            mImportance = importance;
            Module.WishSetImportance((WishRecordBase*)mWish, mImportance);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
            return true;
        }

        public override void Do()
        {
            mOldImportance = mWish->Wish.mWishImportance;
            Module.WishSetImportance((WishRecordBase*)mWish, mImportance);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
        }

        public override void Undo()
        {
            Module.WishSetImportance((WishRecordBase*)mWish, mOldImportance);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
        }

        private readonly WishRecord* mWish;
        private double mImportance;
        private double mOldImportance;
	}
}
