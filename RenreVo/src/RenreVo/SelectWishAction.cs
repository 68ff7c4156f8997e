/*
 * Selects a task in place of whatever was selected (null selects nothing); the task details then
 * show it. Undo selects again what was selected before.
 */
using System;

namespace RenreVo
{
	public unsafe class SelectWishAction : Action
	{
        public SelectWishAction(Context context, Wish wish)
        {
            mContext = context;
            mWish = (object)wish == null ? null : wish.Unwrap();
        }

        public override void Do()
        {
            ContextData data = WishEdits.Data(mContext);
            mSelection = new PlaceEdits.Selection(data);
            if (mWish == null)
            {
                data.Deselect();
            }
            else
            {
                data.SelectWish(mWish);
            }
        }

        public override void Undo()
        {
            mSelection.Restore(WishEdits.Data(mContext));
        }

        private readonly Context mContext;
        private readonly WishRecord* mWish;
        private PlaceEdits.Selection mSelection;
	}
}
