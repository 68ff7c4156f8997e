/*
 * Moves a task with its subtasks to where it was dragged in the outline: right after previous
 * (null: at the top), at level, its subtasks keeping their depth below it. Wish.CorrectDropPosition
 * gives the previous wish that keeps the outline's sections whole. Undo puts the task back.
 */
using System;

namespace RenreVo
{
	public unsafe class MoveTaskAction : Action
	{
        public MoveTaskAction(Context context, Wish wish, Wish previous, int level)
        {
            mMove = new WishEdits.SectionMove(wish);
            mPrevious = (object)previous == null ? null : previous.Unwrap();
            mLevel = level;
        }

        public override void Do()
        {
            WishRecord* record = mMove.Record;
            ContextData data = WishEdits.Data(record);
            mMove.Do(data.IndexAfter(record, mPrevious), mLevel);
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
        private readonly WishRecord* mPrevious;
        private readonly int mLevel;
	}
}
