/*
 * Declares SkipAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SkipAction : Action
	{
        public SkipAction(Wish wish)
        {
            throw new NotImplementedException("SkipAction");
        }

        public static bool CanSkip(Wish wish)
        {
            throw new NotImplementedException("SkipAction");
        }

	}
}
