/*
 * Contract for a control that finishes an action taken from an action queue, given a control and
 * filter.
 */
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for IFinishable.
	/// </summary>
	public interface IFinishable
	{
		void FinishAction(ActionQueue queue, Control control, ActionFilter filter);
	}
}
