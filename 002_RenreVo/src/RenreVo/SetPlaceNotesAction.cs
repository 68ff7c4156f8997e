/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetPlaceNotesAction : Action
    {
        public SetPlaceNotesAction(Place place, string notes)
        {
            throw new NotImplementedException("SetPlaceNotesAction");
        }

    }
}
