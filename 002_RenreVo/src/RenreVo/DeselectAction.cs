/*
 * An empty subclass of Action, so all its behaviour comes from the base.
 */
using System;

namespace RenreVo 
{
    public class DeselectAction : Action
    {
        public DeselectAction(Context context)
        {
            throw new NotImplementedException("DeselectAction");
        }

    }
}
