/*
 * Declares SetWishScheduleTypeAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishScheduleTypeAction : Action
	{
        public SetWishScheduleTypeAction(Wish wish, Wish.ScheduleType scheduleType)
        {
            throw new NotImplementedException("SetWishScheduleTypeAction");
        }

	}
}
