/*
 * Renames a place; Undo gives it its former name. The callers refuse an empty name before they
 * get here. The place details show the name of the selected place, so Undo and Redo select the
 * place they rename when another one is selected.
 */
using System;

namespace RenreVo 
{
    public unsafe class SetPlaceNameAction : Action
    {
        public SetPlaceNameAction(Place place, string name)
        {
            mPlace = place.Unwrap();
            mName = name;
        }

        public override void Do()
        {
            mOldName = PlaceRecord.Name(mPlace);
            PlaceEdits.Data(mPlace).SetPlaceName(mPlace, mName);
        }

        public override void Undo()
        {
            Rename(mOldName);
        }

        public override void Redo()
        {
            Rename(mName);
        }

        private void Rename(string name)
        {
            ContextData data = PlaceEdits.Data(mPlace);
            if (data.mSelectedPlace != (IntPtr)mPlace)
            {
                data.SelectPlace(mPlace);
            }
            data.SetPlaceName(mPlace, name);
        }

        private readonly PlaceRecord* mPlace;
        private readonly string mName;
        private string mOldName;
    }
}
