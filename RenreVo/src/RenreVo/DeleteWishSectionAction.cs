/*
 * Deletes the selected task with its subtasks (Edit > Delete Task). The task after it at its
 * level, else the one before, else its parent is selected instead. Undo brings the section back
 * and selects it again.
 */
using System;

namespace RenreVo
{
	public class DeleteWishSectionAction : Action
	{
        public DeleteWishSectionAction(Context context)
        {
            mRemoval = new WishEdits.SectionRemoval(context, RecordExistence.Deleted);
        }

        public override void Do()
        {
            mRemoval.Do();
        }

        public override void Undo()
        {
            mRemoval.Undo();
        }

        private readonly WishEdits.SectionRemoval mRemoval;
	}
}
