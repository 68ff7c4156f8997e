/*
 * Shows one week, Monday first, as seven cells: three across the top, two on the lower left, and
 * two stacked on the lower right. Each cell holds a child AppointmentList whose time range covers
 * that day. The same cell geometry places the lists both on screen and on the printed page. The
 * view must be hosted in an LBForm, which supplies drag images, day views and print footers. Drag
 * feedback is passed back and forth between the view and its lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Life_Balance
{
	public class WeekView : System.Windows.Forms.UserControl, IDragFeedback, IPrintable
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One list per day, with index 0 being Monday; StartOfWeek and Document fan out to all
		/// seven.
		/// </summary>
		private AppointmentList[] mApptLists = new AppointmentList[7];

		private static Pen mGrayPen = Pens.Gray;
		/// <summary>
		/// Shared by all instances and created by the first constructor; it draws half-width black
		/// borders on printed pages.
		/// </summary>
		private static Pen mPrintPen = null;

		private DateTime mStartTime;

		public WeekView()
		{
			InitializeComponent();

			for (int i = 0; i < 7; ++i)
			{
				mApptLists[i] = new AppointmentList();
				mApptLists[i].BackColor = Color.White;
				mApptLists[i].LeftMargin = 6;
				mApptLists[i].ColorBarWidth = 6;
			}

			// Snaps to the Monday of the current week and gives each list its day's range.
			StartOfWeek = DateTime.Now;

			Controls.AddRange(mApptLists);

			if (mPrintPen == null)
			{
				mPrintPen = new Pen(Color.Black, 0.5f);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			AllowDrop = true;
			Name = "WeekView";
		}
		#endregion

		#region Painting Methods
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, 0, 0, Bounds.Width, Bounds.Height);
			for (int day = 0; day < 7; ++day)
			{
				DateTime cellTime = StartOfWeek.AddDays(day);
				Rectangle cellRect = GetCellRect(day);
				// mStartTime is always a midnight, so each cellTime is a date that equals today
				// only on the matching day, whose header strip is then tinted.
				if (cellTime == DateTime.Today)
				{
					e.Graphics.FillRectangle(Brushes.LightCyan,
						cellRect.X, cellRect.Y, cellRect.Width, Font.Height + 1);
				}
				e.Graphics.DrawRectangle(mGrayPen, cellRect);
				e.Graphics.DrawString(cellTime.ToString("d ddd"), Font, Brushes.Black, cellRect.X + 2, cellRect.Y + 2);
			}
			base.OnPaint(e);

			// The cast requires an LBForm host. The drag image is drawn last, at mDragPoint, which
			// is empty whenever no drag is over the view.
			Image dragImage = ((LBForm)TopLevelControl).WishOutline.DragImage;
			if (mDragPoint != Point.Empty && dragImage != null)
			{
				e.Graphics.DrawImage(dragImage, mDragPoint);
			}
		}

		private Rectangle GetCellRect(int dayOffset)
		{
			return GetCellRect(dayOffset, Bounds.Width, Bounds.Height);
		}
		/// <summary>
		/// Splits the area into a 3x2 grid and halves the last bottom cell vertically. For 300x200:
		/// day 1 is (100,0,100,100), day 3 is (0,100,100,99), day 5 is (200,100,100,50) and day 6
		/// is (200,150,100,50).
		/// </summary>
		private Rectangle GetCellRect(int dayOffset, int width, int height)
		{
			Rectangle result = new Rectangle(0, 0, 0, 0);
			if (dayOffset < 3)
			{
				result.X = width * dayOffset / 3;
				result.Y = 0;
				result.Width = width / 3;
				result.Height = height / 2;
			}
			else if (dayOffset < 5)
			{
				result.X = width * (dayOffset - 3) / 3;
				result.Y = height / 2;
				result.Width = width / 3;
				result.Height = height / 2 - 1;
			}
			else if (dayOffset < 6)
			{
				result.X = width * 2 / 3;
				result.Y = height / 2;
				result.Width = width / 3;
				result.Height = height / 4;
			}
			else
			{
				result.X = width * 2 / 3;
				result.Y = height * 3 / 4;
				result.Width = width / 3;
				result.Height = height / 4;
			}
			return result;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			DoLayout();
		}

		private void DoLayout()
		{
			DoLayout(this.Bounds, false);
		}
		private void DoLayout(Rectangle bounds, bool isPrinting)
		{
			for (int day = 0; day < 7; ++day)
			{
				Rectangle apptListRect = GetCellRect(day, bounds.Width, bounds.Height);
				if (isPrinting)
				{
					// Printing needs the page-margin origin added. On screen the lists use this
					// control's client coordinates, so this control's own position is left out.
					apptListRect.Offset(bounds.X, bounds.Y);
				}

				// Places each list below the date header, inset one pixel from each side so the
				// cell border stays visible. With Font.Height 13, cell (0,0,100,100) gives list
				// (1,15,98,83).
				apptListRect.Y += (2 + Font.Height);
				apptListRect.Height -= (4 + Font.Height);

				apptListRect.X += 1;
				apptListRect.Width -= 2;

				mApptLists[day].Bounds = apptListRect;
			}
		}
		#endregion

		#region Drag-and-drop code
		Point mDragPoint = Point.Empty;
		Point mDragOffset = Point.Empty;

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			mDragOffset = ((LBForm)TopLevelControl).WishOutline.DragOffset;

			foreach (AppointmentList list in Controls)
			{
				list.DragDone();
			}
		}
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// The image's top-left corner is the cursor's screen position less the grab offset
			// read in OnDragEnter, converted to client coordinates.
			Point newDragPoint = PointToClient(
				new Point(
					drgevent.X - mDragOffset.X,
					drgevent.Y - mDragOffset.Y));
			// Repaints only on movement. This also ends the re-entry from GiveDragFeedback,
			// because its second OnDragOver finds the point unchanged.
			if (newDragPoint != mDragPoint)
			{
				mDragPoint = newDragPoint;
				Invalidate();
				Update();
				GiveDragFeedback(drgevent, null);
			}
		}
		protected override void OnDragLeave(EventArgs e)
		{
			DragDone();
			foreach (AppointmentList list in Controls)
			{
				list.DragDone();
			}
		}
		private void DragDone()
		{
			mDragPoint = Point.Empty;
			Invalidate();
			Update();
		}

		/// <summary>
		/// With an event, resets and redraws this view's drag image and forwards the event to every
		/// list except target (a null target forwards to all). With null, clears the drag image
		/// here and in every list.
		/// </summary>
		public void GiveDragFeedback(DragEventArgs drgevent, AppointmentList target)
		{
			if (drgevent != null)
			{
				OnDragEnter(drgevent);
				OnDragOver(drgevent);
				foreach (AppointmentList list in Controls)
				{
					if (list != target)
					{
						list.GiveDragFeeback(drgevent);
					}
				}
			}
			else
			{
				DragDone();
				foreach (AppointmentList list in Controls)
				{
					list.DragDone();
				}
			}
		}
		#endregion

		#region Properties
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Invalidating the view also invalidates each day list, so they repaint together.
			foreach (Control control in Controls)
			{
				control.Invalidate();
			}
			base.OnInvalidated(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// Double-click has no position of its own, so the current mouse position is hit-tested
			// against the cells.
			Point clientPos = PointToClient(Control.MousePosition);
			for (int day = 0; day < 7; ++day)
			{
				if (GetCellRect(day).Contains(clientPos))
				{
					((LBForm)(TopLevelControl)).ShowDayViewForDate(StartOfWeek.AddDays(day));
					return;
				}
			}
		}

		public DateTime StartOfWeek
		{
			get
			{
				return mStartTime;
			}
			set
			{
				// Drops the time, then steps back to Monday. Wednesday gives (7+3-1)%7 = 2 days
				// back; Sunday gives (7+0-1)%7 = 6, the previous Monday.
				mStartTime = value.Date;
				mStartTime -=
					new TimeSpan((7 + (int)value.DayOfWeek - (int)DayOfWeek.Monday) % 7,
						0, 0, 0);
				for (int day = 0; day < 7; ++day)
				{
					mApptLists[day].SetTimeRange(
						mStartTime.AddDays(day),
						mStartTime.AddDays(day + 1));
				}
				Invalidate();
			}
		}

		public LifeBalanceDocument Document
		{
			get { return mDocument; }
			set
			{
				mDocument = value;
				// The lists receive the document only when it is non-null; the field itself is set
				// either way.
				if ((RenreVo.Context)mDocument != null)
				{
					for (int day = 0; day < 7; ++day)
					{
						mApptLists[day].Document = mDocument;
					}
				}
			}
		}
		private LifeBalanceDocument mDocument;
		#endregion

		#region Printing
		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			string messageBlock =
				mStartTime.ToString("ddd, MMM d, yyyy")
				+ " - " + mStartTime.AddDays(6).ToString("ddd, MMM d, yyyy");
			using (Font headerFont = new Font(Font, FontStyle.Bold))
			{
				e.Graphics.DrawString(
					messageBlock,
					headerFont,
					Brushes.Black,
					e.MarginBounds.X,
					e.MarginBounds.Y);
			}

			Rectangle outerPrintRect = e.MarginBounds;
			// Leaves room for the date-range header above and space below the grid. A margin 1000
			// high with Font.Height 13 gives a grid starting 21 lower and 937 high.
			outerPrintRect.Y += 8 + Font.Height;
			outerPrintRect.Height -= 50 + Font.Height;

			for (int day = 0; day < 7; ++day)
			{
				// Draw the date header
				DateTime cellTime = StartOfWeek.AddDays(day);
				Rectangle cellRect = GetCellRect(day, outerPrintRect.Width, outerPrintRect.Height);
				cellRect.Offset(outerPrintRect.X, outerPrintRect.Y);
				if (cellTime == DateTime.Today)
				{
					e.Graphics.FillRectangle(Brushes.LightCyan,
						cellRect.X, cellRect.Y, cellRect.Width, Font.Height + 1);
				}
				e.Graphics.DrawRectangle(mPrintPen, cellRect);
				e.Graphics.DrawString(cellTime.ToString("d ddd"), Font, Brushes.Black, cellRect.X + 2, cellRect.Y + 2);
			}

			// Suspending layout keeps OnLayout from restoring the screen layout while the lists
			// temporarily hold page coordinates for DoPaint.
			this.SuspendLayout();
			DoLayout(outerPrintRect, true);
			foreach (AppointmentList list in mApptLists)
			{
				list.DoPaint(e.Graphics, true);
			}
			// Puts the lists back in their on-screen positions after printing.
			DoLayout();
			this.ResumeLayout();
			// The week always fits one page, so the footer is numbered 1.
			LBForm.PrintFooter(e, System.IO.Path.GetFileName(mDocument.Filename), 1, Font);
		}

		public void PrintPreview(PrintPreviewDialog dialog)
		{
			PrintDocument printDocument = dialog.Document;
			PrintPageEventHandler printPageDelegate = new PrintPageEventHandler(PrintPage);
			try
			{
				// The handler is attached only for this dialog. The finally removes it, so
				// repeated previews do not stack handlers on the shared document.
				printDocument.PrintPage += printPageDelegate;

				try
				{
					dialog.ShowDialog(this.TopLevelControl);
				}
				catch (InvalidPrinterException)
				{
					// Showing the dialog throws InvalidPrinterException when no printer is
					// installed; the user gets instructions instead.
					MessageBox.Show(
						StrUtils.Localized("Before you can print, you need to install a printer.\n"
						+ "To do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", ""),
						"Life Balance",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				printDocument.PrintPage -= printPageDelegate;
			}
		}

		public void Print(PrintDocument printDocument)
		{
			PrintPageEventHandler printPageDelegate = new PrintPageEventHandler(PrintPage);
			try
			{
				// Same attach-then-detach pattern as PrintPreview; Print renders through PrintPage
				// synchronously.
				printDocument.PrintPage += printPageDelegate;
				printDocument.Print();
			}
			finally
			{
				printDocument.PrintPage -= printPageDelegate;
			}
		}

		private PageSettings mPageSettings = null;
		public PageSettings Settings
		{
			get { return mPageSettings; }
			set { mPageSettings = value; }
		}
		#endregion
	}
}
