/*
 * Declares SetWishPlaceAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishPlaceAction : Action
	{
        public SetWishPlaceAction(Wish wish, Place place)
        {
            throw new NotImplementedException("SetWishPlaceAction");
        }

	}
}
