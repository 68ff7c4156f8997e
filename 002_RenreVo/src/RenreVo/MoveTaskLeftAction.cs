/*
 * Declares MoveTaskLeftAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class MoveTaskLeftAction : Action
	{
        public MoveTaskLeftAction(Wish wish)
        {
            throw new NotImplementedException("MoveTaskLeftAction");
        }

        public static bool CanDo(Wish wish)
        {
            throw new NotImplementedException("MoveTaskLeftAction");
        }

	}
}
