/*
 * Declares MoveTaskUpAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class MoveTaskUpAction : Action
	{
        public MoveTaskUpAction(Wish wish)
        {
            throw new NotImplementedException("MoveTaskUpAction");
        }

        public static bool CanDo(Wish wish)
        {
            throw new NotImplementedException("MoveTaskUpAction");
        }

	}
}
