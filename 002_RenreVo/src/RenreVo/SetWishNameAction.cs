/*
 * Declares SetWishNameAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishNameAction : Action
	{
        public SetWishNameAction(Wish wish, string name)
        {
            throw new NotImplementedException("SetWishNameAction");
        }

	}
}
