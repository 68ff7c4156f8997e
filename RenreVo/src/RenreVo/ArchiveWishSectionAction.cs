/*
 * Archives the selected task with its subtasks (Delete in a task list): the section leaves the
 * lists but stays in the document. The task after it at its level, else the one before, else its
 * parent is selected instead. Undo brings the section back and selects it again.
 */
using System;

namespace RenreVo
{
	public class ArchiveWishSectionAction : Action
	{
        public ArchiveWishSectionAction(Context context)
        {
            mRemoval = new WishEdits.SectionRemoval(context, RecordExistence.Archived);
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
