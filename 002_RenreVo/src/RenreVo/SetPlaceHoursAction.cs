/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetPlaceHoursAction : Action
    {
        public SetPlaceHoursAction(Place place, Hours hours)
        {
            throw new NotImplementedException("SetPlaceHoursAction");
        }

    }
}
