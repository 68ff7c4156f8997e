/*
 * Adds a copy of a place: the same name, notes, opening hours and included places. The copy is
 * selected; Undo takes it out again and selects what was selected before, Redo brings back the
 * same copy.
 */
using System;
using System.Collections.Generic;

namespace RenreVo 
{
    public unsafe class DuplicatePlaceAction : Action
    {
        public DuplicatePlaceAction(Context context, Place place)
        {
            mContext = context;
            mOriginal = place.Unwrap();
        }

        public override void Do()
        {
            ContextData data = PlaceEdits.Data(mContext);
            if (mCopy == null)
            {
                mCopy = data.NewPlace(PlaceRecord.Name(mOriginal));
                LBWindowsPlatform.String.ReleaseHandle(&mCopy->mNotes);
                LBWindowsPlatform.String.Assign(&mCopy->mNotes, LBWindowsPlatform.String.Target(&mOriginal->mNotes));
                NativeMethods.hours_copy(&mCopy->mHours, &mOriginal->mHours);
                PlaceRecord.Included(mCopy).AddRange(PlaceRecord.Included(mOriginal));
            }
            mSelection = new PlaceEdits.Selection(data);
            data.AddPlace(mCopy);
            data.SelectPlace(mCopy);
        }

        public override void Undo()
        {
            ContextData data = PlaceEdits.Data(mContext);
            data.RemovePlace(mCopy, null);
            mSelection.Restore(data);
        }

        private readonly Context mContext;
        private readonly PlaceRecord* mOriginal;
        private PlaceRecord* mCopy;
        private PlaceEdits.Selection mSelection;
    }
}
