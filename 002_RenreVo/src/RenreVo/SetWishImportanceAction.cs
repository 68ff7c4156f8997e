/*
 * Declares SetWishImportanceAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishImportanceAction : Action
	{
        public SetWishImportanceAction(Wish wish, double importance)
        {
            throw new NotImplementedException("SetWishImportanceAction");
        }

        public bool Update(Wish wish, double importance)
        {
            throw new NotImplementedException("SetWishImportanceAction");
        }

	}
}
