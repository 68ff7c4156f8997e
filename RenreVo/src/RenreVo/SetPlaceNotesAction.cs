/*
 * Changes the notes of a place; Undo gives it its former notes.
 */
using System;

namespace RenreVo 
{
    public unsafe class SetPlaceNotesAction : Action
    {
        public SetPlaceNotesAction(Place place, string notes)
        {
            mPlace = place.Unwrap();
            mNotes = notes;
        }

        public override void Do()
        {
            // The old notes are read on each Do, so after a redo, Undo returns to the notes the
            // place had just before it.
            mOldNotes = (string)LBWindowsPlatform.String.Target(&mPlace->mNotes);
            PlaceEdits.Data(mPlace).SetPlaceNotes(mPlace, mNotes);
        }

        public override void Undo()
        {
            // mOldNotes is set only in Do, so Undo relies on a Do before it.
            PlaceEdits.Data(mPlace).SetPlaceNotes(mPlace, mOldNotes);
        }

        private readonly PlaceRecord* mPlace;
        private readonly string mNotes;
        private string mOldNotes;
    }
}
