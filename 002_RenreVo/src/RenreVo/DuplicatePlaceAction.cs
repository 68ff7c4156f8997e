/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class DuplicatePlaceAction : Action
    {
        public DuplicatePlaceAction(Context context, Place place)
        {
            throw new NotImplementedException("DuplicatePlaceAction");
        }

    }
}
