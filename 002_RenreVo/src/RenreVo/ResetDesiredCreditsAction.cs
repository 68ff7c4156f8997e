/*
 * Declares ResetDesiredCreditsAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class ResetDesiredCreditsAction : Action
	{
        public ResetDesiredCreditsAction(Context context)
        {
            throw new NotImplementedException("ResetDesiredCreditsAction");
        }

	}
}
