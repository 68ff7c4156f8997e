/*
 * Moves the task with its subtasks down past the task after it at its level, with that task's
 * subtasks (Task > Move Down, Ctrl+Alt+Down in the outline). Undo puts it back where it was.
 */
using System;

namespace RenreVo
{
	public unsafe class MoveTaskDownAction : Action
	{
        public MoveTaskDownAction(Wish wish)
        {
            mMove = new WishEdits.SectionMove(wish);
        }

        /// <summary>True when the task has a task after it at its level, under the same parent.</summary>
        public static bool CanDo(Wish wish)
        {
            if ((object)wish == null || !wish.Exists)
            {
                return false;
            }
            ContextData data = WishEdits.Data(wish.Unwrap());
            WishRecord* record = wish.Unwrap();
            return data.NextSibling(record) != null;
        }

        public override void Do()
        {
            WishRecord* record = mMove.Record;
            ContextData data = WishEdits.Data(record);
            WishRecord* next = data.NextSibling(record);
            int end = data.SectionEnd(data.IndexOf(next));
            mMove.Do(end - data.Section(record).Count, record->Wish.mLevel);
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
