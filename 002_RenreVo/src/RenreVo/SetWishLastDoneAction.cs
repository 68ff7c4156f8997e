/*
 * Declares SetWishLastDoneAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishLastDoneAction : Action
	{
        public SetWishLastDoneAction(Wish wish, DateTime lastDone)
        {
            throw new NotImplementedException("SetWishLastDoneAction");
        }

	}
}
