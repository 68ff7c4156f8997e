/*
 * Contract for a control that can fill a print preview dialog or a print document, keeping its
 * page settings in Settings.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for IPrintable.
	/// </summary>
	public interface IPrintable
	{
		// Printable control must define a PageSettings object somewhere to record what the
		// user selects in the way of print settings

		void PrintPreview(PrintPreviewDialog dialog);
		void Print(PrintDocument printDocument);
		PageSettings Settings {get; set;}
	}
}
