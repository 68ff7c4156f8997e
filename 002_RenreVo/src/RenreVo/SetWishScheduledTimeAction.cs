/*
 * Declares SetWishScheduledTimeAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishScheduledTimeAction : Action
	{
        public SetWishScheduledTimeAction(Wish wish, DateTime scheduledTime)
        {
            throw new NotImplementedException("SetWishScheduledTimeAction");
        }

        public bool Update(Wish wish, DateTime scheduledTime)
        {
            throw new NotImplementedException("SetWishScheduledTimeAction");
        }

	}
}
