/*
 * Moves the task with its subtasks one level in, to become the last subtask of the task before
 * it at its level (Task > Move Right, Ctrl+Alt+Right in the outline). Undo puts it back.
 */
using System;

namespace RenreVo
{
	public unsafe class MoveTaskRightAction : Action
	{
        public MoveTaskRightAction(Wish wish)
        {
            mMove = new WishEdits.SectionMove(wish);
        }

        /// <summary>True when the task has a task before it at its level and its section is not yet at the deepest level.</summary>
        public static bool CanDo(Wish wish)
        {
            if ((object)wish == null || !wish.Exists)
            {
                return false;
            }
            ContextData data = WishEdits.Data(wish.Unwrap());
            WishRecord* record = wish.Unwrap();
            return data.PreviousSibling(record) != null && data.DeepestLevel(record) < Context.kMaximumWishLevel;
        }

        public override void Do()
        {
            WishRecord* record = mMove.Record;
            ContextData data = WishEdits.Data(record);
            WishRecord* previous = data.PreviousSibling(record);
            mMove.Do(data.SectionEnd(data.IndexOf(previous)), record->Wish.mLevel + 1);
        }

        public override void Undo()
        {
            mMove.Undo();
        }

        public override void Redo()
        {
            mMove.Redo();
        }

        private readonly WishEdits.SectionMove mMove;
	}
}
