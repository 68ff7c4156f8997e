/*
 * Declares CheckBoxAction as an Action subtype with no members of its own.
 */
using System;

namespace RenreVo
{
	public class CheckBoxAction : Action
	{
	}
}
