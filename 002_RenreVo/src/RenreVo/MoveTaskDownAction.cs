/*
 * Declares MoveTaskDownAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class MoveTaskDownAction : Action
	{
        public MoveTaskDownAction(Wish wish)
        {
            throw new NotImplementedException("MoveTaskDownAction");
        }

        public static bool CanDo(Wish wish)
        {
            throw new NotImplementedException("MoveTaskDownAction");
        }

	}
}
