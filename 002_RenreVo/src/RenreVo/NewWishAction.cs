/*
 * Declares NewWishAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class NewWishAction : Action
	{
        public NewWishAction(Context context, string name, int level)
        {
            throw new NotImplementedException("NewWishAction");
        }

	}
}
