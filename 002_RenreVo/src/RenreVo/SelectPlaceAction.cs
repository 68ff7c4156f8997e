/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo 
{
    public class SelectPlaceAction : Action
    {
        public SelectPlaceAction(Context context, Place place)
        {
            throw new NotImplementedException("SelectPlaceAction");
        }

    }
}
