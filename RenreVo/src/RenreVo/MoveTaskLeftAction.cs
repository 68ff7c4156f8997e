/*
 * Moves the task with its subtasks one level out, to follow its parent's section as the
 * parent's sibling (Task > Move Left, Ctrl+Alt+Left in the outline); the parent keeps its other
 * subtasks. Undo puts it back.
 */
using System;

namespace RenreVo
{
	public unsafe class MoveTaskLeftAction : Action
	{
        public MoveTaskLeftAction(Wish wish)
        {
            mMove = new WishEdits.SectionMove(wish);
        }

        /// <summary>True when the task is not at the top level.</summary>
        public static bool CanDo(Wish wish)
        {
            if ((object)wish == null || !wish.Exists)
            {
                return false;
            }
            return wish.Level > 1;
        }

        public override void Do()
        {
            WishRecord* record = mMove.Record;
            ContextData data = WishEdits.Data(record);
            WishRecord* parent = data.Parent(record);
            int end = data.SectionEnd(data.IndexOf(parent));
            mMove.Do(end - data.Section(record).Count, record->Wish.mLevel - 1);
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
