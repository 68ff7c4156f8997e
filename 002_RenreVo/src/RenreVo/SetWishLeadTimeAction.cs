/*
 * Declares SetWishLeadTimeAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishLeadTimeAction : Action
	{
        public SetWishLeadTimeAction(Wish wish, TimeSpan leadTime)
        {
            throw new NotImplementedException("SetWishLeadTimeAction");
        }

	}
}
