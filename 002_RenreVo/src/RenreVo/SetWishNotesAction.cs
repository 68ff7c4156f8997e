/*
 * Declares SetWishNotesAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishNotesAction : Action
	{
        public SetWishNotesAction(Wish wish, string notes)
        {
            throw new NotImplementedException("SetWishNotesAction");
        }

	}
}
