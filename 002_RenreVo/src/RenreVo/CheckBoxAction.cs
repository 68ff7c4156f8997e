/*
 * Declares CheckBoxAction as an Action subtype with no members of its own.
 */
using System;

namespace RenreVo
{
	public class CheckBoxAction : Action
	{
        public CheckBoxAction(Context context, Wish wish)
        {
            throw new NotImplementedException("CheckBoxAction");
        }

	}
}
