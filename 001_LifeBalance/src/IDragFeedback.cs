/*
 * Contract for a control that shows feedback while something is dragged over an appointment list.
 */
using System.Windows.Forms;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for IDragFeedback.
	/// </summary>
	public interface IDragFeedback
	{
		void GiveDragFeedback(DragEventArgs drgevent, AppointmentList target);
	}
}
