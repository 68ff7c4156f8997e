/*
 * Selects a place in place of whatever was selected; Undo selects that again.
 */
using System;

namespace RenreVo 
{
    public unsafe class SelectPlaceAction : Action
    {
        public SelectPlaceAction(Context context, Place place)
        {
            mContext = context;
            // The native place record is taken once here, so each Do selects the same record.
            mPlace = place.Unwrap();
        }

        public override void Do()
        {
            ContextData data = PlaceEdits.Data(mContext);
            // The current selection is captured on each Do, just before it changes, so Undo brings
            // back what was selected right before the latest Do.
            mSelection = new PlaceEdits.Selection(data);
            data.SelectPlace(mPlace);
        }

        public override void Undo()
        {
            mSelection.Restore(PlaceEdits.Data(mContext));
        }

        private readonly Context mContext;
        private readonly PlaceRecord* mPlace;
        private PlaceEdits.Selection mSelection;
    }
}
