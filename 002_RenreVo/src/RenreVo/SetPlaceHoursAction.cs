/*
 * An empty subclass of Action that adds no members of its own.
 */
using System;

namespace RenreVo 
{
    public class SetPlaceHoursAction : Action
    {
    }
}
