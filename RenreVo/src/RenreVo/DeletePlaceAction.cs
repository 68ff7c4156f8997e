/*
 * Deletes the selected place. Its tasks move to the replacement place (Anywhere when none is
 * given) and the places that included it stop including it. Undo brings the place back, gives
 * the tasks and the includes back to it and selects it again.
 */
using System;

namespace RenreVo 
{
    public unsafe class DeletePlaceAction : Action
    {
        public DeletePlaceAction(Context context, Place replacement)
        {
            mContext = context;
            mPlace = (PlaceRecord*)PlaceEdits.Data(context).mSelectedPlace;
            mReplacement = PlaceEdits.Record(replacement);
        }

        public override void Do()
        {
            ContextData data = PlaceEdits.Data(mContext);
            mSelection = new PlaceEdits.Selection(data);
            mHandOver = data.RemovePlace(mPlace, mReplacement);
        }

        public override void Undo()
        {
            ContextData data = PlaceEdits.Data(mContext);
            data.RestorePlace(mPlace, mHandOver);
            mSelection.Restore(data);
        }

        private readonly Context mContext;
        private readonly PlaceRecord* mPlace;
        private readonly PlaceRecord* mReplacement;
        private ContextData.PlaceHandOver mHandOver;
        private PlaceEdits.Selection mSelection;
    }
}
