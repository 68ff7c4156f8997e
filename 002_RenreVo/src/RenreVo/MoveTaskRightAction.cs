/*
 * Declares MoveTaskRightAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class MoveTaskRightAction : Action
	{
        public MoveTaskRightAction(Wish wish)
        {
            throw new NotImplementedException("MoveTaskRightAction");
        }

        public static bool CanDo(Wish wish)
        {
            throw new NotImplementedException("MoveTaskRightAction");
        }

	}
}
