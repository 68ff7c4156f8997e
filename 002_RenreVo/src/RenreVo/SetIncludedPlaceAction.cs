/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo 
{
    public class SetIncludedPlaceAction : Action
    {
        public SetIncludedPlaceAction(Place place, Place included, bool include)
        {
            throw new NotImplementedException("SetIncludedPlaceAction");
        }

    }
}
