/*
 * Moves the task with its subtasks up past the task before it at its level (Task > Move Up,
 * Ctrl+Alt+Up in the outline). Undo puts it back where it was.
 */
using System;

namespace RenreVo
{
	public unsafe class MoveTaskUpAction : Action
	{
        public MoveTaskUpAction(Wish wish)
        {
            mMove = new WishEdits.SectionMove(wish);
        }

        /// <summary>True when the task has a task before it at its level, under the same parent.</summary>
        public static bool CanDo(Wish wish)
        {
            if ((object)wish == null || !wish.Exists)
            {
                return false;
            }
            ContextData data = WishEdits.Data(wish.Unwrap());
            WishRecord* record = wish.Unwrap();
            return data.PreviousSibling(record) != null;
        }

        public override void Do()
        {
            WishRecord* record = mMove.Record;
            ContextData data = WishEdits.Data(record);
            WishRecord* previous = data.PreviousSibling(record);
            mMove.Do(data.IndexOf(previous), record->Wish.mLevel);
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
