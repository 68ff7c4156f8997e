/*
 * Declares MoveTaskDownAction as an Action subtype with no members of its own.
 */
using System;
using std;
using CppBase;

namespace RenreVo
{
	public class MoveTaskDownAction : Action
	{
	}
}
