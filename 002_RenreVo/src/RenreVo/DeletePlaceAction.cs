/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo 
{
    public class DeletePlaceAction : Action
    {
        public DeletePlaceAction(Context context, Place replacement)
        {
            throw new NotImplementedException("DeletePlaceAction");
        }

    }
}
