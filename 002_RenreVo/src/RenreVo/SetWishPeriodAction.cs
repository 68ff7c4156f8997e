/*
 * Declares SetWishPeriodAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishPeriodAction : Action
	{
        public SetWishPeriodAction(Wish wish, TimeSpan period)
        {
            throw new NotImplementedException("SetWishPeriodAction");
        }

	}
}
