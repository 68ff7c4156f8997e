/*
 * Declares CatchUpAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class CatchUpAction : Action
	{
        public CatchUpAction(Wish wish)
        {
            throw new NotImplementedException("CatchUpAction");
        }

        public static bool CanCatchUp(Wish wish)
        {
            throw new NotImplementedException("CatchUpAction");
        }

	}
}
