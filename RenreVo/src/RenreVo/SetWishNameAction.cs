/*
 * Renames a task (the name edited in the outline or in the task details); Undo gives it back its former name.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishNameAction : Action
	{
        public SetWishNameAction(Wish wish, string name)
        {
            mWish = wish.Unwrap();
            mName = name;
        }

        public override void Do()
        {
            mOldName = WishRecord.Name(mWish);
            WishEdits.Data(mWish).SetWishName(mWish, mName);
        }

        public override void Undo()
        {
            WishEdits.Data(mWish).SetWishName(mWish, mOldName);
        }

        private readonly WishRecord* mWish;
        private readonly string mName;
        private string mOldName;
	}
}
