/*
 * Declares SetWishScheduledTimeAction as an Action subtype with no members of its own.
 */
using System;
using std;

namespace RenreVo
{
	public class SetWishScheduledTimeAction : Action
	{
	}
}
