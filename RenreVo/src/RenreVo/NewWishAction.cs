/*
 * Adds a task named name to the outline, after the selected task's section: at the selected
 * task's level (level 0, New Task) or one level deeper, as its last subtask (level 1, New
 * Subtask); with nothing selected, at the end of the outline at the top level. The new task comes
 * into existence (the lists then open its name for editing) and is selected. Undo takes it out of
 * existence again and selects what was selected before; Redo brings back the same task.
 */
using System;
using System.Collections.Generic;

namespace RenreVo
{
	public unsafe class NewWishAction : Action
	{
        public NewWishAction(Context context, string name, int level)
        {
            mContext = context;
            mName = name;
            mLevelOffset = level;
        }

        public override void Do()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            mSelection = new PlaceEdits.Selection(data);
            WishRecord* selected = (WishRecord*)data.mSelectedWish;
            if (mWish == null)
            {
                int index = data.mWishes.Count;
                int level = 1;
                if (selected != null)
                {
                    index = data.SectionEnd(data.IndexOf(selected));
                    level = Math.Min(selected->Wish.mLevel + mLevelOffset, Context.kMaximumWishLevel);
                }
                mWish = WishRecord.New(mContext.Unwrap(), mName, level);
                mIndex = index;
            }
            data.InsertNewSection(mIndex, new List<IntPtr> { (IntPtr)mWish });
            data.SelectWish(mWish);
        }

        public override void Undo()
        {
            ContextData data = ContextData.Of(mContext.Unwrap());
            data.SetSectionExistence(mWish, RecordExistence.DoesNotExist);
            data.mWishes.Remove((IntPtr)mWish);
            mSelection.Restore(data);
        }

        private readonly Context mContext;
        private readonly string mName;
        private readonly int mLevelOffset;
        private WishRecord* mWish;
        private int mIndex;
        private PlaceEdits.Selection mSelection;
	}
}
