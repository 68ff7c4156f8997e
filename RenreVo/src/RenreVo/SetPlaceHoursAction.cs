/*
 * Gives a place new opening hours; Undo gives it its former hours. The action keeps copies, so a
 * later change to the Hours it was given does not change what it does.
 */
using System;

namespace RenreVo 
{
    public unsafe class SetPlaceHoursAction : Action
    {
        public SetPlaceHoursAction(Place place, Hours hours)
        {
            mPlace = place.Unwrap();
            mHours = new Hours(hours.Unwrap());
        }

        public override void Do()
        {
            mOldHours = new Hours(&mPlace->mHours);
            PlaceEdits.Data(mPlace).SetPlaceHours(mPlace, mHours.Unwrap());
        }

        public override void Undo()
        {
            PlaceEdits.Data(mPlace).SetPlaceHours(mPlace, mOldHours.Unwrap());
        }

        private readonly PlaceRecord* mPlace;
        private readonly Hours mHours;
        private Hours mOldHours;
    }
}
