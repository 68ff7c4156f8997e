/*
 * Declares DuplicateWishSectionAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class DuplicateWishSectionAction : Action
	{
        public DuplicateWishSectionAction(Context context)
        {
            throw new NotImplementedException("DuplicateWishSectionAction");
        }

        public Wish NewWish
        {
            get { throw new NotImplementedException("DuplicateWishSectionAction.NewWish"); }
        }

	}
}
