/*
 * Declares ArchiveWishSectionAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class ArchiveWishSectionAction : Action
	{
        public ArchiveWishSectionAction(Context context)
        {
            throw new NotImplementedException("ArchiveWishSectionAction");
        }

	}
}
