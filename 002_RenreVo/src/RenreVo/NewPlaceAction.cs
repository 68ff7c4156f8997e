/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace  RenreVo 
{
    public class NewPlaceAction : Action
    {
        public NewPlaceAction(Context context)
        {
            throw new NotImplementedException("NewPlaceAction");
        }

        public NewPlaceAction(Context context, string name)
        {
            throw new NotImplementedException("NewPlaceAction");
        }

    }
}
