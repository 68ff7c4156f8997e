/*
 * Sets the desired credits of the top-level sections, in outline order, as the desired pie chart
 * shows them after the user drags a slice's edge. Undo gives each section its former desired
 * credits. The desired credits of a section against the total are the share of effort the user
 * wants it to get; the to-do order favours the sections whose actual share falls short of it.
 */
using System;
using System.Collections.Generic;

namespace RenreVo
{
	public unsafe class SetDesiredCreditsAction : Action
	{
        /// <summary>credits[i] for the i-th existing top-level section.</summary>
        public SetDesiredCreditsAction(Context context, double[] credits)
        {
            mContext = context.Unwrap();
            mCredits = (double[])credits.Clone();
        }

        public override void Do()
        {
            mOldCredits = SetCredits(mContext, ContextData.Of(mContext).ToplevelWishes(), mCredits);
        }

        public override void Undo()
        {
            SetCredits(mContext, new List<IntPtr>(mOldCredits.Keys), new List<double>(mOldCredits.Values).ToArray());
        }

        /// <summary>
        /// Gives wishes[i] the desired credits credits[i] (as far as both go), tells the views, and
        /// returns the credits the wishes had.
        /// </summary>
        internal static Dictionary<IntPtr, double> SetCredits(global::Context* context, List<IntPtr> wishes, double[] credits)
        {
            Dictionary<IntPtr, double> old = new Dictionary<IntPtr, double>();
            for (int i = 0; i < wishes.Count && i < credits.Length; i++)
            {
                WishRecord* w = (WishRecord*)wishes[i];
                old[wishes[i]] = w->Wish.mDesiredCredits;
                w->Wish.mDesiredCredits = credits[i];
                Module.WishUpdateModificationStamp((WishRecordBase*)w);
            }
            ContextData.Of(context).BroadcastWish(c => c.broadcast_OnChangedDesiredCredits());
            return old;
        }

        private readonly global::Context* mContext;
        private readonly double[] mCredits;
        private Dictionary<IntPtr, double> mOldCredits;
	}
}
