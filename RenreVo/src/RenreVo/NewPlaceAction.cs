/*
 * Adds a place to a context. From the Edit menu or the Places tab the place is called "New Place"
 * and is selected, so that the places list opens it for renaming; from a task's place combo it has
 * the name typed there and the selection stays on the task. Undo takes the place out again and
 * selects what was selected before; Redo brings back the same place.
 */
using System;

namespace  RenreVo 
{
    public unsafe class NewPlaceAction : Action
    {
        public NewPlaceAction(Context context) : this(context, "New Place", true)
        {
        }

        public NewPlaceAction(Context context, string name) : this(context, name, false)
        {
        }

        private NewPlaceAction(Context context, string name, bool select)
        {
            mContext = context;
            mName = name;
            mSelect = select;
        }

        public override void Do()
        {
            ContextData data = PlaceEdits.Data(mContext);
            if (mPlace == null)
            {
                mPlace = data.NewPlace(mName);
            }
            mSelection = new PlaceEdits.Selection(data);
            data.AddPlace(mPlace);
            if (mSelect)
            {
                data.SelectPlace(mPlace);
            }
        }

        public override void Undo()
        {
            ContextData data = PlaceEdits.Data(mContext);
            data.RemovePlace(mPlace, null);
            if (mSelect)
            {
                mSelection.Restore(data);
            }
        }

        private readonly Context mContext;
        private readonly string mName;
        private readonly bool mSelect;
        private PlaceRecord* mPlace;
        private PlaceEdits.Selection mSelection;
    }
}
