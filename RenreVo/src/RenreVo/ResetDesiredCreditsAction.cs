/*
 * Reset Desired Pie Slices (Task menu, Balance tab): gives every top-level section the same
 * desired credits, 1 each, so the desired pie shows equal slices. Undo gives each section its
 * former desired credits.
 */
using System;
using System.Collections.Generic;

namespace RenreVo
{
	public unsafe class ResetDesiredCreditsAction : Action
	{
        public ResetDesiredCreditsAction(Context context)
        {
            mContext = context.Unwrap();
        }

        public override void Do()
        {
            List<IntPtr> toplevel = ContextData.Of(mContext).ToplevelWishes();
            double[] equal = new double[toplevel.Count];
            for (int i = 0; i < equal.Length; i++)
            {
                equal[i] = 1;
            }
            mOldCredits = SetDesiredCreditsAction.SetCredits(mContext, toplevel, equal);
        }

        public override void Undo()
        {
            SetDesiredCreditsAction.SetCredits(mContext, new List<IntPtr>(mOldCredits.Keys), new List<double>(mOldCredits.Values).ToArray());
        }

        private readonly global::Context* mContext;
        private Dictionary<IntPtr, double> mOldCredits;
	}
}
