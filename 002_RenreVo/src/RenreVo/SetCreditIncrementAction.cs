/*
 * Declares SetCreditIncrementAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetCreditIncrementAction : Action
	{
        public SetCreditIncrementAction(Wish wish, double increment)
        {
            throw new NotImplementedException("SetCreditIncrementAction");
        }

	}
}
