/*
 * Declares SelectWishAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SelectWishAction : Action
	{
        public SelectWishAction(Context context, Wish wish)
        {
            throw new NotImplementedException("SelectWishAction");
        }

	}
}
