/*
 * Sets the effort a task takes, from the effort slider (0 to 2, 1 average): the credit each
 * completion earns. The actual credits follow the effort, so the views hear of both; Undo gives the
 * task its former effort.
 */
using System;

namespace RenreVo
{
	public unsafe class SetCreditIncrementAction : Action
	{
        public SetCreditIncrementAction(Wish wish, double increment)
        {
            mWish = wish.Unwrap();
            mEffort = increment;
        }

        public override void Do()
        {
            mOldEffort = mWish->Wish.mEffort;
            SetEffort(mEffort);
        }

        public override void Undo()
        {
            SetEffort(mOldEffort);
        }

        private void SetEffort(double effort)
        {
            Module.WishSetEffort((WishRecordBase*)mWish, effort);
            Module.WishUpdateModificationStamp((WishRecordBase*)mWish);
            ContextData.Of(mWish->mContext).ChangedWish(mWish, ContextData.WishChange.Credits);
        }

        private readonly WishRecord* mWish;
        private readonly double mEffort;
        private double mOldEffort;
	}
}
