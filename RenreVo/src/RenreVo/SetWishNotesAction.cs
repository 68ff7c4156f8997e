/*
 * Sets a task's notes (the Note tab of the task details); Undo gives it back its former notes.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishNotesAction : Action
	{
        public SetWishNotesAction(Wish wish, string notes)
        {
            mWish = wish.Unwrap();
            mNotes = notes;
        }

        public override void Do()
        {
            mOldNotes = WishRecord.Notes(mWish);
            WishEdits.Data(mWish).SetWishNotes(mWish, mNotes);
        }

        public override void Undo()
        {
            WishEdits.Data(mWish).SetWishNotes(mWish, mOldNotes);
        }

        private readonly WishRecord* mWish;
        private readonly string mNotes;
        private string mOldNotes;
	}
}
