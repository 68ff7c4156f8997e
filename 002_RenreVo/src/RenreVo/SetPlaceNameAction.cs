/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo 
{
    public class SetPlaceNameAction : Action
    {
        public SetPlaceNameAction(Place place, string name)
        {
            throw new NotImplementedException("SetPlaceNameAction");
        }

    }
}
