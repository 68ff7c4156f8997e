/*
 * Declares MoveTaskAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class MoveTaskAction : Action
	{
        public MoveTaskAction(Context context, Wish wish, Wish previous, int level)
        {
            throw new NotImplementedException("MoveTaskAction");
        }

	}
}
