/*
 * Makes a place include another place, or stop including it: a task that needs the included place
 * can then be done at the including place. Undo reverses only a change that was made.
 */
using System;

namespace RenreVo 
{
    public unsafe class SetIncludedPlaceAction : Action
    {
        public SetIncludedPlaceAction(Place place, Place included, bool include)
        {
            mPlace = place.Unwrap();
            mIncluded = included.Unwrap();
            mInclude = include;
        }

        public override void Do()
        {
            mChanged = PlaceEdits.Data(mPlace).SetIncluded(mPlace, mIncluded, mInclude);
        }

        public override void Undo()
        {
            if (mChanged)
            {
                PlaceEdits.Data(mPlace).SetIncluded(mPlace, mIncluded, !mInclude);
            }
        }

        private readonly PlaceRecord* mPlace;
        private readonly PlaceRecord* mIncluded;
        private readonly bool mInclude;
        private bool mChanged;
    }
}
