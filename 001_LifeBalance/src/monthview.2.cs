//	monthview.cs

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.IO;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Monthly calendar view.
	/// Contains many AppointmentList controls.
	/// </summary>
	public class MonthView : System.Windows.Forms.UserControl, IDragFeedback, IPrintable
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private AppointmentList[] mApptLists = new AppointmentList[31];
		private int mMonth;
		private int mYear;
		private LifeBalanceDocument mDocument;
		private int mMaxDayNameWidth = 0;
		private const int kMargin = 2;
		private StringFormat mColumnLabelsFormat = new StringFormat();
		private Point mDragPoint;
		private Point mDragOffset;
		private static Pen mGrayPen = Pens.Gray;
		private static Pen mPrintPen = null;
		private Font mBoldFont;
		private PageSettings mPageSettings = null;

		public MonthView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);

			mBoldFont = new Font(this.Font, FontStyle.Bold);
			
			mColumnLabelsFormat.Alignment = StringAlignment.Center;

			// Create one appointment list for each day of the month
			DateTime today = DateTime.Now;
			mMonth = today.Month;
			mYear = today.Year;

			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			for(int i=0; i<31; ++i)
			{
				AppointmentList appts = new AppointmentList();
				mApptLists[i] = appts;
				appts.BackColor = Color.White;
				if(i >= daysInMonth)
					appts.Visible = false;
			}
			Controls.AddRange(mApptLists);

			PositionApptLists();

			if(mPrintPen == null)
				mPrintPen = new Pen(Color.Black, 0.5f);
		}

		/// <summary>
		/// Display the Document associated with this view.
		/// </summary>
		public LifeBalanceDocument Document
		{
			get
			{
				return mDocument;
			}
			set
			{
				mDocument = value;
				if(mDocument != null)
				{
					for(int day=0; day<31; ++day)
						mApptLists[day].Document = mDocument;
					ShowAppropriateDays();
					PositionApptLists();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Page settings used for printing.
		/// </summary>
		public PageSettings Settings
		{
			get
			{
				return mPageSettings;
			}
			set
			{
				mPageSettings = value;
			}
		}

		/// <summary>
		/// Get or set which month should be displayed (1-based)
		/// </summary>
		public int Month
		{
			get
			{
				return mMonth;
			}
			set
			{
				mMonth = value;
				ShowAppropriateDays();
				PositionApptLists();
				Invalidate();
			}
		}

		/// <summary>
		/// Get or set which year should be displayed (1-based)
		/// </summary>
		public int Year
		{
			get
			{
				return mYear;
			}
			set
			{
				mYear = value;
				ShowAppropriateDays();
				PositionApptLists();
				Invalidate();
			}
		}

		/// <summary>
		/// Hide lists for days beyond the end of the month.
		/// </summary>
		private void ShowAppropriateDays()
		{
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime currDay = new DateTime(mYear, mMonth, 1);
			for(int day=1; day<=31; ++day)
			{
				AppointmentList appts = mApptLists[day-1];
				if(day <= daysInMonth)
				{
					appts.SetTimeRange(currDay, currDay.AddDays(1));
					appts.Visible = true;
				}
				else
				{
					appts.Visible = false;
				}
				currDay = currDay.AddDays(1);
			}
		}

		/// <summary>
		/// Position AppointmentLists to fit against edge of design under boxes.
		/// </summary>
		private void PositionApptLists()
		{
			PositionApptLists(Bounds, false);
		}

		/// <summary>
		/// Position the appointment list for the day of Month <mMonth> to
		/// match up with the box on the month overview it belongs to.
		/// Argument <bounds> is the bounds of the area --- if we are
		/// printing this view, <isPrinting> should be true.
		/// </summary>
		private void PositionApptLists(Rectangle bounds, bool isPrinting)
		{
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			int dayOfWeek = (int)((new DateTime(mYear, mMonth, 1)).DayOfWeek);
			int rowCount = NumberOfRows();

			for(int day=1; day<=daysInMonth; ++day)
			{
				AppointmentList appts = mApptLists[day-1];
				DateTime currDay = new DateTime(mYear, mMonth, day);
				
				int col = (int)(currDay.DayOfWeek);
				int row = (dayOfWeek + day - 1) / 7;
				
				Rectangle rect = new Rectangle(0, 0, 0, 0);
				
				GetCellRect(row, col, rowCount, bounds.Width, bounds.Height, ref rect);
				if(isPrinting)
					rect.Offset(bounds.X, bounds.Y);
				rect.Inflate(-1, -(Font.Height / 2 + 2));
				rect.Y += Font.Height / 2;
				appts.Bounds = rect;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				if( mBoldFont != null )
					mBoldFont.Dispose();
				mColumnLabelsFormat.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// MonthView
			// 
			AllowDrop = true;
			Name = "MonthView";
		}
		#endregion

		#region Drawing code

		private void DoPaint(Graphics graphics, Rectangle bounds, bool isPrinting)
		{

			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime currDay = new DateTime(mYear, mMonth, 1);
			int dayOfWeek = (int)(currDay.DayOfWeek);
			int rowCount = NumberOfRows();
			int labelsHeight = mBoldFont.Height + 4;
			int rectHeight = bounds.Height - labelsHeight;

			// determine row and column labels
			if(mMaxDayNameWidth <= 0)
			{
				// only do this calculation once
				for(int i=0; i<7; ++i)
				{
					int daynamewidth = (int)graphics.MeasureString(DateTimeFormatInfo.CurrentInfo.DayNames[i],
						mBoldFont).Width;
					mMaxDayNameWidth = (daynamewidth > mMaxDayNameWidth) ?
						daynamewidth : mMaxDayNameWidth;
				}
			}

			// paint background, blue around current day, and black text for date label
			if(!isPrinting)
				graphics.Clear(BackColor);

			RectangleF rect = new RectangleF(0, 0, 0, 0);
			RectangleF header = isPrinting ?
				new RectangleF(bounds.X, bounds.Y, bounds.Width / 7, labelsHeight) :
				new RectangleF(0, 0, bounds.Width / 7, labelsHeight);

			int cellWidth = bounds.Width / 7;
			string[] dayNames =
				(mMaxDayNameWidth > (cellWidth - 4)) ?
				DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames :
				DateTimeFormatInfo.CurrentInfo.DayNames;

			for(int i=0; i<7; ++i)
			{
				// drawing the header for printed output will be a LITTLE tricky, because
				// we already translated graphics to start at first page position
				
				string day = dayNames[i];
				graphics.DrawString(day, mBoldFont, Brushes.Black, header, mColumnLabelsFormat);
				header.Offset(cellWidth, 0);
			}

			for(int day=1; day<=daysInMonth; ++day)
			{
				DateTime today = new DateTime(mYear, mMonth, day);
				int col = (int)today.DayOfWeek;
				int row = (dayOfWeek + day - 1) / 7;

				GetCellRect(row, col, rowCount, bounds.Width, bounds.Height, ref rect);
				if(isPrinting)
					rect.Offset(bounds.X, bounds.Y);
				graphics.FillRectangle(Brushes.White, rect);
				if(currDay.AddDays(day - 1) == DateTime.Today)
					graphics.FillRectangle(Brushes.LightCyan, rect.X, rect.Y, rect.Width, Font.Height + 1);
				graphics.DrawString(day.ToString(), Font, Brushes.Black, rect.X + 2, rect.Y + 2);
			}

			// gray lines to separate day cells and rows of day cells
			int offset = isPrinting ? bounds.X : 0;
			int offset2 = isPrinting ? bounds.Y : 0;
			Pen pen = isPrinting ? mPrintPen : mGrayPen;

			for(int col=1; col<7; ++col)
			{
				int x = (int)Math.Round(bounds.Width * col / 7d) + offset;
				graphics.DrawLine(pen, x, labelsHeight + offset2, x, bounds.Height - 1 + offset2);
			}
			for(int row=1; row<rowCount; ++row)
			{
				int y = ((rectHeight * row) / rowCount) + labelsHeight + offset2;
				graphics.DrawLine(pen, offset, y, bounds.Width + offset, y);
			}
			
			// frame
			graphics.DrawRectangle(pen, offset, labelsHeight + offset2,
				bounds.Width - 1, rectHeight - 1);

		}

		protected override void OnPaint(PaintEventArgs e)
		{
			DoPaint(e.Graphics, Bounds, false);

			base.OnPaint (e);

			// draw drag image if necessary
			Image dragImage = null;
			if(TopLevelControl != null)
				dragImage = ((LBForm)TopLevelControl).WishOutline.DragImage;
			
			if(mDragPoint != Point.Empty && dragImage != null)
				e.Graphics.DrawImage(dragImage, mDragPoint);
		}

		private void GetCellRect(int row, int col, int rowCount, ref RectangleF outRect)
		{
			GetCellRect(row, col, rowCount, Bounds.Width, Bounds.Height, ref outRect);
		}

		private void GetCellRect(int row, int col, int rowCount, int width, int height, ref RectangleF outRect)
		{
			outRect.X = width * col / 7f;
			outRect.Width = width / 7f;

			int labelsHeight = Font.Height + 4;
			int rectHeight = height - labelsHeight;
			outRect.Y = (float)(rectHeight * row) / (float)rowCount + labelsHeight;
			outRect.Height = (float)rectHeight / (float)rowCount;
		}

		private void GetCellRect(int row, int col, int rowCount, ref Rectangle outRect)
		{
			GetCellRect(row, col, rowCount, Bounds.Width, Bounds.Height, ref outRect);
		}

		private void GetCellRect(int row, int col, int rowCount, int width, int height, ref Rectangle outRect)
		{
			RectangleF rect = new RectangleF(0, 0, 0, 0);		// to convert exact rectangles to integers
			GetCellRect(row, col, rowCount, width, height, ref rect);
			outRect.X = (int)Math.Round(rect.X);
			outRect.Y = (int)Math.Round(rect.Y);
			outRect.Width = (int)Math.Round(rect.Width);
			outRect.Height = (int)Math.Round(rect.Height);
		}

		/// <summary>
		/// Compute how many rows of boxes we need to make this month.
		/// </summary>
		private int NumberOfRows()
		{
			DateTime currDay = new DateTime(mYear, mMonth, 1);
			return (DateTime.DaysInMonth(mYear, mMonth) +
				(int)currDay.DayOfWeek + 6) / 7;
		}
		#endregion

		#region Next/Prev buttons

		/// <summary>
		/// Go to following month.
		/// </summary>
		public void NextMonth()
		{
			mMonth += 1;
			if(mMonth == 13)
			{
				mMonth = 1;
				NextYear();
			}
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}
		
		/// <summary>
		/// Go to previous month.
		/// </summary>
		public void PrevMonth()
		{
			mMonth -= 1;
			if(mMonth == 0)
			{
				mMonth = 12;
				PrevYear();
			}
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}
		
		/// <summary>
		/// Go to following year.
		/// </summary>
		public void NextYear()
		{
			++mYear;
			if(mYear > DateTime.MaxValue.Year)
				mYear = DateTime.MaxValue.Year;
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}
		
		/// <summary>
		/// Go to previous year.
		/// </summary>
		public void PrevYear()
		{
			--mYear;
			if(mYear < DateTime.MinValue.Year)
				mYear = DateTime.MinValue.Year;
			ShowAppropriateDays();
			PositionApptLists();
			Invalidate();
		}

		/// <summary>
		/// Return "September 2002" or the like.
		/// </summary>
		public string GetMonthYear()
		{
			DateTime today = new DateTime(mYear, mMonth, 1);
			return today.ToString("y");
		}
		#endregion

		#region Handle drag and drop

		protected override void OnLayout(LayoutEventArgs e)
		{
			PositionApptLists();
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			mDragOffset = ((LBForm)TopLevelControl).WishOutline.DragOffset;

			foreach(AppointmentList appts in Controls)
				appts.DragDone();
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			Point pt = PointToClient(new Point(drgevent.X - mDragOffset.X, drgevent.Y - mDragOffset.Y));
			if(pt != mDragPoint)
			{
				mDragPoint = pt;
				Invalidate();
				Update();
				GiveDragFeedback(drgevent, null);
			}
		}
		
		protected override void OnDragLeave(EventArgs e)
		{
			DragDone();
			foreach(AppointmentList appts in Controls)
				appts.DragDone();
		}

		/// <summary>
		/// Erase drag line
		/// </summary>
		private void DragDone()
		{
			mDragPoint = Point.Empty;
			Invalidate();
			Update();
		}

		/// <summary>
		/// Set new drag point and effects and call Invalidate and Update to redraw
		/// line. Null <drgevent> resets to null.
		/// </summary>
		public void GiveDragFeedback(DragEventArgs drgevent, AppointmentList target)
		{
			if(drgevent != null)
			{
				OnDragEnter(drgevent);

				base.OnDragOver(drgevent);

				// update appt lists
				foreach(AppointmentList appts in Controls)
					if(appts != target)	// target will give feedback separately
						appts.GiveDragFeeback(drgevent);
			}
			else	// remove all traces
			{
				DragDone();
				foreach(AppointmentList appts in Controls)
					appts.DragDone();
			}
		}


		#endregion

		#region override OnInvalidated to convince subviews to repaint

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			foreach(Control child in Controls)
				child.Invalidate();

			base.OnInvalidated (e);
		}
		#endregion

		/// <summary>
		/// Switch to a given date.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			Point pt = PointToClient(MousePosition);
			int daysInMonth = DateTime.DaysInMonth(mYear, mMonth);
			DateTime currDay = new DateTime(mYear, mMonth, 1);
			int dayOfWeek = (int)(currDay.DayOfWeek);
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			int rowCount = NumberOfRows();

			for(int day=1; day<=daysInMonth; ++day)
			{
				DateTime today = new DateTime(mYear, mMonth, day);
				int col = (int)today.DayOfWeek;
				int row = (dayOfWeek + day - 1) / 7;

				GetCellRect(row, col, rowCount, ref rect);
				if(rect.Contains(pt))
				{
					((LBForm)TopLevelControl).ShowDayViewForDate(today);
					break;
				}
			}
		}

		/// <summary>
		/// Show print preview.
		/// </summary>
		public void PrintPreview(PrintPreviewDialog dialog)
		{
			PrintDocument doc = dialog.Document;

			PrintPageEventHandler handler = new PrintPageEventHandler(PrintPage);
			doc.PrintPage += handler;
			try
			{
				dialog.ShowDialog(TopLevelControl);
			}
			catch(System.Drawing.Printing.InvalidPrinterException)
			{
				MessageBox.Show(StrUtils.Localized("Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", ""),
					"Life Balance", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				doc.PrintPage -= handler;
			}
		}

		/// <summary>
		/// Print out.
		/// </summary>
		public void Print(PrintDocument printDocument)
		{
			PrintPageEventHandler handler = new PrintPageEventHandler(PrintPage);
			try
			{
				printDocument.PrintPage += handler;
				printDocument.Print();
			}
			finally
			{
				printDocument.PrintPage -= handler;
			}
		}

		/// <summary>
		/// Paint one page of output onto <e>.
		/// </summary>
		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			// draw month/year title (different from header drawn by DoPaint)
			string monthYear = GetMonthYear();
			Font boldBigFont = new Font(Font, FontStyle.Bold);
			e.Graphics.DrawString(monthYear, boldBigFont, Brushes.Black,
				e.MarginBounds.X, e.MarginBounds.Y);
			boldBigFont.Dispose();

			// draw month view into inner box of page
			Rectangle innerPositionInPage = e.MarginBounds;
			innerPositionInPage.Y += Font.Height + 8;
			innerPositionInPage.Height -= 50 + Font.Height;
			DoPaint(e.Graphics, innerPositionInPage, true);

			SuspendLayout();
			PositionApptLists(innerPositionInPage, true);
			foreach(AppointmentList list in mApptLists)
				list.DoPaint(e.Graphics, true);
			PositionApptLists();		// restore back to original positions
			ResumeLayout();

			// footer
			LBForm.PrintFooter(e, Path.GetFileName(mDocument.Filename),
				1, Font);
		}
	}
}
