/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo
{
    public class FindAction : Action
    {
        public FindAction(Context context, string text, bool again)
        {
            throw new NotImplementedException("FindAction");
        }

    }
}
