/*
 * Declares SetWishStagedAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishStagedAction : Action
	{
        public SetWishStagedAction(Wish wish, bool staged)
        {
            throw new NotImplementedException("SetWishStagedAction");
        }

	}
}
