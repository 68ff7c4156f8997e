/*
 * Declares DeleteWishSectionAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class DeleteWishSectionAction : Action
	{
        public DeleteWishSectionAction(Context context)
        {
            throw new NotImplementedException("DeleteWishSectionAction");
        }

	}
}
