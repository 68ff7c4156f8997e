/*
 * Declares PostponeAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class PostponeAction : Action
	{
        public PostponeAction(Wish wish, DateTime until)
        {
            throw new NotImplementedException("PostponeAction");
        }

        public static bool CanPostpone(Wish wish)
        {
            throw new NotImplementedException("PostponeAction");
        }

	}
}
