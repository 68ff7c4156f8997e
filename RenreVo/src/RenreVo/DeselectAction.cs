/*
 * Clears the selection, whatever is selected (a click on an empty part of a calendar). Undo
 * selects again what was selected.
 */
using System;

namespace RenreVo 
{
    public class DeselectAction : Action
    {
        public DeselectAction(Context context)
        {
            mContext = context;
        }

        public override void Do()
        {
            ContextData data = WishEdits.Data(mContext);
            mSelection = new PlaceEdits.Selection(data);
            data.Deselect();
        }

        public override void Undo()
        {
            mSelection.Restore(WishEdits.Data(mContext));
        }

        private readonly Context mContext;
        private PlaceEdits.Selection mSelection;
    }
}
