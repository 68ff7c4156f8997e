/*
 * Copies the selected task's section (the task and its existing subtasks) to follow the section,
 * at the same level, and selects the copy (Edit > Duplicate Task). Undo takes the copy out of
 * the outline again and selects what was selected before; Redo brings back the same copy.
 */
using System;
using System.Collections.Generic;

namespace RenreVo
{
	public unsafe class DuplicateWishSectionAction : Action
	{
        public DuplicateWishSectionAction(Context context)
        {
            mContext = context;
            mOriginal = (WishRecord*)WishEdits.Data(context).mSelectedWish;
        }

        /// <summary>The copy of the selected task, once the action is done.</summary>
        public Wish NewWish
        {
            get { return mCopies == null ? null : Wish.Wrap((WishRecord*)mCopies[0]); }
        }

        public override void Do()
        {
            if (mOriginal == null)
            {
                return;
            }
            ContextData data = WishEdits.Data(mContext);
            mSelection = new PlaceEdits.Selection(data);
            if (mCopies == null)
            {
                mCopies = data.CopySection(mOriginal);
                mIndex = data.SectionEnd(data.IndexOf(mOriginal));
            }
            data.InsertNewSection(mIndex, mCopies);
            data.SelectWish((WishRecord*)mCopies[0]);
        }

        public override void Undo()
        {
            if (mOriginal == null)
            {
                return;
            }
            ContextData data = WishEdits.Data(mContext);
            data.SetSectionExistence((WishRecord*)mCopies[0], RecordExistence.DoesNotExist);
            data.mWishes.RemoveRange(mIndex, mCopies.Count);
            mSelection.Restore(data);
        }

        private readonly Context mContext;
        private readonly WishRecord* mOriginal;
        private List<IntPtr> mCopies;
        private int mIndex;
        private PlaceEdits.Selection mSelection;
	}
}
