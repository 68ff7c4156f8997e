/*
 * Sets the place a task is done at (Anywhere: no place needed); Undo gives it its former place.
 */
using System;

namespace RenreVo
{
	public unsafe class SetWishPlaceAction : Action
	{
        public SetWishPlaceAction(Wish wish, Place place)
        {
            mWish = wish.Unwrap();
            mPlace = PlaceEdits.Record(place);
        }

        public override void Do()
        {
            mOldPlace = mWish->mPlace;
            ContextData.Of(mWish->mContext).SetWishPlace(mWish, mPlace);
        }

        public override void Undo()
        {
            ContextData.Of(mWish->mContext).SetWishPlace(mWish, mOldPlace);
        }

        private readonly WishRecord* mWish;
        private readonly PlaceRecord* mPlace;
        private PlaceRecord* mOldPlace;
	}
}
