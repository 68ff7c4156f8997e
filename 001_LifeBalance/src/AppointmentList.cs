/*
 * Draws a vertical list of the events in a date range, one row per event, each with a colour bar
 * for its goal, a warning icon on annotated events, an optional time and the goal's name. DoPaint
 * stores each row's hit rectangle in mStringSizes and the painted extents in mMaxX and mMaxY. The
 * mouse handlers then walk the same iterator in the same order to map a point back to its event.
 * SetTimeRange and the document's change events rebuild the iterator and repaint. Dragging a goal
 * draws its outline image, and dropping it creates an event. Printing reuses DoPaint by moving
 * Bounds onto the page for the length of one call.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text;


namespace Life_Balance
{
	/// <summary>
	/// Summary description for AppointmentList.
	/// </summary>
	public class AppointmentList : System.Windows.Forms.UserControl, IPrintable
	{
			/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// my fields
		private LifeBalanceDocument mDocument = null;
		private System.DateTime mStartRange;
		private System.DateTime mEndRange;
		private RenreVo.AppointmentIterator mIterator = null;
		/// <summary>
		/// One RectangleF per row drawn in the last paint, in iterator order, so index i belongs to
		/// the i-th event the iterator yields.
		/// </summary>
		private ArrayList mStringSizes = new ArrayList();
		/// <summary>
		/// Rightmost text end and bottom of the last drawn row; both only ever grow through
		/// Math.Max, and mouse handlers ignore points beyond them.
		/// </summary>
		private int mMaxX = 0;
		private int mMaxY = 0;
		private System.Windows.Forms.ToolTip quickTips;
		private System.Windows.Forms.ToolTip slowTips;
		/// <summary>
		/// Event whose quick tooltip is showing, so moving within the same row does not rebuild the
		/// tip.
		/// </summary>
		private RenreVo.Appointment mLastAppt = null;
		private short mColorBarWidth = 4;
		/// <summary>
		/// Client position of the drag outline image; Point.Empty means no outline is drawn.
		/// </summary>
		private Point mDragPoint = Point.Empty;
		private short mLeftMargin = 0;
		private static string sTTclick = StrUtils.Localized("Click to display event details.", "");
		// support printing
		PageSettings mPageSettings;

		/// <summary>
		/// Double buffering, with all painting in WM_PAINT and user paint, keeps the list from
		/// flickering while it is redrawn on every drag move.
		/// </summary>
		public AppointmentList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// set control styles
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);

			// set tooltip
			slowTips.SetToolTip(this, sTTclick);
		}

		public LifeBalanceDocument Document
		{
			get
			{
				return mDocument;
			}
			set
			{
				mDocument = value;
				// Each non-null document assigned gets these handlers, so the list rebuilds when
				// events are rescheduled, created or deleted, or a goal is renamed.
				if (mDocument != null)
				{
					// register for wanted events
					mDocument.OnAppointmentScheduleChanging += new RenreVo.AppointmentScheduleChangingHandler(AppointmentScheduleChanging);
					mDocument.OnAppointmentScheduleChanged += new RenreVo.AppointmentScheduleChangedHandler(AppointmentScheduleChanged);
					mDocument.OnCreatedAppointment += new RenreVo.CreatedAppointmentHandler(CreatedAppointment);
					mDocument.OnDeletingAppointment += new RenreVo.DeletingAppointmentHandler(DeletingAppointment);
					mDocument.OnChangedWishName += new RenreVo.ChangedWishNameHandler(ChangedWishName);
				}
			}
		}

		public short ColorBarWidth
		{
			get
			{
				return mColorBarWidth;
			}
			set
			{
				// Negative widths become 0, so -3 gives a hidden bar rather than a negative
				// rectangle.
				if (value < 0)
				{
					// err on side of caution
					mColorBarWidth = 0;
				}
				else
				{
					mColorBarWidth = value;
				}
			}
		}

		public short LeftMargin
		{
			get
			{
				return mLeftMargin;
			}
			set
			{
				// The margin is the strip left of the text where DoPaint draws the colour bar;
				// negative values become 0.
				if (value < 0)
				{
					// err on side of caution
					mLeftMargin = 0;
				}
				else
				{
					mLeftMargin = value;
				}
			}
		}

		// mymethods
		public void SetTimeRange(System.DateTime startRange, System.DateTime endRange)
		{
			mStartRange = startRange;
			mEndRange = endRange;
			// The iterator is only built when a document is set, so call this after Document or
			// DoPaint draws nothing.
			if (mDocument != null)
			{
				mIterator = new RenreVo.AppointmentIterator(mDocument, mStartRange, mEndRange);
			}
			Invalidate();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.quickTips = new System.Windows.Forms.ToolTip(this.components);
			this.slowTips = new System.Windows.Forms.ToolTip(this.components);
			// set tool tip parameters
			this.quickTips.AutomaticDelay = 200;
			this.quickTips.AutoPopDelay = 4000;
			this.quickTips.InitialDelay = 100;
			this.quickTips.ReshowDelay = 40;
			this.slowTips.AutomaticDelay = 4100;
			// add ability to accept drags
			this.AllowDrop = true;
			this.Name = "AppointmentList";
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			DoPaint(e.Graphics, false);
		}

		public void DoPaint(Graphics graphics, bool isPrinting)
		{
			// Nothing to draw until SetTimeRange has run with a document.
			if (mIterator == null)
			{
				return;
			}
			RectangleF textRec;
			// On screen the rows start at client y = 0; when printing, PrintPage has set Bounds to
			// the page area, so rows start at its X and Y.
			if (!isPrinting)
			{
				textRec = new RectangleF(mLeftMargin, 0, Bounds.Width-mLeftMargin, Font.Height);
			}
			else
			{
				textRec = new RectangleF(mLeftMargin+Bounds.X, Bounds.Y, Bounds.Width-mLeftMargin, Font.Height);
			}
			StringFormat fmt = new StringFormat();
			fmt.Trimming = StringTrimming.EllipsisCharacter;
			// Rebuilt on every paint so the hit rectangles match exactly the rows just drawn.
			mStringSizes.Clear();
			foreach (RenreVo.Appointment appt in mIterator)
			{
				// stop if we are off the page
				if (textRec.Top >= Bounds.Bottom)
				{
					break;
				}

				StringBuilder sb = new StringBuilder();
				// retrieve wish info from doc and get color
				RenreVo.Wish wish = mDocument.FindWish(appt);
				// The bar sits at the row's left edge minus the margin, mColorBarWidth wide and
				// one pixel taller than the row so the bars of adjacent rows touch.
				Color color = LifeBalanceDocument.GetWishColor(wish);

				// fill color bar
				using (SolidBrush barBrush = new SolidBrush(color))
				{
					graphics.FillRectangle(barBrush, textRec.X-mLeftMargin, textRec.Y, 
						mColorBarWidth, textRec.Height+1);
				}

				// if annotated, then draw icon
				if (appt.HasAnnotations())
				{
					// The icon is drawn at the row's left edge minus the margin (x = 0 on screen)
					// and the text shifts right by the icon width plus
					// 4. With a 16-pixel icon the text moves 20 and narrows by 16; both are undone
					// after the row.
					graphics.DrawIcon(SystemIcons.Warning, new Rectangle(new Point((int)(textRec.X-mLeftMargin), (int)textRec.Y), SystemInformation.SmallIconSize));
					textRec.X += SystemInformation.SmallIconSize.Width+4;
					textRec.Width -= SystemInformation.SmallIconSize.Width;
				}

				// measure and save name size
				SizeF nameSize = graphics.MeasureString(wish.Name, Font, int.MaxValue); // just a really large number
				// The hit rectangle is as wide as the row, or wider when the name alone overflows
				// it, so the whole row stays clickable.
				mStringSizes.Add(new RectangleF(textRec.X, textRec.Y, Math.Max(nameSize.Width+1, textRec.Width), 
					Font.Height));
				mMaxX = (int)Math.Max(mMaxX, textRec.X+((int)nameSize.Width)+1);

				// print time if specific
				if (appt.IsSpecificTime)
				{
					string timeStr = mIterator.AppointmentStartTime.ToString(Utils.ShortTimePattern);
					SizeF timeSize = graphics.MeasureString(timeStr, Font, int.MaxValue); // just a really large number
					// When time plus name would reach the row width, the very short time form is
					// used instead.
					if ((int)(nameSize.Width+timeSize.Width) >= textRec.Width)
					{
						// if out page needs abbreviation, do it
						sb.Append(Utils.VeryShortTimeString(mIterator.AppointmentStartTime));
					}
					else
					{
						sb.Append(timeStr);
					}
				}

				// if selected, fill entire list
				if (wish == mDocument.SelectedWish || appt == mDocument.SelectedAppointment)
				{
					using (Pen selPen = new Pen(color))
					{
						graphics.DrawRectangle(selPen, textRec.X, textRec.Y, textRec.Width-1, textRec.Height);
					}
				}

				if (appt == mDocument.SelectedAppointment)
				{
					// only fill on the current day!
					if (mIterator.AppointmentStartTime.Date == mDocument.EffectiveSelectedAppointmentTime.Date)
					{
						using (SolidBrush selBrush = new SolidBrush(color))
						{
							graphics.FillRectangle(selBrush, textRec.X, textRec.Y, textRec.Width-1, textRec.Height);
						}
					}
				}

				// draw wish name
				sb.AppendFormat(" {0}", wish.Name);
				// Text beyond the row is cut with an ellipsis.
				graphics.DrawString(sb.ToString(), Font, Brushes.DarkBlue, textRec, fmt);
				

				// move down margin
				textRec.Y += Font.Height;

				// if annotated, readjust textRec back to original settings
				if (appt.HasAnnotations())
				{
					textRec.X -= SystemInformation.SmallIconSize.Width+4;
					textRec.Width += SystemInformation.SmallIconSize.Width;
				}
			}
			mMaxY = Math.Max(mMaxY, (int)textRec.Y);
			
			// draw outline while dragging
			Image dragIm = ((LBForm)this.TopLevelControl).WishOutline.DragImage;
			if (mDragPoint != Point.Empty && dragIm != null)
			{
				graphics.DrawImage(dragIm, mDragPoint);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Points below or right of the painted extents skip the search and fall through to
				// deselect.
				if ((e.Y <= mMaxY) && (e.X <= mMaxX))
				{
					int i = 0;
					this.Focus();

					// loop through stringsizes because it will have sizes for exactly events in range
					foreach (RenreVo.Appointment appt in mIterator)
					{
						if (i >= mStringSizes.Count)
						{
							break;
						}
						// mStringSizes is read in step with the iterator, so the iterator must
						// yield the same events as in the last paint.
						RectangleF textRec = (RectangleF)mStringSizes[i];
						// if this is the one that was clicked, then set all selection variables
						RectangleF warningRec = new RectangleF(new PointF(0, textRec.Y), SystemInformation.SmallIconSize);
						// The icon area is tested before the row, so clicking the icon opens
						// reconciliation instead of selecting.
						if (appt.HasAnnotations() && warningRec.Contains((float)e.X, (float)e.Y))
						{
							Reconcile(appt);
							return;
						}
						else if (textRec.Contains((float)e.X, (float)e.Y))
						{
							// Selection is performed as a document action carrying this
							// occurrence's start time, which DoPaint later compares to decide
							// which day to fill.
							mDocument.Perform(StrUtils.Localized("Select Event", ""), new RenreVo.SelectAppointmentAction(mDocument, appt, mIterator.AppointmentStartTime));
							return;
						}
						i++;
					}
				}
				// if we haven't returned, need to deselect
				mDocument.Perform(StrUtils.Localized("Deselect Event", ""), new RenreVo.DeselectAction(mDocument));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if ((e.Y <= mMaxY) && (e.X <= mMaxX))
			{
				// Reset then MoveNext puts Current on the first event; it advances once per
				// rectangle tested, so Current is always the event of the rectangle under test.
				mIterator.Reset();
				mIterator.MoveNext();

				// loop through stringsizes because it will have sizes for exactly events in range
				foreach (RectangleF textRec in mStringSizes)
				{
					// if this is the one that was clicked, then set all selection variables
					if (textRec.Contains((float)e.X, (float)e.Y))
					{
						Cursor = Cursors.Hand;
						// find appt
						RenreVo.Appointment appt = mIterator.Current;
						if (appt == null)
						{
							break;
						}
						if (appt != mLastAppt)
						{
							// On entering a new row the quick tip is rebuilt, and the slow click
							// tip is switched off while this happens and switched back on
							// afterwards.
							quickTips.RemoveAll();
							slowTips.Active = false;
							mLastAppt = appt;
							if (appt.IsSpecificTime)
							{
								string enderStr;
								if (appt.Duration > TimeSpan.Zero)
								{
									// With a positive duration the tip shows a range, for example
									// a 9:00 start with 90 minutes gives 9:00 to 10:30 in
									// ShortTimePattern.
									enderStr = string.Format("{0} - {1}", appt.StartTime.ToString(Utils.ShortTimePattern), (appt.StartTime+appt.Duration).ToString(Utils.ShortTimePattern));
								}
								else
								{
									enderStr = appt.StartTime.ToString(Utils.ShortTimePattern);
								}
								quickTips.SetToolTip(this, enderStr+" "+appt.Wish.Name);
							}
							else
							{
								quickTips.SetToolTip(this, appt.Wish.Name);
							}
							slowTips.Active = true;
						}
						return;
					}
					mIterator.MoveNext();
				}
			}
			// Outside every row the cursor, tips and mLastAppt are reset, so re-entering a row
			// shows its tip again.
			Cursor = Cursors.Default;
			quickTips.RemoveAll();
			slowTips.Active = false;
			mLastAppt = null;
		}

		private void Reconcile(RenreVo.Appointment appt)
		{
			// reconcile!
			RenreVo.Wish wish = mDocument.FindWish(appt);
			LBForm form = (LBForm)this.TopLevelControl;
			// The dialog lists the event's annotated copies. On OK the event takes the values of
			// the chosen copy, or only gets a fresh modification stamp when the current context's
			// ID is chosen.
			DialogResult res = form.ShowReconciliationDialog(wish.Name, StrUtils.Localized("Event", ""), mDocument.FindAnnotations(appt));
			if (res == DialogResult.OK)
			{
				ulong newAnnotationID = form.ReconciliationID;
				if (newAnnotationID != mDocument.ContextID)
				{
					RenreVo.Appointment newAppt = mDocument.FindAnnotation(appt, newAnnotationID);
					appt.CopyFrom(newAppt);
				}
				else
				{
					appt.UpdateModificationStamp();
				}
				// Either way the event leaves the annotation index and the undo history is cut.
				mDocument.RemoveFromAnnotationIndex(appt);
				mDocument.ActionQueue.CantUndo();
				Parent.Invalidate();
			}
		}
		private void AppointmentChanged(RenreVo.Appointment target)
		{
			// see if it is in the range
			if (target.OccursBetween(mStartRange, mEndRange))
			{
				// update iterator, then invalidate onscreen
				if (mDocument != null)
				{
					mIterator = new RenreVo.AppointmentIterator(mDocument, mStartRange, mEndRange);
				}
				// Hit rectangles are cleared with the iterator, so none are read until the next
				// paint rebuilds them.
				mStringSizes.Clear();
				this.Invalidate();
			}
		}

		private void AppointmentScheduleChanging(RenreVo.Appointment target)
		{
			// Called both before and after a schedule change, so the list refreshes whether the
			// event's old time or its new time is in range.
			AppointmentChanged(target);
		}

		private void AppointmentScheduleChanged(RenreVo.Appointment target)
		{
			AppointmentChanged(target);
		}

		public void CreatedAppointment(RenreVo.Appointment target)
		{
			// see if it is in the range
			if (target.OccursBetween(mStartRange, mEndRange))
			{
				// update iterator, then invalidate onscreen
				if (mDocument != null)
				{
					mIterator = new RenreVo.AppointmentIterator(mDocument, mStartRange, mEndRange);
				}
				this.Invalidate();
			}
		}

		public void DeletingAppointment(RenreVo.Appointment target)
		{
			// Repaints only when the deleted event falls inside the range.
			AppointmentChanged(target);
		}

		public void ChangedWishName(RenreVo.Wish target)
		{
			// refresh all appointments if this one is in this list
			foreach (RenreVo.Appointment appt in mIterator)
			{
				// One matching row is enough; Refresh repaints at once.
				if (mDocument.FindWish(appt) == target)
				{
					Refresh();
					return;
				}
			}
		}

		// mydrag methods
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// Only goals belonging to this document may be dropped; anything else gets
			// DragDropEffects.None.
			if (drgevent.Data.GetDataPresent(typeof(RenreVo.Wish)))
			{
				RenreVo.Wish wish = (RenreVo.Wish)drgevent.Data.GetData(typeof(RenreVo.Wish));
				if (wish.WishContext == mDocument)
				{
					drgevent.Effect = DragDropEffects.Move;
					return;
				}
			}
			drgevent.Effect = DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			// A parent that does not implement IDragFeedback is skipped; the null arguments tell
			// it to clear its feedback.
			try
			{
				((IDragFeedback)this.Parent).GiveDragFeedback(null, null);
			}
			catch (InvalidCastException)
			{}
			DragDone();
			if (drgevent.Data.GetDataPresent(typeof(RenreVo.Wish)))
			{
				RenreVo.Wish wish = (RenreVo.Wish)drgevent.Data.GetData(typeof(RenreVo.Wish));
				if (wish.WishContext == mDocument)
				{
					// The new event goes on the range's start date at the document's default start
					// time, for example the range's first day at 9:00 if that is the default.
					mDocument.Perform(StrUtils.Localized("Create Event", ""), new RenreVo.CreateAppointmentAction(mDocument, wish, mStartRange.Date+mDocument.DefaultAppointmentStartTime, false));
					return;
				}
			}
			drgevent.Effect = DragDropEffects.None;
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// give data to parent, resize self, and invalidate so image is drawn
			try
			{
				((IDragFeedback)this.Parent).GiveDragFeedback(drgevent, this);
			}
			catch (InvalidCastException)
			{}
			// The screen point is shifted by where the image was grabbed and converted to client
			// coordinates, so the outline follows the cursor. Update paints it immediately.
			Point offset = ((LBForm)this.TopLevelControl).WishOutline.DragOffset;
			mDragPoint = this.PointToClient(new Point(drgevent.X-offset.X, drgevent.Y-offset.Y));
			Invalidate();
			Update();
		}

		protected override void OnDragLeave(EventArgs e)
		{
			// Parent feedback is cleared only when no drag image exists.
			if (((LBForm)this.TopLevelControl).WishOutline.DragImage == null)
			{
				try
				{
					((IDragFeedback)this.Parent).GiveDragFeedback(null, this);
				}
				catch (InvalidCastException)
				{}
			}
			DragDone();
		}

		public void DragDone()
		{
			// invalidate and reset
			if (IntersectsImage())
			{
				Invalidate();
			}
			mDragPoint = Point.Empty;
		}

		// this is public since DynamicLabel might turn duty over to me!
		public void GiveDragFeeback(DragEventArgs drgevent)
		{
			// find client point
			Point offset = ((LBForm)this.TopLevelControl).WishOutline.DragOffset;
			Point clientPoint = this.PointToClient(new Point(drgevent.X-offset.X, drgevent.Y-offset.Y));
			Image dragIm = ((LBForm)this.TopLevelControl).WishOutline.DragImage;
			if (dragIm == null)
			{
				return;
			}
			// Repaints only when the point moved and the image overlaps this control.
			if (clientPoint != mDragPoint)
			{
				mDragPoint = clientPoint;
				if (IntersectsImage())
				{
					Invalidate();
					Update();
				}
			}
		}

		private bool IntersectsImage()
		{
			// get image's current bounds
			Image dragIm = ((LBForm)this.TopLevelControl).WishOutline.DragImage;
			if (dragIm == null)
			{
				// With no image this counts as a hit, so DragDone still repaints.
				return true;
			}
			GraphicsUnit unit = GraphicsUnit.Pixel;
			// GetBounds supplies the image size; its position is replaced with the drag point.
			RectangleF imRect = dragIm.GetBounds(ref unit);
			// position at dragpoint
			imRect.X = mDragPoint.X;
			imRect.Y = mDragPoint.Y;
			// create client rect
			RectangleF clientRect = new RectangleF(0, 0, this.Bounds.Width, this.Bounds.Height);
			return imRect.IntersectsWith(clientRect);
		}

		// iprint methods
		private void PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// save bounds
			Rectangle oldBounds = this.Bounds;

			// prepare text
			string dateString = mStartRange.ToLongDateString();
			Font boldFont = new Font(this.Font, FontStyle.Bold);

			// set margins within bounds
			Rectangle tempRec = e.MarginBounds;
			// The bottom 50 pixels plus one text line are kept free of rows.
			tempRec.Height = tempRec.Height - (50 + this.Font.Height);
			// highlight bounds if today
			if (mStartRange.Date == DateTime.Today.Date)
			{
				SizeF size = e.Graphics.MeasureString(dateString, boldFont);
				Rectangle fillRec = tempRec;
				fillRec.Height = (int)(size.Height+1);
				fillRec.Width = (int)(size.Width+1);
				e.Graphics.FillRectangle(Brushes.LightCyan, fillRec);
			}
			// draw text
			e.Graphics.DrawString(dateString, boldFont, Brushes.Black, e.MarginBounds.X, e.MarginBounds.Y);
			boldFont.Dispose();
			// move rectangle down
			tempRec.Y = tempRec.Y+this.Font.Height+8;
			// Rows begin one line plus 8 below the heading. Bounds is moved onto the page so
			// DoPaint's printing branch draws inside it and stops at its bottom, then restored.
			this.Bounds = tempRec;

			// draw on page
			DoPaint(e.Graphics, true);
			// Everything is printed as page 1; rows past the page bottom are not printed.
			LBForm.PrintFooter(e, mDocument.Filename, 1, this.Font);

			// set bounds back to old bounds
			this.Bounds = oldBounds;
		}

		public void PrintPreview(PrintPreviewDialog dialog)
		{
			PrintDocument printDocument = dialog.Document;
			PrintPageEventHandler printPageHandler = new PrintPageEventHandler(PrintPage);
			try
			{
				// The handler is removed in finally, so later uses of the same PrintDocument do
				// not call this control's PrintPage.
				printDocument.PrintPage += printPageHandler;
				try
				{
					// InvalidPrinterException is raised when no printer is installed; a message is
					// shown in its place.
					dialog.ShowDialog(this.TopLevelControl);
				}
				catch (InvalidPrinterException)
				{
					MessageBox.Show(StrUtils.Localized("Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", ""), 
						"Life Balance", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				printDocument.PrintPage -= printPageHandler;
			}
		}

		public void Print(PrintDocument printDocument)
		{
			LBForm.ResetPrintTime();
			PrintPageEventHandler printPageHandler = new PrintPageEventHandler(PrintPage);
			try
			{
				// Attached only for this Print call, and removed even if Print throws.
				printDocument.PrintPage += printPageHandler;
				printDocument.Print();
			}
			finally
			{
				printDocument.PrintPage -= printPageHandler;
			}
		}

		// legacy property! mpageSettings is the printer setting for this page
		public PageSettings Settings
		{
			get
			{
				// Stored and returned as is; PrintPage does not read it.
				return mPageSettings;
			}
			set
			{
				mPageSettings = value;
			}
		}
	}
}
