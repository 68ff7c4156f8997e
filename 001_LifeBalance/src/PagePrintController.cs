/*
 * Prints each page as a picture of the page, for Mono. Mono's printer graphics (libgdiplus'
 * PostScript surface, which it hands to CUPS) places text in points while lines, boxes and
 * images are in hundredths of an inch, so printed names and labels land away from their rows
 * or are cut off. The views therefore draw each page on a bitmap, the way the preview draws
 * it, and the bitmap is printed over the whole page. PrinterFixer.FixPrintDocument installs it.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Life_Balance
{
	public class PagePrintController : StandardPrintController
	{
		/// <summary>
		/// Bitmap pixels per hundredth of an inch: 3 gives 300 dots an inch. Text is measured
		/// as on the preview's page pictures (one pixel per hundredth), then drawn 3 times larger.
		/// </summary>
		private const int kScale = 3;

		private Graphics mPrinterGraphics;
		private Bitmap mPage;
		private Graphics mPageGraphics;

		/// <summary>
		/// Starts the printer's page and gives the views a white bitmap of the same page to
		/// draw on, in the same units.
		/// </summary>
		public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
		{
			mPrinterGraphics = base.OnStartPage(document, e);
			mPage = new Bitmap(e.PageBounds.Width * kScale, e.PageBounds.Height * kScale);
			mPageGraphics = Graphics.FromImage(mPage);
			mPageGraphics.Clear(Color.White);
			mPageGraphics.ScaleTransform(kScale, kScale);
			return mPageGraphics;
		}

		/// <summary>
		/// Prints the finished bitmap over the whole page, then ends the printer's page.
		/// </summary>
		public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
		{
			mPrinterGraphics.DrawImage(mPage, new Rectangle(0, 0, e.PageBounds.Width, e.PageBounds.Height));
			mPageGraphics.Dispose();
			mPage.Dispose();
			base.OnEndPage(document, e);
		}
	}
}
