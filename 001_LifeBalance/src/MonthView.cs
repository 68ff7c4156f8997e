/*
 * Month calendar control that keeps 31 AppointmentList children, one for each possible day, and
 * hides those past the month's length. Cells form a 7-column grid in DayOfWeek order, starting at
 * Sunday, with 4 to 6 rows. DoPaint draws the header, cells and grid lines both on screen and on a
 * printed page, and PositionApptLists places the children over the same cells. Every change of
 * month, year or document runs ShowAppropriateDays, then PositionApptLists, then Invalidate. Drag
 * feedback and invalidation are passed on to the children, and a double-click opens the form's day
 * view for the cell under the mouse.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;

namespace Life_Balance
{
	public class MonthView : System.Windows.Forms.UserControl, IDragFeedback, IPrintable
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Day d always uses index d-1; the array is filled once in the constructor and never
		/// resized.
		/// </summary>
		AppointmentList[] mApptLists = new AppointmentList[31];
		static Pen mGrayPen = Pens.Gray;
		static Pen mPrintPen = null;

		int mMonth;
		int mYear;
		const int kMargin = 2;
		LifeBalanceDocument mDocument;
		Point mDragPoint = Point.Empty;
		Point mDragOffset = Point.Empty;
		Font mBoldFont;
		/// <summary>
		/// Width of the widest full day name in the bold font, measured once on the first paint and
		/// kept after that.
		/// </summary>
		int mMaxDayNameWidth = 0;
		StringFormat mColumnLabelsFormat = new StringFormat();
		PageSettings mPageSettings;

		public int Month
		{
			get	{ return mMonth; }
			set
			{
				// No range check is made here. DateTime.DaysInMonth throws for a month outside 1
				// to 12, so callers must pass a valid month.
				mMonth = value;
				ShowAppropriateDays();
				PositionApptLists();
				Invalidate();
			}
		}

		public int Year
		{
			get	{ return mYear; }
			set
			{
				mYear = value;
				ShowAppropriateDays();
				PositionApptLists();
				Invalidate();
			}
		}

		public LifeBalanceDocument Document
		{
			get	{ return mDocument; }
			set
			{
				// A null document only clears the reference; the children keep their previous
				// document.
				mDocument = value;
                if(mDocument != null)
                {
                    for (int d=0; d<31; d++)
                        mApptLists[d].Document = mDocument;
                    ShowAppropriateDays();
                    PositionApptLists();
                    Invalidate();
                }
			}
		}

		public PageSettings Settings
		{
			get { return mPageSettings; }
			set { mPageSettings = value; }
		}

		public MonthView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);

			// The bold font is copied from the control's font at construction, so later Font
			// changes do not affect the day-name header.
			mBoldFont = new Font(Font, FontStyle.Bold);
			mColumnLabelsFormat.Alignment = StringAlignment.Center;

			DateTime today = DateTime.Now;
			mMonth = today.Month;
			mYear = today.Year;

			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			// Lists past the current month's length start hidden, and ShowAppropriateDays shows or
			// hides them again whenever the month changes.
			for (int d=0; d<31; d++)
			{
				AppointmentList appts = new AppointmentList();
				mApptLists[d] = appts;

				appts.BackColor = Color.White;
				if (d >= daysInMonth)
					appts.Visible = false;
			}
			Controls.AddRange(mApptLists);
			PositionApptLists();

            // The print pen is static and is created once, by the first instance.
            if (mPrintPen == null)
                mPrintPen = new Pen(Color.Black, 0.5f);
		}

		public void ShowAppropriateDays()
		{
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime cell = new DateTime(mYear, mMonth, 1);
			for (int d=1; d<=31; d++)
			{
				AppointmentList appts = mApptLists[d-1];
				if (d <= daysInMonth)
				{
					// Each visible list covers the half-open range from that day's midnight to the
					// next midnight.
					appts.SetTimeRange(cell, cell.AddDays(1));
					appts.Visible = true;
				}
				else
				{
					appts.Visible = false;
				}
				cell = cell.AddDays(1);
			}
		}

		private void PositionApptLists()
		{
			// On screen only the width and height of Bounds are used, because the children are
			// positioned relative to this control.
			PositionApptLists(Bounds, false);
		}
		private void PositionApptLists(Rectangle bounds, bool isPrinting)
		{
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			int firstCellCol = (int) new DateTime(mYear, mMonth, 1).DayOfWeek;
			int rowCount = NumberOfRows();
			for (int d=1; d<=daysInMonth; d++)
			{
				AppointmentList appts = mApptLists[d-1];
				DateTime today = new DateTime(mYear, mMonth, d);
				int col = (int) today.DayOfWeek;
				// For a month that starts on a Wednesday (col 3), day 5 gives (3 + 4) / 7 = 1, so
				// it falls in the second row.
				int row = (firstCellCol + d - 1) / 7;

				Rectangle apptRect = new Rectangle();
				GetCellRect(row, col, rowCount, bounds.Width, bounds.Height, ref apptRect);
                if(isPrinting)
                    apptRect.Offset(bounds.X, bounds.Y);
				// The rectangle is shrunk by Font.Height/2 + kMargin at the top and bottom and
				// then shifted down by Font.Height/2. This leaves roughly Font.Height + kMargin
				// above the list for the day number and kMargin below it; with a 14-pixel font
				// that is 16 pixels on top and 2 on the bottom.
				apptRect.Inflate(-1, -(Font.Height / 2 + kMargin));
				apptRect.Y += Font.Height / 2;
				appts.Bounds = apptRect;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (mBoldFont != null)
				{
					mBoldFont.Dispose();
				}
				mColumnLabelsFormat.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AllowDrop = true;
			this.Name = "MonthView";
		}
		#endregion

		private void DoPaint(Graphics graphics, Rectangle bounds, bool isPrinting)
		{
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime firstDay = new DateTime(mYear, mMonth, 1);
			int firstCellCol = (int) firstDay.DayOfWeek;
			int rowCount = NumberOfRows();

			int dayNameHeight = mBoldFont.Height + kMargin*2;
			int chunkedHeight = bounds.Height - dayNameHeight;

			if (mMaxDayNameWidth == 0)
			{
				for (int r=0; r<7; r++)
				{
					int width = (int) graphics.MeasureString(DateTimeFormatInfo.CurrentInfo.DayNames[r], mBoldFont).Width;
					mMaxDayNameWidth = width > mMaxDayNameWidth ? width : mMaxDayNameWidth;
				}
			}

			if (!isPrinting)
				graphics.Clear(BackColor);

			RectangleF cellBounds = new RectangleF();
			int cellWidth = bounds.Width/7;
			RectangleF columnLabels = isPrinting ?
				new RectangleF(bounds.X, bounds.Y, cellWidth, dayNameHeight) :
				new RectangleF(0, 0, cellWidth, dayNameHeight);

            // Abbreviated names are used when the widest full name would not fit in a cell minus
            // its margins.
            string[] dayNames = 
                mMaxDayNameWidth > cellWidth - kMargin*2 ?
                    DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames :
                    DateTimeFormatInfo.CurrentInfo.DayNames;
            for (int r=0; r<7; r++)
			{
				string dayName = dayNames[r];
				graphics.DrawString(dayName, mBoldFont, Brushes.Black, columnLabels, mColumnLabelsFormat);
				columnLabels.Offset(cellWidth, 0);
			}

			for (int d=1; d<=daysInMonth; d++)
			{
				DateTime today = new DateTime(mYear, mMonth, d);
				int col = (int) today.DayOfWeek;
				int row = (firstCellCol + d - 1) / 7;

				GetCellRect(row, col, rowCount, bounds.Width, bounds.Height, ref cellBounds);
                if(isPrinting)
                    cellBounds.Offset(bounds.X, bounds.Y);
				graphics.FillRectangle(Brushes.White, cellBounds);
				// Today's cell gets a light cyan strip one pixel taller than the font, behind the
				// day number.
				if (firstDay.AddDays(d-1) == DateTime.Today)
				{
					graphics.FillRectangle(Brushes.LightCyan, cellBounds.X, cellBounds.Y,
						cellBounds.Width, Font.Height + 1);
				}
				graphics.DrawString(d.ToString(), Font, Brushes.Black, cellBounds.X+kMargin, cellBounds.Y+kMargin);
			}

			// When printing, everything is shifted to the page origin in bounds; on screen it is
			// drawn from the control's own origin.
			int offsetX = isPrinting ? bounds.X : 0;
			int offsetY = isPrinting ? bounds.Y : 0;
			Pen linePen = isPrinting ? mPrintPen : mGrayPen;

			for (int c=1; c<7; c++)
			{
				// Vertical lines use the rounded value of width*c/7, the same rule GetCellRect
				// uses, so lines and cell edges line up.
				int x = (int) Math.Round((double) bounds.Width*c/7) + offsetX;
				graphics.DrawLine(linePen, x, dayNameHeight+offsetY, x, bounds.Height-1+offsetY);
			}
			
			for (int r=1; r<rowCount; r++)
			{
				int y = chunkedHeight*r/rowCount + dayNameHeight + offsetY;
				graphics.DrawLine(linePen, offsetX, y, bounds.Width + offsetX, y);
			}

			graphics.DrawRectangle(linePen, offsetX, dayNameHeight + offsetY, bounds.Width-1, chunkedHeight-1);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The grid is painted first, and then the drag image from the top-level LBForm's wish
			// outline is drawn on top at the last drag point.
			DoPaint(e.Graphics, Bounds, false);

			base.OnPaint(e);
			Image dragImage = null;

			if (TopLevelControl != null)
				dragImage = ((LBForm) TopLevelControl).WishOutline.DragImage;

			if (mDragPoint != Point.Empty && dragImage != null)
				e.Graphics.DrawImage(dragImage, mDragPoint);
		}

		void GetCellRect(int row, int col, int rowCount, ref RectangleF outRect)
		{
			GetCellRect(row, col, rowCount, Bounds.Width, Bounds.Height, ref outRect);
		}
		/// <summary>
		/// For a width of 700, a height of 500, a font height of 13 (header 17), 5 rows, row 2 and
		/// col 3: X is 300, Width is 100, Y is 483*2/5 + 17 = 210.2 and Height is 96.6.
		/// </summary>
		void GetCellRect(int row, int col, int rowCount, int width, int height, ref RectangleF outRect)
		{
			outRect.X = width * col/7f;
			outRect.Width = width/7f;

			int dayNameHeight = Font.Height + kMargin*2;
			int chunkedHeight = height - dayNameHeight;
			outRect.Y = (float) (chunkedHeight * row) / (float) rowCount + dayNameHeight;
			outRect.Height = (float) chunkedHeight / (float) rowCount;
		}
		void GetCellRect(int row, int col, int rowCount, ref Rectangle outRect)
		{
			GetCellRect(row, col, rowCount, Bounds.Width, Bounds.Height, ref outRect);
		}
		void GetCellRect(int row, int col, int rowCount, int width, int height, ref Rectangle outRect)
		{
			RectangleF temp = outRect;
			GetCellRect(row, col, rowCount, width, height, ref temp);

            // Ugly to do it like this, but at least it
            // makes sure that the truncation stuff is
            // defined in only one place.
			outRect.X     = (int) Math.Round(temp.X);
			// The integer version rounds each float component, so the integer and float rectangles
			// always come from one calculation.
			outRect.Y     = (int) Math.Round(temp.Y);
			outRect.Width = (int) Math.Round(temp.Width);
			outRect.Height= (int) Math.Round(temp.Height);
		}

		int NumberOfRows()
		{
			DateTime first = new DateTime(mYear, mMonth, 1);
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			// This is the ceiling of (days + first column) / 7. A 31-day month starting on a
			// Saturday gives (31 + 6 + 6) / 7 = 6 rows, and a 28-day month starting on a Sunday
			// gives 4 rows.
			return (daysInMonth + (int) first.DayOfWeek + 6)/7;
		}

		public void NextMonth()
		{
			mMonth += 1;
			if (mMonth == 13)
			{
				mMonth = 1;
				// Wrapping past December calls NextYear, which refreshes once for the new year
				// before this method refreshes again.
				NextYear();
			}
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}

		public void PrevMonth()
		{
			mMonth -= 1; 
			if (mMonth == 0)
			{
				mMonth = 12;
				PrevYear();
			}
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}

		public void NextYear()
		{
			// The year is clamped to 1 to 9999, the range DateTime accepts.
			if (++mYear > 9999)
				mYear = 9999;
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}

		public void PrevYear()
		{
			if (--mYear < 1)
				mYear = 1;
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}

		public string GetMonthYear()
		{
			DateTime date = new DateTime(mYear, mMonth, 1);
			// The "y" format gives the current culture's year-month pattern.
			return date.ToString("y");
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			PositionApptLists();
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			mDragOffset = ((LBForm) TopLevelControl).WishOutline.DragOffset;

			foreach (AppointmentList appts in Controls)
				appts.DragDone();	
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// The drag image's top-left is placed at the cursor minus the offset captured in
			// OnDragEnter.
			Point newDragPoint = PointToClient(new Point(drgevent.X - mDragOffset.X, drgevent.Y - mDragOffset.Y));
			if (newDragPoint != mDragPoint)
			{
				mDragPoint = newDragPoint;
				Invalidate();
				Update();

				// GiveDragFeedback calls OnDragOver again with the same event, but the point has
				// not changed, so that second call returns without recursing.
				GiveDragFeedback(drgevent, null);
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			DragDone();

			foreach (AppointmentList appts in Controls)
				appts.DragDone();
		}

		private void DragDone()
		{
			mDragPoint = Point.Empty;
			Invalidate();
			Update();
		}

		/// <summary>
		/// Relays drag feedback to every child except target. A null event instead clears the drag
		/// image here and in every child.
		/// </summary>
		public void GiveDragFeedback(DragEventArgs drgevent, AppointmentList target)
		{
			if (drgevent != null)
			{
				OnDragEnter(drgevent);
				OnDragOver(drgevent);

				foreach (AppointmentList appts in Controls)
					if (appts != target)
						appts.GiveDragFeeback(drgevent);
			}
			else
			{
				DragDone();
				foreach (AppointmentList appts in Controls)
					appts.DragDone();
			}
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Children are invalidated along with this control so that the lists repaint together
			// with the grid.
			foreach (Control c in Controls)
				c.Invalidate();

			base.OnInvalidated (e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			Point mapoint = PointToClient(Form.MousePosition);

			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime firstDay = new DateTime(mYear, mMonth, 1);
			int firstCellCol = (int) firstDay.DayOfWeek;
			Rectangle cellBounds = new Rectangle(0,0,0,0);
			int rowCount = NumberOfRows();
			// The hit test uses the on-screen cell rectangles. A click on the header or on an
			// empty leading or trailing cell does nothing.
			for (int d=1; d<=daysInMonth; d++)
			{
				DateTime today = new DateTime(mYear, mMonth, d);
				int col = (int) today.DayOfWeek;
				int row = (firstCellCol + d - 1) / 7;

				GetCellRect(row, col, rowCount, ref cellBounds);
				if (cellBounds.Contains(mapoint))
				{
					((LBForm) TopLevelControl).ShowDayViewForDate(today);
					return;
				}
			}
		}

		void PrintPage(object sender, PrintPageEventArgs e)
		{
			string month = GetMonthYear();
			Font normalFont = Font;
			Font boldFont   = new Font(normalFont, FontStyle.Bold);

			e.Graphics.DrawString(month, boldFont, Brushes.Black, e.MarginBounds.X, e.MarginBounds.Y);
			boldFont.Dispose();

			Rectangle monthBounds = e.MarginBounds;
			// The grid starts below the bold month title, and its height loses 50 pixels plus a
			// line so that the footer fits.
			monthBounds.Y += normalFont.Height + 8;
			monthBounds.Height -= 50 + normalFont.Height;
			DoPaint(e.Graphics, monthBounds, true);
			// SuspendLayout defers the layout passes triggered by moving the children, so OnLayout
			// cannot move them back between the two PositionApptLists calls. The children are
			// drawn at page coordinates and then returned to their screen positions.
			SuspendLayout();

			PositionApptLists(monthBounds, true);
			foreach (AppointmentList appts in mApptLists)
				appts.DoPaint(e.Graphics, true);
			PositionApptLists();

			ResumeLayout();

			LBForm.PrintFooter(e, Path.GetFileName(mDocument.Filename), 1, normalFont);
		}

		public void PrintPreview(PrintPreviewDialog dialog)
		{
			PrintDocument document = dialog.Document;
			PrintPageEventHandler eventHandler = new PrintPageEventHandler(PrintPage);

			try
			{
				// The handler is attached only while the dialog is open, and the finally block
				// removes it so that repeated previews or prints do not print the page twice.
				document.PrintPage += eventHandler;

				try
				{
					dialog.ShowDialog(TopLevelControl);
				}
				catch (InvalidPrinterException)
				{
					MessageBox.Show(
						StrUtils.Localized("Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", ""), "Life Balance",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			finally
			{
				document.PrintPage -= eventHandler;
			}
		}

		public void Print(PrintDocument printDocument)
		{
			PrintPageEventHandler eventHandler = new PrintPageEventHandler(PrintPage);

			try
			{
				printDocument.PrintPage += eventHandler;
				printDocument.Print();
			}
			finally
			{
				printDocument.PrintPage -= eventHandler;
			}
		}
	}
}
